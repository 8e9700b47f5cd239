/*
 * Shows a fixed dialog for a network device whose firmware is out of date, with the installed and
 * latest versions, a button to save the firmware file and a button to open the device's web page.
 * The constructor fills the read-only boxes from the two items it is given and keeps them for the
 * click handlers. downloadBtn_Click asks for a save path and starts an asynchronous download. The
 * progress and completion events then move the progress bar and enable OK again. okBtn_Click
 * returns OK and closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using PhidgetDownloads;

namespace zenviBex
{
    public class NetworkPhidgetUpgrade : Form
    {
        public NetworkPhidgetUpgrade(_PhidgetSBC_ListItem sbc, PhidgetDownloadVersionInfoItem download)
        {
            InitializeComponent();
            // Without a close box, OK is the only way out, so disabling it keeps the dialog open
            // during a download.
            ControlBox = false;
            this.sbc = sbc;
            this.download = download;
            // Both items are read here, so a null argument throws NullReferenceException before
            // the form is shown.
            deviceTxt.Text = sbc.deviceName;
            installedVersionTxt.Text = sbc.firmware;
            // Drops the last nine characters. A version shorter than nine throws
            // ArgumentOutOfRangeException.
            latestVersionTxt.Text = download.version.Substring(0, download.version.Length - 9);
            downloadBtn.Focus();
        }

        /// <summary>
        /// The download item supplies the file name and URL, and sbc supplies the address the web
        /// page is opened at.
        /// </summary>
        private _PhidgetSBC_ListItem sbc = null;
        private PhidgetDownloadVersionInfoItem download = null;

        private IContainer components = null;
        private Label label1;
        private TextBox installedVersionTxt;
        private Label label2;
        private TextBox latestVersionTxt;
        private Label label3;
        private TextBox deviceTxt;
        private Label label4;
        private Button okBtn;
        private Button downloadBtn;
        private Button openBtn;
        private SaveFileDialog saveFileDialog1;
        private ProgressBar downloadProgress;

        private void NetworkPhidgetUpgrade_Load(object sender, EventArgs e)
        {
        }

        private void downloadBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // The file name from the download item is offered as the default save name.
                saveFileDialog1.FileName = download.file;
                // Cancelling the save dialog leaves the form as it was.
                if (saveFileDialog1.ShowDialog(this) != DialogResult.OK)
                    return;
                // The progress bar has the same location and size as the download button and is
                // added to Controls first, so it covers the button while visible.
                downloadProgress.Visible = true;
                downloadProgress.Value = 0;
                var wc = new WebClient();
                // Started from the UI thread, WebClient raises these events there, so the handlers
                // can touch controls directly.
                wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(Wc_DownloadProgressChanged);
                wc.DownloadFileCompleted += new AsyncCompletedEventHandler(Wc_DownloadFileCompleted);
                // OK stays disabled until the completion handler runs, so the dialog can't be
                // dismissed while the file is being written.
                okBtn.Enabled = false;
                // This returns at once. A malformed URL string throws here and is handled by the
                // catch below.
                wc.DownloadFileAsync(new Uri(download.url), saveFileDialog1.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error upgrading: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // This undoes the earlier steps so the form is usable again after a failed start.
                downloadProgress.Visible = false;
                okBtn.Enabled = true;
            }
        }

        /// <summary>
        /// Also runs when the download fails, so the UI is restored and the client released in
        /// both cases.
        /// </summary>
        private void Wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            if (e.Error != null)
                MessageBox.Show(this, "Error upgrading: " + e.Error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            downloadProgress.Visible = false;
            okBtn.Enabled = true;
            openBtn.Focus();
        }

        private void Wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage runs from 0 to 100, which matches the progress bar's default
            // range.
            downloadProgress.Value = e.ProgressPercentage;
        }

        private void openBtn_Click(object sender, EventArgs e)
        {
            // Shell-launches the URL, so the device page opens in the default browser.
            Program.Open("http://" + sbc.addr + "/index.html");
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // Setting DialogResult ends a modal dialog. Close also ends it when the form was shown
            // without ShowDialog.
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton makes Enter press OK. The fixed border without maximize or minimize keeps
        /// the client area at 346 by 260.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.installedVersionTxt = new TextBox();
            this.label2 = new Label();
            this.latestVersionTxt = new TextBox();
            this.label3 = new Label();
            this.deviceTxt = new TextBox();
            this.label4 = new Label();
            this.okBtn = new Button();
            this.downloadBtn = new Button();
            this.openBtn = new Button();
            this.saveFileDialog1 = new SaveFileDialog();
            this.downloadProgress = new ProgressBar();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(14, 75);
            this.label1.Name = "label1";
            this.label1.Size = new Size(201, 117);
            this.label1.TabIndex = 0;
            this.label1.Text = "This network Phidget is out of date.\r\n\r\nTo upgrade the firmware:\r\n\r\n1. Download the latest firmware\r\n\r\n2. Open the web interface\r\n\r\n3. Upgrade Firmware from the System tab";
            // 
            // installedVersionTxt
            // 
            this.installedVersionTxt.Location = new Point(114, 38);
            this.installedVersionTxt.Name = "installedVersionTxt";
            this.installedVersionTxt.ReadOnly = true;
            this.installedVersionTxt.Size = new Size(62, 20);
            this.installedVersionTxt.TabIndex = 4;
            this.installedVersionTxt.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(14, 41);
            this.label2.Name = "label2";
            this.label2.Size = new Size(94, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Installed Firmware:";
            // 
            // latestVersionTxt
            // 
            this.latestVersionTxt.Location = new Point(272, 38);
            this.latestVersionTxt.Name = "latestVersionTxt";
            this.latestVersionTxt.ReadOnly = true;
            this.latestVersionTxt.Size = new Size(62, 20);
            this.latestVersionTxt.TabIndex = 6;
            this.latestVersionTxt.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(182, 41);
            this.label3.Name = "label3";
            this.label3.Size = new Size(84, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Latest Firmware:";
            // 
            // deviceTxt
            // 
            this.deviceTxt.Location = new Point(67, 12);
            this.deviceTxt.Name = "deviceTxt";
            this.deviceTxt.ReadOnly = true;
            this.deviceTxt.Size = new Size(267, 20);
            this.deviceTxt.TabIndex = 8;
            this.deviceTxt.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(14, 15);
            this.label4.Name = "label4";
            this.label4.Size = new Size(47, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Product:";
            // 
            // okBtn
            // 
            this.okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okBtn.Location = new Point(259, 225);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new Size(75, 23);
            this.okBtn.TabIndex = 9;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new EventHandler(this.okBtn_Click);
            // 
            // downloadBtn
            // 
            this.downloadBtn.Location = new Point(215, 123);
            this.downloadBtn.Name = "downloadBtn";
            this.downloadBtn.Size = new Size(119, 23);
            this.downloadBtn.TabIndex = 10;
            this.downloadBtn.Text = "Download Firmware";
            this.downloadBtn.UseVisualStyleBackColor = true;
            this.downloadBtn.Click += new EventHandler(this.downloadBtn_Click);
            // 
            // openBtn
            // 
            this.openBtn.Location = new Point(215, 149);
            this.openBtn.Name = "openBtn";
            this.openBtn.Size = new Size(119, 23);
            this.openBtn.TabIndex = 11;
            this.openBtn.Text = "Open Web Interface";
            this.openBtn.UseVisualStyleBackColor = true;
            this.openBtn.Click += new EventHandler(this.openBtn_Click);
            // 
            // downloadProgress
            // 
            this.downloadProgress.Location = new Point(215, 123);
            this.downloadProgress.Name = "downloadProgress";
            this.downloadProgress.Size = new Size(119, 23);
            this.downloadProgress.TabIndex = 13;
            this.downloadProgress.Visible = false;
            // 
            // NetworkPhidgetUpgrade
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(346, 260);
            this.Controls.Add(this.downloadProgress);
            this.Controls.Add(this.openBtn);
            this.Controls.Add(this.downloadBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.deviceTxt);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.latestVersionTxt);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.installedVersionTxt);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkPhidgetUpgrade";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Network Phidget Upgrade";
            this.Load += new EventHandler(this.NetworkPhidgetUpgrade_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
