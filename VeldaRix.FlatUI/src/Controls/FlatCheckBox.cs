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
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle box = MarkRectangle;
            using (SolidBrush brush = new SolidBrush(Checked ? CheckColor : BaseColor))
                e.Graphics.FillRectangle(brush, box);
            using (Pen pen = new Pen(Hovered && !Checked ? ControlPaint.Light(CheckColor) : CheckColor))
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
            DrawText(e.Graphics);
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnClick(e);
        }
    }
}
