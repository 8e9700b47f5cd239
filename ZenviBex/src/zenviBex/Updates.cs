/*
 * The constructor shows the installed library version, asks PhidgetDownloads for the latest one,
 * and enables the download button only when the latest is newer; any failure leaves the button
 * disabled and shows the reason. A click downloads the installer into the temp folder with
 * progress. downloadCompleted then either reports the error and re-enables the button, or has the
 * owning Form1 stop its service and starts the downloaded file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Phidget22;
using PhidgetDownloads;

namespace zenviBex
{
    /// <summary>
    /// Shows the installed and the latest library version, and offers the latest installer when
    /// it is newer. The installer is run after the network server has been stopped, since it
    /// replaces the library the server uses.
    /// </summary>
    public class Updates : Form
    {
        private Form1 owner;
        /// <summary>
        /// Set only when the version lookup succeeds, which is also the only case that can enable
        /// downloadBtn, so downloadBtn_Click can use it.
        /// </summary>
        private PhidgetDownloadVersionInfoItem latest = null;

        private Label label1;
        private TextBox installedVersionTxt;
        private Label label2;
        private TextBox latestVersionTxt;
        private Label statusLbl;
        private Button downloadBtn;
        private Button closeBtn;
        private ProgressBar downloadProgress;

        public Updates(Form1 owner)
        {
            InitializeComponent();
            this.owner = owner;
            installedVersionTxt.Text = Phidget.LibraryVersion;
            downloadBtn.Enabled = false;
            try
            {
                latest = PhidgetDownloads.getLibraryVersions().latest;
                Version latestVersion = PhidgetDownloads.parseVersion(latest.version);
                latestVersionTxt.Text = latestVersion.ToString();
                // Compared as System.Version, so 1.2.10 counts as newer than 1.2.9, which a plain
                // string comparison would get wrong.
                if (latestVersion > new Version(Phidget.LibraryVersion))
                {
                    statusLbl.Text = "A newer version of the Phidget22 library is available.";
                    downloadBtn.Enabled = true;
                }
                else
                    statusLbl.Text = "The Phidget22 library is up to date.";
            }
            catch (Exception ex)
            {
                statusLbl.Text = "Unable to check for updates: " + ex.Message;
            }
        }

        private void downloadBtn_Click(object sender, EventArgs e)
        {
            try
            {
                string path = Path.Combine(Path.GetTempPath(), latest.file);
                downloadBtn.Enabled = false;
                // downloadProgress is added to Controls before downloadBtn and has the same
                // bounds, so it sits in front of the button and covers it while visible.
                downloadProgress.Visible = true;
                downloadProgress.Value = 0;
                var wc = new WebClient();
                // WebClient raises these events through the UI thread's synchronization context
                // when started from it, so the handlers can update controls directly.
                wc.DownloadProgressChanged += (s, a) => downloadProgress.Value = a.ProgressPercentage;
                wc.DownloadFileCompleted += (s, a) => downloadCompleted(a, path);
                statusLbl.Text = "Downloading " + latest.file + "...";
                wc.DownloadFileAsync(new Uri(latest.url), path);
            }
            catch (Exception ex)
            {
                // A failure before the download starts, such as a malformed URL, takes the same
                // path as a failed download: the message is shown and the button is enabled again.
                downloadCompleted(new AsyncCompletedEventArgs(ex, false, null), null);
            }
        }

        private void downloadCompleted(AsyncCompletedEventArgs e, string path)
        {
            downloadProgress.Visible = false;
            if (e.Error != null)
            {
                statusLbl.Text = "Error downloading: " + e.Error.Message;
                downloadBtn.Enabled = true;
                return;
            }
            statusLbl.Text = "Downloaded to " + path;
            try
            {
                // Stopping the service comes first; if it throws, the installer is not started and
                // the error box appears instead.
                owner.tryStopService();
                System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error starting the installer: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.installedVersionTxt = new TextBox();
            this.label2 = new Label();
            this.latestVersionTxt = new TextBox();
            this.statusLbl = new Label();
            this.downloadBtn = new Button();
            this.closeBtn = new Button();
            this.downloadProgress = new ProgressBar();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Installed Version:";
            // 
            // installedVersionTxt
            // 
            this.installedVersionTxt.Location = new Point(110, 12);
            this.installedVersionTxt.Name = "installedVersionTxt";
            this.installedVersionTxt.ReadOnly = true;
            this.installedVersionTxt.Size = new Size(80, 20);
            this.installedVersionTxt.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Text = "Latest Version:";
            // 
            // latestVersionTxt
            // 
            this.latestVersionTxt.Location = new Point(110, 38);
            this.latestVersionTxt.Name = "latestVersionTxt";
            this.latestVersionTxt.ReadOnly = true;
            this.latestVersionTxt.Size = new Size(80, 20);
            this.latestVersionTxt.TabStop = false;
            // 
            // statusLbl
            // 
            this.statusLbl.Location = new Point(12, 68);
            this.statusLbl.Name = "statusLbl";
            this.statusLbl.Size = new Size(322, 40);
            // 
            // downloadBtn
            // 
            this.downloadBtn.Location = new Point(12, 115);
            this.downloadBtn.Name = "downloadBtn";
            this.downloadBtn.Size = new Size(150, 23);
            this.downloadBtn.TabIndex = 0;
            this.downloadBtn.Text = "Download and Install";
            this.downloadBtn.Click += new EventHandler(this.downloadBtn_Click);
            // 
            // downloadProgress
            // 
            this.downloadProgress.Location = new Point(12, 115);
            this.downloadProgress.Name = "downloadProgress";
            this.downloadProgress.Size = new Size(150, 23);
            this.downloadProgress.Visible = false;
            // 
            // closeBtn
            // 
            this.closeBtn.DialogResult = DialogResult.Cancel;
            this.closeBtn.Location = new Point(259, 115);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new Size(75, 23);
            this.closeBtn.TabIndex = 1;
            this.closeBtn.Text = "Close";
            // 
            // Updates
            // 
            this.CancelButton = this.closeBtn;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(346, 150);
            this.Controls.Add(this.downloadProgress);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.installedVersionTxt);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.latestVersionTxt);
            this.Controls.Add(this.statusLbl);
            this.Controls.Add(this.downloadBtn);
            this.Controls.Add(this.closeBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Updates";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Check for Updates";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
