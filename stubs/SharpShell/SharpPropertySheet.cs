// Stand-in for SharpShell: the property sheet and page bases, driven by Explorer's stand-in host.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SharpShell.SharpPropertySheet
{
  public abstract class SharpPropertySheet
  {
    private List<SharpPropertyPage> pages = new List<SharpPropertyPage>();

    public IEnumerable<string> SelectedItemPaths { get; private set; }

    protected abstract bool CanShowSheet();

    protected abstract IEnumerable<SharpPropertyPage> CreatePages();

    /// <summary>
    /// Explorer's part: the initialised pages for the selected paths, none when the sheet does not show.
    /// </summary>
    public IList<SharpPropertyPage> OpenSheet(IEnumerable<string> selectedItemPaths)
    {
      SelectedItemPaths = selectedItemPaths;
      pages = CanShowSheet() ? CreatePages().ToList() : new List<SharpPropertyPage>();
      foreach (var page in pages)
        page.OnPropertyPageInitialised(this);
      return pages;
    }

    /// <summary>
    /// Explorer's part: the sheet is closed with OK, Cancel or neither.
    /// </summary>
    public void CloseSheet(DialogResult result)
    {
      foreach (var page in pages)
      {
        if (result == DialogResult.OK)
          page.OnPropertySheetOK();
        else if (result == DialogResult.Cancel)
          page.OnPropertySheetCancel();
        page.OnPropertySheetClose();
      }
    }
  }

  public class SharpPropertyPage : UserControl
  {
    public string PageTitle { get; set; }

    public Icon PageIcon { get; set; }

    protected internal virtual void OnPropertyPageInitialised(SharpPropertySheet parent)
    {
    }

    protected internal virtual void OnPropertySheetOK()
    {
    }

    protected internal virtual void OnPropertySheetCancel()
    {
    }

    protected internal virtual void OnPropertySheetClose()
    {
    }
  }
}
