using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Flat radio button: a round mark followed by the text. A click checks it. Its group is the
    /// nearest ancestor that is not a FlatOptionPanel: checking it unchecks every other radio button
    /// under that ancestor, directly or through option panels.
    /// </summary>
    public class FlatRadioButton : FlatOptionControlBase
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
                // As with WinForms' RadioButton, the others are unchecked before this one reports.
                if (value)
                {
                    foreach (FlatRadioButton other in GroupMembers())
                        if (other != this)
                            other.Checked = false;
                }
                _Checked = value;
                Invalidate();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool AutoSizeWidth
        {
            get { return _AutoSizeWidth; }
            set { _AutoSizeWidth = value; OptionPaint.FitWidth(this, value); }
        }

        public Color BaseColor { get { return _BaseColor; } set { _BaseColor = value; Invalidate(); } }
        public Color CheckColor { get { return _CheckColor; } set { _CheckColor = value; Invalidate(); } }
        public Color TextColor { get { return _TextColor; } set { _TextColor = value; Invalidate(); } }

        public FlatRadioButton() : base()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            Cursor = Cursors.Hand;
            Size = new Size(150, 25);
        }

        private IEnumerable<FlatRadioButton> GroupMembers()
        {
            Control group = Parent;
            while (group is FlatOptionPanel)
                group = group.Parent;
            if (group == null)
                yield break;

            var pending = new Stack<Control>();
            pending.Push(group);
            while (pending.Count > 0)
            {
                foreach (Control child in pending.Pop().Controls)
                {
                    if (child is FlatRadioButton)
                        yield return (FlatRadioButton)child;
                    else if (child is FlatOptionPanel)
                        pending.Push(child);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle mark = OptionPaint.MarkRectangle(this);
            using (SolidBrush brush = new SolidBrush(BaseColor))
                e.Graphics.FillEllipse(brush, mark);
            using (Pen pen = new Pen(hovered && !Checked ? ControlPaint.Light(CheckColor) : CheckColor, 1.5f))
                e.Graphics.DrawEllipse(pen, mark);
            if (Checked)
            {
                Rectangle dot = mark;
                dot.Inflate(-mark.Width / 4, -mark.Height / 4);
                using (SolidBrush brush = new SolidBrush(CheckColor))
                    e.Graphics.FillEllipse(brush, dot);
            }
            OptionPaint.DrawText(this, e.Graphics, TextColor);
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = true;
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
}
