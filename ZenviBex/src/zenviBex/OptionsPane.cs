/*
 * A settings dialog that loads saved options into its controls on Load and writes them back when
 * OK is pressed. The start-with-Windows option lives as a value named ZenviBex under the
 * machine-wide Run registry key, and changing it needs administrator rights. The other options
 * live in application settings. On OK, the logging and remote discovery changes are applied to the
 * Phidget22 library before the settings are saved. The caller must pass a log folder to
 * enable_enableLogsCheck before logging can be switched on. The admin button restarts the program
 * elevated and exits the current process.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;
using Phidget22;
using Phidget22.ExampleUtils;

namespace zenviBex
{
    public class OptionsPane : Form
    {
        /// <summary>
        /// Win32 SendMessage, used here to put the UAC shield icon on the elevation button.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(HandleRef hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Button message that shows or hides the shield; lParam 1 shows it.
        /// </summary>
        private uint BCM_SETSHIELD = 0x0000160C;

        public OptionsPane()
        {
            InitializeComponent();

            // Admin status is read once, at construction; gaining rights needs a restart, which
            // elevateToAdmin performs.
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            IsAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);

        }

        /// <summary>
        /// Folder for ZenviBex.log; null until enable_enableLogsCheck is called.
        /// </summary>
        DirectoryInfo logsPath;
        bool IsAdmin;

        private IContainer components = null;
        private CheckBox enableLogsCheck;
        private CheckBox startupBox;
        private Button okBtn;
        private Button cancelBtn;
        private CheckBox listRemotePhidgetsChk;
        private ComboBox loggingLevelCombo;
        private Label label1;
        private Button getAdminRightsButton;
        private CheckBox checkForUpdatesChk;
        private CheckBox expandRemoteServersChk;

        private void OptionsPane_Load(object sender, EventArgs e)
        {
            
            //start at login
            try
            {
                // Opened read-only so that loading works for non-admins too.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", false);
                if (key != null)
                {
                    // Only the presence of the value is checked, not the path it holds.
                    if (key.GetValue("ZenviBex") != null)
                        startupBox.Checked = true;
                    startupBox.Enabled = true;
                    key.Close();
                }
                else
                {
                    //Key not available => disable
                    startupBox.Enabled = false;
                }
            }
            catch (System.Security.SecurityException)
            {
                //Can't read key
            }
            catch (System.IO.IOException ex)
            {
                //Key may have been deleted
            }
            catch (System.UnauthorizedAccessException ex)
            {
                //No permission
            }
            catch (ObjectDisposedException ex)
            {
                //Key may have been deleted
            }
            catch (Exception ex)
            {
                // Any other failure goes to the shared handler on Form1.
                Form1.unexpectedExceptionHandler(ex);
            }

            //Admin rights
            if (IsAdmin)
            {
                getAdminRightsButton.Visible = false;
            }
            else
            {
                // The shield is drawn natively, so the button must use the system style; reading
                // Handle forces the handle to exist before the message is sent.
                getAdminRightsButton.FlatStyle = FlatStyle.System;
                SendMessage(new HandleRef(getAdminRightsButton, getAdminRightsButton.Handle), BCM_SETSHIELD, new IntPtr(0), new IntPtr(1));
                // Non-admins can see the startup state but cannot change it, because writing this
                // machine-wide key needs elevation.
                startupBox.Enabled = false;
                //logging may still be enabled
            }

            // logging enable
            enableLogsCheck.Checked = Properties.Settings.Default.logsEnabled;

            //Logging level
            loggingLevelCombo.DataSource = EnumHelper.ToList(typeof(LogLevel));
            // The combo binds Key as value and Value as display text, so the stored int is cast
            // back to LogLevel to select the matching entry.
            loggingLevelCombo.SelectedValue = (LogLevel)Properties.Settings.Default.logsLevel;

            //List Remote Phidgets
            listRemotePhidgetsChk.Checked = Properties.Settings.Default.enableMdns;

            //Check for updates
            checkForUpdatesChk.Checked = Properties.Settings.Default.checkForUpdates;

            //Auto expand remote servers
            expandRemoteServersChk.Checked = Properties.Settings.Default.expandServers;
        }

        /// <summary>
        /// The logging checkbox starts disabled. It is unlocked only once a log folder is supplied
        /// here, because enabling writes ZenviBex.log into logsPath.
        /// </summary>
        public void enable_enableLogsCheck(DirectoryInfo logsPath)
        {
            // Kept for okBtn_Click, which appends \ZenviBex.log to this folder.
            this.logsPath = logsPath;
            enableLogsCheck.Enabled = true;
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            LogLevel logLevel;
            try
            {
                // Opened writable; any listed exception is swallowed, so the remaining options are
                // still applied.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                if (key != null)
                {
                    if (startupBox.Checked)
                    {
                        // An existing entry is left as it is and is not rewritten with the current
                        // path.
                        if (key.GetValue("ZenviBex") == null)
                        {
                            string currentPath = Assembly.GetExecutingAssembly().Location;
                            // Stored as the quoted executable path, a space, then the integer of
                            // StartMinimized; the quotes keep a path with spaces as one argument.
                            key.SetValue("ZenviBex", "\"" + currentPath + "\" " + (int)Form1.startupState.StartMinimized, RegistryValueKind.String);
                        }
                    }
                    else
                    {
                        if (key.GetValue("ZenviBex") != null)
                            key.DeleteValue("ZenviBex");
                    }
                    key.Close();
                }
            }
            catch (System.Security.SecurityException ex)
            {
                //Can't read key
            }
            catch (System.IO.IOException ex)
            {
                //Key may have been deleted
            }
            catch (System.UnauthorizedAccessException ex)
            {
                //No permission
            }
            catch (ObjectDisposedException ex)
            {
                //Key may have been deleted
            }
            catch (Exception ex)
            {
                Form1.unexpectedExceptionHandler(ex);
            }

            // SelectedValue is the LogLevel key, so its name parses back to the enum.
            logLevel = (LogLevel)Enum.Parse(typeof(LogLevel), loggingLevelCombo.SelectedValue.ToString());
            try
            {
                // The logging state before and after is compared using the saved settings.
                // Example: logging on at one level, still checked, new level chosen: Disable then
                // Enable at the new level. Checked with the same level: neither call runs.
                if (Properties.Settings.Default.logsEnabled)
                {
                    if (!enableLogsCheck.Checked || Properties.Settings.Default.logsLevel != (int)logLevel)
                        Log.Disable();
                }
                if (enableLogsCheck.Checked)
                {
                    if (!Properties.Settings.Default.logsEnabled || Properties.Settings.Default.logsLevel != (int)logLevel)
                        Log.Enable(logLevel, logsPath.FullName + @"\ZenviBex.log");
                }
            }
            catch (Exception ex)
            {
                // A logging failure is reported, but the options are still saved below.
                MessageBox.Show("Failure with logging: "+ex.Message, "Logging error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            try
            {
                // Discovery is switched only when the checkbox differs from the saved value.
                if (Properties.Settings.Default.enableMdns != listRemotePhidgetsChk.Checked)
                {
                    if (listRemotePhidgetsChk.Checked)
                    {
                        // We don't know if this will work in this version, because mDNS failure isn't logged.
                        Net.EnableServerDiscovery(ServerType.DeviceRemote);
                    }
                    else
                    {
                        Net.DisableServerDiscovery(ServerType.DeviceRemote);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failure with network discovery: " + ex.Message, "Network error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // The settings are written after the changes above are applied, because those
            // comparisons need the old values.
            Properties.Settings.Default.logsLevel = (int)logLevel;
            Properties.Settings.Default.enableMdns = listRemotePhidgetsChk.Checked;
            Properties.Settings.Default.expandServers = expandRemoteServersChk.Checked;
            Properties.Settings.Default.logsEnabled = enableLogsCheck.Checked;
            Properties.Settings.Default.checkForUpdates = checkForUpdatesChk.Checked;
            Properties.Settings.Default.Save();
            // Close passes through OptionsPane_FormClosing, which hides this instance.
            Close();
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void OptionsPane_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing by the user is cancelled and the form hidden, so the same instance keeps its
            // state and can be shown again. OK and Cancel end up here too. An application exit or
            // a shutdown closes it.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = true;
            Hide();
        }

        private void getAdminRightsButton_Click(object sender, EventArgs e)
        {
            // The button is hidden for admins on Load; this guard covers that case too.
            if(IsAdmin)
                return;
            // The reason goes to the restarted process as its argument.
            elevateToAdmin(Form1.startupState.ChangeOptions);
        }

        void elevateToAdmin(Form1.startupState reason)
        {
            // Restart program and run as admin
            ProcessStartInfo ps = new ProcessStartInfo();
            // The runas verb needs shell execution, and shell execution shows the UAC prompt.
            ps.UseShellExecute = true;
            ps.WorkingDirectory = Environment.CurrentDirectory;
            ps.FileName = Application.ExecutablePath;
            ps.Verb = "runas";
            ps.ErrorDialog = true;
            ps.ErrorDialogParentHandle = this.Handle;

            // The enum name is passed, e.g. ChangeOptions.
            ps.Arguments = reason.ToString();
            try
            {
                // If the user declines the prompt, Process.Start throws and the catch shows a
                // warning. Exit runs only after a successful start, so the current process keeps
                // running on failure.
                Process.Start(ps);
                Application.Exit();
            }
            catch
            {
                MessageBox.Show("Failed to gain administrator priviledges", "Insufficient Priviledges", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Releases the designer container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. enableLogsCheck starts disabled, and AcceptButton and CancelButton
        /// map Enter and Escape to OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.enableLogsCheck = new CheckBox();
            this.startupBox = new CheckBox();
            this.okBtn = new Button();
            this.cancelBtn = new Button();
            this.listRemotePhidgetsChk = new CheckBox();
            this.loggingLevelCombo = new ComboBox();
            this.label1 = new Label();
            this.getAdminRightsButton = new Button();
            this.checkForUpdatesChk = new CheckBox();
            this.expandRemoteServersChk = new CheckBox();
            this.SuspendLayout();
            // 
            // enableLogsCheck
            // 
            this.enableLogsCheck.AutoSize = true;
            this.enableLogsCheck.Enabled = false;
            this.enableLogsCheck.Location = new Point(12, 35);
            this.enableLogsCheck.Name = "enableLogsCheck";
            this.enableLogsCheck.Size = new Size(100, 17);
            this.enableLogsCheck.TabIndex = 24;
            this.enableLogsCheck.Text = "Enable Logging";
            this.enableLogsCheck.UseVisualStyleBackColor = true;
            // 
            // startupBox
            // 
            this.startupBox.AutoSize = true;
            this.startupBox.Location = new Point(12, 12);
            this.startupBox.Name = "startupBox";
            this.startupBox.Size = new Size(222, 17);
            this.startupBox.TabIndex = 23;
            this.startupBox.Text = "Start Phidget Control Panel with Windows";
            // 
            // okBtn
            // 
            this.okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okBtn.Location = new Point(172, 89);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new Size(75, 23);
            this.okBtn.TabIndex = 26;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new Point(253, 89);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new Size(75, 23);
            this.cancelBtn.TabIndex = 27;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new EventHandler(this.cancelBtn_Click);
            // 
            // listRemotePhidgetsChk
            // 
            this.listRemotePhidgetsChk.AutoSize = true;
            this.listRemotePhidgetsChk.Location = new Point(12, 58);
            this.listRemotePhidgetsChk.Name = "listRemotePhidgetsChk";
            this.listRemotePhidgetsChk.Size = new Size(126, 17);
            this.listRemotePhidgetsChk.TabIndex = 30;
            this.listRemotePhidgetsChk.Text = "List Remote Phidgets";
            this.listRemotePhidgetsChk.UseVisualStyleBackColor = true;
            // 
            // loggingLevelCombo
            // 
            this.loggingLevelCombo.DisplayMember = "Value";
            this.loggingLevelCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.loggingLevelCombo.FormattingEnabled = true;
            this.loggingLevelCombo.Location = new Point(171, 33);
            this.loggingLevelCombo.Name = "loggingLevelCombo";
            this.loggingLevelCombo.Size = new Size(75, 21);
            this.loggingLevelCombo.TabIndex = 31;
            this.loggingLevelCombo.ValueMember = "Key";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(129, 36);
            this.label1.Name = "label1";
            this.label1.Size = new Size(36, 13);
            this.label1.TabIndex = 32;
            this.label1.Text = "Level:";
            // 
            // getAdminRightsButton
            // 
            this.getAdminRightsButton.Location = new Point(246, 8);
            this.getAdminRightsButton.Name = "getAdminRightsButton";
            this.getAdminRightsButton.Size = new Size(79, 23);
            this.getAdminRightsButton.TabIndex = 33;
            this.getAdminRightsButton.Text = "Change...";
            this.getAdminRightsButton.UseVisualStyleBackColor = true;
            this.getAdminRightsButton.Click += new EventHandler(this.getAdminRightsButton_Click);
            // 
            // checkForUpdatesChk
            // 
            this.checkForUpdatesChk.AutoSize = true;
            this.checkForUpdatesChk.Location = new Point(12, 81);
            this.checkForUpdatesChk.Name = "checkForUpdatesChk";
            this.checkForUpdatesChk.Size = new Size(115, 17);
            this.checkForUpdatesChk.TabIndex = 34;
            this.checkForUpdatesChk.Text = "Check for Updates";
            this.checkForUpdatesChk.UseVisualStyleBackColor = true;
            // 
            // expandRemoteServersChk
            // 
            this.expandRemoteServersChk.AutoSize = true;
            this.expandRemoteServersChk.Location = new Point(150, 58);
            this.expandRemoteServersChk.Name = "expandRemoteServersChk";
            this.expandRemoteServersChk.Size = new Size(101, 17);
            this.expandRemoteServersChk.TabIndex = 35;
            this.expandRemoteServersChk.Text = "Expand Servers";
            this.expandRemoteServersChk.UseVisualStyleBackColor = true;
            // 
            // OptionsPane
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new Size(340, 124);
            this.Controls.Add(this.expandRemoteServersChk);
            this.Controls.Add(this.checkForUpdatesChk);
            this.Controls.Add(this.getAdminRightsButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.loggingLevelCombo);
            this.Controls.Add(this.listRemotePhidgetsChk);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.enableLogsCheck);
            this.Controls.Add(this.startupBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsPane";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Options";
            this.FormClosing += new FormClosingEventHandler(this.OptionsPane_FormClosing);
            this.Load += new EventHandler(this.OptionsPane_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
