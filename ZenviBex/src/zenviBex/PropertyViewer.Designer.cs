namespace zenviBex
{
    partial class PropertyViewer
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.propsTxtBox = new System.Windows.Forms.RichTextBox();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // propsTxtBox
            // 
            this.propsTxtBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propsTxtBox.BackColor = System.Drawing.Color.White;
            this.propsTxtBox.Location = new System.Drawing.Point(12, 12);
            this.propsTxtBox.Name = "propsTxtBox";
            this.propsTxtBox.ReadOnly = true;
            this.propsTxtBox.Size = new System.Drawing.Size(404, 449);
            this.propsTxtBox.TabIndex = 0;
            this.propsTxtBox.Text = "";
            this.propsTxtBox.WordWrap = false;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // PropertyViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(428, 473);
            this.Controls.Add(this.propsTxtBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "PropertyViewer";
            this.Text = "PropertyViewer";
            this.Load += new System.EventHandler(this.PropertyViewer_Load);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.RichTextBox propsTxtBox;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
    }
}
