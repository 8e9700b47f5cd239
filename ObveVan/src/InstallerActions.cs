using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;

namespace ObveVan
{
    /// <summary>
    /// Runs the install, uninstall and commit steps. Every helper swallows its own errors, so one
    /// failed step never stops the steps after it.
    /// </summary>
    class InstallerActions
    {
        /// <summary>
        /// Keys are matched case-insensitively because Program builds this dictionary with
        /// StringComparer.OrdinalIgnoreCase.
        /// </summary>
        readonly Dictionary<string, string> parameters;

        // WTS/user-token services, used to start the jalvavan manager in the
        // interactive user session when the installer is running as SYSTEM
        const int WTSActive = 0;
        const uint CREATE_UNICODE_ENVIRONMENT = 0x00000400;

        public InstallerActions(Dictionary<string, string> parameters)
        {
            this.parameters = parameters;
        }
        bool has(string name)
        {
            return parameters.ContainsKey(name);
        }
        /// <summary>
        /// Returns null for an absent parameter and "" for a flag given without '='. Callers that
        /// test has() first can still get "".
        /// </summary>
        string get(string name)
        {
            string value;
            if (!parameters.TryGetValue(name, out value))
                return null;
            return value;
        }

        // Kill every process with the given name (without the .exe suffix).
        void killProcess(string name)
        {
            // A process that exits or refuses to die throws; the others of that name are still
            // killed.
            try
            {
                foreach (Process p in ProcessHelper.GetProcessesByName(name))
                {
                    try
                    {
                        p.Kill();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        // Register/unregister the jalvavan manager to start at user logon.
        void setManagerStartup(bool state, string path, string name)
        {
            try
            {
                // Opens the 64-bit view so the Run entry is written to the native key even when
                // this runs as a 32-bit process.
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey key = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                {
                    if (key == null)
                        return;
                    // The manager is started with the argument 4. Removal only deletes an existing
                    // value, so uninstalling twice is harmless.
                    if (state)
                        key.SetValue(name, "\"" + path + "\" 4", RegistryValueKind.String);
                    else if (key.GetValue(name) != null)
                        key.DeleteValue(name);
                }
            }
            catch
            {
            }
        }


        [DllImport("wtsapi32.dll", SetLastError = true)]
        static extern bool WTSEnumerateSessions(IntPtr hServer, int Reserved, int Version, out IntPtr ppSessionInfo, out int pCount);

        [DllImport("wtsapi32.dll")]
        static extern void WTSFreeMemory(IntPtr pMemory);

        [DllImport("wtsapi32.dll", SetLastError = true)]
        static extern bool WTSQueryUserToken(int SessionId, out IntPtr phToken);

        [DllImport("kernel32.dll")]
        static extern int WTSGetActiveConsoleSessionId();

        [DllImport("userenv.dll", SetLastError = true)]
        static extern bool CreateEnvironmentBlock(out IntPtr lpEnvironment, IntPtr hToken, bool bInherit);

        [DllImport("userenv.dll", SetLastError = true)]
        static extern bool DestroyEnvironmentBlock(IntPtr lpEnvironment);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool CreateProcessAsUser(IntPtr hToken, string lpApplicationName, StringBuilder lpCommandLine,
            IntPtr lpProcessAttributes, IntPtr lpThreadAttributes, bool bInheritHandles, uint dwCreationFlags,
            IntPtr lpEnvironment, string lpCurrentDirectory, ref STARTUPINFO lpStartupInfo, out PROCESS_INFORMATION lpProcessInformation);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// The layout must match the native struct because PtrToStructure steps through the
        /// returned array by this size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct WTS_SESSION_INFO
        {
            public int SessionId;
            public IntPtr pWinStationName;
            public int State; // WTS_CONNECTSTATE_CLASS
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public int dwX;
            public int dwY;
            public int dwXSize;
            public int dwYSize;
            public int dwXCountChars;
            public int dwYCountChars;
            public int dwFillAttribute;
            public int dwFlags;
            public short wShowWindow;
            public short cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public int dwProcessId;
            public int dwThreadId;
        }

        // Find a user token for the given SID, so a process can be started in
        // that user's interactive session rather than the installer's session.
        static IntPtr findUserToken(string userSid)
        {
            IntPtr result = IntPtr.Zero;

            // first, try to find an active session owned by the given user
            IntPtr pSessions;
            int count;
            // Version must be 1. Sessions are skipped entirely when no SID is given, which leads
            // straight to the console fallback.
            if (!String.IsNullOrEmpty(userSid) && WTSEnumerateSessions(IntPtr.Zero, 0, 1, out pSessions, out count))
            {
                int size = Marshal.SizeOf(typeof(WTS_SESSION_INFO));
                // The loop stops at the first matching token. Every other token is closed, so only
                // the returned handle stays open.
                for (int i = 0; i < count && result == IntPtr.Zero; i++)
                {
                    WTS_SESSION_INFO session = (WTS_SESSION_INFO)Marshal.PtrToStructure(
                        new IntPtr(pSessions.ToInt64() + i * size), typeof(WTS_SESSION_INFO));
                    if (session.State != WTSActive)
                        continue;
                    IntPtr token;
                    if (!WTSQueryUserToken(session.SessionId, out token))
                        continue;
                    bool match;
                    using (WindowsIdentity identity = new WindowsIdentity(token))
                        match = identity.User != null && identity.User.Value.Equals(userSid, StringComparison.OrdinalIgnoreCase);
                    if (match)
                        result = token;
                    else
                        CloseHandle(token);
                }
                // The session array is freed only when enumeration succeeded, since pSessions is
                // unset otherwise.
                WTSFreeMemory(pSessions);
            }

            // if no session owned by the user was found (e.g. no logged-in user),
            // fall back to the active console session
            IntPtr consoleToken;
            // WTSQueryUserToken fails when no user is on the console, for example at 0xFFFFFFFF,
            // and then IntPtr.Zero is returned.
            if (result == IntPtr.Zero && WTSQueryUserToken(WTSGetActiveConsoleSessionId(), out consoleToken))
                result = consoleToken;

            return result;
        }

        // Start a process in the interactive user session (possible only when
        // running as SYSTEM). Does nothing if no user token is available.
        static void startAsUser(string path, string arguments, string userSid)
        {
            // The caller owns the returned token. The finally block below closes it on every path.
            IntPtr token = findUserToken(userSid);
            if (token == IntPtr.Zero)
                return;

            IntPtr environment = IntPtr.Zero;
            try
            {
                // The result is ignored. On failure environment stays Zero and the child inherits
                // this process's environment instead.
                CreateEnvironmentBlock(out environment, token, false);

                STARTUPINFO startup = new STARTUPINFO();
                startup.cb = Marshal.SizeOf(typeof(STARTUPINFO));
                // Without an explicit desktop the process would get an invisible desktop in the
                // user's session.
                startup.lpDesktop = @"winsta0\default";

                // The path is quoted because CreateProcessAsUser splits an unquoted command line
                // at the first space.
                StringBuilder commandLine = new StringBuilder("\"" + path + "\"");
                if (!String.IsNullOrEmpty(arguments))
                    commandLine.Append(" " + arguments);

                PROCESS_INFORMATION processInfo;
                if (CreateProcessAsUser(token, path, commandLine, IntPtr.Zero, IntPtr.Zero, false,
                    CREATE_UNICODE_ENVIRONMENT, environment, Path.GetDirectoryName(path), ref startup, out processInfo))
                {
                    // Both handles are closed right away because the process is never waited on.
                    CloseHandle(processInfo.hThread);
                    CloseHandle(processInfo.hProcess);
                }
            }
            catch
            {
                // best effort
            }
            finally
            {
                if (environment != IntPtr.Zero)
                    DestroyEnvironmentBlock(environment);
                CloseHandle(token);
            }
        }

        public void Commit()
        {
            // FileToRun is given without ".exe" for the startup entry. The SYSTEM branch appends
            // it only when it is missing.
            if (!has("FileToRun"))
                return;

            // (re)register the jalvavan manager for startup at user logon, so the
            // tray icon is visible in the logged-in user's session
            if (has("StartupName"))
                setManagerStartup(true, get("FileToRun") + ".exe", get("StartupName"));

            // Only the SYSTEM branch consults UserSID. Otherwise the file starts in the
            // installer's own session.
            if (WindowsIdentity.GetCurrent().IsSystem)
            {
                // running as SYSTEM: start the jalvavan manager in the user's
                // interactive session instead of starting it directly (which
                // would put it in session 0), so the tray icon shows up for the user.
                string path = get("FileToRun");
                // With a FileToRun of "C:\app\mgr", the path becomes "C:\app\mgr.exe".
                if (!path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                    path += ".exe";
                startAsUser(path, get("FileToRunArgs"), get("UserSID"));
                return;
            }

            Process p = new Process();
            p.StartInfo.FileName = get("FileToRun");
            if (has("FileToRunArgs"))
                p.StartInfo.Arguments = get("FileToRunArgs");

            try
            {
                p.Start();
            }
            catch
            {
            }
        }


        void runHidden(string file, string arguments)
        {
            Process p = new Process();
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.FileName = file;
            p.StartInfo.Arguments = arguments;
            try
            {
                p.Start();
                // Waits so that each sc/netsh command finishes before the next one depends on its
                // result, for example create before config.
                p.WaitForExit();
            }
            catch
            {
            }
        }

        // "sc create" parses "binpath= \"C:\Program Files\...\exe\" args": the
        // executable path must be quoted as a whole, otherwise it ends at the
        // first space of the path and the service can't be started (1053).
        static string quoteServiceExecutable(string binpath)
        {
            // A path that is already quoted is returned unchanged. Quoting it twice would break
            // sc's parsing.
            if (binpath.StartsWith("\""))
                return binpath;
            int end = binpath.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            if (end < 0)
                return "\"" + binpath + "\"";
            end += 4;
            // For example, C:\Program Files\x.exe -run becomes "C:\Program Files\x.exe" -run.
            return "\"" + binpath.Substring(0, end) + "\"" + binpath.Substring(end);
        }

        // "sc delete" removing the service is asynchronous: Windows keeps the
        // service marked for deletion until its last handle is closed, so an
        // immediate "sc create" of the same service fails with ERROR 1072 (the
        // service was marked for deletion). Wait, with a timeout, until the
        // deletion is done before re-creating it.
        static void waitForServiceDeletion(string name)
        {
            // Waits at most about 30 seconds and then proceeds anyway. sc create may still fail
            // after that.
            for (int attempt = 0; attempt < 30; attempt++)
            {
                using (RegistryKey serviceKey = Registry.LocalMachine.OpenSubKey(
                    @"SYSTEM\CurrentControlSet\Services\" + name))
                {
                    if (serviceKey == null || serviceKey.GetValue("DeleteFlag") == null)
                        break;
                }
                Thread.Sleep(1000);
            }
        }

        void InstallService(string binpath, string name, string displayname, string description)
        {
            binpath = quoteServiceExecutable(binpath);
            // The inner quotes are escaped so the whole binpath, quotes included, reaches sc as a
            // single argument.
            string arguments = "binpath= \"" + binpath.Replace("\"", "\\\"") + "\"";

            waitForServiceDeletion(name);

            // create the service
            runHidden("sc", "create " + name + " " + arguments + " DisplayName= \"" + displayname + "\"");

            // (re)apply the parameters so they are guaranteed to be exact even
            // if the service already existed, then set the description
            runHidden("sc", "config " + name + " " + arguments);
            runHidden("sc", "description " + name + " \"" + description + "\"");
        }

        void addFirewallRule(string name, string program, string profile)
        {
            // The old rule is deleted first, so reinstalling never leaves duplicate rules with the
            // same name.
            removeFirewallRule(name, program);

            // restrict the rule to the given network profile(s)
            runHidden("netsh",
                "advfirewall firewall add rule name=\"" + name +
                "\" dir=in action=allow program=\"" + program +
                "\" protocol=TCP profile=" + profile + " enable=yes");
        }

        void removeFirewallRule(string name, string program)
        {
            runHidden("netsh",
                "advfirewall firewall delete rule name=\"" + name +
                "\" program=\"" + program + "\"");
        }

        // Persistent record of the pre-upgrade state of the network service.
        const string upgradeStateKey = @"SOFTWARE\Phidgets\Jalvavan22\Upgrade\";

        void saveServiceState(string name)
        {
            try
            {
                RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                int start;
                using (RegistryKey serviceKey = hklm.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + name))
                {
                    if (serviceKey == null)
                        return; // nothing to preserve
                    // A missing Start value counts as Manual (demand start).
                    start = (int)serviceKey.GetValue("Start", (int)ServiceStartMode.Manual);
                }
                bool running;
                // StartPending also counts as running, so a service caught mid-start is restarted
                // after the upgrade.
                using (ServiceController controller = new ServiceController(name))
                    running = controller.Status == ServiceControllerStatus.Running || controller.Status == ServiceControllerStatus.StartPending;
                using (RegistryKey stateKey = hklm.CreateSubKey(upgradeStateKey + name))
                {
                    stateKey.SetValue("Start", start, RegistryValueKind.DWord);
                    stateKey.SetValue("Running", running ? 1 : 0, RegistryValueKind.DWord);
                }
            }
            catch
            {
            }
        }

        void clearServiceState(string name)
        {
            try
            {
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    .DeleteSubKeyTree(upgradeStateKey + name, false);
            }
            catch
            {
            }
        }

        // After the new service has been installed, restores the desired start
        // mode and running state: either from the persistent pre-upgrade record
        // (upgrade scenario), or from the user's start mode selection (install
        // scenario).
        void restoreServiceState(string name, string requestedStart)
        {
            // These defaults apply only when the record lacks a value. Manual needs no sc call
            // below.
            int start = (int)ServiceStartMode.Manual;
            int running = 0;
            bool haveState = false;
            try
            {
                RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                using (RegistryKey stateKey = hklm.OpenSubKey(upgradeStateKey + name))
                {
                    if (stateKey != null)
                    {
                        start = (int)stateKey.GetValue("Start", (int)ServiceStartMode.Manual);
                        running = (int)stateKey.GetValue("Running", 0);
                        haveState = true;
                    }
                }
            }
            catch
            {
            }

            if (haveState)
            {
                // The record is cleared once read, so a later plain install does not reuse stale
                // upgrade state.
                clearServiceState(name);
            }
            else
            {
                // ServiceStart must look like "#2", a '#' followed by a ServiceStartMode number.
                // Anything else leaves the service as sc created it.
                if (String.IsNullOrEmpty(requestedStart) || !requestedStart.StartsWith("#") ||
                    !int.TryParse(requestedStart.Substring(1), out start))
                    return;
                // On a fresh install only an Automatic service is started now.
                running = (start == (int)ServiceStartMode.Automatic) ? 1 : 0;
            }

            if (start == (int)ServiceStartMode.Automatic)
                runHidden("sc", "config " + name + " start= auto");
            else if (start == (int)ServiceStartMode.Disabled)
                runHidden("sc", "config " + name + " start= disabled");
            // A disabled service is never started, even when it was running before the upgrade.
            if (running != 0 && start != (int)ServiceStartMode.Disabled)
                runHidden("sc", "start " + name);
        }

        void stopService(string name)
        {
            try
            {
                using (ServiceController controller = new ServiceController(name))
                {
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        controller.Stop();
                        // If the service does not stop within 30 seconds, the timeout exception is
                        // swallowed and the delete still runs. Deletion then stays pending, which
                        // waitForServiceDeletion covers.
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    }
                }
            }
            catch
            {
            }
        }


        public void Install()
        {
            if (has("ProcessToKill"))
                killProcess(get("ProcessToKill"));

            // The service must exist before restoreServiceState runs at the end of Install, so it
            // is created first.
            if (has("InstallService"))
                InstallService(get("InstallService"), get("ServiceName"), get("ServiceDisplayName"), get("ServiceDescription"));

            if (has("FirewallRule"))
            {
                string profile = "domain,private";
                if (has("FirewallProfile"))
                    profile = get("FirewallProfile");
                addFirewallRule(get("FirewallRule"), get("FirewallProgram"), profile);
            }

            // this also completes the upgrade scenario handled in Uninstall()
            if (has("InstallService"))
                restoreServiceState(get("ServiceName"), get("ServiceStart"));
        }

        public void Uninstall()
        {
            if (has("ProcessToKill"))
                killProcess(get("ProcessToKill"));

            if (has("UninstallService"))
            {
                string serviceName = get("ServiceName");
                // "Upgrading" is set only while an upgrade runs, and stays
                // empty on plain uninstalls.
                if (!String.IsNullOrEmpty(get("Upgrading")))
                    saveServiceState(serviceName); // keep for the new version's Install()
                else
                    clearServiceState(serviceName);
                stopService(serviceName);
                // This only marks the service for deletion. Install waits for it to finish.
                runHidden("sc", "delete " + serviceName);
            }

            if (has("FirewallRule"))
                removeFirewallRule(get("FirewallRule"), get("FirewallProgram"));

            // unregister the jalvavan manager from user logon startup
            if (has("StartupName"))
                setManagerStartup(false, "", get("StartupName"));
        }
    }
}
