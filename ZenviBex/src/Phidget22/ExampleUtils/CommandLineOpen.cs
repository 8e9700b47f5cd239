using System;
using System.Linq;
using System.Windows.Forms;

namespace Phidget22.ExampleUtils
{
	/// <summary>
	/// Makes the channel an example program works on from its command line, in the style the panel
	/// uses to start its tools: -n serial number, -v hub port, -c channel, -h (the channel is a hub
	/// port device), -s server name. Options not given match any device. The caller opens the
	/// channel.
	/// </summary>
	public class CommandLineOpen
	{
		private readonly Form owner;
		private readonly string[] args;

		/// <summary>args null takes the program's own command line.</summary>
		public CommandLineOpen(Form owner, string[] args)
		{
			this.owner = owner;
			this.args = args ?? Environment.GetCommandLineArgs().Skip(1).ToArray();
		}

		public T makeChannel<T>() where T : Phidget, new()
		{
			T ch = new T();
			for (int i = 0; i < args.Length; i++)
			{
				string option = args[i];
				string value = i + 1 < args.Length ? args[i + 1] : null;
				try
				{
					switch (option)
					{
						case "-n": i++; ch.DeviceSerialNumber = int.Parse(value); break;
						case "-v": i++; ch.HubPort = int.Parse(value); break;
						case "-c": i++; ch.Channel = int.Parse(value); break;
						case "-h": ch.IsHubPortDevice = true; break;
						case "-s":
							i++;
							if (value == null) throw new FormatException("a server name must follow.");
							ch.ServerName = value.Trim('"');
							ch.IsRemote = true;
							// A channel on a server attaches only once servers are discovered.
							Net.EnableServerDiscovery(ServerType.DeviceRemote);
							break;
						default:
							// Options meant for a host (a test runner, for example) are passed over.
							Console.Error.WriteLine("Ignoring command-line argument " + option);
							break;
					}
				}
				catch (Exception ex) when (ex is FormatException || ex is ArgumentNullException || ex is OverflowException)
				{
					MessageBox.Show(owner, "Ignoring command-line option " + option + " " + value + ": " + ex.Message +
						"\n\nOptions: -n <serial number> -v <hub port> -c <channel> -h (hub port device) -s <server name>",
						owner.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			return ch;
		}
	}
}
