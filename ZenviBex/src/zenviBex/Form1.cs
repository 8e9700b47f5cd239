using BrightIdeasSoftware;
using Microsoft.Win32;
using Phidget22;
using Phidget22.ExampleUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

namespace zenviBex
{
	public partial class Form1 : Form, IMessageFilter
	{
		private void Form1_Load(object sender, EventArgs eventArgs)
		{
			// The event handlers below update list views and tables directly, so they rely on this
			// setting to deliver library callbacks on the UI thread.
			Phidget.InvokeEventCallbacks = true;

			//Startup Behaviour
			startupState startupState = startupState.NONE;

			// args[0] is the executable path, so the startup state is args[1]. Enum.Parse accepts
			// a name or an integer string, and the Run entry written by fixRegistryStartupCmd
			// passes the integer. An unparsable argument leaves the state at NONE.
			string[] args = Environment.GetCommandLineArgs();
			if (args.Length > 1)
			{
				try
				{
					startupState = (startupState)Enum.Parse(typeof(startupState), args[1]);
				}
				catch
				{
				} //User is trying to start normally.
			}

			//Check to see if an instance of the application is already running.
			//If there is, Show that window and quit, unless they started from StartStop, RestartService, ChangeParams, or ChangeOptions
			foreach (Process clsProcess in ProcessHelper.GetProcessesByName("ZenviBex"))
			{
				// GetProcessesByName also returns this process, so it is skipped.
				if (clsProcess.Id != Process.GetCurrentProcess().Id)
				{
					switch (startupState)
					{
						// These states take over from a running instance. It is asked to close,
						// and killed if it has no main window to receive the close message (for
						// example, when hidden to the tray). This instance gives up if the other
						// one is still alive after one second.
						case startupState.StartStopServer:
						case startupState.RestartService:
						case startupState.ChangeParams:
						case startupState.ChangeOptions:
							try
							{
								if (!clsProcess.CloseMainWindow())
									clsProcess.Kill();

								if (!clsProcess.WaitForExit(1000))
								{
									MessageBox.Show("There is another Phidget Control Panel running. Shut it down first.", "Cannot Start");
									exit = true;
									Application.Exit();
									return;
								}
							}
							catch
							{
								MessageBox.Show("There is another Phidget Control Panel running. Shut it down first.", "Cannot Start");
								exit = true;
								Application.Exit();
								return;
							}
							break;
						// These states hand over to the running instance instead.
						// AllowSetForegroundWindow lets that process bring itself forward, which
						// Windows would otherwise block when it reacts to the broadcast
						// WM_SHOWINSTANCE.
						case startupState.StartNormal:
						case startupState.StartMinimized:
						case startupState.NONE:
							exit = true;
							AllowSetForegroundWindow(clsProcess.Id); //Allow process
							PostMessage(HWND_BROADCAST, WM_SHOWINSTANCE, IntPtr.Zero, IntPtr.Zero);
							Application.Exit();
							return;
					}
				}
			}

			//Fixed oddity where if you hide the control panel and open it via the tray it'd go into a weird spot.
			okToSaveSettings = true;

			//Bounds checking
			Rectangle savedLogicalPos = Properties.Settings.Default.windowPosition;
			// The saved bounds are used only if they overlap some screen's working area, so a
			// window saved on a monitor that is now disconnected opens at the default position.
			bool isOnScreen = Screen.AllScreens.Any(screen => screen.WorkingArea.IntersectsWith(savedLogicalPos));

			if (isOnScreen)
			{
				StartPosition = FormStartPosition.Manual;
				// Width and height are stored at 96 DPI and scaled to the current DPI, while the
				// position is not. For example, 800x600 saved and restored at 144 DPI gives a
				// scale of 1.5 and a 1200x900 window.
				float dpiScale = DpiHelper.DeviceDpi(this) / 96f;

				DesktopBounds = new Rectangle(
					savedLogicalPos.X,
					savedLogicalPos.Y,
					(int)(savedLogicalPos.Width * dpiScale),
					(int)(savedLogicalPos.Height * dpiScale));

				WindowState = Properties.Settings.Default.windowState;
			} //If it's off screen, leave it at default (which is center of the "primary" display).

			switch (startupState)
			{
				case startupState.StartStopServer:
				case startupState.RestartService:
				case startupState.ChangeParams:

					// WindowState is reset to Normal and then re-maximized only if it was saved
					// Maximized, so a saved Minimized state from above is never restored here.
					Show();

					WindowState = FormWindowState.Normal;
					if (Properties.Settings.Default.windowState == FormWindowState.Maximized)
						WindowState = FormWindowState.Maximized;

					// Service-related startups open the second tab, where the server controls are.
					tabControl1.SelectedTab = tabControl1.TabPages[1];
					break;
				case startupState.StartNormal:
				case startupState.ChangeOptions:
				case startupState.NONE:
					Show();

					WindowState = FormWindowState.Normal;
					if (Properties.Settings.Default.windowState == FormWindowState.Maximized)
						WindowState = FormWindowState.Maximized;
					break;

				case startupState.StartMinimized:
					WindowState = FormWindowState.Minimized;
					// Hiding directly inside Load would be undone when the form is first shown, so
					// Hide is queued to run after that.
					this.BeginInvoke(new Action(this.Hide));
					break;
			}

			if (IsAdmin)
			{
				//Enable everything for the Administrator
				startupType.Enabled = true;
				phidgetServerEnabledChk.Enabled = true;
				nsPublishChk.Enabled = true;
				nsLogLevelCmb.Enabled = true;
				idBox.Enabled = true;
				portBox.Enabled = true;
				passBox.Enabled = true;
				webserverEnabledChk.Enabled = true;
				webserverPortBox.Enabled = true;
				wsDocrootTxt.Enabled = true;
				docrootBrowseBtn.Enabled = true;
				dictEnableChk.Enabled = true;
				nsMonitoringControlDictChk.Enabled = true;
				dictionariesTable.Enabled = true;
				getAdminRightsButton.Visible = false;
			}
			else // Change them to look like UAC
			{
				// The UAC shield from BCM_SETSHIELD only draws on buttons with FlatStyle.System.
				getAdminRightsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
				SendMessage(new HandleRef(getAdminRightsButton, getAdminRightsButton.Handle), BCM_SETSHIELD, new IntPtr(0), new IntPtr(1));

				startStopButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
				SendMessage(new HandleRef(startStopButton, startStopButton.Handle), BCM_SETSHIELD, new IntPtr(0), new IntPtr(1));

				restartButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
				SendMessage(new HandleRef(restartButton, restartButton.Handle), BCM_SETSHIELD, new IntPtr(0), new IntPtr(1));
			}

			//For Win x64, the startup value needs to match the bitness of a sub process (which we don't use anymore, but we used to)
			//we set the startup value to always be the correct Win x86 or Win x64 as needed
			fixRegistryStartupCmd();

			//Service Start and Stop Events
			//Edge Case where Phidget Service isn't installed for remote connections
			try
			{
				// Reading Status is what surfaces a missing service as InvalidOperationException.
				// A null serviceController later selects setNotInstalled() and skips the status
				// thread.
				serviceController = new ServiceController2("Phidget22 Network Server");
				ServiceControllerStatus controllerStatus = serviceController.Status;
			}
			catch (System.InvalidOperationException)
			{
				serviceController = null;
				startStopButton.Enabled = false;
				restartButton.Enabled = false;
			}
			catch { }
			DirectoryInfo pdir = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Phidgets");
			networkServerConfigFile = new FileInfo(pdir.FullName + @"\" + Properties.Settings.Default.networkServerConfigFileName);

			idBox.WaterMarkText = Environment.MachineName;

			DirectoryInfo dictFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Phidgets\dictionary.d");

			// The folders are created first because the config file and dictionaries live inside
			// them. If access is denied, networkServerConfig can stay null and the settings fields
			// below are not filled.
			try
			{
				if (!pdir.Exists)
					pdir.Create();

				if (!dictFolder.Exists)
					dictFolder.Create();

				if (!networkServerConfigFile.Exists)
				{
					//if the file doesn't exist, create it and write defaults
					networkServerConfig = new Pconf(networkServerConfigFile, Pconf.PconfType.ANONYMOUS_ENCRYPTED);
					createNetworkServiceConfigFile(true); //it's new, so write defaults
				}
				else
				{
					// An existing file that fails to load is replaced by a default file, so its
					// previous contents are lost.
					try
					{
						//others load the file
						networkServerConfig = new Pconf(networkServerConfigFile, Pconf.PconfType.ANONYMOUS_ENCRYPTED);
						networkServerConfig.Load();
						createNetworkServiceConfigFile(false); //it's not new, so don't rewrite the defaults
					}
					catch (Exception ex)
					{
						//if the existing file is corrupt, replace it with a default file
						networkServerConfig = new Pconf(networkServerConfigFile, Pconf.PconfType.ANONYMOUS_ENCRYPTED);
						createNetworkServiceConfigFile(true); //it's not new, so write defaults
					}
				}
			}
			catch (System.Security.SecurityException) { }
			catch (UnauthorizedAccessException) { }
			catch (PhidgetException) { }
			catch (Exception e)
			{
				unexpectedExceptionHandler(e);
			}

			//Turn on critical logging of WM by default
			logsPath = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Phidgets\logs");
			try
			{
				if (!logsPath.Exists)
					logsPath.Create();

				optionsPane.enable_enableLogsCheck(logsPath);

				// Logging starts only when enabled in the settings. At level 5 the .NET library
				// source is also raised to Debug.
				if (Properties.Settings.Default.logsEnabled)
				{
					Phidget22.Log.Enable((LogLevel)Properties.Settings.Default.logsLevel, logsPath.FullName + @"\ZenviBex.log");
					Phidget22.Log.AddSource("ControlPanel", (LogLevel)Properties.Settings.Default.logsLevel);

					if (Properties.Settings.Default.logsLevel == (int)LogLevel.Debug)
						Phidget22.Log.SetSourceLevel("phidget22net", LogLevel.Debug);

					//Add full control for Everyone in logs folder for Secure Delete to work
					try
					{
						DirectoryInfo directoryInfo = new DirectoryInfo(logsPath.FullName + "\\ZenviBex.log");
						DirectorySecurity acl = directoryInfo.GetAccessControl();
						acl.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
						directoryInfo.SetAccessControl(acl);
					}
					catch { }
				}
			}
			catch (Exception)
			{ /* Cannot enable or create log folder */}

			//Devices
			try
			{
				// The tree's roots are the attachedPhidgets list itself. Code that adds or removes
				// computers must update both the list and the table, as addOrUpdateRemoteServer
				// and PhidgetNet_ServerRemoved do.
				devicesTable.Roots = attachedPhidgets;
				devicesTable.PrimarySortColumn = nameColumn;
				devicesTable.PrimarySortOrder = SortOrder.Ascending;
				devicesTable.SecondarySortColumn = channelColumn;
				devicesTable.SecondarySortOrder = SortOrder.Ascending;

				labelColumn.IsVisible = Properties.Settings.Default.labelColumnVisible;
				skuColumn.IsVisible = Properties.Settings.Default.skuColumnVisible;

				devicesTable.RebuildColumns();

				//Devices - column visibility - for saving
				this.devicesTable.ColumnVisibilityChanged += new EventHandler<BrightIdeasSoftware.ColumnVisibilityChangedEventArgs>(devicesTable_ColumnVisibilityChanged);

				//Now that we're finished all our setup code, initialize the list with all the devices connected
				man = new Manager();
				man.Attach += new Phidget22.Events.ManagerAttachEventHandler(man_Attach);
				man.Detach += new Phidget22.Events.ManagerDetachEventHandler(man_Detach);
			}
			catch (PhidgetException) { }

			try
			{
				//SBCs
				attachedPhidgetSBCs = new List<_PhidgetSBC_ListItem>();
				sbcTable.PrimarySortColumn = sbcHostnameColumn;
				sbcTable.PrimarySortOrder = SortOrder.Ascending;
				sbcTable.SecondarySortColumn = sbcMacAddressColumn;
				sbcTable.SecondarySortOrder = SortOrder.Ascending;
				sbcTable.SetObjects(attachedPhidgetSBCs);

				//once we have modified the network server configuration file, finish initializing our mdns tables with the local network server
				registerLocalServerPassword();

				Phidget22.Net.ServerAdded += new Phidget22.Events.NetServerAddedEventHandler(PhidgetNet_ServerAdded);
				Phidget22.Net.ServerChanged += new Phidget22.Events.NetServerChangedEventHandler(PhidgetNet_ServerChanged);
				Phidget22.Net.ServerRemoved += new Phidget22.Events.NetServerRemovedEventHandler(PhidgetNet_ServerRemoved);

				//Handle accumulation of data about Bonjour
				BackgroundWorker EnableServerDiscoveryWorker = new BackgroundWorker();
				EnableServerDiscoveryWorker.DoWork += new DoWorkEventHandler(EnableServerDiscoveryWorker_DoWork);
				EnableServerDiscoveryWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EnableServerDiscoveryWorker_RunWorkerCompleted);
				EnableServerDiscoveryWorker.RunWorkerAsync();
			}
			catch (PhidgetException) { }

			if (networkServerConfig != null)
			{
				phidgetServerEnabledChk.Checked = networkServerConfig.Get("phidget.enabled", false);
				// A missing port is shown as -1.
				portBox.Text = networkServerConfig.Get("phidget.network.ipv4.port", -1).ToString();
				idBox.Text = networkServerConfig.Get("phidget.network.publish.name", "");
				passBox.Text = networkServerConfig.Get("phidget.auth.password", "");
				nsPublishChk.Checked = networkServerConfig.Get("phidget.network.publish.enabled", true);
				nsLogLevelCmb.SelectedValue = getLogLevel(networkServerConfig.Get("phidget.logging.level", "info"));
				webserverEnabledChk.Checked = networkServerConfig.Get("phidget.www.enabled", false);
				webserverPortBox.Text = networkServerConfig.Get("phidget.www.network.ipv4.port", 80).ToString();
				wsDocrootTxt.Text = networkServerConfig.Get("phidget.www.docroot", "");
				dictEnableChk.Checked = networkServerConfig.Get("phidget.feature.dictionary.enabled", true);
				nsMonitoringControlDictChk.Checked = networkServerConfig.Get("phidget.feature.control.enabled", true);
				dictionariesTable.Visible = dictEnableChk.Checked;
				string defaultPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Phidgets\dictionary.d";
				// DirectoryInfo on Windows accepts the forward-slash form, so the same path works
				// both locally and for the server config.
				defaultPath = defaultPath.Replace('\\', '/'); // Need to convert local path to a path VINT networks can read.
				var dictionaryDirectory = new DirectoryInfo(networkServerConfig.Get("phidget.feature.dictionary.directory", defaultPath));
				if (dictionaryDirectory.Exists)
				{
					var dictFiles = dictionaryDirectory.GetFiles("*.dpc");
					dictionaryConfigs = new List<Pconf>();
					foreach (var dictFile in dictFiles)
					{
						// Unreadable dictionary files are skipped silently. The last cell of each
						// row keeps the Pconf for later edits.
						try
						{
							var dict = new Pconf(dictFile, Pconf.PconfType.ANONYMOUS_ENCRYPTED);
							dict.Load();
							dictionaryConfigs.Add(dict);

							dictionariesTable.Rows.Add(
								dict.Get("dictionary.label", ""),
								dict.Get("dictionary.sn", -1),
								dict.Get("dictionary.enabled", true),
								null, // Loaded column value. Will be set any time refresh_dictionaries() gets ran.
								dict
							);
						}
						catch { /* Corrupted dictionary - or other reading issue. */ }
					}
				}

				webserverLink.Text = "http://localhost:" + webserverPortBox.Text;
				webserverLink.Visible = webserverEnabledChk.Checked;
			}

			if (serviceController != null)
			{
				// The status polling thread exists only when the service is installed.
				getServiceStatusThread = new Thread(getServiceStatusThreadFunction);
				getServiceStatusThread.Start();

				//Register Channel for to allow for Logging and SetPassword etc.
				try
				{
					// Registering a channel a second time throws RemotingException, which is
					// ignored.
					ChannelServices.RegisterChannel(new TcpChannel(), false);
				}
				catch (System.Security.SecurityException) { }
				catch (RemotingException) { }
				catch (Exception e)
				{
					unexpectedExceptionHandler(e);
				}

				try
				{
					//Stop/Start button state
					if (serviceController.Status == ServiceControllerStatus.Running)
						startStopButton.Text = "Stop";
					else
						startStopButton.Text = "Start";
				}
				catch (System.Security.SecurityException) { }
				catch (UnauthorizedAccessException) { }
				catch (RemotingException) { }
				catch (Exception e)
				{
					unexpectedExceptionHandler(e);
				}
			}
			else
			{
				setNotInstalled();
			}

			try
			{
				man.Open();
			}
			catch (PhidgetException ex) { }
			catch (Exception e)
			{
				unexpectedExceptionHandler(e);
			}

			disableDeviceMenuItems();
			selectedDeviceTableItem = null;

			// Lets the window paint before a restart or start/stop runs on the UI thread.
			Application.DoEvents();
			// The service action runs last, after the controller, the button states and the device
			// manager are ready.
			switch (startupState)
			{
				case startupState.RestartService:
					restartButtonFunc();
					break;
				case startupState.StartStopServer:
					startStopButtonFunc();
					break;
				default:
					break;
			}

			if (Properties.Settings.Default.checkForUpdates)
			{
				BackgroundWorker CheckForUpdatesWorker = new BackgroundWorker();
				CheckForUpdatesWorker.DoWork += new DoWorkEventHandler(CheckForUpdatesWorker_DoWork);
				CheckForUpdatesWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(CheckForUpdatesWorker_RunWorkerCompleted);
				CheckForUpdatesWorker.RunWorkerAsync();
			}

			//Handle accumulation of SBC data about what Firmware upgrades might be relevant
			BackgroundWorker HubUpdateWorker = new BackgroundWorker();
			HubUpdateWorker.DoWork += new DoWorkEventHandler(HubUpdateWorker_DoWork);
			HubUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(HubUpdateWorker_RunWorkerCompleted);
			HubUpdateWorker.RunWorkerAsync();

			updatePortInfoTimer.Start();
		}

		/// <summary>
		/// Remote device discovery is optional through the settings, while SBC discovery is always
		/// enabled.
		/// </summary>
		private void EnableServerDiscoveryWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			if (Properties.Settings.Default.enableMdns)
				Phidget22.Net.EnableServerDiscovery(Phidget22.ServerType.Device);
			Phidget22.Net.EnableServerDiscovery(Phidget22.ServerType.SBC);
		}

		private void EnableServerDiscoveryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				bonjourPanel.Visible = true;
				if (Environment.Is64BitOperatingSystem)
					bonjourLink.Text = "https://www.vendor.example/downloads/misc/Bonjour64.msi";
				else
					bonjourLink.Text = "https://www.vendor.example/downloads/misc/Bonjour.msi";
			}
		}

		private void HubUpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error == null)
			{
				hub5000downloads = (PhidgetDownloads.PhidgetDownloadVersionInfo)e.Result;
				hub5000latestversion = new Version(hub5000downloads.latest.version.Substring(0, hub5000downloads.latest.version.Length - 9));

				// Firmware upgrade flags for SBCs can only be computed once the latest hub version
				// is known.
				refreshNetworkPhidgetFirmwareUpgrades();
				AutoFitSBCTableColumns();
				sbcTable.Invalidate();
			}
		}

		private void HubUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			e.Result = PhidgetDownloads.getHUB5000Versions();
		}

		private void CheckForUpdatesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// e.Result throws when the worker failed, so Error must be checked first. While
			// minimized the dialog is deferred through showUpdatesPending.
			if (e.Error == null && (bool)e.Result)
			{
				if (this.WindowState == FormWindowState.Minimized || !Visible)
					showUpdatesPending = true;
				else
				{
					Updates updates = new Updates(this);
					updates.Owner = this;
					updates.ShowDialog(); // Don't spawn updates without checking if we need them. If we get here, we need them.
				}
			}
		}

		private void CheckForUpdatesWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Code that takes a long time to check for updates
			e.Result = PhidgetDownloads.IsLibraryOutOfDate();
		}

		/// <summary>
		/// Removes the per-user Run entry and corrects the machine-wide one only if it already
		/// exists; it never creates one. The value is the quoted exe path followed by the integer
		/// of StartMinimized, which Form1_Load parses back. Registry value names are
		/// case-insensitive, so "ZenviBex" and "zenviBex" are the same value.
		/// </summary>
		private void fixRegistryStartupCmd()
		{
			//If there's a HKCU version, delete it. Since "HKCU" takes precedence over "HKLM" - I guess?
			try
			{
				RegistryKey hkcuStartupRegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
				if (hkcuStartupRegKey != null)
				{
					if (hkcuStartupRegKey.GetValue("ZenviBex") != null)
					{
						hkcuStartupRegKey.DeleteValue("ZenviBex");
					}
					hkcuStartupRegKey.Close();
				}

				// Opening HKLM for writing needs administrator rights. Without them this throws
				// and the catch ignores it.
				RegistryKey startupRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
				if (startupRegKey != null)
				{
					string exe = System.Reflection.Assembly.GetExecutingAssembly().Location;
					String correctStartupValue = "\"" + exe + "\" " + ((int)startupState.StartMinimized).ToString();

					if (startupRegKey.GetValue("ZenviBex") != null)
					{
						//If it exists and is wrong, fix it
						if (startupRegKey.GetValue("ZenviBex").ToString() != correctStartupValue)
						{
							startupRegKey.SetValue("ZenviBex", correctStartupValue, RegistryValueKind.String);
						}
					}
					startupRegKey.Close();
				}
			}
			catch (Exception)
			{ } //If the Registry Editor is off - this throws
		}

		private void PhidgetNet_ServerRemoved(Phidget22.Events.NetServerRemovedEventArgs e)
		{
			if (e.Server.Type == Phidget22.ServerType.SBC)
			{
				Phidget22.Log.WriteLine(LogLevel.Debug, "ControlPanel", "SBC Server Removed: " + e.Server.Name);

				// RemoveAll returns the number removed. Zero means the server was never listed, so
				// nothing is refreshed.
				if (attachedPhidgetSBCs.RemoveAll(s => s.name == e.Server.Name) == 0) //If you didn't remove 1
					return;

				refreshNetworkPhidgetFirmwareUpgrades();

				sbcTable.SetObjects(attachedPhidgetSBCs);
				AutoFitSBCTableColumns();
			}

			if (e.Server.Type == Phidget22.ServerType.DeviceRemote)
			{
				Phidget22.Log.WriteLine(LogLevel.Debug, "ControlPanel", "Server Removed: " + e.Server.Name);

				//Device - Remove any existing similar server
				List<_Phidget_ListItem> listItemsToRemove = attachedPhidgets.Where(c => c is _Computer && c.serverUniqueName == e.Server.Name).ToList();
				foreach (_Phidget_ListItem listItem in listItemsToRemove)
				{

					//Add the computer entry back in with just a computer object - no devices
					if (listItem.children.Count == 0)
					{
						attachedPhidgets.Remove(listItem);
						devicesTable.RemoveObject(listItem);
					}
					else
					{
						((_Computer)listItem).mdnsDetached = true;
					}
				}
			}
		}

		private void PhidgetNet_ServerAdded(Phidget22.Events.NetServerAddedEventArgs e)
		{
			if (e.Server.Type == Phidget22.ServerType.SBC)
			{
				Phidget22.Log.WriteLine(LogLevel.Debug, "ControlPanel", "SBC Server Added: " + e.Server.Name);
				addOrUpdateSBC(e.Server, e.Kv);
			}

			if (e.Server.Type == Phidget22.ServerType.DeviceRemote)
			{
				Phidget22.Log.WriteLine(LogLevel.Debug, "ControlPanel", "Server Added: " + e.Server.Name);
				addOrUpdateRemoteServer(e.Server, e.Kv);
			}
		}

		private void PhidgetNet_ServerChanged(Phidget22.Events.NetServerChangedEventArgs e)
		{
			if (e.Server.Type == Phidget22.ServerType.SBC || e.Server.Type == Phidget22.ServerType.DeviceRemote)
			{
				Phidget22.Log.WriteLine(LogLevel.Debug, "ControlPanel", "Server Changed: " + e.Server.Name + " (" + e.Server.Type + ") host: " + e.Server.Hostname + " port: " + e.Server.Port);
			}

			if (e.Server.Type == Phidget22.ServerType.SBC)
			{
				addOrUpdateSBC(e.Server, e.Kv);
			}

			if (e.Server.Type == Phidget22.ServerType.DeviceRemote)
			{
				addOrUpdateRemoteServer(e.Server, e.Kv);
			}
		}

		private void addOrUpdateSBC(Phidget22.PhidgetServer server, IntPtr kv)
		{
			// SBCs are keyed by server name, so a repeated Added or a Changed event updates the
			// existing row instead of adding a duplicate.
			_PhidgetSBC_ListItem sbc = attachedPhidgetSBCs.Where(s => s.name == server.Name).FirstOrDefault();
			if (sbc != null) // = just an update - so we update our data structures.
			{
				sbc.update(server, kv);

				refreshNetworkPhidgetFirmwareUpgrades();

				// An existing row is refreshed in place and re-sorted, while a new one needs
				// SetObjects to rebuild the list.
				sbcTable.RefreshObject(sbc);
				sbcTable.Sort();

				AutoFitSBCTableColumns();
				return; // no re-activate because no re-connected adding occurring.
			}

			// New SBC
			attachedPhidgetSBCs.Add(new _PhidgetSBC_ListItem(server, kv));

			refreshNetworkPhidgetFirmwareUpgrades();

			sbcTable.SetObjects(attachedPhidgetSBCs);
			AutoFitSBCTableColumns();
		}

		private void addOrUpdateRemoteServer(Phidget22.PhidgetServer server, IntPtr kv)
		{
			//Find any items with same mdns type and compare name
			_Computer computer = (_Computer)attachedPhidgets.Where(c => c.Equals(server)).FirstOrDefault();

			//Add the computer if it doesn't already exist and add all the phidgets from this net server
			if (computer == null)
			{
				computer = new _Computer(server, kv);
				attachedPhidgets.Add(computer);
				this.devicesTable.AddObject(computer);
				this.devicesTable.Sort(nameColumn);
			}
			//if it exists already, just update the object.
			else
			{
				// A server that reappears clears the detached flag set when it was removed.
				computer.mdnsDetached = false;
				computer.update(server, kv);
				devicesTable.RefreshObject(computer);
			}

			queueForUpdate(computer);
			// Keeps itemsToUpdate free of duplicates.
			if (!itemsToUpdate.Contains(computer))
				itemsToUpdate.Add(computer);
		}

		//Go back and forth to config file
		private void registerLocalServerPassword()
		{
			//Register the password if we have a network server configured
			if (networkServerConfig != null)
			{
				String password = networkServerConfig.Get("phidget.auth.password", "");
				// An empty password is not registered. The name falls back to the machine name,
				// matching the watermark shown in idBox.
				if (password.Length > 0)
				{
					//first password set
					Phidget22.Net.SetServerPassword(networkServerConfig.Get("phidget.network.publish.name", Environment.MachineName), password);
				}
			}
		}

		private void InitializeDevicesTable()
		{
			//Initialize static Delegates to be used for all items
			devicesTable.CanExpandGetter = delegate (Object x) {
				// The ObjectListView getters can receive null, so each delegate checks for it
				// before casting.
				return (x != null) ? ((_Phidget_ListItem)x).canExpand : false;
			};
			devicesTable.ChildrenGetter = delegate (Object x) {
				return (x != null) ? ((_Phidget_ListItem)x).childrenForTreeView : null;
			};

			//Custom Column Renders
			//NAME column - shows different icons
			nameColumn.ImageGetter = delegate (Object x) {
				if (x == null)
					return null;

				_Phidget_ListItem item = (_Phidget_ListItem)x;
				if (item is _Computer && item.IsRemote)
				{
					//Computer icon
					if (item.auth)
						return "netauth";
					else
						return "net";
				}
				else if (item is _VINTDevice || item is _Port)
				{
					// Hub rows return no icon so that it comes from the child VINT item.
					if (item.hubDevice)
						return null; //Hub port or VINT hub, so figure it out from the child VINT item
					else if (item.supportsSetSpeedVINT)
						return "vinths";
					else
						return "vint";
				}
				else if (item.id == Phidget22.DeviceID.Dictionary)
				{
					return "virtual";
				}
				else if (item is _Phidget)
				{
					return "usb";
				}

				return null;
			};

			//VERSION column - shows different icons
			versionColumn.ImageGetter = delegate (Object x) {
				if (x == null)
					return null;

				if (((_Phidget_ListItem)x).firmwareUpgradeAvailable)
					return "update";

				return null;
			};

			//SBC VERSION column - shows different icons
			sbcFirmwareColumn.ImageGetter = delegate (Object x) {
				if (x == null)
					return null;

				if (((_PhidgetSBC_ListItem)x).hasFirmwareUpgrade)
					return "update";

				return null;
			};

			//Prevent auto sizing of columns that do not fit into the ControlPanel's view
			this.devicesTable.UpdateSpaceFillingColumnsWhenDraggingColumnDivider = false;
			this.devicesTable.ColumnWidthChanging += new ColumnWidthChangingEventHandler(olvTable_ColumnWidthChanging);

			this.sbcTable.UpdateSpaceFillingColumnsWhenDraggingColumnDivider = false;
			this.sbcTable.ColumnWidthChanging += new ColumnWidthChangingEventHandler(olvTable_ColumnWidthChanging);
			this.sbcTable.ClientSizeChanged += new EventHandler(this.sbcTable_ClientSizeChanged);
		}

		/// <summary>
		/// Returns the folder of the installed network server, or null if the service key,
		/// ImagePath or "NetworkServer.exe" is missing. Quotes are stripped and one more character
		/// before the exe name is cut off. For example, "C:\X\bin\NetworkServer.exe" gives
		/// "C:\X\bin".
		/// </summary>
		public String networkServicePath
		{
			get
			{
				//The network server [hardware platform] has the hardcoded path, since we install it into the bin folder to keep it architecture agnostic
				try
				{
					RegistryKey serviceKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Phidget22NetworkServer");
					if (serviceKey == null)
					{
						return null;
					}

					String imagePath = (String)serviceKey.GetValue("ImagePath");
					serviceKey.Close();
					serviceKey = null;

					imagePath = imagePath.Replace("\"", "");
					imagePath = imagePath.Substring(0, imagePath.IndexOf("NetworkServer.exe") - 1);
					return imagePath;
				}
				catch
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Startup behaviour passed as the first argument. StartMinimized must stay 4: the Run
		/// value written by the options and the installer passes that number.
		/// </summary>
		public enum startupState
		{
			NONE,
			StartStopServer,
			RestartService,
			ChangeParams,
			StartMinimized = 4,
			ChangeOptions,
			StartNormal
		}

		delegate void UpdateHandler();

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessage(HandleRef hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")]
		private static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")]
		private static extern bool AllowSetForegroundWindow(int dwProcessId);
		[DllImport("user32.dll")]
		private static extern int GetSystemMetricsForDpi(int nIndex, uint dpi);
		[DllImport("user32.dll")]
		private static extern bool ChangeWindowMessageFilterEx(IntPtr hWnd, uint msg, uint action, IntPtr pChangeFilterStruct);
		[DllImport("user32.dll")]
		private static extern uint RegisterWindowMessage(string lpString);

		/// <summary>
		/// Broadcast by a second instance to bring this one out of the tray. 0 if registration
		/// failed.
		/// </summary>
		static readonly uint WM_SHOWINSTANCE = RegisterWindowMessage("ZenviBex_WM_SHOWINSTANCE");
		static readonly IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);
		private const uint BCM_SETSHIELD = 0x0000160C;
		private const int WM_SETICON = 0x0080;
		private const int ICON_SMALL = 0;
		private const int ICON_BIG = 1;
		private const int SM_CXSMICON = 49;
		private const uint MSGFLT_ALLOW = 1;
		/// <summary>
		/// Narrowest a neighbour of a fill column may become, in pixels at 96 DPI.
		/// </summary>
		private const int NeighbourColumnMinLogicalWidth = 30;

		Pconf networkServerConfig;
		FileInfo networkServerConfigFile;
		ServiceController2 serviceController;
		_Phidget_ListItem selectedDeviceTableItem;
		List<_Phidget_ListItem> itemsToUpdate;
		private LinkedList<KeyValuePair<ExpandCollapse, _Phidget_ListItem>> itemsToExpandCollapse;
		List<_Phidget_ListItem> attachedPhidgets;
		List<_PhidgetSBC_ListItem> attachedPhidgetSBCs;
		Manager man;
		bool exit = false;
		bool okToSaveSettings = false;
		bool IsAdmin;
		DirectoryInfo logsPath;
		OptionsPane optionsPane;
		List<Pconf> dictionaryConfigs = new List<Pconf>();
		Thread getServiceStatusThread;
		bool showUpdatesPending = false;
		bool windowShown = false;
		FormWindowState lastSavedWindowState;
		Icon _currentDpiSmallIcon;
		Icon _currentDpiLargeIcon;
		float startingDpi;
		Font startingMenuFont;
		Font startingStatusFont;
		Dictionary<OLVColumn, float> devicesTableDesignLogicalWidths;
		Font sbcMonoFont;
		/// <summary>
		/// A plain release number such as "1.2.3", without a build suffix.
		/// </summary>
		System.Text.RegularExpressions.Regex shortFirmwareVersion;
		bool adjustingColumnWidths = false;

		public Form1()
		{
			InitializeComponent();

			itemsToUpdate = new List<_Phidget_ListItem>();
			itemsToExpandCollapse = new LinkedList<KeyValuePair<ExpandCollapse, _Phidget_ListItem>>();
			attachedPhidgets = new List<_Phidget_ListItem>();
			devicesTableDesignLogicalWidths = new Dictionary<OLVColumn, float>();
			shortFirmwareVersion = new System.Text.RegularExpressions.Regex(@"^\d+(\.\d+)*$");

			WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
			IsAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);

			optionsPane = new OptionsPane();

			// The DPI the window was designed at, and its fonts, are the base of later rescaling.
			startingDpi = DpiHelper.DeviceDpi(this);
			startingMenuFont = menuStrip1.Font;
			startingStatusFont = statusStrip1.Font;

			// The main menu shows the same items as the right-click menus.
			deviceToolStripMenuItem.DropDown = deviceMenuStrip;
			portToolStripMenuItem.DropDown = portMenuStrip;
			channelToolStripMenuItem.DropDown = channelMenuStrip;
			serverToolStripMenuItem.DropDown = serverMenuStrip;

			nsLogLevelCmb.DataSource = EnumHelper.ToList(typeof(LogLevel));

			// Mono's DataGridView deletes the selected rows on the Delete key without UserDeletingRow,
			// and adds the row below a new entry only after its CellEndEdit.
			if (Type.GetType("Mono.Runtime") != null)
			{
				dictionariesTable.KeyDown += dictionariesTable_KeyDown;
				dictionariesTable.CellEndEdit -= dictionariesTable_CellEndEdit;
				dictionariesTable.CellEndEdit += (s, e) => BeginInvoke(new DataGridViewCellEventHandler(dictionariesTable_CellEndEdit), s, e);
			}

			InitializeDevicesTable();
		}

		/// <summary>
		/// The wake-up broadcast can reach any window of this thread. Those not sent to the form
		/// itself are handled here; WndProc handles the rest.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg == WM_SHOWINSTANCE && WM_SHOWINSTANCE != 0 && IsHandleCreated && m.HWnd != Handle)
			{
				if (!exit) ShowFromTray();
				return true;
			}
			return false;
		}

		/// <summary>
		/// The network server stores its level as the lower-cased description of a LogLevel.
		/// </summary>
		LogLevel getLogLevel(string level)
		{
			foreach (LogLevel logLevel in Enum.GetValues(typeof(LogLevel)))
			{
				if (logLevel.GetDescription().ToLower() == level)
					return logLevel;
			}
			return LogLevel.Info;
		}

		void disableDeviceMenuItems()
		{
			productHelpDropDown.Enabled = false;
			openSelectedChannelToolStripMenuItem.Enabled = false;
			channelPropertiesToolStripMenuItem.Enabled = false;
			channelPropertiesToolStripMenuItem1.Enabled = false;
			enableChannelPersistenceToolStripMenuItem.Enabled = false;
			enableChannelPersistenceToolStripMenuItem1.Enabled = false;
			channelCalibrateMagnetometerToolStripMenuItem.Enabled = false;
			channelCalibrateMagnetometerToolStripMenuItem.Visible = false;
			deviceCalibrateMagnetometerToolStripMenuItem1.Enabled = false;
			deviceCalibrateMagnetometerToolStripMenuItem1.Visible = false;
			devicePropertiesToolStripMenuItem.Enabled = false;
			setDeviceLabelToolStripMenuItem.Enabled = false;
			setVINTSpeedToolStripMenuItem1.Enabled = false;
			setVINTSpeedToolStripMenuItem1.Visible = false;
			upgradeFirmwareToolStripMenuItem.Enabled = false;
			downgradeFirmwareToolStripMenuItem.Enabled = false;
			flashDeviceFirmwareFromFileToolStripMenuItem.Enabled = false;
			enterExitFirmwareUpgradeModeToolStripMenuItem.Enabled = false;
			rebootToolStripMenuItem.Enabled = false;
			enablePortPowerToolStripMenuItem.Enabled = false;
			disablePortPowerToolStripMenuItem.Enabled = false;
			enableFirmwareUpgradeModeToolStripMenuItem1.Enabled = false;
			enableAutoSetSpeedToolStripMenuItem.Enabled = false;
			disableAutoSetSpeedToolStripMenuItem.Enabled = false;
			enterPasswordToolStripMenuItem.Enabled = false;
			showServerClientsToolStripMenuItem.Enabled = false;
		}

		private void devicesTable_SelectedIndexChanged(object sender, EventArgs e)
		{
			_Phidget_ListItem item = devicesTable.SelectedObject as _Phidget_ListItem;
			if (item == null)
			{
				disableDeviceMenuItems();
				selectedDeviceTableItem = null;
				return;
			}
			setupDeviceMenus(item);
		}

		/// <summary>
		/// Shows the menu for the kind of row clicked: server, device, port or channel. The local
		/// computer has none.
		/// </summary>
		private void devicesTable_CellRightClick(object sender, CellRightClickEventArgs e)
		{
			_Phidget_ListItem item = e.Model as _Phidget_ListItem;
			if (item == null)
				return;
			setupDeviceMenus(item);

			if (item is _Computer)
				e.MenuStrip = item.IsRemote ? serverMenuStrip : null;
			else if (item is _Port)
				e.MenuStrip = portMenuStrip;
			else if (item is _Channel)
				e.MenuStrip = channelMenuStrip;
			else
				e.MenuStrip = deviceMenuStrip;
		}

		private void devicesTable_CellToolTipShowing(object sender, ToolTipShowingEventArgs e)
		{
			_Phidget_ListItem item = e.Model as _Phidget_ListItem;
			if (item == null)
				return;

			if (e.Column == versionColumn && item.firmwareUpgradeAvailable)
				e.Text = "Firmware Upgrade Available";
			else if (item is _Computer && item.IsRemote)
				e.Text = item.peerName;
			else if (item is _Channel)
				e.Text = "Double Click to Open Channel";
		}

		private void devicesTable_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (openSelectedChannelToolStripMenuItem.Enabled)
				openSelectedChannelToolStripMenuItem_Click(sender, e);
		}

		/// <summary>
		/// The status bar shows what belongs to the open tab: the device hints on the devices tab,
		/// the service state on the network server tab.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			bool devices = tabControl1.SelectedTab == devicesTab;
			int cnt = 0;
			firmwareUpgradeCount(ref cnt, attachedPhidgets);

			toolStripStatusLbl.Visible = devices;
			productHelpDropDown.Visible = devices;
			firmwareUpgradeAvailableLabel.Visible = devices && cnt != 0;
			toolStripServiceStatus.Visible = tabControl1.SelectedTab == networkserviceTab;
		}

		private void exitToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			exitToolStripMenuItem_Click(sender, e);
		}

		private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			optionsPane.ShowDialog(this);
			// Mono leaves this window disabled after a dialog that hides itself instead of closing.
			Enabled = true;
		}

		/// <summary>
		/// Opens a page of the maker's site, given relative to its base address, in the browser.
		/// </summary>
		void openWebPage(string relativeUrl)
		{
			try
			{
				Program.Open(new Uri(new Uri(Properties.Settings.Default.downloadsBaseUrl), relativeUrl).ToString());
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Could not open the web page: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void phidgetWebsiteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			openWebPage("");
		}

		private void phidgetForumsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			openWebPage("phorum/");
		}

		private void phidgetSupportToolStripMenuItem_Click(object sender, EventArgs e)
		{
			openWebPage("docs/");
		}

		private void phidgetContactsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			openWebPage("contact");
		}

		void productPageLink_Click(object sender, EventArgs e)
		{
			openWebPage((string)((ToolStripMenuItem)sender).Tag);
		}

		private void aboutPhidgetControlPanelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (AboutBox about = new AboutBox())
				about.ShowDialog(this);
		}

		private void getAdminRightsButton_Click(object sender, EventArgs e)
		{
			elevateToAdmin(startupState.ChangeParams);
		}
	}
}
