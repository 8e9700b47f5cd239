// Stand-in for the hardware maker's device library (namespace Phidget22): the simulated world, read from the
// plain text file a user writes (format in the README; path from PHIDGET22_SIMULATION).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Phidget22
{
    public static class Simulation
    {
        /// <summary>Reads the file and replaces the simulated world: everything attached detaches,
        /// servers still present report ServerChanged, gone ones ServerRemoved, then the new world attaches.</summary>
        public static void Load(string path)
        {
            Sim.Reload(Parse(path));
        }

        internal static World Parse(string path)
        {
            var w = new World();
            var stack = new List<KeyValuePair<int, object>>();
            int n = 0;
            foreach (string raw in File.ReadAllLines(path))
            {
                n++;
                string t = raw.Replace("\t", "    "), s = t.TrimStart();
                if (s.Length == 0 || s[0] == '#')
                    continue;
                int ind = t.Length - s.Length;
                while (stack.Count > 0 && stack[stack.Count - 1].Key >= ind)
                    stack.RemoveAt(stack.Count - 1);
                var words = new List<string>();
                var keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (Match m in Regex.Matches(s, @"([\w.]+)=(""[^""]*""|\S*)|(""[^""]*""|\S+)"))
                {
                    if (m.Groups[1].Success)
                        keys[m.Groups[1].Value] = m.Groups[2].Value.Trim('"');
                    else
                        words.Add(m.Groups[3].Value.Trim('"'));
                }
                try
                {
                    object node = Line(w, stack.Count > 0 ? stack[stack.Count - 1].Value : null, words, keys);
                    if (node != null)
                        stack.Add(new KeyValuePair<int, object>(ind, node));
                }
                catch (Exception e)
                {
                    throw new FormatException(path + ":" + n + ": " + e.Message, e);
                }
            }
            return w;
        }

        static object Line(World w, object parent, List<string> words, Dictionary<string, string> k)
        {
            string kind = words[0].ToLowerInvariant(), arg = words.Count > 1 ? words[1] : null;
            var flags = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 2; i < words.Count; i++)
                flags.Add(words[i]);
            SimDevice dev = parent as SimDevice;
            switch (kind)
            {
                case "library":
                    w.Library = arg ?? Need(k, "version");
                    return null;
                case "server":
                case "sbc":
                    if (parent != null)
                        throw new FormatException(kind + " must not be indented");
                    var s = new SimServer { Name = arg ?? Need(k, "name"), Type = kind == "sbc" ? ServerType.SBC : ServerType.DeviceRemote };
                    s.Host = Get(k, "host", s.Name);
                    s.Address = Get(k, "address", s.Host);
                    s.Port = int.Parse(Get(k, "port", kind == "sbc" ? "80" : "5661"));
                    s.Password = k.ContainsKey("password") ? k["password"] : null;
                    s.Flags = int.Parse(Get(k, "flags", "0")) | (s.Password != null ? 1 : 0);
                    s.Version = Get(k, "version", "1.20.0");
                    s.Hidden = flags.Contains("hidden");
                    k.Remove("password");
                    s.Kv = k;
                    s.KvHandle = GCHandle.ToIntPtr(GCHandle.Alloc(k));
                    w.Servers.Add(s);
                    return s;
                case "device":
                    var d = new SimDevice { Sku = arg ?? Need(k, "sku"), Keys = k, Flags = flags };
                    d.Name = Get(k, "name", d.Sku);
                    d.Rev = Get(k, "rev", d.Sku);
                    d.Label = Get(k, "label", "");
                    d.Version = int.Parse(Get(k, "version", "100"));
                    d.Id = E<DeviceID>(Need(k, "id"));
                    d.Speed = int.Parse(Get(k, "speed", "100000"));
                    d.MaxSpeed = int.Parse(Get(k, "maxspeed", "1000000"));
                    var port = parent as SimPort;
                    if (port != null)
                    {
                        if (port.Device != null)
                            throw new FormatException("port " + port.Index + " already holds a device");
                        port.Device = d;
                        d.Port = port;
                        d.Hub = port.Hub;
                        d.Serial = port.Hub.Serial;
                        d.Server = port.Hub.Server;
                        d.Class = E<DeviceClass>(Get(k, "class", "VINT"));
                        d.VintId = Convert.ToInt32(Get(k, "vintid", "-1"), k.ContainsKey("vintid") ? 16 : 10);
                    }
                    else
                    {
                        if (parent != null && !(parent is SimServer))
                            throw new FormatException("a device belongs at the top, in a server or in a port");
                        d.Server = parent as SimServer;
                        d.Serial = int.Parse(Need(k, "serial"));
                        d.Class = E<DeviceClass>(Need(k, "class"));
                    }
                    d.UpgradeId = k.ContainsKey("upgradeid") ? E<DeviceID>(k["upgradeid"])
                        : d.Class == DeviceClass.VINT ? DeviceID.PN_FIRMWARE_UPGRADE_STM32F0
                        : d.Class == DeviceClass.Hub ? DeviceID.PN_FIRMWARE_UPGRADE_STM32F3 : DeviceID.PN_FIRMWARE_UPGRADE_USB;
                    d.UpgradeMode = flags.Contains("upgrademode");
                    if (k.ContainsKey("ports"))
                        for (int i = 0; i < int.Parse(k["ports"]); i++)
                            d.Ports[i] = new SimPort { Hub = d, Index = i };
                    w.Devices.Add(d);
                    return d;
                case "channel":
                    if (dev == null)
                        throw new FormatException("channel outside a device");
                    var cls = E<ChannelClass>(arg ?? Need(k, "class"));
                    int count = int.Parse(Get(k, "count", "1"));
                    int first = int.Parse(Get(k, "index", dev.Channels.FindAll(c => c.Class == cls).Count.ToString()));
                    string name = Get(k, "name", Spaced(cls.ToString()));
                    foreach (string key in new[] { "count", "index", "name" })
                        k.Remove(key);
                    for (int i = 0; i < count; i++)
                        dev.Channels.Add(new ChanDef { Class = cls, Index = first + i, Name = name, Kv = k });
                    return null;
                case "port":
                    if (dev == null)
                        throw new FormatException("port outside a hub device");
                    var p = new SimPort { Hub = dev, Index = int.Parse(arg ?? Need(k, "index")) };
                    p.Mode = E<HubPortMode>(Get(k, "mode", "VINT"));
                    p.Power = !Get(k, "power", "on").Equals("off", StringComparison.OrdinalIgnoreCase);
                    p.AutoSupported = flags.Contains("autosetspeed");
                    p.SetSpeed = flags.Contains("setspeed");
                    p.NoInfo = flags.Contains("noinfo");
                    dev.Ports[p.Index] = p;
                    if (p.Mode != HubPortMode.VINT)
                    {
                        var pd = new SimDevice
                        {
                            Sku = dev.Sku, Rev = dev.Rev, Name = Spaced(p.Mode.ToString()) + " Port", Label = "", Version = 100,
                            Id = (DeviceID)Enum.Parse(typeof(DeviceID), "PN_" + Regex.Replace(p.Mode.ToString(), "(?<=.)([A-Z])", "_$1").ToUpperInvariant() + "_PORT"),
                            Class = DeviceClass.VINT, Serial = dev.Serial, Hub = dev, Port = p, IsHubPortDevice = true, Server = dev.Server,
                            UpgradeId = DeviceID.PN_FIRMWARE_UPGRADE_STM32F0, Keys = new Dictionary<string, string>(), Flags = new HashSet<string>()
                        };
                        pd.Channels.Add(new ChanDef { Class = E<ChannelClass>(p.Mode.ToString()), Name = pd.Name, Kv = pd.Keys });
                        p.PortDevice = pd;
                        w.Devices.Add(pd);
                    }
                    return p;
            }
            throw new FormatException("unknown line kind '" + words[0] + "'");
        }

        static string Need(Dictionary<string, string> k, string key)
        {
            if (!k.ContainsKey(key))
                throw new FormatException("missing " + key + "=");
            return k[key];
        }

        static string Get(Dictionary<string, string> k, string key, string def)
        {
            string v;
            return k.TryGetValue(key, out v) ? v : def;
        }

        static T E<T>(string name)
        {
            return (T)Enum.Parse(typeof(T), name, true);
        }

        internal static string Spaced(string s)
        {
            return Regex.Replace(s, "(?<=[a-z])([A-Z])", " $1");
        }
    }

    internal class World
    {
        public List<SimDevice> Devices = new List<SimDevice>();
        public List<SimServer> Servers = new List<SimServer>();
        public string Library = "1.20.0";
    }

    internal class ChanDef
    {
        public ChannelClass Class;
        public int Index;
        public string Name;
        public Dictionary<string, string> Kv;
    }

    internal class SimPort
    {
        public SimDevice Hub, Device, PortDevice;
        public int Index;
        public bool Power = true, AutoSupported, AutoSet, SetSpeed, NoInfo;
        public HubPortMode Mode;
        public DateTime FwFlagUntil;
    }

    internal class SimDevice
    {
        public string Sku, Name, Rev, Label;
        public int Serial, Version, VintId = -1, Speed, MaxSpeed;
        public DeviceID Id, UpgradeId;
        public DeviceClass Class;
        public Dictionary<string, string> Keys;
        public HashSet<string> Flags;
        public List<ChanDef> Channels = new List<ChanDef>();
        public SortedDictionary<int, SimPort> Ports = new SortedDictionary<int, SimPort>();
        public SimDevice Hub;
        public SimPort Port;
        public bool IsHubPortDevice, UpgradeMode, Rebooting;
        public SimServer Server;
        /// <summary>Device object of the attached incarnation, null while detached.</summary>
        public Phidget Live;

        public bool Has(string flag) { return Flags.Contains(flag); }

        public double Num(string key, double def)
        {
            string v;
            return Keys.TryGetValue(key, out v) ? double.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : def;
        }
    }

    internal class SimServer
    {
        public string Name, Host, Address, Password, Version;
        public int Port, Flags;
        public ServerType Type;
        public bool Hidden, Discovered, Added, Announced;
        public Dictionary<string, string> Kv;
        public IntPtr KvHandle;
        public DateTime Since = DateTime.Now;
        public ulong IoIn, IoOut;

        public string SrvName { get { string v; return Kv.TryGetValue("srvname", out v) ? v : Name; } }

        public string ClientPassword
        {
            get
            {
                string p;
                return Sim.Passwords.TryGetValue(Name, out p) || Sim.Passwords.TryGetValue(SrvName, out p) ? p : null;
            }
        }

        public bool Connected
        {
            get { return Type != ServerType.SBC && (Discovered || Added) && (Password == null || Password == ClientPassword); }
        }

        public PhidgetServer Info()
        {
            return new PhidgetServer { Name = Name, Type = Type, Hostname = Host, Address = Address, Port = Port, Flags = Flags };
        }
    }
}
