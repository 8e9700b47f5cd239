// Stand-in for the hardware maker's device library (namespace Phidget22): the device Manager, Net (server
// discovery) and Log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Phidget22.Events;

namespace Phidget22
{
    /// <summary>Reports every channel that attaches or detaches, local or on a connected server.</summary>
    public class Manager
    {
        internal SynchronizationContext ctx;

        public Manager()
        {
            ctx = SynchronizationContext.Current;
        }

        public event ManagerAttachEventHandler Attach;
        public event ManagerDetachEventHandler Detach;

        /// <summary>Raises Attach for every channel attached now, and for each one that attaches later.</summary>
        public void Open() { Sim.OpenManager(this); }

        public void Close() { lock (Sim.L) Sim.Managers.Remove(this); }

        internal void OnAttach(Phidget ch) { var h = Attach; if (h != null) h(this, new ManagerAttachEventArgs(ch)); }
        internal void OnDetach(Phidget ch) { var h = Detach; if (h != null) h(this, new ManagerDetachEventArgs(ch)); }
    }

    public static class Net
    {
        static SynchronizationContext ctx;
        static NetServerAddedEventHandler added;
        static NetServerChangedEventHandler changed;
        static NetServerRemovedEventHandler removed;

        // Handlers run on the context of the thread that subscribed last.
        public static event NetServerAddedEventHandler ServerAdded { add { Sub(); added += value; } remove { added -= value; } }
        public static event NetServerChangedEventHandler ServerChanged { add { Sub(); changed += value; } remove { changed -= value; } }
        public static event NetServerRemovedEventHandler ServerRemoved { add { Sub(); removed += value; } remove { removed -= value; } }

        static void Sub()
        {
            ctx = SynchronizationContext.Current ?? ctx;
        }

        /// <summary>kind 0 added, 1 changed, 2 removed.</summary>
        internal static void Raise(SimServer s, int kind)
        {
            PhidgetServer info = s.Info();
            IntPtr kv = s.KvHandle;
            Log.Lib(LogLevel.Debug, "phidget22net", new[] { "Server added: ", "Server changed: ", "Server removed: " }[kind] + s.Name);
            Sim.Post(ctx, () =>
            {
                if (kind == 0 && added != null) added(new NetServerAddedEventArgs(info, kv));
                if (kind == 1 && changed != null) changed(new NetServerChangedEventArgs(info, kv));
                if (kind == 2 && removed != null) removed(new NetServerRemovedEventArgs(info));
            });
        }

        /// <summary>Device (or DeviceRemote) finds the device servers of the simulation file, SBC its SBCs.</summary>
        public static void EnableServerDiscovery(ServerType type) { Sim.Discover(type, true); }
        public static void DisableServerDiscovery(ServerType type) { Sim.Discover(type, false); }

        public static void AddServer(string serverName, string address, int port, string password, int flags)
        {
            Sim.AddServer(serverName, address, port, password);
        }

        /// <summary>A server asking for a password attaches its devices once the right one is set.</summary>
        public static void SetServerPassword(string serverName, string password)
        {
            Sim.SetPassword(serverName, password);
        }

        public static string GetKeyValue_String(IntPtr kv, string key, string defaultValue)
        {
            var d = kv == IntPtr.Zero ? null : GCHandle.FromIntPtr(kv).Target as Dictionary<string, string>;
            string v;
            return d != null && d.TryGetValue(key, out v) ? v : defaultValue;
        }
    }

    /// <summary>Writes lines to one file. A line is written when its level is at or below the level
    /// of its source (sources added with AddSource/SetSourceLevel, others the level given to Enable).
    /// The library's own sources phidget22 and phidget22net stay at Info or below unless raised.</summary>
    public static class Log
    {
        static readonly object l = new object();
        static readonly Dictionary<string, LogLevel> sources = new Dictionary<string, LogLevel>();
        static string file;
        static LogLevel level;

        public static void Enable(LogLevel logLevel, string path)
        {
            lock (l)
            {
                if (string.IsNullOrEmpty(path))
                    throw new PhidgetException(ErrorCode.InvalidArgument, "no log file given");
                File.AppendAllText(path, "");
                file = path;
                level = logLevel;
                // A log (re)started at a level starts every source at that level.
                sources.Clear();
            }
            WriteLine(LogLevel.Info, "phidget22", "Logging enabled at level " + logLevel + ", library " + Phidget.LibraryVersion);
        }

        public static void Disable()
        {
            lock (l)
                file = null;
        }

        public static void AddSource(string source, LogLevel logLevel)
        {
            lock (l)
                sources[source] = logLevel;
        }

        public static void SetSourceLevel(string source, LogLevel logLevel)
        {
            lock (l)
                sources[source] = logLevel;
        }

        public static void WriteLine(LogLevel logLevel, string source, string message)
        {
            lock (l)
            {
                LogLevel max;
                if (!sources.TryGetValue(source ?? "", out max))
                    max = source == "phidget22" || source == "phidget22net" ? (LogLevel)Math.Min((int)level, (int)LogLevel.Info) : level;
                if (file == null || logLevel > max)
                    return;
                File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + logLevel.ToString().ToUpperInvariant()
                    + " [" + source + "] " + message + Environment.NewLine);
            }
        }

        internal static void Lib(LogLevel logLevel, string source, string message)
        {
            try { WriteLine(logLevel, source, message); }
            catch (Exception) { }
        }
    }
}
