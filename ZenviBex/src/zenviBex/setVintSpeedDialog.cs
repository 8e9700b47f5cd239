using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Phidget22;

namespace zenviBex
{
    /// <summary>
    /// Asks for the communication speed of a VINT device's hub port. vintSpeed is in bps; 0 lets
    /// the hub pick (Auto).
    /// </summary>
    public class setVintSpeedDialog : Form
    {
        static readonly int[] speeds = { 0, 100000, 250000, 500000, 1000000 };

        private ComboBox speedCmb;
        private Button okBtn;
        private Button cancelBtn;

        /// <summary>
        /// openedChannel is a channel of the device, open while the dialog shows; the list starts at
        /// the speed it runs at now.
        /// </summary>
        public setVintSpeedDialog(Phidget openedChannel)
        {
            this.speedCmb = new ComboBox();
            this.okBtn = new Button();
            this.cancelBtn = new Button();
            this.SuspendLayout();
            this.speedCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.speedCmb.Location = new Point(12, 12);
            this.speedCmb.Size = new Size(273, 21);
            this.speedCmb.Items.AddRange(speeds.Select(s => (object)(s == 0 ? "Auto" : s.ToString("N0") + " bps")).ToArray());
            this.speedCmb.SelectedIndex = Math.Max(0, Array.IndexOf(speeds, openedChannel.HubPortSpeed));
            this.okBtn.DialogResult = DialogResult.OK;
            this.okBtn.Location = new Point(129, 42);
            this.okBtn.Size = new Size(75, 23);
            this.okBtn.Text = "OK";
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new Point(210, 42);
            this.cancelBtn.Size = new Size(75, 23);
            this.cancelBtn.Text = "Cancel";
            this.AcceptButton = this.okBtn;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new Size(297, 77);
            this.Controls.AddRange(new Control[] { this.speedCmb, this.okBtn, this.cancelBtn });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Set Hub Port Speed";
            this.ResumeLayout(false);
        }

        public int vintSpeed
        {
            get { return speeds[speedCmb.SelectedIndex]; }
        }
    }
}
