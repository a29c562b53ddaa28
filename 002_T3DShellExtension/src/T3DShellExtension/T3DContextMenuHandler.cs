/*
 * Adds a "Send to Melvivio..." entry to the Explorer context menu for .t3d files, offered only
 * when every selected item has that extension; clicking it opens a dialog that receives all
 * selected paths.
 */
using System.Linq;
using System.Runtime.InteropServices;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;
using System.Windows.Forms;

namespace T3DShellExtension
{
  [ComVisible(true)]
  [COMServerAssociation(AssociationType.ClassOfExtension, ".t3d")]
  [Guid("31A26691-8F05-4CC4-A1AD-9039849B1059")]
  public class T3DContextMenuHandler : SharpContextMenu
  {

    protected override bool CanShowMenu()
    {
      try
      {
        // ToLower makes the check case-insensitive, so .T3D also counts; any exception hides the
        // menu.
        return (from s in SelectedItemPaths
                where System.IO.Path.GetExtension(s).ToLower() == ".t3d"
                select s).Count() == SelectedItemPaths.Count();
      }
      catch { }
      return false;
    }


    protected override ContextMenuStrip CreateMenu()
    {
      var menu = new ContextMenuStrip();

      var printFileTask = new ToolStripMenuItem
      {
        Text = "Send to Melvivio...",
        Image = Properties.Resources.Melvivio16
      };

      printFileTask.Click += (sender, args) => SendToPrinter();

      menu.Items.Add(printFileTask);

      return menu;
    }

    private void SendToPrinter()
    {
      // The dialog is modal, so this call blocks until it closes, and the form is disposed
      // afterwards.
      using (var form = new FormSendtoPrinter {Files = SelectedItemPaths})
        form.ShowDialog();
    }
  }
}
