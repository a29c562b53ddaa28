// Stand-in for AForge.NET: a point with single precision coordinates.
using System;

namespace AForge
{
  /// <summary>
  /// Unlike AForge's Point, this stub defines no operators, not even ==.
  /// </summary>
  public struct Point : IEquatable<Point>
  {
    public float X;

    public float Y;

    public Point(float x, float y)
    {
      X = x;
      Y = y;
    }

    public float DistanceTo(Point anotherPoint)
    {
      float dx = X - anotherPoint.X;
      float dy = Y - anotherPoint.Y;

      return (float)System.Math.Sqrt(dx * dx + dy * dy);
    }

    public bool Equals(Point other)
    {
      return X == other.X && Y == other.Y;
    }

    public override bool Equals(object obj)
    {
      return obj is Point && Equals((Point)obj);
    }

    public override int GetHashCode()
    {
      return X.GetHashCode() * 397 ^ Y.GetHashCode();
    }
  }
}
