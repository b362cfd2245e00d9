using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Shared setup of the square title bar buttons, whose glyphs are drawn with lines in TextColor.
    /// </summary>
    internal static class TitlebarButton
    {
        public static void Setup(FlatButtonBase button)
        {
            button.Size = new Size(18, 18);
            button.BaseColor = Color.FromArgb(45, 47, 49);
            button.AlphaValue = 30;
            button.TabStop = false;
        }

        /// <summary>
        /// Returns the glyph pen and the glyph rectangle, the middle half of the button.
        /// </summary>
        public static Pen GlyphPen(FlatButtonBase button, PaintEventArgs e, out Rectangle r)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int m = button.Width / 4;
            r = new Rectangle(m, m, button.Width - 2 * m - 1, button.Height - 2 * m - 1);
            return new Pen(button.TextColor, Math.Max(1f, button.Width / 12f));
        }
    }

    /// <summary>
    /// Closes the form it is on.
    /// </summary>
    public class FlatClose : FlatButtonBase
    {
        public FlatClose() : base()
        {
            TitlebarButton.Setup(this);
            BaseColor = Color.FromArgb(168, 35, 35);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r;
            using (Pen pen = TitlebarButton.GlyphPen(this, e, out r))
            {
                e.Graphics.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                e.Graphics.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Top);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            FindForm()?.Close();
        }
    }

    /// <summary>
    /// Maximizes the form it is on, or restores it when it is maximized.
    /// </summary>
    public class FlatMax : FlatButtonBase
    {
        public FlatMax() : base()
        {
            TitlebarButton.Setup(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r;
            using (Pen pen = TitlebarButton.GlyphPen(this, e, out r))
                e.Graphics.DrawRectangle(pen, r);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Form form = FindForm();
            if (form != null)
                form.WindowState = form.WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
        }
    }

    /// <summary>
    /// Minimizes the form it is on.
    /// </summary>
    public class FlatMini : FlatButtonBase
    {
        public FlatMini() : base()
        {
            TitlebarButton.Setup(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r;
            using (Pen pen = TitlebarButton.GlyphPen(this, e, out r))
                e.Graphics.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Bottom);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Form form = FindForm();
            if (form != null)
                form.WindowState = FormWindowState.Minimized;
        }
    }
}
