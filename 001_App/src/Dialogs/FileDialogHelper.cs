/*
 * Wraps the WinForms open, save and folder dialogs so callers get plain paths back: each method
 * shows its dialog modally, reads the choice only on OK, then disposes it and forces a collection.
 * On cancel the open method returns null, the others an empty string.
 */
using System;
using System.Windows.Forms;

namespace Dialogs
{
    static class FileDialogHelper
    {
        //here a function has been created that allows a single or multiple file selects to be abstracted to a single return

        internal static string[] ShowOpenFilesDialog(string[] extensions, bool multiselect)
		{
            string[] result = null;
            OpenFileDialog dialog = new OpenFileDialog();
            // The filter is a label, a pipe, then semicolon-joined patterns, so extensions must be
            // patterns: {"*.obj","*.fbx"} gives "Models |*.obj;*.fbx".
            dialog.Filter = "Models |" + string.Join(";", extensions);
            dialog.Multiselect = multiselect;
            if (dialog.ShowDialog() == DialogResult.OK)
                result = dialog.FileNames;
            dialog.Dispose(); dialog = null; GC.Collect();
            return result;
        }

        internal static string ShowSaveFileDialog(string fileName, string[] extensions)
		{
            string result = "";
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Melvivio |" + string.Join(";", extensions);
            dialog.FileName = fileName;
            // The save dialog always starts in the user's documents folder.
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (dialog.ShowDialog() == DialogResult.OK)
                result = dialog.FileName;
            dialog.Dispose(); dialog = null; GC.Collect();
            return result;
        }

        internal static string ShowFolderDialog()
		{
            string path = "";
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
                path = dialog.SelectedPath;
            dialog.Dispose(); dialog = null; GC.Collect();
            return path;
        }
    }
}
