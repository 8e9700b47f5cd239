using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using zenviBex;

// Every test shares one WinForms message loop, so they run one at a time on one thread: Mono's
// WindowsFormsSynchronizationContext posts to the thread that first used it. (xunit.runner.json's aggressive
// algorithm keeps the tests on that thread instead of pool threads.)
[assembly: Xunit.CollectionBehavior(Xunit.CollectionBehavior.CollectionPerAssembly, MaxParallelThreads = 1)]

namespace ZenviBex.Tests
{
    /// <summary>
    /// The control panel's window as Program builds it (Form1 plus its message filter), loaded on
    /// a simulation file, with the registry in a scratch folder. Needs an X display (xvfb-run).
    /// </summary>
    public sealed class PanelHarness : IDisposable
    {
        public static readonly string Scratch = Path.Combine(Path.GetTempPath(), "zenvibex-tests-" + Environment.UserName);

        static PanelHarness()
        {
            Directory.CreateDirectory(Scratch);
            // Mono keeps LocalMachine in files under this folder (read when the registry is first used).
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Scratch, "registry"));
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            zenviBex.Properties.Settings.Default.checkForUpdates = false;
        }

        /// <summary>The Phidget22 stand-in's example simulation (README).</summary>
        public static readonly string ExampleSim = Path.Combine(Path.GetDirectoryName(typeof(Phidget22.Phidget).Assembly.Location), "example.sim");

        public readonly Form1 Form;

        /// <summary>
        /// Loads the simulation (a file path, or the text of one) and shows the window, which runs
        /// Form1_Load and opens the device manager.
        /// </summary>
        public PanelHarness(string simulation)
        {
            if (simulation != null)
            {
                string path = simulation;
                if (!File.Exists(simulation))
                {
                    path = Path.Combine(Scratch, "panel.sim");
                    File.WriteAllText(path, simulation);
                }
                // An empty world first: servers an earlier test added by hand stay added across a load.
                string empty = Path.Combine(Scratch, "empty.sim");
                File.WriteAllText(empty, "");
                Phidget22.Simulation.Load(empty);
                Phidget22.Simulation.Load(path);
            }

            // The pointer stays off the window, so no hover tooltips come up between the steps.
            Cursor.Position = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1);
            Form = new Form1();
            Application.AddMessageFilter(Form);
            try
            {
                Form.Show();
                Pump(500);
            }
            catch (ObjectDisposedException) when (Form.IsDisposed)
            {
                // As in Program: a start that hands over to a running instance closes itself.
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Runs the message loop for the given time, or until the condition holds.
        /// </summary>
        public static bool Pump(int milliseconds, Func<bool> until = null)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                if (until != null && until())
                    return true;
                Thread.Sleep(10);
            } while (DateTime.Now < end);
            Application.DoEvents();
            return until == null || until();
        }

        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public T Get<T>(string name)
        {
            FieldInfo f = typeof(Form1).GetField(name, Any);
            if (f != null)
                return (T)f.GetValue(Form);
            return (T)typeof(Form1).GetProperty(name, Any).GetValue(Form, null);
        }

        public void Set(string name, object value)
        {
            typeof(Form1).GetField(name, Any).SetValue(Form, value);
        }

        public object Call(string method, params object[] args)
        {
            try
            {
                return typeof(Form1).GetMethod(method, Any).Invoke(Form, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Runs a Click/EventHandler-style handler of the form by name.
        /// </summary>
        public void Click(string handler)
        {
            Call(handler, Form, EventArgs.Empty);
            Pump(50);
        }

        /// <summary>
        /// Opens a modal window with open() and, once a visible window of type W is up, hands it to
        /// act (which must close it). Fails when no such window came up.
        /// </summary>
        public static void WithDialog<W>(Action open, Action<W> act) where W : System.Windows.Forms.Form
        {
            Exception error = new Xunit.Sdk.XunitException("No " + typeof(W).Name + " opened");
            using (Timer timer = new Timer() { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    W w = Application.OpenForms.OfType<W>().FirstOrDefault(f => f.Visible);
                    if (w == null)
                        return;
                    timer.Stop();
                    error = null;
                    try
                    {
                        act(w);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                        w.Close();
                    }
                };
                timer.Start();
                open();
            }
            if (error != null)
                throw error;
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        public void Dispose()
        {
            // Example windows run on threads of their own, and Mono runs every message filter (this
            // window's too) on any thread: the next test starts once the closed ones have ended.
            // This thread waits without drawing, as tests do while such a window is open: libgdiplus
            // crashes (fontconfig double free) when two threads draw text at once.
            SpinWait.SpinUntil(() => Program.exampleThreads == 0, 10000);
            Application.RemoveMessageFilter(Form);
            // File > Exit: the window closes for good and the manager is closed.
            Set("exit", true);
            if (!Form.IsDisposed)
                Form.Close();
            Form.Dispose();
            // Mono's Application.Exit disposes the window without FormClosed, which closes the manager.
            Phidget22.Manager man = Get<Phidget22.Manager>("man");
            if (man != null)
                man.Close();
            // Lets the application exit that closing asks for finish here, not in the next test.
            Pump(300);
            // Settings a test changed without saving (the downloads site) go back; a test that
            // wants the update check at start asks for it itself.
            zenviBex.Properties.Settings.Default.Reload();
            zenviBex.Properties.Settings.Default.checkForUpdates = false;
        }
    }
}
