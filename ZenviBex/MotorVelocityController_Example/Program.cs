using System;
using System.Windows.Forms;

namespace MotorVelocityController_Example
{
	static class Program
	{
		/// <summary>
		/// Opens the example on the channel named on the command line (see CommandLineOpen).
		/// </summary>
		[STAThread]
		static void Main()
		{
			// The form's handlers expect the library's events on its own thread.
			Phidget22.Phidget.InvokeEventCallbacks = true;
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new Form1());
		}
	}
}
