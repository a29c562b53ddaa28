namespace T3DShellExtension
{
    partial class UserControlMetadata
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.PropertyGrid propertyGridMetadata;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.PictureBox pictureBoxSlice;
        private System.Windows.Forms.TrackBar trackBar1;
        
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGridMetadata = new System.Windows.Forms.PropertyGrid();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.pictureBoxSlice = new System.Windows.Forms.PictureBox();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSlice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // propertyGridMetadata
            // 
            this.propertyGridMetadata.Dock = System.Windows.Forms.DockStyle.Top;
            this.propertyGridMetadata.Location = new System.Drawing.Point(0, 0);
            this.propertyGridMetadata.Name = "propertyGridMetadata";
            this.propertyGridMetadata.Size = new System.Drawing.Size(339, 230);
            this.propertyGridMetadata.TabIndex = 0;
            this.propertyGridMetadata.ToolbarVisible = false;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.pictureBoxSlice);
            this.panelBottom.Controls.Add(this.trackBar1);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBottom.Location = new System.Drawing.Point(0, 230);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(339, 192);
            this.panelBottom.TabIndex = 1;
            // 
            // pictureBoxSlice
            // 
            this.pictureBoxSlice.BackColor = System.Drawing.Color.Black;
            this.pictureBoxSlice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxSlice.Location = new System.Drawing.Point(23, 0);
            this.pictureBoxSlice.Name = "pictureBoxSlice";
            this.pictureBoxSlice.Size = new System.Drawing.Size(316, 192);
            this.pictureBoxSlice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxSlice.TabIndex = 1;
            this.pictureBoxSlice.TabStop = false;
            // 
            // trackBar1
            // 
            this.trackBar1.AutoSize = false;
            this.trackBar1.BackColor = System.Drawing.Color.White;
            this.trackBar1.Dock = System.Windows.Forms.DockStyle.Left;
            this.trackBar1.LargeChange = 10;
            this.trackBar1.Location = new System.Drawing.Point(0, 0);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.trackBar1.Size = new System.Drawing.Size(23, 192);
            this.trackBar1.TabIndex = 0;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            // 
            // UserControlMetadata
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.propertyGridMetadata);
            this.Name = "UserControlMetadata";
            this.Size = new System.Drawing.Size(339, 422);
            this.panelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSlice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion


    }
}
