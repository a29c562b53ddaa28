// Stand-in for AForge.NET: convolution of a grey image with an integer kernel.
namespace AForge.Imaging.Filters
{
  public unsafe class Convolution
  {
    private int[,] kernel;
    private int divisor;

    /// <summary>
    /// The kernel has odd sides; its centre lies on the pixel being computed. Results are divided
    /// by the sum of the kernel.
    /// </summary>
    public Convolution(int[,] kernel)
    {
      this.kernel = kernel;
      foreach (int weight in kernel)
      {
        divisor += weight;
      }
    }

    /// <summary>
    /// A new image of the same size. Pixels outside the source count as 0, and results are
    /// clamped to 0..255.
    /// </summary>
    public UnmanagedImage Apply(UnmanagedImage image)
    {
      int width = image.Width;
      int height = image.Height;
      int rows = kernel.GetLength(0);
      int columns = kernel.GetLength(1);
      UnmanagedImage result = UnmanagedImage.Create(width, height);
      byte* source = image.Pixels;
      byte* target = result.Pixels;

      for (int y = 0; y < height; y++)
      {
        for (int x = 0; x < width; x++)
        {
          int sum = 0;
          for (int i = 0; i < rows; i++)
          {
            int sy = y + i - rows / 2;
            if (sy < 0 || sy >= height)
            {
              continue;
            }
            for (int j = 0; j < columns; j++)
            {
              int sx = x + j - columns / 2;
              if (sx < 0 || sx >= width)
              {
                continue;
              }
              sum += kernel[i, j] * source[sy * width + sx];
            }
          }
          sum /= divisor;
          target[y * width + x] = (byte)(sum < 0 ? 0 : sum > 255 ? 255 : sum);
        }
      }
      return result;
    }
  }
}
