/*
 * xUnit tests that drive the motor velocity controller's form through the Example harness. Each
 * test builds one in a using block and reaches private controls and fields by name with Get. It
 * types into boxes with Enter, fires handlers by name with Click, and waits on the form with Until
 * and Pump. The device side is the simulated world: Example.Load swaps it mid-test, and a world
 * string can nest the default devices under a server. Settings["lastMotorData"] is shared state
 * that the attach and file-menu tests set and check.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using MotorVelocityController_Example;
using Newtonsoft.Json;
using Phidget22;
using Xunit;

namespace MotorVelocityController_Example.Tests
{
	public class JobsTests
	{
		/// <summary>
		/// A parameters file with kp 7.5; the reload test expects kpText to read "7.5" after
		/// loading it.
		/// </summary>
		const string Saved = "{\"mode\":1,\"rescaleFactor\":1.0,\"kp\":7.5,\"ki\":1.0,\"kd\":0.0,\"acceleration\":800.0,\"deadband\":0.0,\"currentLimit\":3.0,\"useHallSensor\":false,\"surgeLimit\":5.0}";

		[Fact]
		public void Attach_fills_the_info_box_and_controls_and_detach_clears_them()
		{
			using (var x = new Example())
			{
				Assert.Contains(Example.All(x.Get<Control>("phidgetInfoBox1")), c => c.Text == "370001");
				Assert.Equal(x.Motor.Kp.ToString(), x.Text("kpText"));
				Assert.Equal((decimal)x.Motor.CurrentLimit, x.Get<NumericUpDown>("currentLimitText").Value);
				Assert.True(x.Get<Panel>("currentLimPanel").Visible);

				// A world holding only a comment line has no devices, so everything detaches: the
				// mode tab goes disabled, kpText falls back to "0" and the parameter box is
				// disabled.
				Example.Load("# nothing attached\n");
				Assert.True(Example.Until(() => !x.Get<TabControl>("modeTab").Enabled));
				Assert.DoesNotContain(Example.All(x.Get<Control>("phidgetInfoBox1")), c => c.Text == "370001");
				Assert.Equal("0", x.Text("kpText"));
				Assert.False(x.Get<GroupBox>("controlParametersBox").Enabled);
			}
		}

		/// <summary>OK loads the remembered file, Cancel forgets it; a remembered file that fails to read is forgotten too.</summary>
		[Theory]
		[InlineData(Saved, DialogResult.OK, "7.5", true)]
		[InlineData(Saved, DialogResult.Cancel, null, false)]
		[InlineData("{ \"kp\": ", DialogResult.OK, null, false)]
		public void Attach_asks_whether_to_reload_the_last_parameters_file(string file, DialogResult answer, string kp, bool remembered)
		{
			string path = Example.Temp("last.json", file);
			Example.Settings["lastMotorData"] = path;
			bool asked = false;
			// The hook runs for every form shown, so asked ends true only if the last one was a
			// loadQuery; the assignment inside sets that dialog's result to answer on the way.
			using (var x = new Example(f => asked = f is loadQuery && (f.DialogResult = answer) == answer))
			{
				Assert.True(asked);
				// A null kp means nothing was loaded, so the box must still show the motor's own
				// Kp; the truncated JSON case also ends here and leaves the path forgotten.
				Assert.Equal(kp ?? x.Motor.Kp.ToString(), x.Text("kpText"));
				Assert.Equal(remembered ? path : "", Example.Settings["lastMotorData"]);
			}
		}

		[Fact]
		public void Sandbox_applies_values_on_enter_reports_bad_ones_and_charts_the_motor()
		{
			using (var x = new Example())
			{
				// An accepted value reaches the motor and turns the box PaleGreen; a non-numeric
				// one such as "fast" is reported in Errors instead.
				x.Enter("kpText", "12");
				Assert.Equal(12, x.Motor.Kp);
				Assert.Equal(Color.PaleGreen, x.Get<TextBox>("kpText").BackColor);
				x.Enter("accelerationText", "fast");
				Assert.Contains("Error setting acceleration", x.Errors);

				x.Click("setEngaged_Click");
				x.Enter("targetVelocityText", "300");
				Chart chart = x.Get<Chart>("VelocityChart");
				// With the motor engaged at target 300, the measured series must pass 250 within
				// the wait, while the target series holds 300 exactly.
				Assert.True(Example.Until(() => chart.Series["MotorVelocity"].Points.Any(p => p.YValues[0] > 250)), "the measured velocity is drawn");
				Assert.Contains(chart.Series["TargetVelocity"].Points, p => p.YValues[0] == 300);
				Assert.NotEmpty(chart.Series["ExpectedVelocity"].Points);
				Assert.NotEmpty(chart.Series["Error"].Points);
				Assert.NotEmpty(chart.Series["Duty Cycle"].Points);

				// Pause, clear, then 400 ms of pumping: the velocity series must stay empty while
				// paused, and fill again once resumed.
				x.Click("playPause_Click");
				x.Click("clearGraph_Click");
				Example.Pump(400);
				Assert.Empty(chart.Series["MotorVelocity"].Points);
				x.Click("playPause_Click");
				Assert.True(Example.Until(() => chart.Series["MotorVelocity"].Points.Count > 0), "drawing resumes");
			}
		}

		/// <summary>With a graph length of 1 s a settled motor leaves a velocity range of one rounding step for the chart to draw.</summary>
		[Fact]
		public void Sandbox_graph_draws_a_settled_motor()
		{
			using (var x = new Example(attach: false))
			{
				// 31 samples 0.1 s apart (0 to 3 s) alternate the velocity between 100 and
				// 99.999999999999986, the double just below 100, so the range the chart must scale
				// to is one rounding step wide.
				Chart chart = x.Graph(1, Enumerable.Range(0, 31).Select(i => new[] { i / 10d, i % 2 == 0 ? 100 : 99.999999999999986, 100, 0.5 }));
				chart.Series["MotorVelocity"].Color = Color.Red;
				var bitmap = new Bitmap(chart.Width, chart.Height);
				// Drawn on a thread of its own, so a drawing that never ends fails the test rather than hanging it.
				var draw = new Thread(() => chart.DrawToBitmap(bitmap, chart.ClientRectangle)) { IsBackground = true };
				draw.Start();
				Assert.True(draw.Join(5000), "the chart is drawn");
				// The measured velocity's line: a row of the velocity area (the top third) mostly red
				Assert.Contains(Enumerable.Range(0, bitmap.Height / 3), py =>
					Enumerable.Range(0, bitmap.Width).Count(px => bitmap.GetPixel(px, py).ToArgb() == Color.Red.ToArgb()) > bitmap.Width / 2);
			}
		}

		[Fact]
		public void Command_line_s_opens_the_channel_on_that_server()
		{
			// The regex indents every non-empty line of the default world by four spaces, so all
			// of it nests under the server line, whose srvname gives the "Lab Pi" that -s names.
			string world = "server labpi srvname=\"Lab Pi\"\n" + Regex.Replace(Example.World, "(?m)^(?=.)", "    ");
			using (var x = new Example(world: world, args: new[] { "-s", "Lab Pi" }))
				Assert.True(x.Get<MotorVelocityController>("motor").IsRemote);
		}

		[Fact]
		public void Tune_drag_zoom_in_one_area_zooms_all_three()
		{
			using (var x = new Example())
			{
				x.Get<TabControl>("modeTab").SelectedIndex = 1;
				Chart chart = x.Get<Chart>("VelocityChart");
				int y = chart.Height * 80 / 100; // in the duty cycle area
				// Down at a quarter of the width, then move and up at half, all at the same
				// height, make one left-button drag in the duty cycle area.
				foreach (string e in new[] { "OnMouseDown", "OnMouseMove", "OnMouseUp" })
					typeof(Control).GetMethod(e, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chart,
						new object[] { new MouseEventArgs(MouseButtons.Left, 1, e == "OnMouseDown" ? chart.Width / 4 : chart.Width / 2, y, 0) });
				// The drag happened in the third area; every area's X view must end up with the
				// same position and size.
				AxisScaleView view = chart.ChartAreas[2].AxisX.ScaleView;
				Assert.True(view.IsZoomed);
				Assert.All(chart.ChartAreas, a => Assert.Equal(new[] { view.Position, view.Size }, new[] { a.AxisX.ScaleView.Position, a.AxisX.ScaleView.Size }));
			}
		}

		[Fact]
		public void Tune_overlays_three_step_tests_with_switchable_traces_and_wheel_zoom()
		{
			using (var x = new Example())
			{
				x.Get<TabControl>("modeTab").SelectedIndex = 1;
				x.Enter("intervalTxt", "1");
				x.Enter("tuneVelocityTxt", "200");
				Chart chart = x.Get<Chart>("VelocityChart");
				Button run = x.Get<Button>("tuningRun");
				// Each pass starts a run and waits for its end; run i adds the series "Velocity
				// Run i", whose last point lands between 1.5 and 2.2 s with a 1 s interval.
				for (int i = 0; i < 3; i++)
				{
					x.Click("tuningRun_Click");
					Assert.False(run.Enabled);
					// The run's end enables the buttons from another thread, in several calls; let them all land.
					Assert.True(Example.Until(() => run.Enabled && !x.Get<bool>("tuningflag")), "run " + i + " ends");
					Example.Pump(200);
					Assert.Contains(chart.Series["Velocity Run " + i].Points, p => p.YValues[0] > 150);
					Assert.InRange(chart.Series["Velocity Run " + i].Points.Last().XValue, 1.5, 2.2);
				}
				Assert.Equal(2.2, chart.ChartAreas[0].AxisX.Maximum, 6);

				// Unchecking run 0's box must hide only that run's trace.
				x.Get<CheckBox>("run0Vel").Checked = false;
				Assert.False(chart.Series["Velocity Run 0"].Enabled);
				Assert.True(chart.Series["Velocity Run 1"].Enabled);

				// One wheel notch (delta 120) at a third of the width zooms in, so each area's
				// visible X span must shrink below 1.5 from the 2.2 range.
				typeof(Control).GetMethod("OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.None, 0, chart.Width / 3, 50, 120) });
				Assert.All(chart.ChartAreas, a => Assert.True(a.AxisX.ScaleView.ViewMaximum - a.AxisX.ScaleView.ViewMinimum < 1.5));

				// Leaving tuning with a run's trace hidden, and during a run: the run ends there, its samples undrawn
				x.Click("tuningRun_Click");
				// Waiting for a queued sample makes the tab switch land during the run.
				Assert.True(Example.Until(() => !x.Get<ConcurrentQueue<double[]>>("GraphVelocities").IsEmpty), "a sample of the run is queued");
				x.Get<TabControl>("modeTab").SelectedIndex = 0;
				Assert.False(x.Form.IsDisposed);
				// Going back to the sandbox drops every run series; the 200 of the cut-short run
				// must never reach the target series after the new target of 150.
				Assert.DoesNotContain(chart.Series, s => s.Name.Contains(" Run "));
				x.Click("setEngaged_Click");
				x.Enter("targetVelocityText", "150");
				Example.Pump(1500);
				Assert.Equal(150, x.Motor.TargetVelocity);
				Assert.NotEmpty(chart.Series["MotorVelocity"].Points);
				Assert.DoesNotContain(chart.Series["TargetVelocity"].Points, p => p.YValues[0] == 200);
			}
		}

		[Fact]
		public void File_menu_saves_loads_and_restores_defaults()
		{
			string path = Example.Temp("saved.json", null);
			// Every file dialog is answered with path, so save and load both use the same file.
			using (var x = new Example(f => Example.FileDialog(f, path)))
			{
				string kp = x.Text("kpText");
				x.Enter("kpText", "7.5");
				x.Click("saveToolStripMenuItem_Click");
				// The saved file is read back with Json.NET as PID_DATA; saving also remembers its
				// path.
				PID_DATA saved = JsonConvert.DeserializeObject<PID_DATA>(File.ReadAllText(path));
				Assert.Equal(7.5, saved.kp);
				Assert.Equal(TunerMode.VELOCITY, saved.mode);
				Assert.Equal(path, Example.Settings["lastMotorData"]);

				x.Get<TextBox>("kpText").Text = "3";
				x.Click("loadToolStripMenuItem_Click");
				Assert.Equal("7.5", x.Text("kpText"));

				// A file that no longer parses must report an error rather than change kpText.
				File.WriteAllText(path, "{ broken");
				x.Click("loadToolStripMenuItem_Click");
				Assert.Contains("Error reading parameters file", x.Errors);

				// Restoring defaults brings back the kp seen at the start, on both the box and the
				// motor, and forgets the remembered file.
				x.Click("restoreDefaultsToolStripMenuItem_Click");
				Assert.Equal(kp, x.Text("kpText"));
				Assert.Equal(double.Parse(kp), x.Motor.Kp);
				Assert.Equal("", Example.Settings["lastMotorData"]);
			}
		}
	}
}
