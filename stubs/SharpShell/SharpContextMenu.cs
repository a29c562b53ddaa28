// Stand-in for SharpShell: the context menu handler base, driven by Explorer's stand-in host.
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharpShell.SharpContextMenu
{
  public abstract class SharpContextMenu
  {
    public IEnumerable<string> SelectedItemPaths { get; private set; }

    protected abstract bool CanShowMenu();

    protected abstract ContextMenuStrip CreateMenu();

    /// <summary>
    /// Explorer's part: the menu for the selected paths, or null when the handler shows none.
    /// </summary>
    public ContextMenuStrip QueryContextMenu(IEnumerable<string> selectedItemPaths)
    {
      SelectedItemPaths = selectedItemPaths;
      return CanShowMenu() ? CreateMenu() : null;
    }
  }
}
