/*
 * Builds a small fixed dialog entirely in code. It shows the product name from the assembly's
 * AssemblyProduct attribute in bold, with the assembly version below it and a single OK button.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace zenviBex
{
    /// <summary>
    /// Help > About: the program's name and version.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Assembly program = typeof(AboutBox).Assembly;
            string name = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(program, typeof(AssemblyProductAttribute))).Product;
            Label nameLabel = new Label() { AutoSize = true, Location = new Point(12, 12), Font = new Font(Font.FontFamily, 12F, FontStyle.Bold), Text = name };
            // GetName().Version is the AssemblyVersion, not the AssemblyFileVersion.
            Label versionLabel = new Label() { AutoSize = true, Location = new Point(12, 40), Text = "Version " + program.GetName().Version };
            Button okBtn = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(165, 70), Size = new Size(75, 23) };

            Controls.AddRange(new Control[] { nameLabel, versionLabel, okBtn });
            // One button serves as both accept and cancel button, so Enter and Escape both close
            // the dialog with DialogResult.OK.
            AcceptButton = okBtn;
            CancelButton = okBtn;
            ClientSize = new Size(252, 105);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "About " + name;
        }
    }
}
