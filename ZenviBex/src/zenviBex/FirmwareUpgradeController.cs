using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Phidget22;
using Phidget22.Events;

namespace zenviBex
{
    /// <summary>
    /// Picks the firmware images of FirmwareUpgrades that fit a device and sends one to it. An
    /// image is named FUx&lt;SKU&gt;x&lt;version&gt;, or FUx&lt;SKU&gt;x&lt;VINT id in hex&gt;x&lt;version&gt;
    /// for a VINT device, for example FUxDCC1000x2Fx210.
    /// </summary>
    public class FirmwareUpgradeController
    {
        // The image names are the byte[] properties of the resource class.
        static readonly string[] imageNames = typeof(FirmwareUpgrades).GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
            .Where(p => p.PropertyType == typeof(byte[])).Select(p => p.Name).ToArray();

        /// <summary>
        /// Raised from the upgrading thread with the share of the image sent so far (0 to 1).
        /// </summary>
        public event Action<double> progressChanged;

        static bool inFirmwareUpgradeMode(Phidget device)
        {
            DeviceID id = device.DeviceID;
            return id == DeviceID.PN_FIRMWARE_UPGRADE_USB || id == DeviceID.PN_FIRMWARE_UPGRADE_STM32F3 || id == DeviceID.PN_FIRMWARE_UPGRADE_STM32G0 || id == DeviceID.PN_FIRMWARE_UPGRADE_STM32F0;
        }

        /// <summary>
        /// The images made for this device's SKU (and VINT id), oldest first, as version and name.
        /// </summary>
        static List<KeyValuePair<int, string>> imagesFor(Phidget device)
        {
            List<KeyValuePair<int, string>> images = new List<KeyValuePair<int, string>>();
            // A hub port in a non-VINT mode reports the hub's SKU but has no firmware of its own.
            if (device.IsHubPortDevice)
                return images;
            string prefix = "FUx" + device.DeviceSKU + "x";
            // Devices without a VINT id throw or report none and use the plain name form.
            try
            {
                int vintID = device.DeviceVINTID;
                if (vintID > 0)
                    prefix += vintID.ToString("X") + "x";
            }
            catch { }
            foreach (string name in imageNames)
            {
                int version;
                // The rest of the name must be the version alone, so FUx1014_3x40x810 is not
                // taken for the USB 1014_3.
                if (name.StartsWith(prefix) && int.TryParse(name.Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out version))
                    images.Add(new KeyValuePair<int, string>(version, name));
            }
            return images.OrderBy(i => i.Key).ToList();
        }

        /// <summary>
        /// A newer image exists, or the device waits in firmware upgrade mode and any image of it
        /// can restore it.
        /// </summary>
        public static bool firmwareUpgradeAvailable(Phidget device)
        {
            return firmwareImage(device, true) != null;
        }

        /// <summary>
        /// An older image exists. A device in firmware upgrade mode runs no firmware to go back from.
        /// </summary>
        public static bool firmwareDowngradeAvailable(Phidget device)
        {
            return firmwareImage(device, false) != null;
        }

        /// <summary>
        /// newest: the newest image, when it is newer than the running firmware or the device is in
        /// firmware upgrade mode. Otherwise the newest image older than the running firmware. Null
        /// when there is none.
        /// </summary>
        public static byte[] firmwareImage(Phidget device, bool newest)
        {
            List<KeyValuePair<int, string>> images = imagesFor(device);
            bool upgradeMode = inFirmwareUpgradeMode(device);
            int version = upgradeMode ? 0 : device.DeviceVersion;
            string name;
            if (newest)
                name = images.Where(i => upgradeMode || i.Key > version).Select(i => i.Value).LastOrDefault();
            else
                name = images.Where(i => !upgradeMode && i.Key < version).Select(i => i.Value).LastOrDefault();
            if (name == null)
                return null;
            return (byte[])FirmwareUpgrades.ResourceManager.GetObject(name);
        }

        /// <summary>
        /// Sends fwdata to the device of ch and blocks until it is written. A device that runs its
        /// firmware is rebooted into firmware upgrade mode first; its upgrade channel is then opened
        /// where the device comes back.
        /// </summary>
        public void upgrade(Phidget ch, byte[] fwdata)
        {
            FirmwareUpgrade fw = new FirmwareUpgrade();
            fw.DeviceSerialNumber = ch.DeviceSerialNumber;
            fw.HubPort = ch.HubPort;
            fw.IsHubPortDevice = ch.IsHubPortDevice;
            fw.IsRemote = ch.IsRemote;
            if (ch.IsRemote)
                fw.ServerName = ch.ServerName;
            if (ch.ChannelClass != ChannelClass.FirmwareUpgrade)
            {
                using (_Channel.OpenedPhidget och = new _Channel.OpenedPhidget(ch))
                    och.ch.RebootFirmwareUpgrade(1000);
            }
            fw.ProgressChange += fw_ProgressChange;
            try
            {
                fw.Open(10000);
                fw.SendFirmware(fwdata);
            }
            finally
            {
                fw.ProgressChange -= fw_ProgressChange;
                fw.Close();
            }
        }

        void fw_ProgressChange(object sender, FirmwareUpgradeProgressChangeEventArgs e)
        {
            progressChanged?.Invoke(e.Progress);
        }
    }
}
