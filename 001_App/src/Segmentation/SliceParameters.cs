/*
 * Holds one slice's settings: a picture position, a Z range from LowZ to HighZ, and two flags.
 */
using Segmentation;

namespace Segmentation
{
  internal partial class SliceParameters
  {
    private int picX;
    private int picY;
    private double lowZ;
    private double highZ;
    private bool isManual;
    private bool isThickener;

    /// <summary>
    /// Assigns through the properties; IsManual and IsThickener keep their default false until set
    /// afterwards.
    /// </summary>
    internal SliceParameters(int pic_x, int pic_y, double lowZ, double highZ)
    {
      Pic_X = pic_x;
      Pic_Y = pic_y;
      LowZ = lowZ;
      HighZ = highZ;
    }

    internal int Pic_Y
    {
      get { return picY; }
      set { picY = value; }
    }

    internal double LowZ
    {
      get { return lowZ; }
      set { lowZ = value; }
    }

    internal double HighZ
    {
      get { return highZ; }
      set { highZ = value; }
    }

    internal bool IsManual
    {
      get { return isManual; }
      set { isManual = value; }
    }

    internal bool IsThickener
    {
      get { return isThickener; }
      set { isThickener = value; }
    }
  }
}
