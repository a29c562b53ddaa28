using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using tangible.Melvivio;

namespace T3DShellExtension
{
    public partial class UserControlMetadata : SharpShell.SharpPropertySheet.SharpPropertyPage
    {
        FileStream fileStream;
        RandomAccessMelvivioFileFormat file;


        public UserControlMetadata()
        {
            this.InitializeComponent();
            this.PageTitle = "Melvivio";
            this.PageIcon = Properties.Resources.Melvivio;
        }

        /// <summary>
        /// Called when a property page is initialised.
        /// </summary>
        /// <param name="parent">The parent.</param>
        protected override void OnPropertyPageInitialised(SharpShell.SharpPropertySheet.SharpPropertySheet parent)
        {
            try
            {
                string filePath = parent.SelectedItemPaths.First();

                // Opened read-only with ReadWrite sharing, so other programs can still write the
                // job file while the page holds it.
                fileStream =
                    new FileStream(
                        filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                file =
                    new RandomAccessMelvivioFileFormat(fileStream);

                propertyGridMetadata.SelectedObject = file.Metadata;

                // Slider values are zero-based frame indices; 120 frames give positions 0 to 119.
                trackBar1.Maximum = file.FrameCount - 1;
                // Called directly so the first frame shows before the slider is moved.
                trackBar1_ValueChanged(trackBar1, EventArgs.Empty);
            }
            catch
            {
                // Any failure leaves file null, so the slider handler shows no image.
                file = null;
            }
        }

        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            if (pictureBoxSlice.Image != null)
            {
                var i = pictureBoxSlice.Image;
                // Detached before disposal so the picture box never paints a disposed image.
                pictureBoxSlice.Image = null;
                i.Dispose();
            }
            
            if (file != null)
            {
                // GDI+ needs the frame stream open for as long as this image lives.
                pictureBoxSlice.Image =
                    System.Drawing.Image.FromStream(
                        file.GetFrame(trackBar1.Value));
            }
        }

        /// <summary>
        /// Called when the property sheet is closed (OK, Cancel or Apply).
        /// </summary>
        protected override void OnPropertySheetClose()
        {
            this.Free();
        }

        /// <summary>
        /// Called when [property sheet ok].
        /// </summary>
        protected override void OnPropertySheetOK()
        {
            this.Free();
        }

        /// <summary>
        /// Called when [property sheet cancel].
        /// </summary>
        protected override void OnPropertySheetCancel()
        {
            this.Free();
        }

        /// <summary>
        /// Reached from close, OK and cancel alike; closing an already closed FileStream does
        /// nothing.
        /// </summary>
        void Free()
        {
            if (fileStream != null)
            {
                fileStream.Close();
                fileStream.Dispose();
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.PropertySheet"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
