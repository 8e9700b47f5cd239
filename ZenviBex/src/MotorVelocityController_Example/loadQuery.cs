using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MotorVelocityController_Example
{
	/// <summary>
	/// Asks, when a motor attaches, whether to load the parameters file used last time.
	/// OK loads it; Cancel starts from the controller's defaults.
	/// </summary>
	public class loadQuery : Form
	{
		private readonly Label question;

		public loadQuery()
		{
			Text = "Load Parameters";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(380, 110);

			question = new Label { Location = new Point(12, 12), Size = new Size(356, 52) };
			Button load = new Button { Text = "Load", DialogResult = DialogResult.OK, Location = new Point(192, 74), Width = 85 };
			Button defaults = new Button { Text = "Use Defaults", DialogResult = DialogResult.Cancel, Location = new Point(283, 74), Width = 85 };
			Controls.AddRange(new Control[] { question, load, defaults });
			AcceptButton = load;
			CancelButton = defaults;
		}

		protected override void OnShown(System.EventArgs e)
		{
			base.OnShown(e);
			question.Text = "Load the parameters last used?\n" + Path.GetFileName(Properties.Settings.Default.lastMotorData.Replace('\\', '/'));
		}
	}
}
