using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Flat check box: a square mark followed by the text. A click toggles Checked.
    /// </summary>
    public class FlatCheckBox : FlatOptionControlBase
    {
        private bool _Checked, _AutoSizeWidth;
        private Color _BaseColor = Color.FromArgb(60, 70, 73);
        private Color _CheckColor = Color.FromArgb(35, 168, 109);
        private Color _TextColor = Color.FromArgb(243, 243, 243);
        private bool hovered;

        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get { return _Checked; }
            set
            {
                if (_Checked == value)
                    return;
                _Checked = value;
                Invalidate();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// When set, the width follows the mark and the text.
        /// </summary>
        public bool AutoSizeWidth
        {
            get { return _AutoSizeWidth; }
            set { _AutoSizeWidth = value; OptionPaint.FitWidth(this, value); }
        }

        public Color BaseColor { get { return _BaseColor; } set { _BaseColor = value; Invalidate(); } }
        public Color CheckColor { get { return _CheckColor; } set { _CheckColor = value; Invalidate(); } }
        public Color TextColor { get { return _TextColor; } set { _TextColor = value; Invalidate(); } }

        public FlatCheckBox() : base()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            Cursor = Cursors.Hand;
            Size = new Size(150, 25);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle box = OptionPaint.MarkRectangle(this);
            using (SolidBrush brush = new SolidBrush(Checked ? CheckColor : BaseColor))
                e.Graphics.FillRectangle(brush, box);
            using (Pen pen = new Pen(hovered && !Checked ? ControlPaint.Light(CheckColor) : CheckColor))
                e.Graphics.DrawRectangle(pen, box);
            if (Checked)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                using (Pen pen = new Pen(BaseColor, Math.Max(2f, box.Width / 8f)))
                    e.Graphics.DrawLines(pen, new[] {
                        new PointF(box.X + box.Width * 0.22f, box.Y + box.Height * 0.52f),
                        new PointF(box.X + box.Width * 0.42f, box.Y + box.Height * 0.72f),
                        new PointF(box.X + box.Width * 0.78f, box.Y + box.Height * 0.3f) });
            }
            OptionPaint.DrawText(this, e.Graphics, TextColor);
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnClick(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            hovered = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hovered = false;
            Invalidate();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            OptionPaint.FitWidth(this, AutoSizeWidth);
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            OptionPaint.FitWidth(this, AutoSizeWidth);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return AutoSizeWidth ? new Size(OptionPaint.TextWidth(this), Height) : base.GetPreferredSize(proposedSize);
        }
    }

    /// <summary>
    /// Layout and text drawing shared by the check box and the radio button.
    /// </summary>
    internal static class OptionPaint
    {
        /// <summary>
        /// The mark: a square as high as the font, vertically centred at the left edge.
        /// </summary>
        public static Rectangle MarkRectangle(Control c)
        {
            int size = Math.Min(c.Height - 2, c.Font.Height);
            return new Rectangle(1, (c.Height - size) / 2, size - 1, size - 1);
        }

        public static void DrawText(Control c, Graphics g, Color color)
        {
            int left = c.Font.Height + 6;
            TextRenderer.DrawText(g, c.Text, c.Font, new Rectangle(left, 0, c.Width - left, c.Height), color,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        /// <summary>
        /// The width of the mark and the text.
        /// </summary>
        public static int TextWidth(Control c)
        {
            return c.Font.Height + 6 + TextRenderer.MeasureText(c.Text, c.Font).Width + 2;
        }

        public static void FitWidth(Control c, bool autoSizeWidth)
        {
            if (autoSizeWidth)
                c.Width = TextWidth(c);
        }
    }
}
