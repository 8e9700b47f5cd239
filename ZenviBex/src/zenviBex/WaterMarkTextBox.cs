using System;
using System.Drawing;
using System.Windows.Forms;

namespace zenviBex
{
    /// <summary>
    /// A text box that shows a grey hint (the water mark) while it is empty and has no focus. The
    /// hint is only drawn: Text stays empty.
    /// </summary>
    public class WaterMarkTextBox : TextBox
    {
        private string waterMarkText = "";
        private Color waterMarkColor = Color.Gray;

        public string WaterMarkText
        {
            get { return waterMarkText; }
            set { waterMarkText = value; Invalidate(); }
        }

        public Color WaterMarkColor
        {
            get { return waterMarkColor; }
            set { waterMarkColor = value; Invalidate(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // WM_PAINT: the box has drawn itself, and the hint goes over it while it is empty.
            if (m.Msg == 0x000F && Text.Length == 0 && !Focused && !string.IsNullOrEmpty(waterMarkText))
            {
                using (Graphics g = CreateGraphics())
                {
                    TextRenderer.DrawText(g, waterMarkText, Font, ClientRectangle, waterMarkColor,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                }
            }
        }
    }
}
