// Stand-in for CompassCalibrator.exe, the magnetometer calibration program the control panel
// starts next to its own exe. It only shows which device it was started for.
using System;
using System.Windows.Forms;

namespace CompassCalibrator
{
    static class Program
    {
        // -n <serial number> (the hub's for VINT devices), -v <hub port>, -s "<server name>".
        [STAThread]
        static void Main(string[] args)
        {
            string serial = "any", port = "none", server = "local";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "-n")
                    serial = args[i + 1];
                else if (args[i] == "-v")
                    port = args[i + 1];
                else if (args[i] == "-s")
                    server = args[i + 1];
            }
            Application.EnableVisualStyles();
            Form f = new Form { Text = "Compass Calibrator", Width = 360, Height = 140 };
            f.Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = "Calibrating the magnetometer of" + Environment.NewLine +
                    "serial number: " + serial + Environment.NewLine +
                    "hub port: " + port + Environment.NewLine +
                    "server: " + server
            });
            Application.Run(f);
        }
    }
}
