namespace Segmentation
{
  internal partial class SliceParameters
  {
    internal int Pic_X
    {
      get { return picX; }
      set { picX = value; }
    }

    /// <summary>
    /// An entry stands for something to build only while its Z range is not empty; one whose
    /// LowZ equals HighZ is kept in the index but not returned by GetAllEntries.
    /// </summary>
    internal bool HasWarningOrError
    {
      get { return lowZ != highZ; }
    }
  }
}
