// Stand-in for AForge.NET: tells convex polygons and circles from the edge points of a shape.
using System.Collections.Generic;

namespace AForge.Math.Geometry
{
  /// <summary>
  /// A shape passes when its edge points stray from the ideal outline by no more than the
  /// larger of 0.5 pixel and 3% of the mean side of their bounding rectangle.
  /// </summary>
  public class SimpleShapeChecker
  {
    private const float MinAcceptableDistortion = 0.5f;
    private const float RelativeDistortionLimit = 0.03f;

    /// <summary>
    /// Corners are the vertices of the edge points' convex hull that cannot be dropped without
    /// moving the outline by more than the limit; they are taken from edgePoints. The shape is a
    /// convex polygon when there are at least 3 and every edge point lies near a side.
    /// </summary>
    public bool IsConvexPolygon(List<IntPoint> edgePoints, out List<IntPoint> corners)
    {
      float limit = GetDistortionLimit(edgePoints);
      corners = ConvexHull(edgePoints);

      // Drop the corner nearest the line through its neighbours while that stays within limit.
      while (corners.Count > 3)
      {
        int weakest = -1;
        float weakestDistance = limit;
        for (int i = 0; i < corners.Count; i++)
        {
          IntPoint previous = corners[(i + corners.Count - 1) % corners.Count];
          IntPoint next = corners[(i + 1) % corners.Count];
          float distance = DistanceToLine(corners[i], previous, next);
          if (distance <= weakestDistance)
          {
            weakest = i;
            weakestDistance = distance;
          }
        }
        if (weakest < 0)
        {
          break;
        }
        corners.RemoveAt(weakest);
      }

      if (corners.Count < 3)
      {
        return false;
      }

      foreach (IntPoint point in edgePoints)
      {
        float nearest = float.MaxValue;
        for (int i = 0; i < corners.Count; i++)
        {
          nearest = System.Math.Min(nearest, DistanceToSegment(point, corners[i], corners[(i + 1) % corners.Count]));
        }
        if (nearest > limit)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// The centre is the middle of the points' bounding rectangle and the radius their mean
    /// distance from it; a circle when the mean deviation from that radius is within the limit.
    /// </summary>
    public bool IsCircle(List<IntPoint> edgePoints, out Point center, out float radius)
    {
      IntPoint minXY, maxXY;
      PointsCloud.GetBoundingRectangle(edgePoints, out minXY, out maxXY);
      center = new Point((minXY.X + maxXY.X) / 2f, (minXY.Y + maxXY.Y) / 2f);

      float sum = 0;
      foreach (IntPoint point in edgePoints)
      {
        sum += Distance(point, center);
      }
      radius = sum / edgePoints.Count;

      float deviation = 0;
      foreach (IntPoint point in edgePoints)
      {
        deviation += System.Math.Abs(Distance(point, center) - radius);
      }
      deviation /= edgePoints.Count;

      return deviation <= GetDistortionLimit(edgePoints);
    }

    private static float GetDistortionLimit(List<IntPoint> edgePoints)
    {
      IntPoint minXY, maxXY;
      PointsCloud.GetBoundingRectangle(edgePoints, out minXY, out maxXY);
      float meanSide = ((maxXY.X - minXY.X) + (maxXY.Y - minXY.Y)) / 2f;

      return System.Math.Max(MinAcceptableDistortion, RelativeDistortionLimit * meanSide);
    }

    /// <summary>
    /// Monotone chain; vertices in order around the hull, points on a side left out.
    /// </summary>
    private static List<IntPoint> ConvexHull(List<IntPoint> points)
    {
      List<IntPoint> sorted = new List<IntPoint>(new HashSet<IntPoint>(points));
      sorted.Sort((a, b) => a.X != b.X ? a.X.CompareTo(b.X) : a.Y.CompareTo(b.Y));

      if (sorted.Count < 3)
      {
        return sorted;
      }

      IntPoint[] hull = new IntPoint[2 * sorted.Count];
      int k = 0;
      for (int i = 0; i < sorted.Count; i++)
      {
        while (k >= 2 && Cross(hull[k - 2], hull[k - 1], sorted[i]) <= 0) k--;
        hull[k++] = sorted[i];
      }
      for (int i = sorted.Count - 2, lower = k + 1; i >= 0; i--)
      {
        while (k >= lower && Cross(hull[k - 2], hull[k - 1], sorted[i]) <= 0) k--;
        hull[k++] = sorted[i];
      }

      List<IntPoint> result = new List<IntPoint>(k - 1);
      for (int i = 0; i < k - 1; i++)
      {
        result.Add(hull[i]);
      }
      return result;
    }

    private static long Cross(IntPoint o, IntPoint a, IntPoint b)
    {
      return (long)(a.X - o.X) * (b.Y - o.Y) - (long)(a.Y - o.Y) * (b.X - o.X);
    }

    private static float DistanceToLine(IntPoint point, IntPoint a, IntPoint b)
    {
      float length = a.DistanceTo(b);
      if (length == 0)
      {
        return point.DistanceTo(a);
      }
      return System.Math.Abs(Cross(a, b, point)) / length;
    }

    private static float DistanceToSegment(IntPoint point, IntPoint a, IntPoint b)
    {
      float dx = b.X - a.X;
      float dy = b.Y - a.Y;
      float lengthSquared = dx * dx + dy * dy;
      if (lengthSquared == 0)
      {
        return point.DistanceTo(a);
      }

      float t = ((point.X - a.X) * dx + (point.Y - a.Y) * dy) / lengthSquared;
      t = System.Math.Max(0, System.Math.Min(1, t));
      float px = a.X + t * dx - point.X;
      float py = a.Y + t * dy - point.Y;

      return (float)System.Math.Sqrt(px * px + py * py);
    }

    private static float Distance(IntPoint point, Point center)
    {
      float dx = point.X - center.X;
      float dy = point.Y - center.Y;

      return (float)System.Math.Sqrt(dx * dx + dy * dy);
    }
  }
}
