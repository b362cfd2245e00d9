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
        /// <summary>
        /// As with WinForms' RadioButton, the others are unchecked before this one reports.
        /// </summary>
        protected override void OnChecking()
        {
            foreach (FlatRadioButton other in GroupMembers())
                if (other != this)
                    other.Checked = false;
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
            Rectangle mark = MarkRectangle;
            using (SolidBrush brush = new SolidBrush(BaseColor))
                e.Graphics.FillEllipse(brush, mark);
            using (Pen pen = new Pen(Hovered && !Checked ? ControlPaint.Light(CheckColor) : CheckColor, 1.5f))
                e.Graphics.DrawEllipse(pen, mark);
            if (Checked)
            {
                Rectangle dot = mark;
                dot.Inflate(-mark.Width / 4, -mark.Height / 4);
                using (SolidBrush brush = new SolidBrush(CheckColor))
                    e.Graphics.FillEllipse(brush, dot);
            }
            DrawText(e.Graphics);
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = true;
            base.OnClick(e);
        }
    }
}
