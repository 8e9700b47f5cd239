// Stand-in for the hardware maker's device library (namespace Phidget22): the base of every device and channel
// object. Device objects (IsChannel false) come from the simulation; channel objects come from the
// manager or are made by the program and matched to a simulated channel on Open.
using System;
using System.Collections.Generic;
using System.Threading;
using Phidget22.Events;

namespace Phidget22
{
    /// <summary>
    /// One class serves as both the device object that the simulation builds from a SimDevice and
    /// the channel object that a program opens. A device object fills the sku, serial, hub port and
    /// class fields once and keeps its channels list. A channel object borrows those fields through
    /// dev and shares its ChanState with every other object bound to the same channel. Before a
    /// channel attaches, setting DeviceSerialNumber, HubPort, Channel, IsRemote or ServerName only
    /// stores a filter for Sim.Open to match, and the getters hand that filter back. Once dev is
    /// set, the getters read the device object instead. Settings that change the world need an
    /// open, attached channel (through Bound) and are made while Sim.L is held.
    /// </summary>
    public class Phidget
    {
        public static bool InvokeEventCallbacks { get; set; }

        /// <summary>Version of the installed library, "major.minor.build" (the simulation file may set it).</summary>
        public static string LibraryVersion { get { return Sim.W.Library; } }

        // A device object: its simulated device and what it reported when it attached.
        internal SimDevice sim;
        internal Phidget parent;
        internal string sku, name, rev;
        internal int serial, version, hubPort;
        internal DeviceID id;
        internal DeviceClass cls;
        internal bool hubPortDevice, live;
        internal List<Phidget> channels = new List<Phidget>();

        // A channel object: its device object (null until it first attaches) and its channel.
        internal Phidget dev;
        internal bool isChannel = true, isManager, attached, open;
        internal ChannelClass chClass;
        internal int chIndex;
        internal string chName;
        internal ChanState st;
        internal SynchronizationContext ctx;

        // What Open matches (null = any).
        internal int? mSerial, mHubPort, mChannel;
        internal bool? mHubPortDevice, mRemote;
        internal string mServer;
        internal ChannelClass? mClass;

        internal Phidget() { }

        internal Phidget(SimDevice d)
        {
            sim = d;
            dev = this;
            isChannel = false;
            live = attached = true;
            parent = d.Hub == null ? null : d.Hub.Live;
            sku = d.Sku;
            name = d.Name;
            rev = d.Rev;
            serial = d.Serial;
            version = d.Version;
            hubPort = d.Port == null ? 0 : d.Port.Index;
            id = d.Id;
            cls = d.Class;
            hubPortDevice = d.IsHubPortDevice;
        }

        internal virtual ChannelClass? TypeClass { get { return null; } }

        internal static PhidgetException Err(ErrorCode code, string detail)
        {
            return new PhidgetException(code, detail);
        }

        internal Phidget D
        {
            get
            {
                if (dev == null)
                    throw Err(ErrorCode.NotAttached, "the channel has not attached yet");
                return dev;
            }
        }

        /// <summary>The device object of an open, attached channel (settings go through it).</summary>
        internal Phidget Bound
        {
            get
            {
                if (!open && isChannel)
                    throw Err(ErrorCode.Closed, "the channel is not open");
                if (!attached)
                    throw Err(ErrorCode.NotAttached, "the channel is not attached");
                return dev;
            }
        }

        Phidget Vint
        {
            get
            {
                if (D.cls != DeviceClass.VINT || D.hubPortDevice)
                    throw Err(ErrorCode.Unsupported, "not a VINT device");
                return D;
            }
        }

        SimServer Srv
        {
            get
            {
                if (D.sim.Server == null)
                    throw Err(ErrorCode.Unsupported, "the device is local");
                return D.sim.Server;
            }
        }

        Phidget Chan
        {
            get
            {
                if (!isChannel)
                    throw Err(ErrorCode.WrongDevice, "not a channel");
                return D;
            }
        }

        public Phidget Parent { get { return isChannel ? D : parent; } }
        public bool IsChannel { get { return isChannel; } }
        public bool IsOpen { get { return open; } }
        public bool Attached { get { return attached; } }
        public DeviceClass DeviceClass { get { return D.cls; } }
        public DeviceID DeviceID { get { return D.id; } }
        public string DeviceName { get { return D.name; } }
        public int DeviceVersion { get { return D.version; } }
        public string DeviceSKU { get { return D.sku; } }
        public string DeviceSKU_Revision { get { return D.rev; } }
        public int DeviceVINTID { get { return Vint.sim.VintId; } }
        public bool VINTDeviceSupportsSetSpeed { get { return Vint.sim.Has("setspeed"); } }
        public bool HubPortSupportsSetSpeed { get { return Vint.sim.Port.SetSpeed; } }

        public int DeviceSerialNumber
        {
            get { return dev == null && mSerial != null ? mSerial.Value : D.serial; }
            set { mSerial = value < 0 ? (int?)null : value; }
        }

        public int HubPort
        {
            get { return dev == null && mHubPort != null ? mHubPort.Value : D.hubPort; }
            set { mHubPort = value < 0 ? (int?)null : value; }
        }

        public bool IsHubPortDevice
        {
            get { return dev == null && mHubPortDevice != null ? mHubPortDevice.Value : D.hubPortDevice; }
            set { mHubPortDevice = value; }
        }

        public int Channel
        {
            get { return dev == null && mChannel != null ? mChannel.Value : ChanOnly(chIndex); }
            set { mChannel = value < 0 ? (int?)null : value; }
        }

        public bool IsRemote
        {
            get { return dev == null ? mRemote == true : D.sim.Server != null; }
            set { mRemote = value; }
        }

        public string ServerName
        {
            get { return dev == null && mServer != null ? mServer : Srv.SrvName; }
            set { mServer = string.IsNullOrEmpty(value) ? null : value; }
        }

        public string ServerUniqueName { get { return Srv.Name; } }
        public string ServerPeerName { get { return Srv.Address + ":" + Srv.Port; } }
        public string ServerHostname { get { return Srv.Host; } }
        public string GetServerVersion() { return Srv.Version; }

        public string ChannelName { get { Chan.GetType(); return chName; } }
        public ChannelClass ChannelClass { get { return dev == null && isChannel && TypeClass != null ? TypeClass.Value : ChanOnly(chClass); } }
        /// <summary>
        /// This stub always reports ChannelSubclass.None for any channel, whereas the library
        /// reports a subclass that depends on the channel's kind and device.
        /// </summary>
        public ChannelSubclass ChannelSubclass { get { return ChanOnly(ChannelSubclass.None); } }

        T ChanOnly<T>(T v)
        {
            Chan.GetType();
            return v;
        }

        public string DeviceLabel
        {
            get { return D.sim.Label; }
            set { lock (Sim.L) { Label(D, value); } }
        }

        public void WriteDeviceLabel(string label)
        {
            lock (Sim.L)
                Label(Bound, label);
        }

        static void Label(Phidget d, string label)
        {
            if (d.sim.Has("nolabel"))
                throw Err(ErrorCode.Unsupported, "this device does not support labels");
            if ((label ?? "").Length > 16)
                throw Err(ErrorCode.InvalidArgument, "a label has at most 16 characters");
            d.sim.Label = label ?? "";
        }

        public bool ChannelPersistence
        {
            get { Chan.GetType(); return st.Persist; }
            set
            {
                lock (Sim.L)
                {
                    Chan.GetType();
                    if (!attached)
                        throw Err(ErrorCode.NotAttached, "the channel is not attached");
                    st.Persist = value;
                }
            }
        }

        /// <summary>Communication speed of a VINT device in bits per second; 0 asks for the fastest
        /// the device and the cable allow. The device settles at most on its maxspeed.</summary>
        public int HubPortSpeed
        {
            get { return Vint.sim.Speed; }
            set
            {
                lock (Sim.L)
                {
                    SimDevice d = Vint.sim;
                    Bound.GetType();
                    if (!d.Has("setspeed") || !d.Port.SetSpeed)
                        throw Err(ErrorCode.Unsupported, "the device or its hub port cannot set the speed");
                    if (value < 0)
                        throw Err(ErrorCode.InvalidArgument, "speed must not be negative");
                    d.Speed = value == 0 ? d.MaxSpeed : Math.Min(value, d.MaxSpeed);
                    Log.Lib(LogLevel.Info, "phidget22", d.Sku + " now communicates at " + d.Speed + " bps");
                }
            }
        }

        public void Open() { Sim.Open(this, -1); }
        public void Open(int timeout) { Sim.Open(this, timeout); }
        public void Close() { Sim.Close(this); }

        public void Reboot()
        {
            lock (Sim.L)
                Sim.Reboot(Bound.sim, false);
        }

        /// <summary>Reboots into firmware upgrade mode; the device stays there until rebooted or sent firmware.</summary>
        public void RebootFirmwareUpgrade(int upgradeTimeout)
        {
            lock (Sim.L)
            {
                if (upgradeTimeout < 0)
                    throw Err(ErrorCode.InvalidArgument, "timeout must not be negative");
                if (Bound.hubPortDevice)
                    throw Err(ErrorCode.Unsupported, "a hub port has no firmware");
                Sim.Reboot(dev.sim, true);
            }
        }

        public event AttachEventHandler Attach;
        public event DetachEventHandler Detach;
        public event ErrorEventHandler Error;
        public event PropertyChangeEventHandler PropertyChange;

        internal void OnAttach() { var h = Attach; if (h != null) h(this, new AttachEventArgs()); }
        internal void OnDetach() { var h = Detach; if (h != null) h(this, new DetachEventArgs()); }
        internal void OnError(ErrorEventCode code, string text) { var h = Error; if (h != null) h(this, new ErrorEventArgs(code, text)); }
        internal void OnPropertyChange(string p) { var h = PropertyChange; if (h != null) h(this, new PropertyChangeEventArgs(p)); }

        public override string ToString()
        {
            if (dev == null)
                return GetType().Name + " (not attached)";
            string s = dev.name + " (" + dev.sku + ") S/N " + dev.serial;
            if (dev.sim.Port != null)
                s += " Hub Port " + dev.hubPort;
            return isChannel ? chName + " Ch " + chIndex + " of " + s : s;
        }
    }
}
