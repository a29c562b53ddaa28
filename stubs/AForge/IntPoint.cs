// Stand-in for AForge.NET: a point with integer coordinates.
using System;

namespace AForge
{
  /// <summary>
  /// Unlike AForge's IntPoint, this stub has only +, not == or -.
  /// </summary>
  public struct IntPoint : IEquatable<IntPoint>
  {
    public int X;

    public int Y;

    public IntPoint(int x, int y)
    {
      X = x;
      Y = y;
    }

    public float DistanceTo(IntPoint anotherPoint)
    {
      int dx = X - anotherPoint.X;
      int dy = Y - anotherPoint.Y;

      return (float)System.Math.Sqrt(dx * dx + dy * dy);
    }

    public static IntPoint operator +(IntPoint point1, IntPoint point2)
    {
      return new IntPoint(point1.X + point2.X, point1.Y + point2.Y);
    }

    public bool Equals(IntPoint other)
    {
      return X == other.X && Y == other.Y;
    }

    public override bool Equals(object obj)
    {
      return obj is IntPoint && Equals((IntPoint)obj);
    }

    public override int GetHashCode()
    {
      return X * 397 ^ Y;
    }
  }
}
