using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace MotorVelocityController_Example.Tests
{
	public class RulesTests
	{
		/// <summary>In Hall sensor mode an acceleration over the device's maximum (in rescaled units) is clipped and reported.</summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void Hall_sensor_mode_clips_the_acceleration_to_its_limit(bool over)
		{
			using (var x = new Example())
			{
				double max = x.Motor.MaxAcceleration / x.Motor.RescaleFactor;
				string typed = (over ? max * 2 : max / 2).ToString();
				x.Get<TextBox>("accelerationText").Text = typed;
				CheckBox hall = x.Get<CheckBox>("hallSensorBox");
				hall.Checked = true;
				hall.Checked = false;
				Assert.Equal(over ? x.Motor.MaxAcceleration.ToString() : typed, x.Text("accelerationText"));
				Assert.Equal(over, x.Errors.Contains("Acceleration exceeds limit in Hall effect mode"));
			}
		}

		/// <summary>A device with the position source box starts on the Hall sensor, its default, when no parameters file is loaded.</summary>
		[Fact]
		public void Device_defaults_use_the_Hall_sensor()
		{
			using (var x = new Example(world: Example.World.Replace("PH_BRIDGED_MOTOR_VELOCITY_CONTROLLER", "PH_MOTOR_VELOCITY_CONTROLLER")))
			{
				Assert.True(x.Get<CheckBox>("hallSensorBox").Visible);
				Assert.False(x.Get<CheckBox>("hallSensorBox").Checked);
				Assert.Equal(Phidget22.PositionType.HallSensor, x.Motor.PositionType);
			}
		}

		/// <summary>Intervals of 1 s or more set the run timer and an axis of 2.2 intervals; others are refused.</summary>
		[Theory]
		[InlineData("3", 3, "3", null)]
		[InlineData("0.5", 2, "0.5", "Test interval must be > 0 seconds!")]
		[InlineData("soon", 2, "2", "Error setting interval")]
		public void Test_interval_rule(string typed, double interval, string shown, string error)
		{
			using (var x = new Example())
			{
				x.Enter("intervalTxt", typed);
				Assert.Equal(interval, x.Get<double>("tuningInterval"));
				Assert.Equal(interval * 1000, x.Get<System.Timers.Timer>("intervalTimer").Interval);
				Assert.Equal(shown, x.Text("intervalTxt"));
				if (error == null)
					Assert.All(x.Get<Chart>("VelocityChart").ChartAreas, a => Assert.Equal(interval * 2.2, a.AxisX.Maximum, 6));
				else
					Assert.Contains(error, x.Errors);
			}
		}

		[Fact]
		public void Sandbox_graph_keeps_only_the_chosen_number_of_seconds()
		{
			using (var x = new Example(attach: false))
			{
				Chart chart = x.Graph(10, Enumerable.Range(0, 301).Select(i => new[] { i / 10d, i, 100, 0.5 }));
				var points = chart.Series["MotorVelocity"].Points;
				Assert.Equal(20, points[0].XValue);
				Assert.Equal(30, points.Last().XValue);
				Assert.Equal(points.Count, chart.Series["Duty Cycle"].Points.Count);
			}
		}
	}
}
