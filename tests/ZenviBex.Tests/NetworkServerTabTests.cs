/*
 * Exercises the Network Server tab through PanelHarness(null), a panel with no devices, and checks
 * the settings file through Pconf, the dictionary files, and the service entry in the scratch
 * registry. xUnit makes a new instance per test, so the constructor and Dispose bracket every
 * test. The constructor saves the config bytes and the list of dictionary files and removes the
 * service key; Dispose stops the service and puts things back. withDialogs catches message boxes
 * as DeviceActionsTests.Dialogs does, but closes them instead of answering. Several tests open a
 * harness only to run the panel's start-up and then read the files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Windows.Forms;
using Microsoft.Win32;
using Phidget22;
using Xunit;
using zenviBex;

namespace ZenviBex.Tests
{
    // The Network Server tab: its settings file, the user dictionaries and the service. The panel
    // keeps its files in <CommonApplicationData>/Phidgets (/usr/share under Mono), so each test puts
    // back the config file and removes the dictionaries it made; the registry is the harness's scratch.
    public class NetworkServerTabTests : IDisposable
    {
        /// <summary>
        /// installService writes this key directly, and the constructor and Dispose delete it, so
        /// each test chooses whether a service exists.
        /// </summary>
        const string serviceKey = @"SYSTEM\CurrentControlSet\Services\Phidget22NetworkServer";
        static readonly string phidgets = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Phidgets");
        static readonly string configPath = Path.Combine(phidgets, "phidget22networkserver.pc");
        static readonly string dictDir = Path.Combine(phidgets, "dictionary.d");

        /// <summary>
        /// A null value records that no config file existed, so Dispose deletes the one the test
        /// made instead of restoring one.
        /// </summary>
        readonly byte[] savedConfig;
        /// <summary>
        /// File names present before the test; Dispose deletes only the others.
        /// </summary>
        readonly string[] savedDicts;

        public NetworkServerTabTests()
        {
            string scratch = PanelHarness.Scratch; // sets MONO_REGISTRY_PATH before the registry is used
            // Created before GetFiles, which throws when the directory is missing.
            Directory.CreateDirectory(dictDir);
            savedConfig = File.Exists(configPath) ? File.ReadAllBytes(configPath) : null;
            savedDicts = Directory.GetFiles(dictDir);
            // Passing false means no throw when there is no key.
            Registry.LocalMachine.DeleteSubKeyTree(serviceKey, false);
        }

        /// <summary>
        /// Stop is tried first and any exception it throws is ignored, since most tests never start
        /// the service or even install it.
        /// </summary>
        public void Dispose()
        {
            using (ServiceController2 sc = new ServiceController2("Phidget22 Network Server"))
                try { sc.Stop(); } catch { }
            Registry.LocalMachine.DeleteSubKeyTree(serviceKey, false);
            // Only files made during the test are deleted; earlier dictionaries stay.
            foreach (string f in Directory.GetFiles(dictDir).Except(savedDicts))
                File.Delete(f);
            // Restores the exact bytes saved, or removes the file when there was none.
            if (savedConfig != null)
                File.WriteAllBytes(configPath, savedConfig);
            else
                File.Delete(configPath);
        }

        /// <summary>
        /// Writes the least a manually started service entry needs here: its image path, display
        /// name, and Start as a DWORD from ServiceStart.Manual.
        /// </summary>
        static void installService(string imagePath)
        {
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(serviceKey))
            {
                k.SetValue("ImagePath", imagePath);
                k.SetValue("DisplayName", "Phidget22 Network Server");
                k.SetValue("Start", (int)ServiceStart.Manual, RegistryValueKind.DWord);
            }
        }

        static string networkServerExe()
        {
            // Walks from the output directory up to the root and returns the first
            // stubs/bin/NetworkServer.exe found.
            for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "stubs", "bin", "NetworkServer.exe")))
                    return Path.Combine(d.FullName, "stubs", "bin", "NetworkServer.exe");
            throw new FileNotFoundException("stubs/bin/NetworkServer.exe (build the solution first)");
        }

        static Pconf config()
        {
            // Loads the settings file as an ANONYMOUS_ENCRYPTED Pconf, so tests read values with
            // Get and a default.
            Pconf p = new Pconf(new FileInfo(configPath), Pconf.PconfType.ANONYMOUS_ENCRYPTED);
            p.Load();
            return p;
        }

        // Runs act; each modal window it opens is given to onDialog (message boxes are closed) and
        // the texts of the message boxes are returned.
        static List<string> withDialogs(Action act, Action<Form> onDialog = null)
        {
            // Message boxes are closed with Close rather than given a DialogResult, and unlike
            // Dialogs there is no pumping after act, so only boxes shown while act runs are
            // caught.
            List<string> messages = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            Timer t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && seen.Add(f)).ToList())
                {
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                    {
                        messages.Add((string)text.GetValue(f));
                        f.Close();
                    }
                    else if (onDialog != null)
                        onDialog(f);
                }
            };
            t.Start();
            try { act(); }
            finally { t.Dispose(); }
            return messages;
        }

        /// <summary>
        /// The ImagePath sets the paths: the server lives in /opt/ns, so docroot becomes
        /// "/opt/ns/html/" and mimetypes "/opt/ns/etc/mimetypes.kv". In the third case only the
        /// port is in the file. It stays 6000 while the web port 8989 and the paths are still
        /// filled in, so missing keys get defaults and present ones are kept.
        /// </summary>
        [Theory]
        [InlineData(null, 5661)]                                  // first start: the defaults
        [InlineData("phidget.enabled\n", 5661)]                   // a corrupt file is replaced by them
        [InlineData("phidget.network.ipv4.port = 6000\n", 6000)]  // a good file keeps the user's values
        public void StartWritesTheDefaultsUnlessTheFileIsGood(string text, int port)
        {
            installService("\"/opt/ns/NetworkServer.exe\"");
            if (text == null)
                File.Delete(configPath);
            else
                File.WriteAllText(configPath, text);

            // Creating and at once disposing the harness runs only the panel's start-up, which
            // writes the file.
            using (new PanelHarness(null)) { }

            Pconf p = config();
            Assert.Equal(port, p.Get("phidget.network.ipv4.port", -1));
            Assert.Equal(8989, p.Get("phidget.www.network.ipv4.port", -1));
            Assert.Equal("/opt/ns/html/", p.Get("phidget.www.docroot", ""));
            Assert.Equal("/opt/ns/etc/mimetypes.kv", p.Get("phidget.www.mimetypes", ""));
        }

        [Theory]
        [InlineData("portBox", "6001", "phidget.network.ipv4.port = 6001")]
        [InlineData("idBox", "1234", "phidget.network.publish.name = \"1234\"")]
        [InlineData("passBox", "pw", "phidget.auth.password = \"pw\"")]
        [InlineData("webserverPortBox", "8080", "phidget.www.network.ipv4.port = 8080")]
        [InlineData("wsDocrootTxt", @"C:\www", "phidget.www.docroot = \"C:/www\"")]
        [InlineData("nsLogLevelCmb", "Debug", "phidget.logging.level = \"debug\"")]
        [InlineData("phidgetServerEnabledChk", null, "phidget.enabled = false")]
        [InlineData("nsPublishChk", null, "phidget.network.publish.enabled = false")]
        [InlineData("webserverEnabledChk", null, "phidget.www.enabled = false")]
        [InlineData("dictEnableChk", null, "phidget.feature.dictionary.enabled = false")]
        [InlineData("nsMonitoringControlDictChk", null, "phidget.feature.control.enabled = false")]
        public void EveryFieldWritesItsKeyAtOnce(string field, string text, string line)
        {
            // Starting with no file gives the defaults, so each case changes one field away from
            // them and expects the file to hold the new line at once, with no save step. Traces:
            // "C:\www" is written as "C:/www", and Debug in the combo box becomes the lower-case
            // "debug"; strings are quoted while numbers and booleans are not.
            File.Delete(configPath);
            using (PanelHarness h = new PanelHarness(null))
            {
                Control c = h.Get<Control>(field);
                // Check boxes are cleared, so each expected line ends in false; the log level is
                // set through SelectedValue with a LogLevel parsed from the text.
                if (c is CheckBox)
                    ((CheckBox)c).Checked = false;
                else if (c is ComboBox)
                    ((ComboBox)c).SelectedValue = Enum.Parse(typeof(LogLevel), text);
                else
                    c.Text = text;

                // Splitting on both CR and LF makes the match work with either line ending and
                // compare whole lines.
                Assert.Contains(line, File.ReadAllText(configPath).Split(new[] { '\r', '\n' }));
                // The web server port also updates the link shown on the tab.
                if (field == "webserverPortBox")
                    Assert.Equal("http://localhost:8080", h.Get<LinkLabel>("webserverLink").Text);
            }
        }

        [Theory]
        [InlineData("portBox")]
        [InlineData("webserverPortBox")]
        public void APortThatIsNotANumberLeavesTheFileAlone(string field)
        {
            // "80x" in a port field brings up one "Port must be a number" box and leaves the file
            // exactly as the start-up wrote it.
            File.Delete(configPath);
            using (PanelHarness h = new PanelHarness(null))
            {
                string before = File.ReadAllText(configPath);
                List<string> shown = withDialogs(() => h.Get<TextBox>(field).Text = "80x");
                Assert.Equal(new[] { "Port must be a number" }, shown);
                Assert.Equal(before, File.ReadAllText(configPath));
            }
        }

        [Fact]
        public void DictionariesAreFilesOfTheirRows()
        {
            // Traces a dictionary through two panel sessions. Typing a label into the grid's new
            // row gives the row the next free serial and writes <serial>.dpc, a second label edit
            // shows no message, and the entries window adds a key. A new panel then reads the row
            // back from the file, and Delete on it removes the file.
            int serial;
            string file;
            using (PanelHarness h = new PanelHarness(null))
            {
                DataGridView grid = h.Get<DataGridView>("dictionariesTable");
                // Taken before any edit, so it is the serial the first row should get.
                object next = h.Call("getNextDictionarySerial");
                // An entry typed into the grid's new row.
                int row = grid.NewRowIndex;
                // Types a label into the row as a user does; returns the messages it brings up.
                List<string> typeLabel(string text) => withDialogs(() =>
                {
                    grid.CurrentCell = grid.Rows[row].Cells[0];
                    grid.BeginEdit(false);
                    grid.EditingControl.Text = text;
                    grid.EndEdit();
                    PanelHarness.Pump(100);
                });
                typeLabel("lab 0");
                // After the first edit, the row index still names the same row, now a real one,
                // and column 1 holds its serial.
                serial = (int)grid.Rows[row].Cells[1].Value;
                Assert.Equal(next, serial);                                // the next free serial...
                file = Path.Combine(dictDir, serial + ".dpc");
                Assert.Empty(typeLabel("lab 1"));                          // ...and edits reach its file
                // Column 3 of the row opens the entries window; onDialog adds a row and presses OK
                // so the entries are saved.
                withDialogs(() => h.Call("dictionariesTable_CellContentClick", grid, new DataGridViewCellEventArgs(3, row)), f =>
                {
                    DataGridView entries = (DataGridView)f.Controls["entriesGrid"];
                    entries.Rows.Add("greeting", "hello");
                    ((Button)f.Controls["okBtn"]).PerformClick();
                });
                Pconf d = new Pconf(new FileInfo(file), Pconf.PconfType.Dictionary);
                d.Load();
                // The label, the enabled flag and the added entry are read back and compared in
                // one assert.
                Assert.Equal(new object[] { "lab 1", true, "hello" }, new object[] { d.Get("dictionary.label", ""), d.Get("dictionary.enabled", false), d.Get("greeting", "") });
            }

            using (PanelHarness h = new PanelHarness(null))
            {
                DataGridView grid = h.Get<DataGridView>("dictionariesTable");
                // serial.Equals matches only a boxed int of the same value, so cells holding null
                // or another type never match.
                DataGridViewRow back = grid.Rows.Cast<DataGridViewRow>().Single(r => serial.Equals(r.Cells[1].Value));
                Assert.Equal("lab 1", back.Cells[0].Value);
                // The Delete key on the selected row, as the grid receives it.
                back.Selected = true;
                // OnKeyDown is protected, so it is called by reflection on Control; because it is
                // virtual, the grid's own override handles the key.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
                Assert.False(File.Exists(file));
            }
        }

        /// <summary>
        /// The next serial is one above the highest dictionary.sn, but never below 1000. Traces:
        /// {1000, 1005} gives 1006; in {-1, 998} the -1 config has no dictionary.sn, and 998 + 1 =
        /// 999 is raised to 1000; no configs give 1000.
        /// </summary>
        [Theory]
        [InlineData(new int[0], 1000)]
        [InlineData(new[] { 1000, 1005 }, 1006)]
        [InlineData(new[] { -1, 998 }, 1000)]
        public void TheNextSerialIsAboveEveryOtherAndAtLeast1000(int[] serials, int next)
        {
            using (PanelHarness h = new PanelHarness(null))
            {
                // Replaces the panel's list of dictionary configs, so only these serials count.
                h.Set("dictionaryConfigs", serials.Select(s =>
                {
                    Pconf p = new Pconf(Pconf.PconfType.Dictionary);
                    if (s >= 0) p.Set("dictionary.sn", s);
                    return p;
                }).ToList());
                Assert.Equal(next, h.Call("getNextDictionarySerial"));
            }
        }

        /// <summary>
        /// Validates a typed serial in column 1 with 1000 already taken. Empty text passes, and so
        /// does "1,005"; "12a", "999" and "1000" each cancel the edit with one message.
        /// </summary>
        [Theory]
        [InlineData("", null)]
        [InlineData("1,005", null)]
        [InlineData("12a", "Serial Number must be a number")]
        [InlineData("999", "Serial Number must be >= 1000")]
        [InlineData("1000", "Serial Number must be unique")]
        public void ATypedSerialIsANumberOfAtLeast1000NotTaken(string typed, string error)
        {
            using (PanelHarness h = new PanelHarness(null))
            {
                Pconf taken = new Pconf(Pconf.PconfType.Dictionary);
                taken.Set("dictionary.sn", 1000);
                h.Set("dictionaryConfigs", new List<Pconf> { taken });
                DataGridView grid = h.Get<DataGridView>("dictionariesTable");
                // The event args have no public constructor, so Activator builds one with
                // NonPublic allowed, for column 1, the last row and the typed text.
                DataGridViewCellValidatingEventArgs e = (DataGridViewCellValidatingEventArgs)Activator.CreateInstance(typeof(DataGridViewCellValidatingEventArgs),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { 1, grid.Rows.Count - 1, typed }, null);

                List<string> shown = withDialogs(() => h.Call("dictionariesTable_CellValidating", grid, e));

                // Cancel is set exactly when a message is shown.
                Assert.Equal(error != null, e.Cancel);
                Assert.Equal(error == null ? new string[0] : new[] { error }, shown);
            }
        }

        /// <summary>
        /// Follows the service through the tab. The status label settles on Stopped, start runs the
        /// service, restart gives it a new ProcessId, and stop stops it. Disabled in the startup
        /// box sets the service's start mode and disables the start/stop button, and deleting the
        /// key shows Not Installed. The status label is polled for up to 10 s since it trails the
        /// service, while sc.Status is checked right after each call.
        /// </summary>
        [Fact]
        public void TheTabRunsTheService()
        {
            installService("\"" + networkServerExe() + "\"");
            using (ServiceController2 sc = new ServiceController2("Phidget22 Network Server"))
            using (PanelHarness h = new PanelHarness(null))
            {
                ToolStripStatusLabel status = h.Get<ToolStripStatusLabel>("toolStripServiceStatus");
                Assert.True(PanelHarness.Pump(10000, () => status.Text == "Network Server: Stopped"));

                h.Call("startStopButtonFunc");
                Assert.Equal(ServiceControllerStatus.Running, sc.Status);
                // The ProcessId value is kept to show that the restart started a new process.
                object pid = Registry.LocalMachine.OpenSubKey(serviceKey).GetValue("ProcessId");
                h.Call("restartButtonFunc");
                Assert.Equal(ServiceControllerStatus.Running, sc.Status);
                Assert.NotEqual(pid, Registry.LocalMachine.OpenSubKey(serviceKey).GetValue("ProcessId"));
                Assert.True(PanelHarness.Pump(10000, () => status.Text == "Network Server: Running"));
                h.Call("startStopButtonFunc");
                Assert.Equal(ServiceControllerStatus.Stopped, sc.Status);

                h.Get<ComboBox>("startupType").SelectedItem = "Disabled";
                Assert.Equal(ServiceStart.Disabled, sc.ServiceStart);
                Assert.False(h.Get<Button>("startStopButton").Enabled);

                // Deleting the key removes the service as far as the panel can see.
                Registry.LocalMachine.DeleteSubKeyTree(serviceKey);
                Assert.True(PanelHarness.Pump(10000, () => status.Text == "Network Server: Not Installed"));
            }
        }

        /// <summary>
        /// Runs the panel program as its own mono process with a start argument. StartStopServer on
        /// a stopped service starts it; RestartService on a running one gives it a new ProcessId.
        /// Either way the test waits up to 30 s for Running with a ProcessId other than the one
        /// read before, which is null when the service was stopped, since installService writes
        /// none.
        /// </summary>
        [Theory]
        [InlineData("StartStopServer", false)]
        [InlineData("RestartService", true)]
        public void TheStartArgumentsActOnTheService(string argument, bool running)
        {
            installService("\"" + networkServerExe() + "\"");
            using (ServiceController2 sc = new ServiceController2("Phidget22 Network Server"))
            {
                if (running)
                    sc.Start();
                object pid = Registry.LocalMachine.OpenSubKey(serviceKey).GetValue("ProcessId");
                // The child inherits this process's environment, so it works on the same scratch
                // registry.
                ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + typeof(Form1).Assembly.Location + "\" " + argument) { UseShellExecute = false };
                using (Process panel = Process.Start(psi))
                {
                    try
                    {
                        // The panel rewrites the service's registry values while this process reads them.
                        Assert.True(PanelHarness.Pump(30000, () =>
                        {
                            // An InvalidOperationException while reading counts as not done yet.
                            try { return sc.Status == ServiceControllerStatus.Running && !Equals(pid, Registry.LocalMachine.OpenSubKey(serviceKey).GetValue("ProcessId")); }
                            catch (InvalidOperationException) { return false; }
                        }));
                    }
                    finally
                    {
                        // The panel keeps running, so it is killed in finally; Dispose then stops
                        // the service.
                        panel.Kill();
                    }
                }
            }
        }
    }
}
