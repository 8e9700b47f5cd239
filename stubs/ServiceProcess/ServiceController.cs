// Stand-in for System.ServiceProcess (ServiceController, ServiceControllerStatus, ServiceStartMode) under Mono.
// A service is what it is on Windows: the registry key HKLM\SYSTEM\CurrentControlSet\Services\<name> with
// ImagePath, DisplayName, Description, Start (0 boot ... 4 disabled) and DeleteFlag. A started service is the
// process that runs its ImagePath (a .exe through mono); its id is kept in the key's ProcessId value, so every
// process sees the same state. A service marked for deletion (DeleteFlag) is deleted once it has stopped.
using Microsoft.Win32;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1, StartPending = 2, StopPending = 3, Running = 4, ContinuePending = 5, PausePending = 6, Paused = 7
    }

    public enum ServiceStartMode
    {
        Boot = 0, System = 1, Automatic = 2, Manual = 3, Disabled = 4
    }

    public class ServiceController : Component
    {
        const string servicesKey = @"SYSTEM\CurrentControlSet\Services";
        readonly string name;

        public ServiceController(string name)
        {
            this.name = name;
        }

        // The key name of the service, found by key name or display name.
        public string ServiceName
        {
            get
            {
                using (RegistryKey services = Registry.LocalMachine.OpenSubKey(servicesKey))
                {
                    if (services != null)
                    {
                        using (RegistryKey key = services.OpenSubKey(name))
                            if (key != null)
                                return name;
                        foreach (string sub in services.GetSubKeyNames())
                            using (RegistryKey key = services.OpenSubKey(sub))
                                if (key != null && name.Equals(key.GetValue("DisplayName") as string, StringComparison.OrdinalIgnoreCase))
                                    return sub;
                    }
                }
                throw new InvalidOperationException("Service " + name + " was not found on computer '.'.");
            }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                string service = ServiceName;
                bool running;
                bool deleted;
                using (RegistryKey key = open(false))
                {
                    running = process(key) != null;
                    deleted = key.GetValue("DeleteFlag") != null;
                }
                // Like the service manager, finish a pending deletion once the service has stopped.
                if (!running && deleted)
                    Registry.LocalMachine.DeleteSubKeyTree(servicesKey + @"\" + service, false);
                return running ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
            }
        }

        // Every member reads the state anew, so there is nothing cached to drop.
        public void Refresh()
        {
        }

        public void Start()
        {
            using (RegistryKey key = open(true))
            {
                if (key.GetValue("DeleteFlag") != null)
                    throw new InvalidOperationException("The specified service has been marked for deletion.");
                if ((int)key.GetValue("Start", (int)ServiceStartMode.Manual) == (int)ServiceStartMode.Disabled)
                    throw new InvalidOperationException("The service cannot be started, either because it is disabled or because it has no enabled devices associated with it.");
                if (process(key) != null)
                    throw new InvalidOperationException("An instance of the service is already running.");

                string file, arguments;
                imagePath(key, out file, out arguments);
                Process p = new Process();
                if (file.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                {
                    p.StartInfo.FileName = "mono";
                    p.StartInfo.Arguments = "\"" + file + "\" " + arguments;
                }
                else
                {
                    p.StartInfo.FileName = file;
                    p.StartInfo.Arguments = arguments;
                }
                // The service outlives the process that starts it, so it keeps none of its streams.
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.WorkingDirectory = Path.GetDirectoryName(file);
                p.Start();
                key.SetValue("ProcessId", p.Id, RegistryValueKind.DWord);
            }
        }

        public void Stop()
        {
            using (RegistryKey key = open(false))
            {
                Process p = process(key);
                if (p == null)
                    throw new InvalidOperationException("The service has not been started.");
                p.Kill();
            }
            WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            WaitForStatus(desiredStatus, TimeSpan.MaxValue);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = timeout == TimeSpan.MaxValue ? DateTime.MaxValue : DateTime.Now + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(250);
            }
        }

        RegistryKey open(bool writable)
        {
            return Registry.LocalMachine.OpenSubKey(servicesKey + @"\" + ServiceName, writable);
        }

        // ImagePath is "<file>" args, or file args with no quotes.
        static void imagePath(RegistryKey key, out string file, out string arguments)
        {
            string path = ((key.GetValue("ImagePath") as string) ?? "").Trim();
            bool quoted = path.StartsWith("\"");
            int end = quoted ? path.IndexOf('"', 1) : path.IndexOf(' ');
            if (end < 0)
                end = path.Length;
            file = path.Substring(quoted ? 1 : 0, end - (quoted ? 1 : 0));
            arguments = end < path.Length ? path.Substring(end + 1).Trim() : "";
        }

        // The running process of the service: the recorded process id, still running ImagePath's file.
        static Process process(RegistryKey key)
        {
            object pid = key.GetValue("ProcessId");
            if (pid == null)
                return null;
            string file, arguments;
            imagePath(key, out file, out arguments);
            try
            {
                if (!File.ReadAllText("/proc/" + pid + "/cmdline").Contains(Path.GetFileName(file) + "\0"))
                    return null;
                return Process.GetProcessById((int)pid);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
