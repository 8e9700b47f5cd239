using System;
using System.Text.RegularExpressions;
using Phidget22;

namespace zenviBex
{
    /// <summary>
    /// Row of the Network Phidgets table for one discovered SBC server, keyed by the server name.
    /// The other columns come from the server's key-values and are refreshed by update.
    /// </summary>
    public class _PhidgetSBC_ListItem
    {
        public string name;
        public string deviceName;
        public string hostname;
        public string macAddr;
        public string version;
        public string firmware;
        public string addr;
        public string sku;
        public bool hasFirmwareUpgrade = false;

        public _PhidgetSBC_ListItem(PhidgetServer server, IntPtr kv)
        {
            name = server.Name;
            update(server, kv);
        }

        public void update(PhidgetServer server, IntPtr kv)
        {
            hostname = server.Hostname;
            addr = server.Address;
            deviceName = Net.GetKeyValue_String(kv, "name", server.Name);
            sku = Net.GetKeyValue_String(kv, "sku", "");
            macAddr = Net.GetKeyValue_String(kv, "mac", "");
            version = Net.GetKeyValue_String(kv, "version", "");
            firmware = Net.GetKeyValue_String(kv, "fwver", "");
        }

        /// <summary>
        /// Only a HUB5000 is compared with the HUB5000 downloads; the leading numbers of the
        /// firmware string are its version, so "1.3.0-20230501" counts as 1.3.0.
        /// </summary>
        public bool firmwareOlderThan(Version latest)
        {
            Match m = Regex.Match(firmware ?? "", @"^\d+(\.\d+){1,3}");
            return latest != null && sku == "HUB5000" && m.Success && new Version(m.Value) < latest;
        }
    }
}
