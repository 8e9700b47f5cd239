// Stand-in for the hardware maker's device library (namespace Phidget22): the typed channels Hub,
// FirmwareUpgrade and Dictionary, working on the simulated devices.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Phidget22.Events;

namespace Phidget22
{
    public class Hub : Phidget
    {
        public Hub() { }

        internal override ChannelClass? TypeClass { get { return ChannelClass.Hub; } }

        SimPort Port(int port, bool info)
        {
            if (!attached)
                throw Err(ErrorCode.NotAttached, "the hub is not attached");
            SimPort p;
            if (!dev.sim.Ports.TryGetValue(port, out p))
                throw Err(ErrorCode.InvalidArgument, "the hub has no port " + port);
            if (info && (p.NoInfo || dev.sim.Has("noportinfo")))
                throw Err(ErrorCode.UnknownValue, "the hub reports nothing about port " + port);
            return p;
        }

        SimPort Set(int port)
        {
            Bound.GetType();
            return Port(port, false);
        }

        public bool GetPortPower(int port) { lock (Sim.L) return Port(port, true).Power; }
        public HubPortMode GetPortMode(int port) { lock (Sim.L) return Port(port, true).Mode; }
        public bool GetPortSupportsAutoSetSpeed(int port) { lock (Sim.L) return Port(port, true).AutoSupported; }

        /// <summary>Power off detaches what sits on the port; power on attaches it again.</summary>
        public void SetPortPower(int port, bool state)
        {
            lock (Sim.L)
            {
                Set(port).Power = state;
                Sim.Reconcile();
            }
        }

        public void SetPortAutoSetSpeed(int port, bool state)
        {
            lock (Sim.L)
            {
                SimPort p = Set(port);
                if (!p.AutoSupported)
                    throw Err(ErrorCode.Unsupported, "port " + port + " cannot set its speed automatically");
                p.AutoSet = state;
                if (state && p.SetSpeed && p.Device != null && p.Device.Has("setspeed"))
                    p.Device.Speed = p.Device.MaxSpeed;
            }
        }

        /// <summary>A VINT device attaching on the port within the next ms milliseconds stays in firmware upgrade mode.</summary>
        public void SetFirmwareUpgradeFlag(int port, int ms)
        {
            lock (Sim.L)
            {
                if (ms < 0)
                    throw Err(ErrorCode.InvalidArgument, "timeout must not be negative");
                Set(port).FwFlagUntil = DateTime.Now.AddMilliseconds(ms);
            }
        }
    }

    /// <summary>The channel of a device in firmware upgrade mode.</summary>
    public class FirmwareUpgrade : Phidget
    {
        public FirmwareUpgrade() { }

        internal override ChannelClass? TypeClass { get { return ChannelClass.FirmwareUpgrade; } }

        public event FirmwareUpgradeProgressChangeEventHandler ProgressChange;

        /// <summary>Sends an image (ASCII lines sku=, version=, and vintid= for VINT devices) and
        /// blocks until written; the device then reboots with the image's version.</summary>
        public void SendFirmware(byte[] data)
        {
            SimDevice d;
            int version;
            lock (Sim.L)
            {
                d = Bound.sim;
                var k = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (Match m in Regex.Matches(Encoding.ASCII.GetString(data ?? new byte[0]), @"^\s*(\w+)\s*=\s*(\S+)", RegexOptions.Multiline))
                    k[m.Groups[1].Value] = m.Groups[2].Value;
                string sku, v, vint;
                if (!k.TryGetValue("sku", out sku) || sku != d.Sku)
                    throw Err(ErrorCode.InvalidArgument, "the image is not for a " + d.Sku);
                if (k.TryGetValue("vintid", out vint) && d.VintId >= 0 && Convert.ToInt32(vint, 16) != d.VintId)
                    throw Err(ErrorCode.InvalidArgument, "the image is for VINT ID " + vint);
                if (!k.TryGetValue("version", out v) || !int.TryParse(v, out version))
                    throw Err(ErrorCode.InvalidArgument, "the image has no version");
                if (d.Has("refuseupgrade"))
                    throw Err(ErrorCode.Unexpected, "the device refused the image");
            }
            // Progress always comes as ten events from 0.1 to 1.0, one every 100 ms, whatever the
            // size of the image. The library reports progress as the image is actually transferred
            // to the device.
            for (int i = 1; i <= 10; i++)
            {
                Thread.Sleep(100);
                double p = i / 10.0;
                Sim.Post(ctx, () => { var h = ProgressChange; if (h != null) h(this, new FirmwareUpgradeProgressChangeEventArgs(p)); });
            }
            lock (Sim.L)
            {
                d.Version = version;
                Log.Lib(LogLevel.Info, "phidget22", d.Sku + " S/N " + d.Serial + " upgraded to version " + version);
                Sim.Reboot(d, false);
            }
        }
    }

    /// <summary>A dictionary channel: key-values from the simulation file. The monitoring/control
    /// dictionary of a server (serial 2) also reports its "connections" and "channels".</summary>
    public class Dictionary : Phidget
    {
        public Dictionary() { }

        internal override ChannelClass? TypeClass { get { return ChannelClass.Dictionary; } }

        public string Get(string key, string defaultValue)
        {
            lock (Sim.L)
            {
                if (!attached)
                    throw Err(ErrorCode.NotAttached, "the dictionary is not attached");
                string v;
                if (st.Kv.TryGetValue(key, out v))
                    return v;
                SimServer s = dev.sim.Server;
                if (s == null || dev.serial != 2 || (key != "connections" && key != "channels"))
                    return defaultValue;
                s.IoOut += 512;
                var open = Sim.Opened.Where(o => o.attached && o.dev.sim.Server == s).GroupBy(o => o.st).Select(g => g.First()).ToList();
                string conn = "{\"conntype\":\"phid22device\",\"proto\":\"phid22device\",\"pmajor\":2,\"pminor\":3,\"ppmajor\":2,\"ppminor\":3,"
                    + "\"peer\":\"127.0.0.1:" + (49152 + s.Port % 1000) + "\",\"keepalive\":30000,\"ioin\":" + s.IoIn + ",\"ioout\":" + s.IoOut
                    + ",\"ioev\":0,\"ctime\":\"" + s.Since.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"openchannels\":" + open.Count + "}";
                if (key == "connections")
                    return "{\"ver\":1,\"cnt\":1,\"connections\":[" + conn + "]}";
                return "{\"ver\":1,\"cnt\":" + open.Count + ",\"channels\":[" + string.Join(",", open.Select(o =>
                    "{\"name\":\"" + Esc(o.chName) + "\",\"class\":\"" + o.chClass + "\",\"label\":\"" + Esc(o.dev.sim.Label)
                    + "\",\"conntype\":\"phid22device\",\"sn\":" + o.dev.serial + ",\"port\":" + o.dev.hubPort + ",\"ch\":" + o.chIndex
                    + ",\"ishubport\":" + (o.dev.hubPortDevice ? 1 : 0) + ",\"network\":1,\"netconncnt\":1,\"conn\":[" + conn + "]}")) + "]}";
            }
        }

        static string Esc(string s)
        {
            return (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
