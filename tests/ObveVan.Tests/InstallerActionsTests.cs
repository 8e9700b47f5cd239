/*
 * Runs ObveVan.exe under mono as a child process, one verb per call, and checks what each job
 * leaves behind: service entries and upgrade records in the scratch registry, firewall rule
 * strings, the Run key, and live processes found through /proc. The static constructor sets PATH,
 * MONO_REGISTRY_PATH and the other variables in this process, and each child started by obve
 * inherits them, so the tests and ObveVan read the same registry. All tests share that one
 * registry and the one copied server. A test that installs a service therefore uninstalls it in
 * finally, and one that checks a Run value deletes it first.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using Xunit;

namespace ObveVan.Tests
{
    // ObveVan's jobs, run as the installer runs them (mono ObveVan.exe <verb> /Name=value ...), with the sc and netsh
    // stand-ins of stubs/bin on PATH and a scratch registry.
    public class InstallerActionsTests
    {
        /// <summary>
        /// Ends in a backslash so a service name can be appended directly, as in services +
        /// "ObveInst".
        /// </summary>
        const string services = @"SYSTEM\CurrentControlSet\Services\";
        const string run = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Per-service record of the start mode and running state kept over an upgrade;
        /// StartModeIsRestored writes it, and it must be gone after an install and after a full
        /// uninstall.
        /// </summary>
        const string upgrade = @"SOFTWARE\Phidgets\Jalvavan22\Upgrade\";
        /// <summary>
        /// Each value under this key is one rule string; firewallRules returns them all.
        /// </summary>
        const string rules = @"SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy\FirewallRules";
        /// <summary>
        /// A fresh GUID in "N" form (32 hex digits, no hyphens) gives each test run its own
        /// directory, so registry data and files from an earlier run are never seen and File.Copy
        /// below never finds its target already there.
        /// </summary>
        static readonly string scratch = Path.Combine(Path.GetTempPath(), "obvevan-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// ObveVan.exe is expected in the test output directory, beside the test assembly.
        /// </summary>
        static readonly string obveVan = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObveVan.exe");
        static readonly string server;

        /// <summary>
        /// Runs once, before the first test. Every variable is set before the Registry is first
        /// touched at the end, and before any obve call starts a child that copies the environment.
        /// </summary>
        static InstallerActionsTests()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the output directory to the first ancestor holding stubs/bin; if there
            // is none, GetDirectoryName reaches null at the root, Path.Combine throws, and every
            // test in the class fails on the type initializer.
            while (!Directory.Exists(Path.Combine(dir, "stubs", "bin")))
                dir = Path.GetDirectoryName(dir);
            // Prepended with ":" as on Unix, so sc and netsh from stubs/bin are found before any
            // others of those names.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(dir, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(scratch, "registry"));
            // Lets Mono resolve Windows-style paths, with backslashes and any letter case.
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            // Run as root (SYSTEM), commit starts the manager in the console user's session: this user's.
            Environment.SetEnvironmentVariable("WTS_CONSOLE_USER", Environment.UserName);
            // The service program, at a path with a space that the binpath must keep whole.
            server = Path.Combine(scratch, "network server", "NetworkServer.exe");
            // The directory is created first because File.Copy does not create it.
            Directory.CreateDirectory(Path.GetDirectoryName(server));
            File.Copy(Path.Combine(dir, "stubs", "bin", "NetworkServer.exe"), server);
            // Windows always has the Run key.
            Registry.LocalMachine.CreateSubKey(run).Close();
        }

        /// <summary>
        /// Starts ObveVan with the verb and options, waits up to 60 s and asserts exit code 0, so
        /// every job must exit with 0, even one that does nothing.
        /// </summary>
        static void obve(params string[] args)
        {
            // Each argument is wrapped in double quotes, so values with spaces, such as the server
            // path or "Obve Inst", arrive as one argument.
            var start = new ProcessStartInfo("mono", "\"" + obveVan + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process p = Process.Start(start))
            {
                // Output is read to the end before waiting, so a child that writes a lot cannot
                // block on a full pipe; the text becomes the failure message if the 60 s wait runs
                // out.
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000), output);
                Assert.Equal(0, p.ExitCode);
            }
        }

        /// <summary>
        /// Returns null both when the key is missing and when the value is.
        /// </summary>
        static object value(string key, string name)
        {
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
                return k == null ? null : k.GetValue(name);
        }

        /// <summary>
        /// An absent rules key gives an empty array rather than null, so Assert.Empty and
        /// Assert.DoesNotContain work before any rule exists.
        /// </summary>
        static string[] firewallRules()
        {
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(rules))
                return k == null ? new string[0] : k.GetValueNames().Select(v => (string)k.GetValue(v)).ToArray();
        }

        // Process ids whose command line names the file.
        static int[] running(string file)
        {
            // Only all-digit names under /proc are processes. cmdline holds the arguments, each
            // ended by NUL, so Contains(file + "\0") matches any argument that ends with the path,
            // such as the server path that mono was given as its program. A process that exits or
            // can't be read during the scan throws and counts as not matching.
            return Directory.GetDirectories("/proc").Select(d => Path.GetFileName(d)).Where(d => d.All(char.IsDigit))
                .Where(d => { try { return File.ReadAllText("/proc/" + d + "/cmdline").Contains(file + "\0"); } catch (IOException) { return false; } catch (UnauthorizedAccessException) { return false; } })
                .Select(int.Parse).ToArray();
        }

        /// <summary>
        /// Builds the install verb with the service options every install test needs; more is
        /// appended after them, so extra options such as /ServiceStart come last.
        /// </summary>
        static string[] install(string name, params string[] more)
        {
            return new[] { "install", "/InstallService=" + server, "/ServiceName=" + name, "/ServiceDisplayName=" + name + " Server",
                "/ServiceDescription=Serves devices" }.Concat(more).ToArray();
        }

        [Fact]
        public void InstallEndsTheProcessThenInstallsStartsAndOpensTheService()
        {
            // /bin/sleep is copied under a distinct name so /ProcessToKill=obvevictim can find it
            // by name without touching other sleep processes; 600 s keeps it alive well past the
            // install.
            string victim = Path.Combine(scratch, "obvevictim");
            File.Copy("/bin/sleep", victim, true);
            Process old = Process.Start(new ProcessStartInfo(victim, "600") { UseShellExecute = false });
            try
            {
                obve(install("ObveInst", "/ProcessToKill=obvevictim", "/FirewallRule=Obve Inst", "/FirewallProgram=" + server,
                    "/FirewallProfile=private", "/ServiceStart=#2"));
                // ObveVan must have ended the process, which then exits within 5 s.
                Assert.True(old.WaitForExit(5000));
                // The path holds a space, so ImagePath must quote it whole.
                Assert.Equal("\"" + server + "\"", value(services + "ObveInst", "ImagePath"));
                Assert.Equal("ObveInst Server", value(services + "ObveInst", "DisplayName"));
                Assert.Equal("Serves devices", value(services + "ObveInst", "Description"));
                // "#2" from /ServiceStart is stored as the number 2.
                Assert.Equal(2, value(services + "ObveInst", "Start"));
                // The controller is looked up by display name, which install built as name + "
                // Server".
                Assert.Equal(ServiceControllerStatus.Running, new ServiceController("ObveInst Server").Status);
                Assert.Single(firewallRules(), r => r.EndsWith("|Dir=In|Protocol=6|Profile=Private|App=" + server + "|Name=Obve Inst|"));
            }
            finally
            {
                // Kills the victim if install did not, and uninstalls so no service or rule is
                // left in the shared registry.
                if (!old.HasExited)
                    old.Kill();
                obve("uninstall", "/UninstallService", "/ServiceName=ObveInst", "/FirewallRule=Obve Inst", "/FirewallProgram=" + server);
            }
        }

        /// <summary>
        /// The victim runs as mono with the .exe as its argument, so its process name is mono;
        /// ObveVan must still end it by the program name, with no service options given at all.
        /// </summary>
        [Fact]
        public void InstallEndsAProgramThatRunsUnderMono()
        {
            string victim = Path.Combine(scratch, "obvemonovictim.exe");
            File.Copy(server, victim, true);
            Process old = Process.Start(new ProcessStartInfo("mono", "\"" + victim + "\"") { UseShellExecute = false });
            try
            {
                obve("install", "/ProcessToKill=obvemonovictim");
                Assert.True(old.WaitForExit(5000));
            }
            finally
            {
                if (!old.HasExited)
                    old.Kill();
            }
        }

        /// <summary>
        /// Traces an upgrade. An uninstall with /Upgrading=1 removes the Start value and stops the
        /// server, and the next install without /ServiceStart gets Start 2 and a running service
        /// back from the kept record. A final uninstall without /Upgrading removes the service key,
        /// the record, the rule, the Run value named by /StartupName, and the process.
        /// </summary>
        [Fact]
        public void UninstallRemovesEverythingAndAnUpgradeKeepsTheServiceState()
        {
            // Shared by every call, so all of them name the same service, rule and program.
            string[] names = { "/ServiceName=ObveUp", "/FirewallRule=ObveUp", "/FirewallProgram=" + server };
            obve(install("ObveUp", "/ServiceStart=#2").Concat(names).ToArray());
            obve(new[] { "uninstall", "/UninstallService", "/Upgrading=1" }.Concat(names).ToArray());
            Assert.Null(value(services + "ObveUp", "Start"));
            Assert.Empty(running(server));

            obve(install("ObveUp").Concat(names).ToArray());
            Assert.Equal(2, value(services + "ObveUp", "Start"));
            Assert.Equal(ServiceControllerStatus.Running, new ServiceController("ObveUp").Status);

            // Adds a Run value the way commit writes one, so the final uninstall has one to
            // remove.
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(run, true))
                k.SetValue("ObveUp", "\"/opt/manager.exe\" 4");
            obve(new[] { "uninstall", "/UninstallService", "/StartupName=ObveUp" }.Concat(names).ToArray());
            Assert.Null(Registry.LocalMachine.OpenSubKey(services + "ObveUp"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(upgrade + "ObveUp"));
            Assert.DoesNotContain(firewallRules(), r => r.Contains("|Name=ObveUp|"));
            Assert.Null(value(run, "ObveUp"));
            Assert.Empty(running(server));
        }

        /// <summary>
        /// The Run value must name the .exe beside the launcher, quoted and followed by " 4", with
        /// no trace of the "-x" passed as /FileToRunArgs; then exactly one process naming
        /// manager.exe must appear, and it is killed at the end.
        /// </summary>
        [Fact]
        public void CommitRegistersTheManagerAndStartsIt()
        {
            // The manager, and beside it the launcher without .exe that a Linux install gives a program.
            string manager = Path.Combine(scratch, "manager");
            File.Copy(server, manager + ".exe", true);
            // The launcher runs mono on its own path plus ".exe", passing every argument on.
            File.WriteAllText(manager, "#!/bin/sh\nexec mono \"$0.exe\" \"$@\"\n");
            // Marks the launcher executable; WaitForExit ensures the mode is set before commit
            // runs.
            Process.Start("chmod", "755 " + manager).WaitForExit();

            obve("commit", "/FileToRun=" + manager, "/FileToRunArgs=-x", "/StartupName=ObveMgr");
            Assert.Equal("\"" + manager + ".exe\" 4", value(run, "ObveMgr"));
            int[] started = new int[0];
            // Polls up to 100 times, sleeping 100 ms after each empty scan, for about 10 s in all.
            for (int i = 0; i < 100 && started.Length == 0; i++, System.Threading.Thread.Sleep(100))
                started = running(manager + ".exe");
            Assert.Single(started);
            Process.GetProcessById(started[0]).Kill();
        }

        // Names match in any case, the last of a name wins, a value runs to the end, only "/" arguments count,
        // an unknown verb does nothing; the exit code is always 0.
        [Theory]
        [InlineData("COMMIT /FileToRun=/nowhere/first /filetorun=/nowhere/mgr /STARTUPNAME=ObveArgs", "\"/nowhere/mgr.exe\" 4")]
        [InlineData("commit /FileToRun=/nowhere/a=b /StartupName=ObveArgs", "\"/nowhere/a=b.exe\" 4")]
        [InlineData("commit FileToRun=/nowhere/mgr /StartupName=ObveArgs", null)]
        [InlineData("repair /FileToRun=/nowhere/mgr /StartupName=ObveArgs", null)]
        public void ArgumentsAreReadAsTheInstallerWritesThem(string arguments, string runValue)
        {
            // Removes any value left by the previous case, without throwing when there is none,
            // since all cases share the key.
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(run, true))
                k.DeleteValue("ObveArgs", false);
            // Split on spaces, which none of the option values contains.
            obve(arguments.Split(' '));
            // In the first case the later /filetorun wins, giving "\"/nowhere/mgr.exe\" 4"; in the
            // third, the bare FileToRun=... without "/" is ignored, so no Run value is written and
            // value returns null.
            Assert.Equal(runValue, value(run, "ObveArgs"));
        }

        [Theory]
        [InlineData("/opt/a b/NetworkServer.exe", "\"/opt/a b/NetworkServer.exe\"")]
        [InlineData("/opt/a b/NetworkServer.EXE -run x", "\"/opt/a b/NetworkServer.EXE\" -run x")]
        [InlineData("\"/opt/a b/NetworkServer.exe\" -run", "\"/opt/a b/NetworkServer.exe\" -run")]
        [InlineData("/opt/a b/server", "\"/opt/a b/server\"")]
        public void TheServiceExecutableIsQuotedWhole(string binpath, string quoted)
        {
            // Calls the private static quoteServiceExecutable by reflection, loading the type
            // through its assembly-qualified name. Traced: "/opt/a b/NetworkServer.EXE -run x" is
            // quoted up to the .EXE in any letter case, with the arguments left outside; a path
            // without .exe is quoted whole; an already quoted one is kept.
            MethodInfo quote = Type.GetType("ObveVan.InstallerActions, ObveVan").GetMethod("quoteServiceExecutable", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(quoted, quote.Invoke(null, new object[] { binpath }));
        }

        // A pre-upgrade record wins over /ServiceStart and is cleared; only "#<mode>" counts; only Automatic starts
        // on a fresh install; a disabled service never starts.
        [Theory]
        [InlineData("#3", -1, 0, 3, false)]
        [InlineData("2", -1, 0, 3, false)]
        [InlineData("#4", -1, 0, 4, false)]
        [InlineData("#2", 3, 1, 3, true)]
        [InlineData(null, 4, 1, 4, false)]
        public void StartModeIsRestored(string serviceStart, int savedStart, int savedRunning, int start, bool started)
        {
            // Writes a pre-upgrade record only when savedStart is not -1. Traces: "#2" with a
            // record of 3 and running 1 gives Start 3 and a started service; null with a record of
            // 4 and running 1 gives 4 and no start; "2" without the # is ignored, leaving the
            // default 3.
            if (savedStart >= 0)
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(upgrade + "ObveMode"))
                {
                    k.SetValue("Start", savedStart, RegistryValueKind.DWord);
                    k.SetValue("Running", savedRunning, RegistryValueKind.DWord);
                }
            try
            {
                // A null serviceStart leaves the option out entirely.
                obve(install("ObveMode", serviceStart == null ? new string[0] : new[] { "/ServiceStart=" + serviceStart }));
                Assert.Equal(start, value(services + "ObveMode", "Start"));
                Assert.Equal(started, new ServiceController("ObveMode").Status == ServiceControllerStatus.Running);
                // The record must be gone after the install, whether or not one was written.
                Assert.Null(Registry.LocalMachine.OpenSubKey(upgrade + "ObveMode"));
            }
            finally
            {
                // Uninstalls even on failure, so the next case's install starts with no service.
                obve("uninstall", "/UninstallService", "/ServiceName=ObveMode");
            }
        }
    }
}
