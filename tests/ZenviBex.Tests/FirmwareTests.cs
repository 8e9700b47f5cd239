using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using zenviBex;

namespace ZenviBex.Tests
{
    /// <summary>
    /// Which firmware images a device may take, and the file name check of Flash Firmware from File.
    /// </summary>
    public class FirmwareTests
    {
        [Theory]
        [InlineData("1018_3", true, false)]     // 1000: 1001 is newer, nothing older
        [InlineData("1044_1", true, true)]      // 502: 511 and 500
        [InlineData("HUM1000", false, true)]    // VINT id 14, 105: only 104 is older
        [InlineData("LUX1000", false, false)]   // VINT id 22: the LUX1000 images are for VINT id 21
        [InlineData("HUB0000_0", false, false)] // the hub's port in DigitalInput mode has no firmware
        [InlineData("1024_0", true, false)]     // in firmware upgrade mode: any image restores it, none downgrades
        public void Availability_follows_image_names_SKU_VINT_id_and_version(string sku, bool upgrade, bool downgrade)
        {
            Phidget22.Simulation.Load(Sim(
                "device 1018_3 serial=1 version=1000 id=PN_1018 class=InterfaceKit\n    channel DigitalInput\n" +
                "device 1044_1 serial=2 version=502 id=PN_1044 class=Spatial\n    channel Spatial\n" +
                "device 1024_0 serial=3 version=101 id=PN_1024 class=RFID upgrademode\n    channel RFID\n" +
                "device HUB0000_0 serial=4 version=127 id=PN_HUB0000 class=Hub ports=4\n    channel Hub\n" +
                "    port 0\n        device TMP1000 vintid=13 version=105 id=PN_TMP1000\n            channel TemperatureSensor\n" +
                "    port 1\n        device HUM1000 vintid=14 version=105 id=PN_HUM1000\n            channel HumiditySensor\n" +
                "    port 2\n        device LUX1000 vintid=22 version=100 id=PN_TMP1000\n            channel TemperatureSensor\n" +
                "    port 3 mode=DigitalInput\n"));
            var devices = new List<Phidget22.Phidget>();
            // The manager is made on the UI thread, as the panel makes it, so its events come through Pump.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var man = new Phidget22.Manager();
            man.Attach += (s, e) => { lock (devices) devices.Add(e.Channel.Parent); };
            man.Open();
            try
            {
                Phidget22.Phidget d = null;
                Assert.True(PanelHarness.Pump(10000, () => { lock (devices) return (d = devices.FirstOrDefault(x => x.DeviceSKU == sku && (sku != "HUB0000_0" || x.IsHubPortDevice))) != null; }));
                Assert.Equal(upgrade, FirmwareUpgradeController.firmwareUpgradeAvailable(d));
                Assert.Equal(downgrade, FirmwareUpgradeController.firmwareDowngradeAvailable(d));
            }
            finally { man.Close(); }
        }

        static string Sim(string text)
        {
            string path = Path.Combine(PanelHarness.Scratch, "firmware.sim");
            File.WriteAllText(path, text);
            return path;
        }

        [Theory]
        [InlineData("TMP1000", "TMP1000_107.bin.obf", null, 107)]                        // expected name: no question
        [InlineData("TMP1000", "HUM1000_107.bin.obf", DialogResult.No, 105)]             // other SKU: No stops
        [InlineData("TMP1000", "TMP1000_107.bin.rc4", DialogResult.Yes, 107)]            // other extension: Yes flashes
        [InlineData("1018_3", "1018_3_1001.bin.rc4", null, 1001)]                         // a USB device
        public void Flash_from_File_asks_only_when_the_name_does_not_match(string sku, string file, DialogResult? answer, int version)
        {
            string dir = Path.Combine(PanelHarness.Scratch, "fw");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, file);
            File.WriteAllText(path, sku == "1018_3" ? "sku=1018_3\nversion=1001\n" : "sku=TMP1000\nversion=107\nvintid=13\n");
            using (var h = new PanelHarness(DeviceActionsTests.World))
            {
                DeviceActionsTests.Device(h, sku);
                var dialog = h.Get<OpenFileDialog>("openFirmwareDialog");
                var messages = DeviceActionsTests.Dialogs(() => h.Click("flashDeviceFirmwareFromFileToolStripMenuItem_Click"), answer ?? DialogResult.OK, f =>
                {
                    // Mono's file dialog: type the path and press Open.
                    Func<string, object> part = n => typeof(FileDialog).GetField(n, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dialog);
                    ((ComboBox)part("fileNameComboBox")).Text = path;
                    ((Button)part("openSaveButton")).PerformClick();
                });
                Assert.Equal(answer == null ? 0 : 1, messages.Count);
                DeviceActionsTests.Device(h, sku, i => (int)i.version == version);
            }
        }
    }
}
