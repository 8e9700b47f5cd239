/*
 * Tests start-up, the single running instance, tray behaviour, the devices tree and its columns,
 * menu enabling, product help and list item identity. The main form runs under PanelHarness on the
 * example simulation. The tree is read from the form's private attachedPhidgets list of
 * _Phidget_ListItem roots, each linked to its parent and children. Local picks the local computer
 * root, and Find searches a subtree depth first. Select drives the TreeListView selection row by
 * row, so the form's selection handlers run as they would for a click. Some tests reload the
 * simulation file and pump messages so that the form rebuilds its tree before it is inspected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Phidget22;
using Xunit;
using zenviBex;
using Settings = zenviBex.Properties.Settings;

namespace ZenviBex.Tests
{
    /// <summary>
    /// Issue 4: the panel starts, shows the devices tree, its menus and the tray (on the example simulation).
    /// </summary>
    public class PanelTests
    {
        static readonly string Sim = PanelHarness.ExampleSim;

        static _Phidget_ListItem Local(PanelHarness h)
        {
            // Single throws unless there is exactly one computer root that is not remote.
            return h.Get<List<_Phidget_ListItem>>("attachedPhidgets").Single(c => c is _Computer && !c.IsRemote);
        }

        static _Phidget_ListItem Find(_Phidget_ListItem item, Func<_Phidget_ListItem, bool> match)
        {
            // Pre-order search: the item is tested before its children, and the first match wins.
            // It returns null when nothing in the subtree matches.
            if (match(item))
                return item;
            return item.children.Select(c => Find(c, match)).FirstOrDefault(c => c != null);
        }

        /// <summary>Selects the row as a click would: its parents are opened first.</summary>
        static void Select(PanelHarness h, _Phidget_ListItem item)
        {
            TreeListView table = h.Get<TreeListView>("devicesTable");
            // Expanding every ancestor makes the row visible, so it gets an index in Items.
            for (_Phidget_ListItem p = item.parent; p != null; p = p.parent)
                table.Expand(p);
            // Tries each visible row in turn. Pump lets the selection handlers run before
            // SelectedObject is compared, and the matching row is left selected.
            for (int i = 0; i < table.Items.Count; i++)
            {
                table.SelectedIndices.Clear();
                table.SelectedIndices.Add(i);
                PanelHarness.Pump(20);
                if (table.SelectedObject == item)
                    return;
            }
            // Reached when no visible row holds this object, for example an item kept from before
            // a reload.
            throw new InvalidOperationException("row not shown: " + item.name);
        }

        [Fact]
        public void Start_OpensOnTheDevicesTabWhereTheWindowWasLeft()
        {
            // The saved geometry the panel restores at start. Only its size is asserted
            // afterwards.
            Settings.Default.windowPosition = new Rectangle(40, 50, 600, 500);
            Settings.Default.windowState = FormWindowState.Normal;
            using (PanelHarness h = new PanelHarness(Sim))
            {
                Assert.True(h.Form.Visible);
                Assert.Same(h.Get<TabPage>("devicesTab"), h.Get<TabControl>("tabControl1").SelectedTab);
                Assert.Equal(new Size(600, 500), h.Form.DesktopBounds.Size);
                h.Form.Size = new Size(640, 520);
                // Resizing alone does not save anything. The ResizeEnd handler stores the new
                // bounds, which are checked once the panel is disposed.
                h.Call("Form1_ResizeEnd", h.Form, EventArgs.Empty);
            }
            Assert.Equal(new Size(640, 520), Settings.Default.windowPosition.Size);
        }

        [Fact]
        public void SecondStart_HandsOverToTheRunningOneAndQuits()
        {
            // The first instance runs in the tray (argument 4) until it is ended here.
            Process first = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(Form1).Assembly.Location + "\" 4") { UseShellExecute = false });
            try
            {
                // Gives the tray instance up to eight seconds. Pump returning early would mean the
                // instance exited, which the next line rejects.
                PanelHarness.Pump(8000, () => first.HasExited);
                Assert.False(first.HasExited);
                using (PanelHarness h = new PanelHarness(Sim))
                {
                    // A second start only sets its exit flag and leaves man null.
                    Assert.True(h.Get<bool>("exit"), "exit");
                    Assert.Null(h.Get<object>("man"));
                }
            }
            finally
            {
                // Kills the tray instance, so later tests start with no instance running.
                if (!first.HasExited)
                    first.Kill();
            }
        }

        [Fact]
        public void Tray_CloseHidesTheWindowItsIconOrTheWakeUpMessageBringsItBackAndExitQuits()
        {
            using (PanelHarness h = new PanelHarness(Sim))
            {
                // Closing hides the window but does not dispose it.
                h.Form.Close();
                PanelHarness.Pump(100);
                Assert.False(h.Form.IsDisposed);
                Assert.False(h.Form.Visible);

                // The tray icon's double-click toggles the window: the first shows it, the second
                // hides it again.
                h.Click("notifyIcon1_DoubleClick");
                Assert.True(h.Form.Visible, "shown");

                h.Click("notifyIcon1_DoubleClick");
                Assert.False(h.Form.Visible);
                // What a second start broadcasts.
                h.Call("PostMessage", new IntPtr(0xFFFF), h.Get<uint>("WM_SHOWINSTANCE"), IntPtr.Zero, IntPtr.Zero);
                // The posted message is handled through the message loop, so the test pumps until
                // the window is visible. The handler also restores the normal window state.
                Assert.True(PanelHarness.Pump(10000, () => h.Form.Visible), "woken");
                Assert.Equal(FormWindowState.Normal, h.Form.WindowState);

                h.Click("exitToolStripMenuItem1_Click");
                Assert.True(h.Form.IsDisposed, "disposed");
                // Quitting from the tray menu disposes the form and leaves man null.
                Assert.Null(h.Get<object>("man"));
            }
        }

        [Fact]
        public void Tree_ShowsDevicesPortsVintDevicesAndChannelsAndPrunesDetachedOnes()
        {
            using (PanelHarness h = new PanelHarness(Sim))
            {
                _Phidget_ListItem local = Local(h);
                Assert.Equal("Local Phidgets", local.name);
                // Tree shape: local root, then devices, then the hub's _Port items, then the VINT
                // device on port 1, then its channels.
                _Phidget_ListItem hub = local.children.Single(d => d.sku == "HUB0000_0");
                _Port port1 = hub.children.OfType<_Port>().Single(p => p.index == 1);
                _Phidget_ListItem hum = port1.children.Single();
                Assert.IsType<_VINTDevice>(hum);
                Assert.Equal(new[] { ChannelClass.HumiditySensor, ChannelClass.TemperatureSensor }, hum.children.Select(c => c.chClass).OrderBy(c => c).ToArray());
                // The 1018_3 lists its 24 channels as direct children.
                Assert.Equal(24, local.children.Single(d => d.sku == "1018_3").children.Count);

                // GetStringValue returns the text a column shows for a row.
                Func<string, _Phidget_ListItem, object> cell = (column, row) => h.Get<OLVColumn>(column).GetStringValue(row);
                _Phidget_ListItem kit = local.children.Single(d => d.sku == "1018_3");
                Assert.Equal(new object[] { "PhidgetInterfaceKit 8/8/8", "1018_3", "bench", "301234", "1000" },
                    new[] { "nameColumn", "skuColumn", "labelColumn", "serialNumberColumn", "versionColumn" }.Select(c => cell(c, kit)));
                Assert.Equal("3", cell("channelColumn", kit.children.Single(c => c.chClass == ChannelClass.DigitalInput && (int)c.channel == 3)));
                Func<object, object> icon = h.Get<OLVColumn>("nameColumn").ImageGetter;
                // Image keys per row: usb for the 1018_3, vinths for the VINT sensor, virtual for
                // the Dictionary, and none for the computer root.
                Assert.Equal(new object[] { "usb", "vinths", "virtual", null },
                    new[] { kit, hum, local.children.Single(d => d.id == DeviceID.Dictionary), local }.Select(icon));

                // The humidity sensor goes away: its port goes with it, the rest stays.
                string less = System.IO.Path.Combine(PanelHarness.Scratch, "less.sim");
                // The regex deletes the line starting "    port 1" and every following line
                // indented by eight or more spaces, which is the block nested under that port.
                System.IO.File.WriteAllText(less, System.Text.RegularExpressions.Regex.Replace(System.IO.File.ReadAllText(Sim), @"(?m)^    port 1 .*\n(^ {8,}.*\n)*", ""));
                // Loading the cut file detaches the sensor. The 1.5 second pump gives the form
                // time to prune the tree.
                Phidget22.Simulation.Load(less);
                PanelHarness.Pump(1500);
                // Read again, because the tree is rebuilt and the old items are stale.
                local = Local(h);
                hub = local.children.Single(d => d.sku == "HUB0000_0");
                Assert.DoesNotContain(hub.children, p => p is _Port && p.index == 1);
                Assert.Contains(hub.children, p => p is _Port && p.index == 0);
            }
        }

        [Fact]
        public void LabelAndSkuColumns_TheirVisibilityIsSaved()
        {
            using (PanelHarness h = new PanelHarness(Sim))
            {
                OLVColumn label = h.Get<OLVColumn>("labelColumn");
                label.IsVisible = false;
                // Changing IsVisible does not save by itself. Calling the handler stores the flag,
                // and the SKU column's flag stays untouched.
                h.Call("devicesTable_ColumnVisibilityChanged", h.Form, new ColumnVisibilityChangedEventArgs(label));
                Assert.False(Settings.Default.labelColumnVisible);
                Assert.True(Settings.Default.skuColumnVisible);
            }
            // Restores the saved visibility for later tests.
            Settings.Default.labelColumnVisible = true;
            Settings.Default.Save();
        }

        /// <summary>
        /// Every menu item, from the context menus and the main menu, whose Enabled state the next
        /// Theory checks.
        /// </summary>
        static readonly string[] MenuItems =
        {
            "openSelectedChannelToolStripMenuItem", "channelPropertiesToolStripMenuItem", "channelPropertiesToolStripMenuItem1",
            "enableChannelPersistenceToolStripMenuItem", "enableChannelPersistenceToolStripMenuItem1", "devicePropertiesToolStripMenuItem",
            "setDeviceLabelToolStripMenuItem", "setVINTSpeedToolStripMenuItem1", "flashDeviceFirmwareFromFileToolStripMenuItem",
            "enterExitFirmwareUpgradeModeToolStripMenuItem", "rebootToolStripMenuItem", "deviceCalibrateMagnetometerToolStripMenuItem1",
            "enablePortPowerToolStripMenuItem", "disablePortPowerToolStripMenuItem", "enableFirmwareUpgradeModeToolStripMenuItem1",
            "enableAutoSetSpeedToolStripMenuItem", "disableAutoSetSpeedToolStripMenuItem", "enterPasswordToolStripMenuItem",
            "showServerClientsToolStripMenuItem"
        };

        [Theory]
        [InlineData("kit", "devicePropertiesToolStripMenuItem setDeviceLabelToolStripMenuItem flashDeviceFirmwareFromFileToolStripMenuItem enterExitFirmwareUpgradeModeToolStripMenuItem")]
        [InlineData("kitChannel", "openSelectedChannelToolStripMenuItem channelPropertiesToolStripMenuItem enableChannelPersistenceToolStripMenuItem")]
        [InlineData("spatial", "devicePropertiesToolStripMenuItem setDeviceLabelToolStripMenuItem flashDeviceFirmwareFromFileToolStripMenuItem enterExitFirmwareUpgradeModeToolStripMenuItem deviceCalibrateMagnetometerToolStripMenuItem1")]
        [InlineData("port1", "enablePortPowerToolStripMenuItem disablePortPowerToolStripMenuItem enableFirmwareUpgradeModeToolStripMenuItem1 enableAutoSetSpeedToolStripMenuItem disableAutoSetSpeedToolStripMenuItem")]
        [InlineData("port2", "enablePortPowerToolStripMenuItem disablePortPowerToolStripMenuItem enableFirmwareUpgradeModeToolStripMenuItem1")]
        [InlineData("motor", "openSelectedChannelToolStripMenuItem channelPropertiesToolStripMenuItem channelPropertiesToolStripMenuItem1 enableChannelPersistenceToolStripMenuItem enableChannelPersistenceToolStripMenuItem1 devicePropertiesToolStripMenuItem flashDeviceFirmwareFromFileToolStripMenuItem enterExitFirmwareUpgradeModeToolStripMenuItem rebootToolStripMenuItem")]
        [InlineData("local", "")]
        [InlineData("server", "showServerClientsToolStripMenuItem")]
        public void SelectingARow_EnablesTheMenuItemsOfItsKindInContextAndMainMenus(string row, string enabled)
        {
            // mDNS on, so a remote server root appears for the "server" row.
            Settings.Default.enableMdns = true;
            using (PanelHarness h = new PanelHarness(Sim))
            {
                List<_Phidget_ListItem> roots = h.Get<List<_Phidget_ListItem>>("attachedPhidgets");
                _Phidget_ListItem local = Local(h), hub = local.children.Single(d => d.sku == "HUB0000_0");
                _Phidget_ListItem item =
                    row == "kit" ? local.children.Single(d => d.sku == "1018_3")
                    : row == "kitChannel" ? local.children.Single(d => d.sku == "1018_3").children[0]
                    : row == "spatial" ? local.children.Single(d => d.sku == "1044_1")
                    : row == "port1" ? hub.children.Single(p => p is _Port && p.index == 1)
                    : row == "port2" ? hub.children.Single(p => p is _Port && p.index == 2)
                    : row == "motor" ? Find(hub, d => d.sku == "DCC1100" && d is _VINTDevice)
                    : row == "local" ? local
                    : PanelHarness.Pump(10000, () => roots.Any(c => c.IsRemote && c.children.Count == 2)) ? roots.Single(c => c.IsRemote && c.children.Count == 2) : null;
                Select(h, item);

                // Both sides are sorted by name, so the order in InlineData is free. An empty
                // string means nothing in MenuItems is enabled.
                Assert.Equal(enabled.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n),
                    MenuItems.Where(n => h.Get<ToolStripMenuItem>(n).Enabled).OrderBy(n => n));

                // The right-click menu is the one of the row's kind.
                CellRightClickEventArgs click = new CellRightClickEventArgs();
                // The test builds the event args itself, so Model is filled in by reflection
                // before the right-click handler reads it.
                typeof(CellRightClickEventArgs).GetProperty("Model").SetValue(click, item, null);
                h.Call("devicesTable_CellRightClick", h.Form, click);
                // Expected menu per row kind: none for the local root, the server, port or channel
                // menu for those rows, and the device menu for every device, the motor included.
                string menu = row == "local" ? null : row == "server" ? "serverMenuStrip" : row.StartsWith("port") ? "portMenuStrip" : row == "kitChannel" ? "channelMenuStrip" : "deviceMenuStrip";
                Assert.Same(menu == null ? null : h.Get<ContextMenuStrip>(menu), click.MenuStrip);
            }
        }

        [Fact]
        public void ProductHelp_ListsTheDocumentationPagesOfTheSelectedDevice()
        {
            using (PanelHarness h = new PanelHarness(Sim))
            {
                _Phidget_ListItem local = Local(h);
                Select(h, Find(local, d => d.sku == "HUM1000" && d is _VINTDevice));
                ToolStripDropDownButton help = h.Get<ToolStripDropDownButton>("productHelpDropDown");
                Assert.True(help.Enabled);
                // The first drop-down entry shows the product's documentation, and its Tag holds
                // the page path that the link handler joins to the base address.
                Assert.Equal(new object[] { "HUM1000 Documentation", "products/details/HUM1000" },
                    new[] { help.DropDownItems[0].Text, help.DropDownItems[0].Tag });

                Select(h, local.children.Single(d => d.id == DeviceID.Dictionary));
                // A Dictionary has exactly one help entry.
                Assert.Equal("docs/Phidget_Dictionary", help.DropDownItems.Cast<ToolStripItem>().Single().Tag);

                Select(h, local);
                // The computer root has no product help, so the drop-down is disabled.
                Assert.False(help.Enabled);
            }
        }

        [Theory]
        [InlineData(true, HubPortMode.VINT, false, "Port 2")]
        [InlineData(false, HubPortMode.VINT, true, "Port 2 (Unpowered) (HighSpeed)")]
        [InlineData(true, HubPortMode.DigitalInput, true, "Port 2 (DigitalInput Mode)")]
        [InlineData(false, HubPortMode.VoltageInput, false, "Port 2 (Unpowered) (VoltageInput Mode)")]
        public void PortName_ShowsPowerAndModeOrHighSpeed(bool powered, HubPortMode mode, bool setSpeed, string name)
        {
            // GetUninitializedObject creates the _Port without running a constructor, so only the
            // fields set below feed updateName.
            _Port port = (_Port)FormatterServices.GetUninitializedObject(typeof(_Port));
            port.index = 2;
            port.powered = powered;
            port.portMode = mode;
            port.supportsSetSpeedVINT = setSpeed;
            // Rows traced: "Port 2" is followed by "(Unpowered)" when not powered, then by the
            // mode in parentheses when it is not VINT. "(HighSpeed)" appears only in VINT mode
            // with set speed supported, which is why row 3 shows the mode alone.
            port.updateName();
            Assert.Equal(name, port.name);
        }

        [Fact]
        public void Items_MatchTheirPhidgetAfterReattachingAndNothingElse()
        {
            using (PanelHarness h = new PanelHarness(Sim))
            {
                _Phidget_ListItem local = Local(h);
                _Phidget_ListItem kit = local.children.Single(d => d.sku == "1018_3"), spatial = local.children.Single(d => d.sku == "1044_1");
                _Phidget_ListItem input3 = kit.children.Single(c => c.chClass == ChannelClass.DigitalInput && (int)c.channel == 3);
                _Phidget_ListItem hum = Find(local, d => d.sku == "HUM1000" && d is _VINTDevice);

                // Reloading the same file reattaches every device, and the form builds new list
                // items for them.
                Phidget22.Simulation.Load(Sim);
                PanelHarness.Pump(1500);
                _Phidget_ListItem local2 = Local(h);
                _Phidget_ListItem kit2 = local2.children.Single(d => d.sku == "1018_3");
                // The channel is found with Equals against the item from before the reload, so
                // this lookup already relies on matching across reattachment.
                Phidget kitDevice = ((_Phidget)kit2).device, input3Channel = ((_Channel)kit2.children.Single(c => c.Equals(input3))).phid;

                Assert.NotSame(kit, kit2);
                // Equality goes by the Phidget: the old item equals the new item and its device,
                // the local root equals a device attached to it, and the old channel item equals
                // the new channel handle.
                Assert.True(kit.Equals(kit2) && kit.Equals(kitDevice) && local.Equals(kitDevice) && input3.Equals(input3Channel));
                Assert.True(hum.Equals(Find(local2, d => d.sku == "HUM1000" && d is _VINTDevice)));
                // A different device, a device against one of its channels, a channel against its
                // device, and an unrelated item never match.
                Assert.False(spatial.Equals(kitDevice) || kit.Equals(input3Channel) || input3.Equals(kitDevice) || hum.Equals(kit2));
                // Equal items must give equal hashes, which Distinct and hash-based collections
                // rely on.
                Assert.Equal(kit.GetHashCode(), kit2.GetHashCode());
                // No two channels of the 1018_3 compare equal, so Distinct keeps them all.
                Assert.Equal(kit2.children.Count, kit2.children.Distinct().Count());
            }
        }
    }
}
