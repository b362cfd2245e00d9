using System;
using System.Drawing;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Base class for option controls that expose their protected mouse handlers with event-handler
    /// signatures, so other controls' events can be wired straight to them.
    /// </summary>
    public abstract class FlatOptionControlBase : Control
    {
        /// <summary>
        /// Creates and raises a <see cref="MouseDown"/> event using the supplied arguments.
        /// Without overriding the default behavior for this method subsequent calls to <see cref="OnMouseDown"/> will raise the event again.
        /// </summary>
        public void PerformMouseDown(object sender, MouseEventArgs e)
        {
            // The sender is ignored, so the event is raised as if it came from this control
            // itself.
            OnMouseDown(e);
        }

        /// <summary>
        /// Creates and raises a <see cref="MouseUp"/> event using the supplied arguments.
        /// Without overriding the default behavior for this method subsequent calls to <see cref="OnMouseUp"/> will raise the event again.
        /// </summary>
        public void PerformMouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        /// <summary>
        /// Creates and raises a <see cref="MouseEnter"/> event using the supplied arguments.
        /// Without overriding the default behavior for this method subsequent calls to <see cref="OnMouseEnter"/> will raise the event again.
        /// </summary>
        public void PerformMouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }

        /// <summary>
        /// Creates and raises a <see cref="MouseLeave"/> event using the supplied arguments.
        /// Without overriding the default behavior for this method subsequent calls to <see cref="OnMouseLeave"/> will raise the event again.
        /// </summary>
        public void PerformMouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave(e);
        }

        /// <summary>
        /// Creates and raises a <see cref="Click"/> event using the supplied arguments.
        /// Without overriding the default behavior for this method subsequent calls to <see cref="OnClick"/> will raise the event again.
        /// </summary>
        public void PerformClick(object sender, EventArgs e)
        {
            OnClick(e);
        }

        #region Checked state, colours and layout of the check box and the radio button

        private bool _Checked, _AutoSizeWidth;
        private Color _BaseColor = Color.FromArgb(60, 70, 73);
        private Color _CheckColor = Color.FromArgb(35, 168, 109);
        private Color _TextColor = Color.FromArgb(243, 243, 243);

        /// <summary>
        /// True while the mouse is over the control.
        /// </summary>
        protected bool Hovered { get; private set; }

        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get { return _Checked; }
            set
            {
                if (_Checked == value)
                    return;
                if (value)
                    OnChecking();
                _Checked = value;
                Invalidate();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs when Checked turns true, before the change is made and reported.
        /// </summary>
        protected virtual void OnChecking()
        {
        }

        /// <summary>
        /// When set, the width follows the mark and the text.
        /// </summary>
        public bool AutoSizeWidth
        {
            get { return _AutoSizeWidth; }
            set { _AutoSizeWidth = value; FitWidth(); }
        }

        public Color BaseColor { get { return _BaseColor; } set { _BaseColor = value; Invalidate(); } }
        public Color CheckColor { get { return _CheckColor; } set { _CheckColor = value; Invalidate(); } }
        public Color TextColor { get { return _TextColor; } set { _TextColor = value; Invalidate(); } }

        protected FlatOptionControlBase()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            Cursor = Cursors.Hand;
            Size = new Size(150, 25);
        }

        /// <summary>
        /// The mark: a square as high as the font, vertically centred at the left edge.
        /// </summary>
        protected Rectangle MarkRectangle
        {
            get
            {
                int size = Math.Min(Height - 2, Font.Height);
                return new Rectangle(1, (Height - size) / 2, size - 1, size - 1);
            }
        }

        /// <summary>
        /// Draws the text after the mark.
        /// </summary>
        protected void DrawText(Graphics graphics)
        {
            int left = Font.Height + 6;
            TextRenderer.DrawText(graphics, Text, Font, new Rectangle(left, 0, Width - left, Height), TextColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        private int TextWidth => Font.Height + 6 + TextRenderer.MeasureText(Text, Font).Width + 2;

        private void FitWidth()
        {
            if (AutoSizeWidth)
                Width = TextWidth;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            Hovered = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Hovered = false;
            Invalidate();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitWidth();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitWidth();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return AutoSizeWidth ? new Size(TextWidth, Height) : base.GetPreferredSize(proposedSize);
        }
        #endregion
    }
}
