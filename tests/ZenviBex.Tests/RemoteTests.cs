/*
 * Drives the panel's remote-server features against a simulated network. Start points the
 * downloads setting at the local site, sets the discovery setting and builds a PanelHarness from
 * the Servers text. The tests pump the message loop until the panel's attachedPhidgets list shows
 * the expected _Computer rows, select rows in devicesTable and run menu handlers by name. Modal
 * dialogs are answered through H7.When timers armed before the click that opens them. Windows that
 * run on their own threads are polled with SpinWait and reached through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Xunit;
using zenviBex;

namespace ZenviBex.Tests
{
    public class RemoteTests
    {
        /// <summary>
        /// Indented lines nest devices under a server and channels under a device. The last device
        /// has no server above it, so it belongs to the local computer. The bench server is marked
        /// hidden, and the first test reaches it through Add Server.
        /// </summary>
        const string Servers =
            "server labpi host=labpi.local address=localhost port=5661 srvname=\"Lab Pi\"\n" +
            "    device Dictionary serial=2 id=Dictionary class=MeshDongle name=\"Server Control\" rev=Dictionary\n" +
            "        channel Dictionary name=\"Monitoring and Control\"\n" +
            "server vault host=vault.local address=localhost port=5662 password=secret srvname=Vault\n" +
            "    device 1018_3 serial=401234 version=1001 id=PN_1018 class=InterfaceKit name=\"PhidgetInterfaceKit 8/8/8\" rev=1018\n" +
            "        channel DigitalInput\n" +
            "server bench host=bench.local address=localhost port=5663 password=secret hidden\n" +
            "    device 1044_1 serial=297555 version=511 id=PN_1044 class=Spatial name=\"PhidgetSpatial\" rev=1044\n" +
            "        channel Spatial\n" +
            "device DCC1000_0 serial=700001 version=210 id=PH_BRIDGED_MOTOR_VELOCITY_CONTROLLER_12V class=MotorControl name=\"DC Motor Phidget\"\n" +
            "    channel MotorVelocityController\n" +
            "    channel DigitalInput\n";

        /// <summary>
        /// These settings are process-wide and are set before the harness starts, so discovery is
        /// on or off for the whole test and the start runs no update check.
        /// </summary>
        static PanelHarness Start(bool discovery)
        {
            H7.Site();
            zenviBex.Properties.Settings.Default.checkForUpdates = false;
            zenviBex.Properties.Settings.Default.enableMdns = discovery;
            return new PanelHarness(Servers);
        }

        /// <summary>
        /// Returns null while no remote computer with that server name is listed, and callers pump
        /// until it is not null.
        /// </summary>
        static _Computer Server(PanelHarness h, string srvname)
        {
            return h.Get<List<_Phidget_ListItem>>("attachedPhidgets").OfType<_Computer>().FirstOrDefault(c => c.IsRemote && c.serverName == srvname);
        }

        static void Select(PanelHarness h, _Phidget_ListItem item)
        {
            // Selects the row whose text equals the item's name, then pumps briefly so the
            // selection handlers run before the next menu click.
            h.Get<TreeListView>("devicesTable").Items.Cast<ListViewItem>().First(i => i.Text == item.name).Selected = true;
            PanelHarness.Pump(50);
        }

        [Fact]
        public void Add_Server_finds_a_hidden_server_and_a_password_unlocks_the_server()
        {
            using (var h = Start(false))
            {
                // Armed before the click because the dialog is modal. Even with the wrong password
                // the server is still added, only locked.
                H7.When(f => f is AddServerDialog, f =>
                {
                    var d = (AddServerDialog)f;
                    d.serverNameTxt.Text = "bench";
                    d.addressTxt.Text = "localhost";
                    d.portTxt.Text = "5663";
                    d.passTxt.Text = "wrong";
                    ((IButtonControl)d.AcceptButton).PerformClick();
                });
                h.Click("addServerToolStripMenuItem_Click");
                _Computer bench = null;
                Assert.True(PanelHarness.Pump(10000, () => (bench = Server(h, "bench")) != null));
                // The row name combines the server name typed into the dialog with the host from
                // the simulation.
                Assert.Equal("Remote Server: bench (bench.local)", bench.name);
                // The netauth image marks a server that still needs a password, and while it is
                // locked it lists no devices.
                Assert.Equal("netauth", h.Get<OLVColumn>("nameColumn").GetImage(bench));
                Assert.Empty(bench.children);

                Select(h, bench);
                // The correct password goes in through the Enter Password menu, and devices
                // appearing under the server show that it was accepted.
                H7.When(f => f is PasswordDialog, f => { ((PasswordDialog)f).passTxt.Text = "secret"; ((IButtonControl)((Form)f).AcceptButton).PerformClick(); });
                h.Click("enterPasswordToolStripMenuItem_Click");
                Assert.True(PanelHarness.Pump(10000, () => bench.children.Count > 0));
            }
        }

        [Fact]
        public void Discovered_servers_are_keyed_by_name_and_flag_their_password()
        {
            using (var h = Start(true))
            {
                // With discovery on, servers are listed under their srvname value, not under the
                // first name on their Servers line.
                Assert.True(PanelHarness.Pump(10000, () => Server(h, "Lab Pi") != null && Server(h, "Vault") != null));
                // Reloads the simulation from panel.sim in the scratch folder. The check below
                // then expects exactly one row for each of the two server names.
                Phidget22.Simulation.Load(System.IO.Path.Combine(PanelHarness.Scratch, "panel.sim"));
                PanelHarness.Pump(500);
                var remote = h.Get<List<_Phidget_ListItem>>("attachedPhidgets").OfType<_Computer>().Where(c => c.serverName == "Lab Pi" || c.serverName == "Vault");
                // Sorted so discovery order does not matter. auth is true only for the server
                // whose line has a password.
                Assert.Equal(new[] { "Lab Pi:False", "Vault:True" }, remote.Select(c => c.serverName + ":" + c.auth).OrderBy(s => s));
                Assert.Equal("net", h.Get<OLVColumn>("nameColumn").GetImage(Server(h, "Lab Pi")));
            }
        }

        [Fact]
        public void Show_Server_Connections_lists_the_connection_and_its_open_channels()
        {
            using (var h = Start(true))
            {
                _Computer labpi = null;
                // Also waits for the server's children, since the connections window lists the
                // channels open on each connection.
                Assert.True(PanelHarness.Pump(10000, () => (labpi = Server(h, "Lab Pi")) != null && labpi.children.Count > 0));
                Select(h, labpi);
                // The window runs on a thread of its own: this one waits without drawing (see PanelHarness.Dispose).
                h.Call("showServerClientsToolStripMenuItem_Click", h.Form, EventArgs.Empty);
                Form window = null;
                string tree = null;
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    window = Application.OpenForms.OfType<ServerConnections>().FirstOrDefault();
                    if (window == null)
                        return false;
                    // Read through Invoke because the tree belongs to the window's own thread.
                    // Each non-empty node becomes its second word, then ">", then its children's
                    // texts cut at the first "(" and joined by commas.
                    tree = (string)window.Invoke(new Func<string>(() => string.Join("|", window.Controls.OfType<TreeView>().Single().Nodes
                        .Cast<TreeNode>().Where(n => n.Text != "").Select(n => n.Text.Split(' ')[1] + ">" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(c => c.Text.Split('(')[0].Trim()))))));
                    return tree.Contains(">Monitoring and Control");
                }, 10000));
                Assert.StartsWith("(127.0.0.1:", tree);
                // Closed on its own thread through Invoke, so the window does not outlive the
                // test.
                window.Invoke(new Action(window.Close));
            }
        }

        [Fact]
        public void Open_Channel_runs_the_example_for_its_class_or_says_there_is_none()
        {
            using (var h = Start(false))
            {
                // The local computer holds the devices that have no server line; its channels are
                // gathered across all of its devices.
                var local = h.Get<List<_Phidget_ListItem>>("attachedPhidgets").OfType<_Computer>().Single(c => !c.IsRemote);
                var channels = local.children.SelectMany(d => d.children).OfType<_Channel>().ToList();
                // Sets the selection field directly instead of clicking a row in the table.
                h.Set("selectedDeviceTableItem", channels.Single(c => c.phid is Phidget22.MotorVelocityController));
                h.Call("openSelectedChannelToolStripMenuItem_Click", h.Form, EventArgs.Empty);
                Assert.True(SpinWait.SpinUntil(() => Application.OpenForms.OfType<MotorVelocityController_Example.Form1>().Any(), 10000));
                Form example = Application.OpenForms.OfType<MotorVelocityController_Example.Form1>().First();
                example.Invoke(new Action(example.Close));
                // exampleThreads returns to zero when the example's thread ends, so the second
                // half starts with no example running.
                Assert.True(SpinWait.SpinUntil(() => Program.exampleThreads == 0, 10000));

                string said = null;
                // Only the message box: a closed example window may still count as open and visible for a moment.
                H7.When(f => f.GetType().Name == "MessageBoxForm", f => { said = f.Text; f.Close(); });
                // A DigitalInput channel has no example, so the panel shows a message box
                // captioned Open Channel instead of a window.
                h.Set("selectedDeviceTableItem", channels.Single(c => c.chClass == Phidget22.ChannelClass.DigitalInput));
                h.Click("openSelectedChannelToolStripMenuItem_Click");
                Assert.Equal("Open Channel", said);
            }
        }
    }
}
