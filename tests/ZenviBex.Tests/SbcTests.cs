/*
 * Checks the Network Phidgets tab against a simulation of five SBC announcements that differ in
 * which fields they give. Start waits until all rows are listed and the latest HUB5000 version is
 * known, because the upgrade marks are computed from it. The tests read the table cells, the
 * firmware column image and the detail labels. They also reload the simulation to show that a row
 * updates in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Xunit;
using zenviBex;

namespace ZenviBex.Tests
{
    public class SbcTests
    {
        /// <summary>
        /// old runs firmware behind the latest release and new matches it. ahead is newer, board is
        /// a different SKU, and blank gives no firmware, so only old should be marked.
        /// </summary>
        const string Sbcs =
            "sbc old host=old.local address=old.example name=\"Old Hub\" sku=HUB5000 mac=00:1A:2B:3C:4D:01 version=1.0 fwver=1.0.4-20210119\n" +
            "sbc new host=new.local name=\"New Hub\" sku=HUB5000 mac=00:1A:2B:3C:4D:02 version=1.0 fwver=1.4.2-20240110\n" +
            "sbc ahead host=ahead.local sku=HUB5000 fwver=1.5\n" +
            "sbc board host=board.local name=PhidgetSBC4 sku=SBC3003 fwver=1.0.4\n" +
            "sbc blank host=blank.local sku=HUB5000\n";

        static PanelHarness Start(string sim, int rows)
        {
            H7.Site();
            zenviBex.Properties.Settings.Default.checkForUpdates = false;
            var h = new PanelHarness(sim);
            // Waiting on hub5000latestversion as well as the row count means the upgrade flags are
            // settled before any test reads them.
            Assert.True(PanelHarness.Pump(10000, () => h.Get<List<_PhidgetSBC_ListItem>>("attachedPhidgetSBCs").Count == rows
                && h.Get<Version>("hub5000latestversion") != null));
            return h;
        }

        static _PhidgetSBC_ListItem Row(PanelHarness h, string name)
        {
            // Single throws when the name is missing or repeated, so a duplicated row fails the
            // test.
            return h.Get<List<_PhidgetSBC_ListItem>>("attachedPhidgetSBCs").Single(s => s.name == name);
        }

        [Fact]
        public void Network_Phidgets_tab_lists_marks_selects_and_opens_the_upgrade()
        {
            using (var h = Start(Sbcs, 5))
            {
                h.Get<TabControl>("tabControl1").SelectedTab = h.Get<TabPage>("sbcTab");
                ObjectListView table = h.Get<ObjectListView>("sbcTable");
                OLVColumn firmware = h.Get<OLVColumn>("sbcFirmwareColumn");
                // SubItems[1] is the host cell. The cells run name, host, MAC, version and
                // firmware, as the joined string below shows.
                ListViewItem item = table.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "old.local");
                Assert.Equal("Old Hub|old.local|00:1A:2B:3C:4D:01|1.0|1.0.4-20210119", string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
                // The MAC cell must use the very font object that GetSBCMonoFont returns, not just
                // an equal one.
                Assert.Same(h.Call("GetSBCMonoFont"), item.SubItems[2].Font);
                Assert.Equal("update", firmware.GetImage(Row(h, "old")));
                Assert.Null(firmware.GetImage(Row(h, "new")));

                item.Selected = true;
                PanelHarness.Pump(50);
                // After selection, the detail labels show the selected row's host and its address.
                Assert.Equal("old.local old.example", h.Get<Label>("SBCHostLabel").Text + " " + h.Get<Label>("SBCIPLabel").Text);

                string shown = null;
                // Armed before the double-click because the upgrade window is modal. It shows the
                // latest version without the date suffix.
                H7.When(f => f is NetworkPhidgetUpgrade, f => { shown = H7.Text(f, "latestVersionTxt"); f.Close(); });
                h.Call("sbcTable_MouseDoubleClick", table, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
                Assert.Equal("1.4.2", shown);
            }
        }

        [Fact]
        public void Firmware_is_compared_for_HUB5000s_only_and_follows_updates_by_server_name()
        {
            using (var h = Start(Sbcs, 5))
            {
                // Only the HUB5000 running firmware older than the latest is flagged. ahead is
                // newer, board is another SKU and blank has no firmware.
                var marked = h.Get<List<_PhidgetSBC_ListItem>>("attachedPhidgetSBCs").Where(s => s.hasFirmwareUpgrade).Select(s => s.name);
                Assert.Equal(new[] { "old" }, marked);

                // The same server announced again with new firmware updates its row.
                string sim = Path.Combine(PanelHarness.Scratch, "sbc2.sim");
                // Only the old row's firmware changes, to the latest version with a later date.
                File.WriteAllText(sim, Sbcs.Replace("fwver=1.0.4-20210119", "fwver=1.4.2-20240301"));
                Phidget22.Simulation.Load(sim);
                Assert.True(PanelHarness.Pump(10000, () => Row(h, "old").firmware == "1.4.2-20240301"));
                // Still five rows, so the new announcement updated the existing row by server name
                // rather than adding one.
                Assert.Equal(5, h.Get<List<_PhidgetSBC_ListItem>>("attachedPhidgetSBCs").Count);
                // The version now equals the latest and the date suffix is ignored, so the row is
                // no longer marked.
                Assert.False(Row(h, "old").hasFirmwareUpgrade);
            }
        }
    }
}
