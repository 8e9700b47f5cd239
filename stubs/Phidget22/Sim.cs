// Stand-in for the hardware maker's device library (namespace Phidget22): what happens in the simulated world
// (devices attaching and detaching, channels opening, reboots, servers) and event delivery.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Phidget22
{
    /// <summary>
    /// Keeps the whole simulated world behind the one lock L. Every change to that world, whether a
    /// reboot, reload, discovery, added server or password, or an opened channel, ends in
    /// Reconcile. Reconcile detaches devices that are no longer present, walking from the end of
    /// the list down, and attaches the ones that have become present. It then binds each opened but
    /// unattached channel to the first live channel that Match accepts, and wakes any Open call
    /// waiting on L. Attach and detach handlers are queued through Post instead of being called in
    /// place, so they never run inside these steps.
    /// </summary>
    internal static class Sim
    {
        internal static readonly object L = new object();
        internal static readonly List<Manager> Managers = new List<Manager>();
        internal static readonly List<Phidget> Opened = new List<Phidget>();
        internal static readonly Dictionary<string, string> Passwords = new Dictionary<string, string>();
        static readonly List<Timer> timers = new List<Timer>();
        static bool discoDevices, discoSBC;
        static World world;

        internal static World W
        {
            get
            {
                lock (L)
                {
                    if (world == null)
                    {
                        string p = Environment.GetEnvironmentVariable("PHIDGET22_SIMULATION");
                        world = string.IsNullOrEmpty(p) ? new World() : Simulation.Parse(p);
                    }
                    return world;
                }
            }
        }

        #region Events

        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread pump;

        /// <summary>Runs a handler on the captured context when InvokeEventCallbacks is set, else in
        /// order on the library's event thread. Never runs it while the world is locked.</summary>
        internal static void Post(SynchronizationContext ctx, Action a)
        {
            if (Phidget.InvokeEventCallbacks && ctx != null)
            {
                try { ctx.Post(_ => a(), null); return; }
                catch (Exception) { }
            }
            if (pump == null)
            {
                pump = new Thread(() =>
                {
                    foreach (Action x in queue.GetConsumingEnumerable())
                    {
                        try { x(); }
                        catch (Exception e) { Console.Error.WriteLine("Phidget22 event handler failed: " + e); }
                    }
                }) { IsBackground = true, Name = "Phidget22 events" };
                pump.Start();
            }
            queue.Add(a);
        }

        internal static void After(int ms, Action a)
        {
            Timer t = null;
            t = new Timer(_ => { lock (L) { timers.Remove(t); a(); } });
            timers.Add(t);
            t.Change(ms, Timeout.Infinite);
        }

        #endregion

        #region Devices

        static bool Present(SimDevice d)
        {
            if (d.Rebooting || (d.Server != null && !d.Server.Connected))
                return false;
            if (d.Hub == null)
                return true;
            return Present(d.Hub) && !d.Hub.UpgradeMode && d.Port.Power && (d.IsHubPortDevice == (d.Port.Mode != HubPortMode.VINT));
        }

        /// <summary>Brings attachment in line with the world: children detach before and attach after their hub.</summary>
        internal static void Reconcile()
        {
            var ds = W.Devices;
            for (int i = ds.Count - 1; i >= 0; i--)
                if (ds[i].Live != null && !Present(ds[i]))
                    DetachDev(ds[i]);
            foreach (SimDevice d in ds)
                if (d.Live == null && Present(d))
                    AttachDev(d);
            foreach (Phidget x in Opened.ToArray())
                if (!x.attached)
                {
                    Phidget m = Live().SelectMany(o => o.channels).FirstOrDefault(c => Match(x, c));
                    if (m != null)
                        Bind(x, m);
                }
            Monitor.PulseAll(L);
        }

        internal static IEnumerable<Phidget> Live()
        {
            return W.Devices.Where(d => d.Live != null).Select(d => d.Live);
        }

        static void AttachDev(SimDevice d)
        {
            if (d.Port != null && !d.IsHubPortDevice)
            {
                if (d.Port.FwFlagUntil > DateTime.Now)
                    d.UpgradeMode = true;
                d.Port.FwFlagUntil = DateTime.MinValue;
                if (d.Port.AutoSet && d.Port.SetSpeed && d.Has("setspeed"))
                    d.Speed = d.MaxSpeed;
            }
            var o = new Phidget(d);
            var defs = d.Channels;
            if (d.UpgradeMode)
            {
                o.id = d.UpgradeId;
                o.cls = d.Class == DeviceClass.VINT ? DeviceClass.VINT : DeviceClass.FirmwareUpgrade;
                o.name = d.Name + " (Firmware Upgrade Mode)";
                o.rev = "FIRMWARE_UPGRADE";
                defs = new List<ChanDef> { new ChanDef { Class = ChannelClass.FirmwareUpgrade, Name = "Firmware Upgrade", Kv = d.Keys } };
            }
            foreach (ChanDef c in defs)
            {
                Phidget ch = c.Class == ChannelClass.Hub ? new Hub()
                    : c.Class == ChannelClass.MotorVelocityController ? new MotorVelocityController()
                    : c.Class == ChannelClass.FirmwareUpgrade ? new FirmwareUpgrade()
                    : c.Class == ChannelClass.Dictionary ? new Dictionary() : new Phidget();
                ch.dev = o;
                ch.chClass = c.Class;
                ch.chIndex = c.Index;
                ch.chName = c.Name;
                ch.st = new ChanState { Kv = c.Kv };
                ch.isManager = ch.attached = true;
                o.channels.Add(ch);
            }
            d.Live = o;
            Log.Lib(LogLevel.Info, d.Server == null ? "phidget22" : "phidget22net", "Attach: " + o);
            foreach (Manager m in Managers)
                foreach (Phidget ch in o.channels)
                {
                    Manager mm = m;
                    Phidget cc = ch;
                    Post(m.ctx, () => mm.OnAttach(cc));
                }
        }

        static void DetachDev(SimDevice d)
        {
            Phidget o = d.Live;
            d.Live = null;
            o.live = o.attached = false;
            foreach (Phidget x in Opened.ToArray())
                if (x.attached && x.dev == o)
                    Unbind(x);
            foreach (Phidget ch in o.channels)
                ch.attached = false;
            Log.Lib(LogLevel.Info, d.Server == null ? "phidget22" : "phidget22net", "Detach: " + o);
            foreach (Manager m in Managers)
                foreach (Phidget ch in o.channels)
                {
                    Manager mm = m;
                    Phidget cc = ch;
                    Post(m.ctx, () => mm.OnDetach(cc));
                }
        }

        internal static void OpenManager(Manager m)
        {
            lock (L)
            {
                if (Managers.Contains(m))
                    return;
                Managers.Add(m);
                foreach (Phidget ch in Live().SelectMany(o => o.channels).ToList())
                    Post(m.ctx, () => m.OnAttach(ch));
                Reconcile();
            }
        }

        internal static void Reboot(SimDevice d, bool upgradeMode)
        {
            d.UpgradeMode = upgradeMode;
            d.Rebooting = true;
            Reconcile();
            After(500, () => { d.Rebooting = false; Reconcile(); });
        }

        internal static void Reload(World nw)
        {
            lock (L)
            {
                World old = W;
                for (int i = old.Devices.Count - 1; i >= 0; i--)
                    if (old.Devices[i].Live != null)
                        DetachDev(old.Devices[i]);
                world = nw;
                foreach (SimServer s in old.Servers.Where(x => x.Announced))
                {
                    SimServer n = nw.Servers.FirstOrDefault(x => x.Name == s.Name && x.Type == s.Type);
                    if (n == null)
                    {
                        Net.Raise(s, 2);
                        continue;
                    }
                    n.Discovered = s.Discovered && !n.Hidden;
                    n.Added = s.Added;
                    n.Announced = n.Discovered || n.Added;
                    Net.Raise(n, n.Announced ? 1 : 2);
                }
                Discover(ServerType.Device, discoDevices);
                Discover(ServerType.SBC, discoSBC);
            }
        }

        #endregion

        #region Channels

        static bool Match(Phidget x, Phidget ch)
        {
            Phidget d = ch.dev;
            SimServer srv = d.sim.Server;
            ChannelClass? cls = x.TypeClass ?? x.mClass;
            return (cls == null || ch.chClass == cls)
                && (x.mSerial == null || d.serial == x.mSerial)
                && (x.mHubPort == null || d.hubPort == x.mHubPort)
                && (x.mHubPortDevice == null || d.hubPortDevice == x.mHubPortDevice)
                && (x.mChannel == null || ch.chIndex == x.mChannel)
                && (x.mRemote == null || (srv != null) == x.mRemote)
                && (x.mServer == null || (srv != null && (srv.Name == x.mServer || srv.SrvName == x.mServer)))
                && (srv != null || ch.st.OpenedBy == null || ch.st.OpenedBy == x);
        }

        static void Bind(Phidget x, Phidget m)
        {
            x.dev = m.dev;
            x.chClass = m.chClass;
            x.chIndex = m.chIndex;
            x.chName = m.chName;
            x.st = m.st;
            x.attached = true;
            if (m.dev.sim.Server == null)
                x.st.OpenedBy = x;
            else
                m.dev.sim.Server.IoIn += 256;
            if (x is MotorVelocityController)
                ((MotorVelocityController)x).Start();
            Post(x.ctx, x.OnAttach);
        }

        // A channel the program closes itself gets no Detach event (the example keeps its
        // inductance entry after closing the channel on a bad measurement).
        static void Unbind(Phidget x, bool raise = true)
        {
            x.attached = false;
            if (x.st.OpenedBy == x)
                x.st.OpenedBy = null;
            if (x.st.Motor != null && !Opened.Any(o => o != x && o.attached && o.st == x.st))
            {
                x.st.Motor.Stop();
                x.st.Motor = null;
            }
            if (raise)
                Post(x.ctx, x.OnDetach);
        }

        internal static void Open(Phidget x, int timeout)
        {
            lock (L)
            {
                if (!x.isChannel)
                    throw new PhidgetException(ErrorCode.Unsupported, "a device cannot be opened, open one of its channels");
                if (x.open)
                    return;
                x.ctx = SynchronizationContext.Current;
                if (x.isManager && x.mClass == null)
                {
                    x.mClass = x.chClass;
                    x.mSerial = x.dev.serial;
                    x.mHubPort = x.dev.hubPort;
                    x.mHubPortDevice = x.dev.hubPortDevice;
                    x.mChannel = x.chIndex;
                    x.mRemote = x.dev.sim.Server != null;
                    x.mServer = x.dev.sim.Server == null ? null : x.dev.sim.Server.Name;
                }
                x.open = true;
                x.attached = false;
                Opened.Add(x);
                Reconcile();
                if (timeout < 0)
                    return;
                DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
                while (!x.attached)
                {
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0)
                        break;
                    Monitor.Wait(L, left);
                }
                if (!x.attached)
                {
                    Close(x);
                    throw new PhidgetException(ErrorCode.Timeout, "no matching channel attached within " + timeout + " ms");
                }
            }
        }

        internal static void Close(Phidget x)
        {
            lock (L)
            {
                if (!x.open)
                    return;
                x.open = false;
                Opened.Remove(x);
                if (x.attached)
                    Unbind(x, false);
                x.attached = x.isManager && x.dev.live;
            }
        }

        #endregion

        #region Servers

        internal static void Discover(ServerType t, bool on)
        {
            lock (L)
            {
                if (t == ServerType.None)
                    throw new PhidgetException(ErrorCode.InvalidArgument, "server type");
                bool sbc = t == ServerType.SBC;
                if (sbc)
                    discoSBC = on;
                else
                    discoDevices = on;
                foreach (SimServer s in W.Servers.Where(x => (x.Type == ServerType.SBC) == sbc && !x.Hidden))
                {
                    if (on && !s.Discovered)
                    {
                        s.Discovered = true;
                        Announce(s);
                    }
                    else if (!on && s.Discovered)
                    {
                        s.Discovered = false;
                        if (!s.Added && s.Announced)
                        {
                            s.Announced = false;
                            Net.Raise(s, 2);
                        }
                    }
                }
                Reconcile();
            }
        }

        static void Announce(SimServer s)
        {
            if (s.Announced)
                return;
            s.Announced = true;
            s.Since = DateTime.Now;
            Net.Raise(s, 0);
            if (s.Password != null && s.Password != s.ClientPassword)
                Log.Lib(LogLevel.Warning, "phidget22net", "Server " + s.Name + " needs a password");
        }

        /// <summary>
        /// An address where no simulated server answers is only logged and then forgotten here, so
        /// that server is not connected even if it appears later, whereas the library keeps an
        /// added server and goes on trying to connect to it.
        /// </summary>
        internal static void AddServer(string name, string address, int port, string password)
        {
            lock (L)
            {
                Log.Lib(LogLevel.Debug, "phidget22net", "AddServer " + name + " at " + address + ":" + port);
                SimServer s = W.Servers.FirstOrDefault(x => x.Type != ServerType.SBC && x.Port == port
                    && (string.Equals(x.Address, address, StringComparison.OrdinalIgnoreCase) || string.Equals(x.Host, address, StringComparison.OrdinalIgnoreCase)));
                if (s == null)
                {
                    Log.Lib(LogLevel.Warning, "phidget22net", "No server answers at " + address + ":" + port);
                    return;
                }
                if (!string.IsNullOrEmpty(name) && !s.Announced)
                    s.Name = name;
                if (!string.IsNullOrEmpty(password))
                    Passwords[s.Name] = password;
                s.Added = true;
                Announce(s);
                Reconcile();
            }
        }

        internal static void SetPassword(string name, string password)
        {
            lock (L)
            {
                Passwords[name] = password;
                foreach (SimServer s in W.Servers.Where(x => x.Announced && x.Password != null && (x.Name == name || x.SrvName == name)))
                    if (s.Password != password)
                        Log.Lib(LogLevel.Warning, "phidget22net", "Authentication with " + s.Name + " failed");
                Reconcile();
            }
        }

        #endregion
    }

    /// <summary>State of one channel of one attached incarnation, shared by every object bound to it.</summary>
    internal class ChanState
    {
        public Dictionary<string, string> Kv;
        public bool Persist;
        public Phidget OpenedBy;
        public Motor Motor;
    }
}
