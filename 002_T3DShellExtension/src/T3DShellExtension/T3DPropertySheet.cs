/*
 * Offers a property page for exactly one selected .t3d file, built from a metadata user control;
 * errors either hide the sheet or yield no pages.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SharpShell.Attributes;
using SharpShell.SharpPropertySheet;

namespace T3DShellExtension
{

  [Guid("083AA871-4EB1-4057-AA2F-622E5C0B33D2")]
  [ComVisible(true)]
  [COMServerAssociation(AssociationType.ClassOfExtension, ".t3d")]
  public class T3DPropertySheet : SharpPropertySheet
  {
    protected override bool CanShowSheet()
    {
      try
      {
        var selectedCount = SelectedItemPaths.Count();
        // Needs a single selection with a case-insensitive .t3d extension; none or several items
        // return false.
        return selectedCount == 1 && (
          from s in SelectedItemPaths
          where Path.GetExtension(s).ToLower() == ".t3d"
          select s).Count() == SelectedItemPaths.Count();
      }
      catch
      {
      }

      return false;
    }

    protected override IEnumerable<SharpPropertyPage> CreatePages()
    {
      try
      {
        // If building the page throws, an empty array is returned and no extra page appears.
        var iconPage = new UserControlMetadata();

        return new[] {iconPage};

      }
      catch { }

      return new SharpPropertyPage[0];
    }
  }
}
