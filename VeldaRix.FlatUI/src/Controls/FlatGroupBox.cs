using System.Drawing;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Container painted with BaseColor, its Text at the top left (ShowText) and an optional frame
    /// (ShowBorder). Child controls keep the positions they are given.
    /// </summary>
    public class FlatGroupBox : Panel
    {
        private Color _BaseColor = Color.Transparent;
        private Color _BorderColor = Color.FromArgb(35, 168, 109);
        private Color _TextColor = Color.FromArgb(35, 168, 109);
        private int _BorderWidth = 1;
        private bool _ShowBorder = true, _ShowText = true;

        public Color BaseColor { get { return _BaseColor; } set { _BaseColor = value; Invalidate(); } }
        public Color BorderColor { get { return _BorderColor; } set { _BorderColor = value; Invalidate(); } }
        public Color TextColor { get { return _TextColor; } set { _TextColor = value; Invalidate(); } }
        public int BorderWidth { get { return _BorderWidth; } set { _BorderWidth = value; Invalidate(); } }
        public bool ShowBorder { get { return _ShowBorder; } set { _ShowBorder = value; Invalidate(); } }
        public bool ShowText { get { return _ShowText; } set { _ShowText = value; Invalidate(); } }

        public FlatGroupBox() : base()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            Size = new Size(200, 100);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (SolidBrush brush = new SolidBrush(BaseColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            if (ShowBorder && BorderWidth > 0)
            {
                using (Pen pen = new Pen(BorderColor, BorderWidth))
                {
                    pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }
            if (ShowText)
                TextRenderer.DrawText(e.Graphics, Text, Font, new Point(BorderWidth + 2, 0), TextColor, TextFormatFlags.NoPrefix);
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }
    }
}
