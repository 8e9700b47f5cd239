/*
 * A docked group box of caption and value labels at fixed pixel positions. The constructor builds
 * them and ends with Clear. FillPhidgetInfo copies a Phidget's device properties into the value
 * labels, and Clear returns them to "Nothing" and blanks, with the hub port pair hidden.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Phidget22.ExampleUtils
{
	/// <summary>
	/// Shows which device an example is attached to: its name, serial number, version, channel and,
	/// for a device on a hub port, the port.
	/// </summary>
	public class PhidgetInfoBox : UserControl
	{
		private readonly Label nameTxt, serialTxt, versionTxt, channelTxt, hubPortTxt, hubPortLbl;

		public PhidgetInfoBox()
		{
			GroupBox box = new GroupBox { Text = "Phidget Info", Dock = DockStyle.Fill };
			Controls.Add(box);
			// Local helper that puts a 17-pixel-high label with ellipsis truncation into the group
			// box and returns it, so the value labels can be kept in fields.
			Label Add(string text, int x, int y, int width)
			{
				Label l = new Label { Text = text, Location = new Point(x, y), Size = new Size(width, 17), AutoEllipsis = true };
				box.Controls.Add(l);
				return l;
			}
			Add("Attached:", 6, 18, 90);
			nameTxt = Add("", 96, 18, 390);
			nameTxt.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			Add("Serial Number:", 6, 38, 90);
			serialTxt = Add("", 96, 38, 110);
			Add("Version:", 6, 58, 90);
			versionTxt = Add("", 96, 58, 110);
			Add("Channel:", 220, 38, 70);
			channelTxt = Add("", 290, 38, 80);
			hubPortLbl = Add("Hub Port:", 220, 58, 70);
			hubPortTxt = Add("", 290, 58, 80);
			Clear();
		}

		public void FillPhidgetInfo(Phidget phid)
		{
			nameTxt.Text = phid.DeviceName + (phid.IsRemote ? " (on " + phid.ServerName + ")" : "");
			serialTxt.Text = phid.DeviceSerialNumber.ToString();
			versionTxt.Text = phid.DeviceVersion.ToString();
			channelTxt.Text = phid.Channel.ToString();
			// The hub port caption and value are shown together only for VINT devices; the port
			// number is written either way.
			hubPortLbl.Visible = hubPortTxt.Visible = phid.DeviceClass == DeviceClass.VINT;
			hubPortTxt.Text = phid.HubPort.ToString();
		}

		public void Clear()
		{
			nameTxt.Text = "Nothing";
			serialTxt.Text = versionTxt.Text = channelTxt.Text = hubPortTxt.Text = "";
			hubPortLbl.Visible = hubPortTxt.Visible = false;
		}
	}
}
