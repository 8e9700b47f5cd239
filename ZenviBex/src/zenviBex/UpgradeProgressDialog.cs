using System;
using System.Drawing;
using System.Windows.Forms;

namespace zenviBex
{
    /// <summary>
    /// Modal window shown while a firmware image is sent. The worker that sends it closes the
    /// window when it is done.
    /// </summary>
    public class UpgradeProgressDialog : Form
    {
        public enum FirmwareChangeMode { UPGRADE, DOWNGRADE }

        private Label statusLbl;
        private ProgressBar progressBar;
        private FirmwareUpgradeController _firmwareUpgrader;

        public UpgradeProgressDialog(FirmwareChangeMode mode)
        {
            this.statusLbl = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            this.statusLbl.Location = new Point(12, 12);
            this.statusLbl.Size = new Size(300, 20);
            this.statusLbl.Text = (mode == FirmwareChangeMode.DOWNGRADE ? "Downgrading" : "Upgrading") + " firmware - do not unplug the device.";
            this.progressBar.Location = new Point(12, 38);
            this.progressBar.Size = new Size(300, 23);
            this.ClientSize = new Size(324, 73);
            this.Controls.AddRange(new Control[] { this.statusLbl, this.progressBar });
            // No close box: the window stays until the upgrade has finished.
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Firmware " + (mode == FirmwareChangeMode.DOWNGRADE ? "Downgrade" : "Upgrade");
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The upgrade whose progress the bar shows.
        /// </summary>
        public FirmwareUpgradeController firmwareUpgrader
        {
            get { return _firmwareUpgrader; }
            set
            {
                if (_firmwareUpgrader != null)
                    _firmwareUpgrader.progressChanged -= showProgress;
                _firmwareUpgrader = value;
                if (_firmwareUpgrader != null)
                    _firmwareUpgrader.progressChanged += showProgress;
            }
        }

        void showProgress(double progress)
        {
            // Progress comes from the upgrading thread. Before the window has a handle or after it
            // is gone there is nothing to show.
            try
            {
                if (IsHandleCreated)
                    BeginInvoke((Action)(() => progressBar.Value = (int)Math.Round(progress * 100)));
            }
            catch (InvalidOperationException) { }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            firmwareUpgrader = null;
            base.OnFormClosed(e);
        }
    }
}
