// Stand-in for SharpShell: the icon handler base, driven by Explorer's stand-in host.
using System.Drawing;

namespace SharpShell.SharpIconHandler
{
  public abstract class SharpIconHandler
  {
    public string SelectedItemPath { get; private set; }

    protected abstract Icon GetIcon(bool smallIcon, uint iconSize);

    protected Icon GetIconSpecificSize(Icon icon, Size size)
    {
      return new Icon(icon, size);
    }

    /// <summary>
    /// Explorer's part: the icon of one file at the given size.
    /// </summary>
    public Icon GetIconFor(string path, bool smallIcon, uint iconSize)
    {
      SelectedItemPath = path;
      return GetIcon(smallIcon, iconSize);
    }
  }
}
