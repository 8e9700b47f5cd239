/*
 * Holds the H7 helpers and the update-check tests. H7.Site points downloadsBaseUrl at a local
 * folder URL, so the panel reads its version data from files. H7.When arms a timer that finds a
 * shown window and acts on it, which lets a test answer a modal window its click opened. The tests
 * start a PanelHarness from a one-line library simulation and compare the installed version with
 * the latest one the site offers.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using zenviBex;

namespace ZenviBex.Tests
{
    /// <summary>
    /// Shared by the remote, SBC and update tests: the downloads stand-in and windows opened modally.
    /// </summary>
    static class H7
    {
        /// <summary>
        /// Points the downloadsBaseUrl setting at a site folder (stubs/ of the repository by default).
        /// </summary>
        public static void Site(string dir = null)
        {
            if (dir == null)
            {
                // Walks up from the test binaries' folder until it finds one that contains
                // stubs/downloads.
                dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "stubs", "downloads")))
                    dir = Path.GetDirectoryName(dir);
                dir = Path.Combine(dir, "stubs");
            }
            // The trailing slash makes the URI name a folder, so relative file names resolve
            // inside it; AbsoluteUri gives its file: form.
            zenviBex.Properties.Settings.Default.downloadsBaseUrl = new Uri(dir + "/").AbsoluteUri;
        }

        /// <summary>
        /// Runs act on the first open window that matches, once it shows (the timer also ticks
        /// inside modal loops).
        /// </summary>
        public static void When(Func<Form, bool> match, Action<Form> act)
        {
            // A Windows Forms timer ticks from the UI thread's message loop, including the loop a
            // modal dialog runs, so it can reach a dialog while ShowDialog has not returned.
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && match(x));
                if (f == null)
                    return;
                // Stopped and disposed before act runs, so act runs once even if it pumps messages
                // or opens another window.
                t.Stop();
                t.Dispose();
                act(f);
            };
            t.Start();
        }

        public static string Text(Form f, string control)
        {
            // Searches child controls recursively and throws when no control has that name.
            return f.Controls.Find(control, true)[0].Text;
        }
    }

    public class UpdatesTests
    {
        [Fact]
        public void Start_shows_the_newer_library_and_offers_it()
        {
            H7.Site();
            // With the check on, the start compares the simulated library 1.20.0 with the site and
            // opens Updates by itself.
            zenviBex.Properties.Settings.Default.checkForUpdates = true;
            string shown = null;
            H7.When(f => f is Updates, f =>
            {
                shown = H7.Text(f, "installedVersionTxt") + " " + H7.Text(f, "latestVersionTxt") + " " + f.Controls["downloadBtn"].Enabled;
                f.Close();
            });
            using (var h = new PanelHarness("library 1.20.0\n"))
            {
                Assert.True(PanelHarness.Pump(10000, () => shown != null));
                // 1.21.0 is the latest the default site offers, so 1.20.0 is behind and the
                // download button is enabled.
                Assert.Equal("1.20.0 1.21.0 True", shown);
            }
        }

        [Fact]
        public void Help_menu_shows_an_up_to_date_library_without_download()
        {
            H7.Site();
            zenviBex.Properties.Settings.Default.checkForUpdates = false;
            using (var h = new PanelHarness("library 1.21.0\n"))
            {
                string shown = null;
                H7.When(f => f is Updates, f =>
                {
                    shown = H7.Text(f, "latestVersionTxt") + " " + f.Controls["downloadBtn"].Enabled;
                    f.Close();
                });
                // Click returns only after the modal Updates window closes, so shown is already
                // set.
                h.Click("updatesToolStripMenuItem_Click");
                Assert.Equal("1.21.0 False", shown);
            }
        }

        [Fact]
        public void An_update_found_while_in_the_tray_shows_once_the_window_is_back()
        {
            H7.Site();
            using (var h = new PanelHarness("library 1.20.0\n"))
            {
                // Closing the main window sends it to the tray, and the harness keeps running.
                h.Form.Close(); // to the tray
                bool shown = false;
                H7.When(f => f is Updates, f => { shown = true; f.Close(); });
                // The start's update check finds a newer library.
                h.Call("CheckForUpdatesWorker_RunWorkerCompleted", null, new System.ComponentModel.RunWorkerCompletedEventArgs(true, null, false));
                PanelHarness.Pump(300);
                // The Updates window must wait while the main window is hidden.
                Assert.False(shown, "shown in the tray");
                // Double-clicking the tray icon brings the window back, and the pending Updates
                // window then shows.
                h.Click("notifyIcon1_DoubleClick");
                Assert.True(PanelHarness.Pump(10000, () => shown));
            }
        }

        [Theory]
        [InlineData("1.21.1", "1.21.0-20240115", false)]
        [InlineData("1.9.3", "1.10.0-20240115", true)]
        public void Library_is_out_of_date_only_when_the_dated_latest_is_newer(string installed, string latest, bool outOfDate)
        {
            // Builds a private site whose phidget22.json offers only the dated latest version for
            // this case.
            string site = Path.Combine(PanelHarness.Scratch, "site");
            Directory.CreateDirectory(Path.Combine(site, "downloads"));
            File.WriteAllText(Path.Combine(site, "downloads", "phidget22.json"),
                "{\"latest\":{\"version\":\"" + latest + "\",\"file\":\"p.msi\",\"url\":\"p.msi\"}}");
            string sim = Path.Combine(PanelHarness.Scratch, "library.sim");
            File.WriteAllText(sim, "library " + installed + "\n");
            Phidget22.Simulation.Load(sim);
            H7.Site(site);
            // 1.21.1 against 1.21.0-20240115 is ahead on the patch number, so it is not out of
            // date. 1.9.3 against 1.10.0 compares 10 with 9 as numbers, so it is out of date even
            // though "1.10" sorts before "1.9" as text.
            Assert.Equal(outOfDate, zenviBex.PhidgetDownloads.IsLibraryOutOfDate());
        }
    }
}
