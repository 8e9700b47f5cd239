/*
 * Builds a PanelHarness from the World description and drives Form1's device, channel and hub port
 * menu handlers by name, then checks tree rows, menu texts, message boxes and started processes.
 * Each test first selects a row with Device or Port, which runs setupDeviceMenus on it, and only
 * then clicks a handler. Dialogs answers the modal windows a handler opens, through a timer that
 * keeps ticking inside their message loops. All and Calibrators read the tree and /proc afresh on
 * every call, so the tests poll them with PanelHarness.Pump while the panel catches up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using zenviBex;

namespace ZenviBex.Tests
{
    /// <summary>
    /// The device, channel and hub port actions of the devices tree, run through Form1's menu handlers.
    /// </summary>
    public class DeviceActionsTests
    {
        /// <summary>
        /// Indented text of what is attached: devices with their channels, and under the VINT hub
        /// its four ports with their devices. The tests rely on its details: TMP1000 at version 105
        /// has an upgrade, 1024_0 refuses upgrades and labels, HUM1000 has maxspeed 400000, port 2
        /// carries noinfo, and port 3 has no device.
        /// </summary>
        internal const string World =
            "device 1018_3 serial=301234 version=1000 id=PN_1018 class=InterfaceKit name=\"InterfaceKit\" rev=1018\n" +
            "    channel DigitalInput\n" +
            "device 1024_0 serial=388001 version=101 id=PN_1024 class=RFID name=\"RFID\" rev=1024 nolabel refuseupgrade\n" +
            "    channel RFID\n" +
            "device 1044_1 serial=297001 version=502 id=PN_1044 class=Spatial name=\"Spatial\" rev=1044\n" +
            "    channel Magnetometer\n" +
            "device HUB0000_0 serial=527001 version=118 id=PN_HUB0000 class=Hub name=\"VINT Hub\" rev=HUB0000 ports=4\n" +
            "    channel Hub\n" +
            "    port 0\n" +
            "        device TMP1000 vintid=13 version=105 id=PN_TMP1000 name=\"Temperature\"\n" +
            "            channel TemperatureSensor\n" +
            "    port 1 setspeed autosetspeed\n" +
            "        device HUM1000 vintid=14 version=105 id=PN_HUM1000 name=\"Humidity\" setspeed maxspeed=400000\n" +
            "            channel HumiditySensor\n" +
            "    port 2 noinfo\n" +
            "        device LUX1000 vintid=21 version=100 id=PN_TMP1000 name=\"Light\"\n" +
            "            channel TemperatureSensor\n" +
            "    port 3 mode=DigitalInput\n";

        /// <summary>
        /// Depth-first walk with an explicit stack, starting from a copy of attachedPhidgets. Each
        /// item is yielded before its children are pushed, and the children are copied with ToList
        /// so the walk reads a fixed list. Because the walk is lazy, each enumeration sees the tree
        /// as it is at that moment.
        /// </summary>
        internal static IEnumerable<_Phidget_ListItem> All(PanelHarness h)
        {
            var todo = new Stack<_Phidget_ListItem>(h.Get<List<_Phidget_ListItem>>("attachedPhidgets"));
            while (todo.Count > 0)
            {
                var i = todo.Pop();
                yield return i;
                foreach (var c in i.children.ToList())
                    todo.Push(c);
            }
        }

        /// <summary>The device row of a SKU once it is in the tree (_Phidget or _VINTDevice), selected.</summary>
        internal static _Phidget_ListItem Device(PanelHarness h, string sku, Func<_Phidget_ListItem, bool> also = null)
        {
            // Pumps messages for up to 10 s until a row of that SKU shows up with at least one
            // child and passes also, so a row whose children aren't there yet does not count. The
            // lambda stores the match in d, so the last row found is the one selected.
            _Phidget_ListItem d = null;
            Assert.True(PanelHarness.Pump(10000, () => (d = All(h).FirstOrDefault(i => (i is _Phidget || i is _VINTDevice) && i.sku == sku
                && i.children.Count > 0 && (also == null || also(i)))) != null), sku + " not in the tree");
            // Makes this row the one the menus and their handlers work on.
            h.Call("setupDeviceMenus", d);
            return d;
        }

        /// <summary>
        /// Takes the port row as it is now, without waiting; First throws if that index isn't in
        /// the tree.
        /// </summary>
        static _Port Port(PanelHarness h, int index)
        {
            var p = All(h).OfType<_Port>().First(i => i.index == index);
            h.Call("setupDeviceMenus", p);
            return p;
        }

        /// <summary>
        /// Runs act; each modal window it opens goes to onDialog, message boxes are recorded and
        /// answered with answer. Returns the texts of the message boxes.
        /// </summary>
        internal static List<string> Dialogs(Action act, DialogResult answer = DialogResult.OK, Action<Form> onDialog = null)
        {
            // The timer ticks on the UI thread every 50 ms, also while a handler's modal window
            // runs its own loop, so it can answer windows that act is still waiting on. A form
            // with a private msgbox_text field counts as a message box: its text is recorded and
            // its DialogResult set. Any other new modal form goes to onDialog once, since seen.Add
            // fails on later ticks. After act, 300 ms of pumping catches boxes shown late.
            var messages = new List<string>();
            var seen = new HashSet<Form>();
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                // ToList takes a copy because answering a form can close it and change OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && seen.Add(f)).ToList())
                {
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                    {
                        messages.Add((string)text.GetValue(f));
                        // Setting DialogResult on a modal form closes it and makes its ShowDialog
                        // return answer.
                        f.DialogResult = answer;
                    }
                    else if (onDialog != null)
                        onDialog(f);
                }
            };
            t.Start();
            // The timer is disposed in finally so it stops before the next test's windows open.
            try { act(); PanelHarness.Pump(300); }
            finally { t.Dispose(); }
            return messages;
        }

        /// <summary>
        /// TMP1000 starts at 105 with an upgrade. After the upgrade, the test waits for a row
        /// reporting 107 that offers a downgrade and no upgrade, and the downgrade brings it back
        /// to 105. Neither action shows a message box.
        /// </summary>
        [Fact]
        public void Upgrade_then_Downgrade_change_the_version_and_the_update_flag()
        {
            using (var h = new PanelHarness(World))
            {
                var tmp = Device(h, "TMP1000");
                Assert.True(tmp.firmwareUpgradeAvailable);
                Assert.Empty(Dialogs(() => h.Click("upgradeFirmwareToolStripMenuItem_Click")));
                // Device is called again with a version check, so the test waits for the tree to
                // show the new version instead of reading the old row.
                tmp = Device(h, "TMP1000", i => (int)i.version == 107);
                Assert.False(tmp.firmwareUpgradeAvailable);
                Assert.True(tmp.firmwareDowngradeAvailable);
                Assert.Empty(Dialogs(() => h.Click("downgradeFirmwareToolStripMenuItem_Click")));
                Device(h, "TMP1000", i => (int)i.version == 105);
            }
        }

        /// <summary>
        /// 1024_0 refuses the upgrade: one message with "Error during upgrade", then the device
        /// waits in upgrade mode with an upgrade still offered, and the menu item reads "Restore
        /// Firmware...".
        /// </summary>
        [Fact]
        public void A_refused_upgrade_is_reported_and_the_device_waits_for_Restore()
        {
            using (var h = new PanelHarness(World))
            {
                Device(h, "1024_0");
                var messages = Dialogs(() => h.Click("upgradeFirmwareToolStripMenuItem_Click"));
                Assert.Contains("Error during upgrade", Assert.Single(messages));
                Device(h, "1024_0", i => i.deviceInFirmwareUpgradeMode && i.firmwareUpgradeAvailable);
                Assert.Equal("Restore Firmware...", h.Get<ToolStripMenuItem>("upgradeFirmwareToolStripMenuItem").Text);
            }
        }

        /// <summary>
        /// The same handler enters and leaves upgrade mode; the menu text tells which way the next
        /// click goes.
        /// </summary>
        [Fact]
        public void Enter_and_Exit_Firmware_Upgrade_mode_and_the_timeout_of_a_busy_device()
        {
            using (var h = new PanelHarness(World))
            {
                Device(h, "TMP1000");
                h.Click("enterFirmwareUpgradeModeToolStripMenuItem_Click");
                Device(h, "TMP1000", i => i.deviceInFirmwareUpgradeMode);
                Assert.Equal("Exit Firmware Upgrade mode...", h.Get<ToolStripMenuItem>("enterExitFirmwareUpgradeModeToolStripMenuItem").Text);
                h.Click("enterFirmwareUpgradeModeToolStripMenuItem_Click");
                Device(h, "TMP1000", i => !i.deviceInFirmwareUpgradeMode);

                // Opening the hub with serial 527001, the HUB0000_0 of World, keeps it busy, so
                // the panel's own open times out and reports one message; Close in finally frees
                // it.
                var busy = new Phidget22.Hub { DeviceSerialNumber = 527001 };
                busy.Open(2000);
                try
                {
                    Device(h, "HUB0000_0");
                    var messages = Dialogs(() => h.Click("enterFirmwareUpgradeModeToolStripMenuItem_Click"));
                    Assert.Contains("Timed out opening device", Assert.Single(messages));
                }
                finally { busy.Close(); }
            }
        }

        /// <summary>
        /// A label set through SetLabelDialog reaches the row object at once and the tree after a
        /// redraw; 1024_0 refuses labels. The speed helper picks an item in the speed dialog and
        /// returns its single message. 250,000 bps is confirmed, while 500,000 is above HUM1000's
        /// maxspeed of 400000 and gets the partial-success message. The persistence item flips its
        /// text and the channel's ChannelPersistence.
        /// </summary>
        [Fact]
        public void Label_speed_and_persistence_follow_what_the_device_reports()
        {
            using (var h = new PanelHarness(World))
            {
                var kit = Device(h, "1018_3");
                Dialogs(() => h.Click("setDeviceLabelToolStripMenuItem_Click"), onDialog: f =>
                {
                    ((SetLabelDialog)f).labelTxt.Text = "bench";
                    ((IButtonControl)f.AcceptButton).PerformClick();
                });
                Assert.Equal("bench", kit.label);
                // The tree shows it as soon as the row is drawn again.
                var table = h.Get<BrightIdeasSoftware.TreeListView>("devicesTable");
                // Refresh and a short pump redraw the rows, so the cell text comes from the
                // current label.
                table.Refresh();
                PanelHarness.Pump(100);
                // Finds the row whose text is the device name and reads the cell of the label
                // column by its index.
                Assert.Equal("bench", table.Items.Cast<ListViewItem>().Single(i => i.Text == kit.name).SubItems[h.Get<BrightIdeasSoftware.OLVColumn>("labelColumn").Index].Text);
                Device(h, "1024_0");
                // The dialog is accepted unchanged; the refusal comes afterwards.
                var refused = Dialogs(() => h.Click("setDeviceLabelToolStripMenuItem_Click"), onDialog: f => ((IButtonControl)f.AcceptButton).PerformClick());
                Assert.StartsWith("Setting label unsupported", Assert.Single(refused));

                Device(h, "HUM1000");
                Func<int, string> speed = bps => Assert.Single(Dialogs(() => h.Click("setVINTSpeedToolStripMenuItem1_Click"), onDialog: f =>
                {
                    // Item texts use "N0" plus " bps", so 250000 becomes "250,000 bps" under a
                    // culture that groups digits with commas, as the expected message does.
                    f.Controls.OfType<ComboBox>().Single().SelectedItem = bps.ToString("N0") + " bps";
                    ((IButtonControl)f.AcceptButton).PerformClick();
                }));
                Assert.Equal("This device is now communicating at 250,000 bps.", speed(250000));
                Assert.StartsWith("The SetSpeed command was sent successfully, but", speed(500000));

                var menu = h.Get<ToolStripMenuItem>("enableChannelPersistenceToolStripMenuItem");
                Assert.Equal("Enable Channel Persistence", menu.Text);
                h.Click("enableChannelPersistenceToolStripMenuItem_Click");
                Assert.Equal("Disable Channel Persistence", menu.Text);
                // The first child of the HUM1000 row is its channel.
                Assert.True(((_Channel)All(h).OfType<_VINTDevice>().First(i => i.sku == "HUM1000").children[0]).phid.ChannelPersistence);
            }
        }

        /// <summary>
        /// After Click returns, the test polls OpenForms for up to 10 s for a PropertyViewer whose
        /// propsTxtBox holds the line, with name and value separated by a tab, since the text may
        /// be filled in after the window appears.
        /// </summary>
        [Theory]
        [InlineData("devicePropertiesToolStripMenuItem_Click", "DeviceSKU:\t1044_1")]
        [InlineData("channelPropertiesToolStripMenuItem_Click", "ChannelName:\tMagnetometer")]
        public void Properties_windows_list_the_properties_of_the_class(string handler, string line)
        {
            using (var h = new PanelHarness(World))
            {
                Device(h, "1044_1");
                h.Click(handler);
                RichTextBox box = null;
                // Find searches all child controls, since the text box may sit inside a container.
                Assert.True(PanelHarness.Pump(10000, () => (box = Application.OpenForms.OfType<PropertyViewer>().Select(f => f.Controls.Find("propsTxtBox", true).OfType<RichTextBox>().First()).FirstOrDefault()) != null
                    && box.Text.Contains(line)));
            }
        }

        /// <summary>
        /// Port 1 holds HUM1000. Cutting its power renames it "Port 1 (Unpowered) (HighSpeed)" and
        /// removes the device row; restoring power brings both back. Port is called before each
        /// port action so the port row, not the device, is the one the menus act on. Upgrade mode
        /// set on the port shows, after a power cycle, as the device coming back in upgrade mode.
        /// </summary>
        [Fact]
        public void Hub_port_power_AutoSetSpeed_and_upgrade_flag()
        {
            using (var h = new PanelHarness(World))
            {
                Device(h, "HUM1000");
                var port = Port(h, 1);
                h.Click("disablePortPowerToolStripMenuItem_Click");
                Assert.Equal("Port 1 (Unpowered) (HighSpeed)", port.name);
                // Waits until no HUM1000 VINT device row is left.
                Assert.True(PanelHarness.Pump(10000, () => !All(h).Any(i => i.sku == "HUM1000" && i is _VINTDevice)));
                h.Click("enablePortPowerToolStripMenuItem_Click");
                Device(h, "HUM1000");
                Assert.Equal("Port 1 (HighSpeed)", Port(h, 1).name);

                Port(h, 1);
                Assert.Equal(new[] { "This hub port AutoSetSpeed is now enabled." }, Dialogs(() => h.Click("enableAutoSetSpeedToolStripMenuItem_Click")));
                Port(h, 1);
                Assert.Single(Dialogs(() => h.Click("enableFirmwareUpgradeModeToolStripMenuItem1_Click")));
                h.Click("disablePortPowerToolStripMenuItem_Click");
                h.Click("enablePortPowerToolStripMenuItem_Click");
                Device(h, "HUM1000", i => i.deviceInFirmwareUpgradeMode);
            }
        }

        /// <summary>
        /// Port 2 carries noinfo in World. After power off, its name must still read "Port 2
        /// (Unpowered)" with no speed part, while port 0 keeps the plain "Port 0".
        /// </summary>
        [Fact]
        public void A_failed_port_read_after_power_off_counts_as_unpowered()
        {
            using (var h = new PanelHarness(World))
            {
                Device(h, "LUX1000");
                var port = Port(h, 2);
                h.Click("disablePortPowerToolStripMenuItem_Click");
                Assert.Equal("Port 2 (Unpowered)", port.name);
                Assert.Equal("Port 0", All(h).OfType<_Port>().First(i => i.index == 0).name);
            }
        }

        /// <summary>
        /// The calibrator is expected beside Form1's assembly. When present, the click shows no
        /// message, and exactly one new calibrator process must appear within 10 s with a command
        /// line ending in -n and the serial of 1044_1. When it is moved away, one message starting
        /// with "Error running compass calibrator: " is expected, and finally moves the file back.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Calibrate_Magnetometer_starts_the_calibrator_or_shows_the_error(bool present)
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(Form1).Assembly.Location), "CompassCalibrator.exe");
            using (var h = new PanelHarness(World))
            {
                Device(h, "1044_1");
                if (present)
                {
                    // Processes already running before the click are excluded by Except, so only
                    // the one this click started is counted.
                    var before = Calibrators();
                    Assert.Empty(Dialogs(() => h.Click("calibrateMagnetometerToolStripMenuItem_Click")));
                    string[] started = null;
                    Assert.True(PanelHarness.Pump(10000, () => (started = Calibrators().Except(before).ToArray()).Length == 1));
                    // The pid is the first space-separated field of each Calibrators line.
                    int pid = int.Parse(started[0].Split(' ')[0]);
                    // Killed before the command-line assert, so a failing assert leaves no process
                    // behind.
                    Process.GetProcessById(pid).Kill();
                    // Trim drops the trailing space left by the final NUL of cmdline.
                    Assert.EndsWith("CompassCalibrator.exe -n 297001", started[0].Trim());
                    return;
                }
                File.Move(exe, exe + ".away");
                try
                {
                    var messages = Dialogs(() => h.Click("calibrateMagnetometerToolStripMenuItem_Click"));
                    Assert.StartsWith("Error running compass calibrator: ", Assert.Single(messages));
                }
                finally { File.Move(exe + ".away", exe); }
            }
        }

        // "pid command line" of the running calibrators.
        static string[] Calibrators()
        {
            // Lists all-digit /proc entries and puts each cmdline, NULs turned to spaces, after
            // its pid; a process that exits or can't be read gives "", which the filter drops.
            return Directory.GetDirectories("/proc").Select(d => Path.GetFileName(d)).Where(p => p.All(char.IsDigit)).Select(p =>
            {
                try { return p + " " + File.ReadAllText("/proc/" + p + "/cmdline").Replace('\0', ' '); }
                catch { return ""; }
            }).Where(l => l.Contains("CompassCalibrator.exe")).ToArray();
        }
    }
}
