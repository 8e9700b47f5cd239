/*
 * Tests the Options pane, the Help menu entries, the About box and the restart for administrator
 * rights. Each test drives the main form through PanelHarness on the example simulation. Options
 * opens the pane through its menu handler and passes the shown dialog to a callback, Check and
 * Field reach private controls by name, and NotAdministrator sets the pane's private IsAdmin flag
 * by reflection. The tests share real machine state: saved user settings, which SetOptions writes
 * before a test; the LocalMachine Run key; and one log file. Assertions therefore compare against
 * what was written just before the action.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Phidget22;
using Xunit;
using zenviBex;
using Settings = zenviBex.Properties.Settings;

namespace ZenviBex.Tests
{
    /// <summary>
    /// Issue 8: Options, the Help menu, About and Make Changes.
    /// </summary>
    public class OptionsTests
    {
        /// <summary>
        /// The Startup checkbox adds or removes the "ZenviBex" value of this key under
        /// LocalMachine.
        /// </summary>
        const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Log file under the common application data folder. The Log writes in these tests are
        /// read back from here, and LoggingStarts counts its "Logging enabled" lines.
        /// </summary>
        static readonly string LogFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/Phidgets/logs/ZenviBex.log";

        /// <summary>
        /// The harness clicks the Options menu handler and hands the dialog it shows to act. Every
        /// caller ends act with OK or Close.
        /// </summary>
        static void Options(PanelHarness h, Action<OptionsPane> act)
        {
            PanelHarness.WithDialog<OptionsPane>(() => h.Click("optionsToolStripMenuItem_Click"), act);
        }

        static void Check(OptionsPane p, string box, bool value)
        {
            PanelHarness.Field<CheckBox>(p, box).Checked = value;
        }

        static int LoggingStarts()
        {
            // Counts logging starts by their marker line, and a missing file counts as zero.
            // Because the file keeps growing across runs, callers compare counts taken before and
            // after an action, never absolute numbers.
            return File.Exists(LogFile) ? File.ReadAllLines(LogFile).Count(l => l.Contains("Logging enabled")) : 0;
        }

        // The pane as a user who is no administrator sees it.
        static void NotAdministrator(OptionsPane pane)
        {
            // IsAdmin is a private instance field. Forcing it to false before the pane is shown
            // makes the pane take its non-administrator path without running the test as another
            // user.
            typeof(OptionsPane).GetField("IsAdmin", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(pane, false);
        }

        /// <summary>
        /// checkForUpdates and expandServers are always reset to true, so unticking them before OK
        /// shows up as a change. Save persists the values, so the panel started next reads them.
        /// </summary>
        static void SetOptions(bool logs, int level, bool mdns)
        {
            Settings.Default.logsEnabled = logs;
            Settings.Default.logsLevel = level;
            Settings.Default.enableMdns = mdns;
            Settings.Default.checkForUpdates = true;
            Settings.Default.expandServers = true;
            Settings.Default.Save();
        }

        [Fact]
        public void Options_OkStoresThemCancelKeepsNothingAndTheyOpenAgainAsSaved()
        {
            // Logs off at level 4 with mDNS on. Remote servers then get listed, and every option
            // changed below differs from its start value.
            SetOptions(false, 4, true);
            using (PanelHarness h = new PanelHarness(PanelHarness.ExampleSim))
            {
                // CreateSubKey opens the key or creates it. DeleteValue with false does not throw
                // when the value is absent, so the Startup box always starts unticked.
                RegistryKey run = Registry.LocalMachine.CreateSubKey(RunKey);
                run.DeleteValue("ZenviBex", false);
                // Waits up to ten seconds for mDNS discovery to list a remote root, because the
                // later assertion needs it to disappear once mDNS is turned off.
                Assert.True(PanelHarness.Pump(10000, () => h.Get<System.Collections.Generic.List<_Phidget_ListItem>>("attachedPhidgets").Any(c => c.IsRemote)), "remote listed");

                Options(h, p =>
                {
                    Check(p, "startupBox", true);
                    Check(p, "enableLogsCheck", true);
                    // SelectedValue is set to the LogLevel itself. The settings check below shows
                    // that Debug is stored as 5.
                    PanelHarness.Field<ComboBox>(p, "loggingLevelCombo").SelectedValue = LogLevel.Debug;
                    Check(p, "listRemotePhidgetsChk", false);
                    Check(p, "checkForUpdatesChk", false);
                    Check(p, "expandRemoteServersChk", false);
                    PanelHarness.Field<Button>(p, "okBtn").PerformClick();
                });
                // With Startup ticked, OK writes the quoted assembly path followed by argument 4,
                // the same tray command line that SecondStart in PanelTests launches.
                Assert.Equal("\"" + typeof(Form1).Assembly.Location + "\" 4", Registry.LocalMachine.OpenSubKey(RunKey).GetValue("ZenviBex"));
                // Expected values in order: logs on, Debug stored as 5, mDNS off, update check
                // off, server expansion off.
                Assert.Equal(new object[] { true, 5, false, false, false }, new object[] { Settings.Default.logsEnabled, Settings.Default.logsLevel,
                    Settings.Default.enableMdns, Settings.Default.checkForUpdates, Settings.Default.expandServers });
                // A fresh GUID makes the line unique, so finding it proves that the restarted log
                // accepts Debug entries written in this run and not in an earlier one.
                string mark = Guid.NewGuid().ToString();
                Log.WriteLine(LogLevel.Debug, "OptionsTests", mark);
                Assert.Contains("DEBUG [OptionsTests] " + mark, File.ReadAllText(LogFile));
                // Remote discovery stops at once: the remote servers leave the tree.
                Assert.True(PanelHarness.Pump(10000, () => !h.Get<System.Collections.Generic.List<_Phidget_ListItem>>("attachedPhidgets").Any(c => c.IsRemote)), "remote listed");

                // Close rather than OK discards the tick, so the saved expandServers must stay
                // false.
                Options(h, p =>
                {
                    Check(p, "expandRemoteServersChk", true);
                    p.Close();
                });
                Assert.False(Settings.Default.expandServers);

                // The reopened pane shows the saved values, not the unsaved tick from the pane
                // that was closed.
                Options(h, p =>
                {
                    Assert.False(PanelHarness.Field<CheckBox>(p, "expandRemoteServersChk").Checked);
                    Assert.Equal(LogLevel.Debug, PanelHarness.Field<ComboBox>(p, "loggingLevelCombo").SelectedValue);
                    Check(p, "startupBox", false);
                    PanelHarness.Field<Button>(p, "okBtn").PerformClick();
                });
                // Unticking Startup and pressing OK deletes the Run value, so GetValue returns
                // null.
                Assert.Null(Registry.LocalMachine.OpenSubKey(RunKey).GetValue("ZenviBex"));

                // The exit menu entry disposes the form, whereas the window's own Close only hides
                // it.
                h.Click("exitToolStripMenuItem1_Click");
                Assert.True(h.Form.IsDisposed, "exit");
            }
        }

        [Theory]
        [InlineData(true, 4, true, 4, 0)]
        [InlineData(true, 4, true, 5, 1)]
        [InlineData(false, 4, true, 4, 1)]
        [InlineData(true, 4, false, 4, 0)]
        public void Logging_RestartsOnlyWhenItsStateOrLevelChanges(bool wasOn, int wasLevel, bool on, int level, int restarts)
        {
            // mDNS stays off so only logging varies. The rows trace as follows: same state and
            // level gives no restart; level 4 to 5 gives one; off to on gives one; on to off gives
            // none.
            SetOptions(wasOn, wasLevel, false);
            using (PanelHarness h = new PanelHarness(PanelHarness.ExampleSim))
            {
                // Counted after the panel has started, so a logging start made during startup is
                // not counted.
                int before = LoggingStarts();
                Options(h, p =>
                {
                    Check(p, "enableLogsCheck", on);
                    PanelHarness.Field<ComboBox>(p, "loggingLevelCombo").SelectedValue = (LogLevel)level;
                    PanelHarness.Field<Button>(p, "okBtn").PerformClick();
                });
                Assert.Equal(restarts, LoggingStarts() - before);
                string mark = Guid.NewGuid().ToString();
                // A Critical line passes any level filter, so it lands in the file exactly when
                // logging ends up on.
                Log.WriteLine(LogLevel.Critical, "ControlPanel", mark);
                Assert.Equal(on, File.ReadAllText(LogFile).Contains(mark));
            }
        }

        [Fact]
        public void Options_AUserWhoIsNoAdministratorCannotChangeTheRunValue()
        {
            SetOptions(false, 4, false);
            using (PanelHarness h = new PanelHarness(PanelHarness.ExampleSim))
            {
                // Seeds a value that a user who is no administrator must not be able to change.
                Registry.LocalMachine.CreateSubKey(RunKey).SetValue("ZenviBex", "kept");
                OptionsPane pane = h.Get<OptionsPane>("optionsPane");
                NotAdministrator(pane);
                Options(h, p =>
                {
                    // For such a user the Startup box is disabled and the button to get
                    // administrator rights is shown. Pressing OK must then leave the seeded value
                    // as it was.
                    Assert.False(PanelHarness.Field<CheckBox>(p, "startupBox").Enabled);
                    Assert.True(PanelHarness.Field<Button>(p, "getAdminRightsButton").Visible);
                    PanelHarness.Field<Button>(p, "okBtn").PerformClick();
                });
                Assert.Equal("kept", Registry.LocalMachine.OpenSubKey(RunKey).GetValue("ZenviBex"));
            }
        }

        [Theory]
        [InlineData("products/details/HUM1000", "https://www.vendor.example/products/details/HUM1000")]
        [InlineData("openLogsFolderToolStripMenuItem_Click", "/Phidgets/logs")]
        public void HelpMenu_OpensTheRightAddressInTheBrowser(string entry, string address)
        {
            // The system's opener records what it is given.
            string opened = Path.Combine(PanelHarness.Scratch, "opened.txt"), bin = Path.Combine(PanelHarness.Scratch, "bin");
            Directory.CreateDirectory(bin);
            // A shell script named xdg-open that writes its first argument into opened.txt. With
            // its folder placed first on PATH, it is the opener found when the panel opens an
            // address.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > '" + opened + "'\n");
            // Marks the script executable.
            new System.Diagnostics.Process() { StartInfo = { FileName = "chmod", Arguments = "+x " + bin + "/xdg-open", UseShellExecute = false } }.Start();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            // Removes any earlier recording, so the wait below only succeeds on an address written
            // by this run.
            File.Delete(opened);
            // Product links are joined to this base, which gives the first row's expected address.
            Settings.Default.downloadsBaseUrl = "https://www.vendor.example/";
            try
            {
                using (PanelHarness h = new PanelHarness(PanelHarness.ExampleSim))
                {
                    // A product link entry carries its page path in the Tag of the sender, so it
                    // is called with a built menu item. Other entries are handlers clicked by
                    // name.
                    if (entry.Contains("/"))
                        h.Call("productPageLink_Click", new ToolStripMenuItem() { Tag = entry }, EventArgs.Empty);
                    else
                        h.Click(entry);
                    Assert.True(PanelHarness.Pump(10000, () => File.Exists(opened) && File.ReadAllText(opened).Length > 0));
                    // EndsWith is used because the logs folder is opened as a full path under the
                    // common application data folder.
                    Assert.EndsWith(address, File.ReadAllText(opened).Trim());
                }
            }
            finally
            {
                // Restores PATH even when an assertion fails, so later tests use the real opener.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void About_OpensFromTheHelpMenu()
        {
            using (PanelHarness h = new PanelHarness(PanelHarness.ExampleSim))
                PanelHarness.WithDialog<AboutBox>(() => h.Click("aboutPhidgetControlPanelToolStripMenuItem_Click"), a => a.Close());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MakeChanges_StartsTheProgramAgainToChangeTheServerSettingsAndQuits(bool fromOptions)
        {
            using (PanelHarness h = new PanelHarness(PanelHarness.ExampleSim))
            {
                OptionsPane pane = h.Get<OptionsPane>("optionsPane");
                if (fromOptions)
                {
                    // The Options window's own button, for a user who is no administrator: the open window closes too.
                    NotAdministrator(pane);
                    Options(h, p => PanelHarness.Field<Button>(p, "getAdminRightsButton").PerformClick());
                }
                else
                    h.Click("getAdminRightsButton_Click");
                // The program starts itself again and quits. The test waits up to ten seconds for
                // the form to be disposed, and for the pane too when the button was pressed inside
                // Options.
                Assert.True(PanelHarness.Pump(10000, () => h.Form.IsDisposed && (!fromOptions || pane.IsDisposed)));
            }
        }
    }
}
