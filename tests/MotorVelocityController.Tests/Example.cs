using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using MotorVelocityController_Example;
using Phidget22;
using Phidget22.ExampleUtils;
using Xunit;

// One at a time on one thread: Mono's WindowsFormsSynchronizationContext posts to the thread that first used it.
// (xunit.runner.json's aggressive algorithm keeps the tests on that thread instead of pool threads.)
[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly, MaxParallelThreads = 1)]

namespace MotorVelocityController_Example.Tests
{
	/// <summary>
	/// The example opened as the panel opens it, on a simulated DC motor controller on hub port 2,
	/// with its modal dialogs answered by a callback. Members are reached by the names its code uses.
	/// </summary>
	sealed class Example : IDisposable
	{
		public const string World = "device HUB0000 serial=370001 class=Hub id=PN_HUB0000 ports=6\n    channel Hub\n    port 2\n" +
			"        device DCC1000 id=PH_BRIDGED_MOTOR_VELOCITY_CONTROLLER name=\"DC Motor Controller\" version=210\n            channel MotorVelocityController\n";
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public readonly Form1 Form;
		public readonly MotorVelocityController Motor = new MotorVelocityController { HubPort = 2 };
		readonly System.Windows.Forms.Timer dialogs = new System.Windows.Forms.Timer { Interval = 100 };

		/// <summary>With args the form is the program's own, opening the channel that command line names.</summary>
		public Example(Func<Form, bool> answer = null, bool attach = true, string world = World, string[] args = null)
		{
			Load(world);
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			Phidget.InvokeEventCallbacks = true;
			dialogs.Tick += (s, e) =>
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
					if (answer != null && answer(f)) break;
			};
			dialogs.Start();
			Form = args == null ? new Form1(Motor) : new Form1();
			if (args != null) Set("openArgs", new CommandLineOpen(Form, args));
			if (!attach) return;
			Form.Show();
			Assert.True(Until(() => Get<TabControl>("modeTab").Enabled), "the motor attaches");
		}

		public static ApplicationSettingsBase Settings
		{
			get { return (ApplicationSettingsBase)typeof(Form1).Assembly.GetType("MotorVelocityController_Example.Properties.Settings").GetProperty("Default").GetValue(null); }
		}

		public static string Temp(string name, string content)
		{
			string path = Path.Combine(Path.GetTempPath(), "mvc-tests-" + name);
			if (content == null) File.Delete(path);
			else File.WriteAllText(path, content);
			return path;
		}

		public static void Load(string world) { Simulation.Load(Temp("world.sim", world)); }

		public static bool Until(Func<bool> done, int ms = 5000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (!done())
			{
				if (DateTime.Now > end) return false;
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return true;
		}

		public static void Pump(int ms) { Until(() => false, ms); }

		public T Get<T>(string field) { return (T)typeof(Form1).GetField(field, Any).GetValue(Form); }
		public void Set(string field, object value) { typeof(Form1).GetField(field, Any).SetValue(Form, value); }
		public object Call(string method, params object[] args) { return typeof(Form1).GetMethod(method, Any).Invoke(Form, args); }
		public void Click(string handler) { Call(handler, null, EventArgs.Empty); }
		public string Text(string box) { return Get<TextBox>(box).Text; }

		/// <summary>Types into a box and presses Enter there.</summary>
		public void Enter(string box, string text)
		{
			Get<TextBox>(box).Text = text;
			Call(box + "_KeyDown", Get<TextBox>(box), new KeyEventArgs(Keys.Enter));
		}

		/// <summary>Queues samples [seconds, velocity, target, duty cycle] as the velocity events do and draws them with a graph of that many seconds.</summary>
		public Chart Graph(int seconds, IEnumerable<double[]> samples)
		{
			Set("dataPoints", seconds);
			foreach (double[] sample in samples)
				Get<ConcurrentQueue<double[]>>("GraphVelocities").Enqueue(sample);
			Click("graphTimer_Tick");
			return Get<Chart>("VelocityChart");
		}

		public string Errors { get { return Get<Form>("errorBox").Controls.OfType<TextBox>().Single().Text; } }

		public static IEnumerable<Control> All(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x))); }

		/// <summary>Answers a file dialog with the path, through its file name box and its Save/Open button.</summary>
		public static bool FileDialog(Form f, string path)
		{
			var name = All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
			var ok = All(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open");
			if (name == null || ok == null) return false;
			name.Text = path;
			ok.PerformClick();
			return true;
		}

		public void Dispose()
		{
			dialogs.Dispose();
			Form.Close();
			Form.Dispose();
			Pump(100);
			Settings["lastMotorData"] = "";
		}
	}
}
