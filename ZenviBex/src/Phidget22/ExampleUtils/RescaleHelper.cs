using System;
using System.Drawing;
using System.Windows.Forms;

namespace Phidget22.ExampleUtils
{
	/// <summary>
	/// Works out a rescale factor (user units per device count) from the motor and the units the
	/// user wants: units per output revolution / (counts per motor revolution * gear ratio).
	/// The motor type (Mode) says what a count is, the RescaleType whether the units are positions
	/// or velocities. ShowDialog gives OK with rescaleFactor set, Abort when an entry is not a
	/// positive number, Cancel when the user gives up.
	/// </summary>
	public class RescaleHelper : Form
	{
		private static readonly string[] countNames = { "Full steps per turn:", "Encoder counts per turn:", "Motor pole pairs:" };
		private static readonly string[] positionUnits = { "Rotations", "Degrees", "Radians" };
		private static readonly double[] positionPerRev = { 1, 360, 2 * Math.PI };
		private static readonly string[] velocityUnits = { "RPM", "Rotations per second", "Degrees per second" };
		private static readonly double[] velocityPerRev = { 60, 1, 360 };

		private readonly ComboBox motorCmb, unitCmb, typeCmb;
		private readonly TextBox countsTxt, gearTxt;
		private readonly Label countsLbl, resultLbl;

		public double rescaleFactor { get; private set; } = 1;

		public RescaleHelper(Form owner, Phidget ch)
		{
			Owner = owner;
			Text = "Rescale Factor Calculator";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(360, 200);

			Control Add(Control c, int x, int y, int width)
			{
				c.Location = new Point(x, y);
				c.Width = width;
				Controls.Add(c);
				return c;
			}
			Add(new Label { Text = "Motor type:" }, 10, 13, 170);
			motorCmb = (ComboBox)Add(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 185, 10, 165);
			motorCmb.Items.AddRange(new object[] { "Stepper motor (1/16 steps)", "DC motor with encoder", "BLDC motor (Hall sensors)" });
			Add(new Label { Text = "Rescale:" }, 10, 41, 170);
			typeCmb = (ComboBox)Add(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 185, 38, 165);
			typeCmb.Items.AddRange(new object[] { RescaleType.POSITION, RescaleType.VELOCITY });
			countsLbl = (Label)Add(new Label(), 10, 69, 170);
			countsTxt = (TextBox)Add(new TextBox(), 185, 66, 165);
			Add(new Label { Text = "Gear ratio (motor turns per output turn):" }, 10, 97, 170).Height = 28;
			gearTxt = (TextBox)Add(new TextBox { Text = "1" }, 185, 97, 165);
			Add(new Label { Text = "Units:" }, 10, 130, 170);
			unitCmb = (ComboBox)Add(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 185, 127, 165);
			resultLbl = (Label)Add(new Label(), 10, 168, 170);
			Button ok = (Button)Add(new Button { Text = "OK" }, 195, 163, 75);
			Button cancel = (Button)Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel }, 275, 163, 75);
			AcceptButton = ok;
			CancelButton = cancel;

			motorCmb.SelectedIndexChanged += (s, e) =>
			{
				countsLbl.Text = countNames[motorCmb.SelectedIndex];
				countsTxt.Text = new[] { "200", "1200", "4" }[motorCmb.SelectedIndex];
			};
			typeCmb.SelectedIndexChanged += (s, e) =>
			{
				unitCmb.Items.Clear();
				unitCmb.Items.AddRange((RescaleType)typeCmb.SelectedItem == RescaleType.VELOCITY ? velocityUnits : positionUnits);
				unitCmb.SelectedIndex = 0;
			};
			EventHandler update = (s, e) => { double r; resultLbl.Text = Compute(out r) ? "Factor: " + r.ToString("G6") : "Factor: ?"; };
			countsTxt.TextChanged += update;
			gearTxt.TextChanged += update;
			unitCmb.SelectedIndexChanged += update;
			ok.Click += (s, e) =>
			{
				double r;
				if (Compute(out r))
				{
					rescaleFactor = r;
					DialogResult = DialogResult.OK;
				}
				else
					DialogResult = DialogResult.Abort;
			};

			// A velocity controller drives a DC motor and is rescaled in velocity units.
			bool velocity = ch is MotorVelocityController;
			motorCmb.SelectedIndex = (int)Mode.DCMOTOR;
			typeCmb.SelectedItem = velocity ? RescaleType.VELOCITY : RescaleType.POSITION;
		}

		private bool Compute(out double factor)
		{
			factor = double.NaN;
			double counts, gear;
			if (!double.TryParse(countsTxt.Text, out counts) || !double.TryParse(gearTxt.Text, out gear) || counts <= 0 || gear <= 0 || unitCmb.SelectedIndex < 0)
				return false;
			// A stepper counts 1/16 steps; a BLDC motor's Hall sensors give 6 counts per pole pair.
			if ((Mode)motorCmb.SelectedIndex == Mode.STEPPER) counts *= 16;
			if ((Mode)motorCmb.SelectedIndex == Mode.BLDCMOTOR) counts *= 6;
			double[] perRev = (RescaleType)typeCmb.SelectedItem == RescaleType.VELOCITY ? velocityPerRev : positionPerRev;
			factor = perRev[unitCmb.SelectedIndex] / (counts * gear);
			return true;
		}
	}
}
