using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ArmyBodger.UI
{
    /// <summary>
    /// A heading strip: its Title in its Font and ForeColor over a gradient from From to To.
    /// </summary>
    public class HeaderPanel : Panel
    {
        private string title;

        public HeaderPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                Invalidate();
            }
        }

        public Color From { get; set; }

        public Color To { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // A gradient brush cannot be made over an empty rectangle.
            if (ClientRectangle.Width == 0 || ClientRectangle.Height == 0) return;

            using (var brush = new LinearGradientBrush(ClientRectangle, From, To, LinearGradientMode.Horizontal))
            using (var textBrush = new SolidBrush(ForeColor))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
                e.Graphics.DrawString(Title, Font, textBrush, 2, (Height - Font.Height) / 2);
            }
        }
    }
}
