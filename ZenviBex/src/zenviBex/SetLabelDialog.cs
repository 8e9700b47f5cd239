/*
 * Builds a fixed dialog in its constructor with one text box and OK and Cancel buttons. Both
 * buttons carry a DialogResult, so either closes a modal ShowDialog without a click handler. The
 * caller fills labelTxt beforehand and reads labelTxt.Text when the result is OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace zenviBex
{
    /// <summary>
    /// Asks for a device label. labelTxt comes pre-filled with the current label.
    /// </summary>
    public class SetLabelDialog : Form
    {
        public TextBox labelTxt;
        private Button okBtn;
        private Button cancelBtn;

        public SetLabelDialog()
        {
            this.labelTxt = new TextBox();
            this.okBtn = new Button();
            this.cancelBtn = new Button();
            // Layout is held while the controls are configured; ResumeLayout(false) followed by
            // PerformLayout then does a single layout pass.
            this.SuspendLayout();
            this.labelTxt.Location = new Point(12, 12);
            this.labelTxt.Name = "labelTxt";
            this.labelTxt.Size = new Size(273, 20);
            this.labelTxt.TabIndex = 0;
            this.okBtn.DialogResult = DialogResult.OK;
            this.okBtn.Location = new Point(129, 42);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new Size(75, 23);
            this.okBtn.TabIndex = 1;
            this.okBtn.Text = "OK";
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new Point(210, 42);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new Size(75, 23);
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.Text = "Cancel";
            // Enter presses OK and Escape presses Cancel, so the label can be confirmed or
            // dismissed from the keyboard alone.
            this.AcceptButton = this.okBtn;
            this.CancelButton = this.cancelBtn;
            // A width of 297 leaves a 12-pixel right margin: the text box runs from 12 to 285, and
            // Cancel runs from 210 to 285.
            this.ClientSize = new Size(297, 77);
            // TabIndex 0 on labelTxt makes it the first control in tab order, so typing starts
            // there when the dialog opens.
            this.Controls.AddRange(new Control[] { this.labelTxt, this.okBtn, this.cancelBtn });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Set Device Label";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
