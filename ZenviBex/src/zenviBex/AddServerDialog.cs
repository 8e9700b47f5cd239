/*
 * Modal form whose caller reads the public text boxes (name, address, port pre-filled with 5661,
 * masked password) after it closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace zenviBex
{
    /// <summary>
    /// Asks for a server that discovery does not find.
    /// </summary>
    public class AddServerDialog : Form
    {
        public TextBox serverNameTxt;
        public TextBox addressTxt;
        public TextBox portTxt;
        public TextBox passTxt;
        private Button okBtn;
        private Button cancelBtn;

        public AddServerDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// okBtn has no DialogResult of its own, so the result is set here before closing.
        /// </summary>
        private void okBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.serverNameTxt = new TextBox();
            this.addressTxt = new TextBox();
            this.portTxt = new TextBox();
            this.passTxt = new TextBox();
            this.okBtn = new Button();
            this.cancelBtn = new Button();
            this.SuspendLayout();
            string[] labels = { "Server Name:", "Address:", "Port:", "Password:" };
            TextBox[] boxes = { serverNameTxt, addressTxt, portTxt, passTxt };
            for (int i = 0; i < boxes.Length; i++)
            {
                Label l = new Label();
                l.AutoSize = true;
                l.Location = new Point(12, 15 + i * 26);
                l.Text = labels[i];
                boxes[i].Location = new Point(95, 12 + i * 26);
                boxes[i].Size = new Size(190, 20);
                boxes[i].TabIndex = i;
                this.Controls.Add(l);
                this.Controls.Add(boxes[i]);
            }
            this.serverNameTxt.Name = "serverNameTxt";
            this.addressTxt.Name = "addressTxt";
            this.portTxt.Name = "portTxt";
            this.portTxt.Text = "5661";
            this.passTxt.Name = "passTxt";
            this.passTxt.UseSystemPasswordChar = true;
            // 
            // okBtn
            // 
            this.okBtn.Location = new Point(129, 120);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new Size(75, 23);
            this.okBtn.TabIndex = 4;
            this.okBtn.Text = "OK";
            this.okBtn.Click += new EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new Point(210, 120);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new Size(75, 23);
            this.cancelBtn.TabIndex = 5;
            this.cancelBtn.Text = "Cancel";
            // 
            // AddServerDialog
            // 
            this.AcceptButton = this.okBtn;
            this.CancelButton = this.cancelBtn;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(297, 155);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddServerDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add Server";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
