/*
 * Modal form with one masked text box. The caller reads passTxt after OK or Enter give
 * DialogResult.OK; Cancel or Escape give DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace zenviBex
{
    /// <summary>
    /// Asks for the password of a locked remote server.
    /// </summary>
    public class PasswordDialog : Form
    {
        public TextBox passTxt;
        private Label label1;
        private Button okBtn;
        private Button cancelBtn;

        public PasswordDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.passTxt = new TextBox();
            this.okBtn = new Button();
            this.cancelBtn = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Password:";
            // 
            // passTxt
            // 
            this.passTxt.Location = new Point(80, 12);
            this.passTxt.Name = "passTxt";
            this.passTxt.Size = new Size(205, 20);
            this.passTxt.TabIndex = 0;
            this.passTxt.UseSystemPasswordChar = true;
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = DialogResult.OK;
            this.okBtn.Location = new Point(129, 42);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new Size(75, 23);
            this.okBtn.TabIndex = 1;
            this.okBtn.Text = "OK";
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new Point(210, 42);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new Size(75, 23);
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.Text = "Cancel";
            // 
            // PasswordDialog
            // 
            this.AcceptButton = this.okBtn;
            this.CancelButton = this.cancelBtn;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(297, 77);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.passTxt);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Enter Server Password";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
