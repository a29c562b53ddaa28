// Stand-in for AForge.NET: measures of a set of points.
using System.Collections.Generic;

namespace AForge.Math.Geometry
{
  public static class PointsCloud
  {
    /// <summary>
    /// The mean of the points.
    /// </summary>
    public static Point GetCenterOfGravity(IEnumerable<IntPoint> cloud)
    {
      int count = 0;
      double sumX = 0;
      double sumY = 0;

      foreach (IntPoint point in cloud)
      {
        sumX += point.X;
        sumY += point.Y;
        count++;
      }
      return new Point((float)(sumX / count), (float)(sumY / count));
    }

    /// <summary>
    /// The smallest and largest X and Y of the points; both corners are inclusive.
    /// </summary>
    public static void GetBoundingRectangle(IEnumerable<IntPoint> cloud, out IntPoint minXY, out IntPoint maxXY)
    {
      int minX = int.MaxValue;
      int minY = int.MaxValue;
      int maxX = int.MinValue;
      int maxY = int.MinValue;

      foreach (IntPoint point in cloud)
      {
        if (point.X < minX) minX = point.X;
        if (point.Y < minY) minY = point.Y;
        if (point.X > maxX) maxX = point.X;
        if (point.Y > maxY) maxY = point.Y;
      }
      minXY = new IntPoint(minX, minY);
      maxXY = new IntPoint(maxX, maxY);
    }
  }
}
