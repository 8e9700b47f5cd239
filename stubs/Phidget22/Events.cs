// Stand-in for the hardware maker's device library (namespace Phidget22): event delegates and their arguments.
using System;

namespace Phidget22.Events
{
    public delegate void AttachEventHandler(object sender, AttachEventArgs e);
    public delegate void DetachEventHandler(object sender, DetachEventArgs e);
    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
    public delegate void PropertyChangeEventHandler(object sender, PropertyChangeEventArgs e);
    public delegate void ManagerAttachEventHandler(object sender, ManagerAttachEventArgs e);
    public delegate void ManagerDetachEventHandler(object sender, ManagerDetachEventArgs e);
    public delegate void NetServerAddedEventHandler(NetServerAddedEventArgs e);
    public delegate void NetServerChangedEventHandler(NetServerChangedEventArgs e);
    public delegate void NetServerRemovedEventHandler(NetServerRemovedEventArgs e);
    public delegate void MotorVelocityControllerVelocityChangeEventHandler(object sender, MotorVelocityControllerVelocityChangeEventArgs e);
    public delegate void MotorVelocityControllerDutyCycleUpdateEventHandler(object sender, MotorVelocityControllerDutyCycleUpdateEventArgs e);
    public delegate void FirmwareUpgradeProgressChangeEventHandler(object sender, FirmwareUpgradeProgressChangeEventArgs e);

    public class AttachEventArgs : EventArgs { }
    public class DetachEventArgs : EventArgs { }

    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventCode Code { get; private set; }
        public string Description { get; private set; }
        internal ErrorEventArgs(ErrorEventCode code, string description) { Code = code; Description = description; }
    }

    public class PropertyChangeEventArgs : EventArgs
    {
        public string PropertyName { get; private set; }
        internal PropertyChangeEventArgs(string name) { PropertyName = name; }
    }

    public class ManagerAttachEventArgs : EventArgs
    {
        public Phidget Channel { get; private set; }
        internal ManagerAttachEventArgs(Phidget ch) { Channel = ch; }
    }

    public class ManagerDetachEventArgs : EventArgs
    {
        public Phidget Channel { get; private set; }
        internal ManagerDetachEventArgs(Phidget ch) { Channel = ch; }
    }

    public class NetServerAddedEventArgs : EventArgs
    {
        public PhidgetServer Server { get; private set; }
        public IntPtr Kv { get; private set; }
        internal NetServerAddedEventArgs(PhidgetServer s, IntPtr kv) { Server = s; Kv = kv; }
    }

    public class NetServerChangedEventArgs : EventArgs
    {
        public PhidgetServer Server { get; private set; }
        public IntPtr Kv { get; private set; }
        internal NetServerChangedEventArgs(PhidgetServer s, IntPtr kv) { Server = s; Kv = kv; }
    }

    public class NetServerRemovedEventArgs : EventArgs
    {
        public PhidgetServer Server { get; private set; }
        internal NetServerRemovedEventArgs(PhidgetServer s) { Server = s; }
    }

    public class MotorVelocityControllerVelocityChangeEventArgs : EventArgs
    {
        public double Velocity { get; private set; }
        internal MotorVelocityControllerVelocityChangeEventArgs(double v) { Velocity = v; }
    }

    public class MotorVelocityControllerDutyCycleUpdateEventArgs : EventArgs
    {
        public double DutyCycle { get; private set; }
        internal MotorVelocityControllerDutyCycleUpdateEventArgs(double d) { DutyCycle = d; }
    }

    public class FirmwareUpgradeProgressChangeEventArgs : EventArgs
    {
        public double Progress { get; private set; }
        internal FirmwareUpgradeProgressChangeEventArgs(double p) { Progress = p; }
    }
}
