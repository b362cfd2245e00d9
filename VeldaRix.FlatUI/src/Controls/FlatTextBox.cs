/*
 * Draws a flat text field: the outer control paints its fill and a one-pixel border, and hosts a
 * borderless inner TextBox that does all the editing. LayoutBox insets the inner box by
 * TextMargin, either filling the inset area when Multiline or centring it vertically at its
 * preferred height. Most properties forward to the inner box. BaseColor colours both so the
 * editing area blends into the fill. The nested PlaceholderTextBox draws the placeholder after
 * each native paint while its text is empty, and repaints on focus and text changes so the
 * placeholder appears or disappears.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Text box on a flat BaseColor field with a BorderColor frame. An inner borderless TextBox
    /// does the editing; TextPlaceholder is painted over it while the text is empty.
    /// </summary>
    public class FlatTextBox : Control
    {
        /// <summary>
        /// Holds all text state, so Text and the forwarding properties read and write it directly;
        /// the constructor adds it as the only child.
        /// </summary>
        private readonly PlaceholderTextBox box = new PlaceholderTextBox();
        private Color _BaseColor = Color.FromArgb(45, 47, 49);
        private Color _BorderColor = Color.FromArgb(35, 168, 109);
        private int _TextMargin = 5;

        public Color BaseColor
        {
            get { return _BaseColor; }
            // The inner box is recoloured too; otherwise its editing area would keep the old
            // colour inside the new fill.
            set { _BaseColor = value; box.BackColor = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return _BorderColor; }
            set { _BorderColor = value; Invalidate(); }
        }

        public Color TextColor
        {
            get { return box.ForeColor; }
            set { box.ForeColor = value; }
        }

        public int TextMargin
        {
            get { return _TextMargin; }
            // Re-places the inner box at once, with no wait for a layout pass.
            set { _TextMargin = value; LayoutBox(); }
        }

        public string TextPlaceholder
        {
            get { return box.Placeholder; }
            // The placeholder is drawn by the inner box's own paint, so that box is the one
            // invalidated.
            set { box.Placeholder = value; box.Invalidate(); }
        }

        public Color TextPlaceholderColor
        {
            get { return box.PlaceholderColor; }
            set { box.PlaceholderColor = value; box.Invalidate(); }
        }

        /// <summary>
        /// When set, the placeholder stays visible while the box has the focus.
        /// </summary>
        public bool ShowTextPlaceholderOnFocus
        {
            get { return box.PlaceholderOnFocus; }
            set { box.PlaceholderOnFocus = value; box.Invalidate(); }
        }

        public int MaxLength { get { return box.MaxLength; } set { box.MaxLength = value; } }
        /// <summary>
        /// Switches LayoutBox between filling the inset area and a single centred line.
        /// </summary>
        public bool Multiline { get { return box.Multiline; } set { box.Multiline = value; LayoutBox(); } }
        public char PasswordChar { get { return box.PasswordChar; } set { box.PasswordChar = value; } }
        public bool ReadOnly { get { return box.ReadOnly; } set { box.ReadOnly = value; } }
        public HorizontalAlignment TextAlign { get { return box.TextAlign; } set { box.TextAlign = value; } }
        public bool UseSystemPasswordChar { get { return box.UseSystemPasswordChar; } set { box.UseSystemPasswordChar = value; } }
        public bool WordWrap { get { return box.WordWrap; } set { box.WordWrap = value; } }

        public override string Text
        {
            get { return box.Text; }
            set { box.Text = value; box.Invalidate(); }
        }

        public FlatTextBox() : base()
        {
            // With UserPaint and AllPaintingInWmPaint, OnPaint draws the whole background;
            // ResizeRedraw repaints the border after any size change.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            box.BorderStyle = BorderStyle.None;
            // The BaseColor setter has not run for the default value, so the inner box is matched
            // here.
            box.BackColor = BaseColor;
            box.ForeColor = Color.White;
            Controls.Add(box);
            // Resizing raises a layout pass, and OnLayout places the inner box.
            Size = new Size(200, 28);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (SolidBrush brush = new SolidBrush(BaseColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            using (Pen pen = new Pen(BorderColor))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            LayoutBox();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Clicks on the margin reach the outer control, so focus is passed on for typing.
            box.Focus();
        }

        private void LayoutBox()
        {
            int m = TextMargin;
            // Math.Max keeps the size at least 1 when the margins exceed the control, e.g. width 8
            // with margin 5 gives 8 - 10 = -2, so 1. For a single line, a 200×28 control with
            // margin 5 and a preferred height of 20 gives bounds (5, 4, 190, 20).
            if (box.Multiline)
                box.Bounds = new Rectangle(m, m, Math.Max(1, Width - 2 * m), Math.Max(1, Height - 2 * m));
            else
                box.Bounds = new Rectangle(m, (Height - box.PreferredHeight) / 2, Math.Max(1, Width - 2 * m), box.PreferredHeight);
        }

        /// <summary>
        /// TextBox that paints its placeholder after its own painting.
        /// </summary>
        private class PlaceholderTextBox : TextBox
        {
            private const int WM_PAINT = 0x000F;

            public string Placeholder = string.Empty;
            public Color PlaceholderColor = Color.Silver;
            public bool PlaceholderOnFocus;

            protected override void WndProc(ref Message m)
            {
                base.WndProc(ref m);
                // The base runs first so the native control paints its text area; drawing
                // afterwards puts the placeholder on top. It shows only with empty text, a
                // non-empty placeholder, and either no focus or PlaceholderOnFocus.
                if (m.Msg == WM_PAINT && TextLength == 0 && !string.IsNullOrEmpty(Placeholder) && (PlaceholderOnFocus || !Focused))
                {
                    // WM_PAINT is handled natively with no PaintEventArgs, hence CreateGraphics.
                    // EndEllipsis cuts a long placeholder short, and NoPrefix keeps '&' literal.
                    using (Graphics g = CreateGraphics())
                        TextRenderer.DrawText(g, Placeholder, Font, ClientRectangle, PlaceholderColor, BackColor,
                            TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
            }

            /// <summary>
            /// Focus and text changes alter the condition checked in WndProc, so each forces a
            /// repaint.
            /// </summary>
            protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
            protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
            protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        }
    }
}
