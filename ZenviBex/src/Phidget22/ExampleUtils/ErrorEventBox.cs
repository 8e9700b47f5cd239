using System;
using System.Drawing;
using System.Windows.Forms;

namespace Phidget22.ExampleUtils
{
	/// <summary>
	/// A window beside the example that collects its error messages. It shows itself when a message
	/// arrives, and closing it only hides it. addMessage may be called from any thread.
	/// </summary>
	public class ErrorEventBox : Form
	{
		private readonly TextBox messages;
		private readonly Form owner;

		public ErrorEventBox(Form owner)
		{
			this.owner = owner;
			Text = "Errors and Events";
			Size = new Size(420, 260);
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			Icon = owner.Icon;

			messages = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, BackColor = SystemColors.Window };
			Controls.Add(messages);

			// The handle is made on the owner's thread, so calls from other threads can be
			// marshalled to it. Messages that came before the owner was shown appear with it.
			CreateHandle();
			owner.Shown += (s, e) => { if (messages.TextLength > 0) ShowBesideOwner(); };
			owner.FormClosed += (s, e) => Dispose();
		}

		public void addMessage(string message)
		{
			if (IsDisposed)
				return;
			if (InvokeRequired)
			{
				BeginInvoke((Action)(() => addMessage(message)));
				return;
			}
			messages.AppendText(DateTime.Now.ToString("HH:mm:ss") + "  " + message.Replace("\r\n", "\n").Replace("\n", Environment.NewLine) + Environment.NewLine);
			if (!Visible && owner.Visible)
				ShowBesideOwner();
		}

		private void ShowBesideOwner()
		{
			Location = new Point(owner.Right - Width - 20, owner.Bottom - Height - 80);
			Show(owner);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}
	}
}
