using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Flat progress bar: Value (0..100) filled in ProgressColor over BaseColor, or, in the Marquee
    /// style, a MarqueeBarWidth wide bar that a timer moves across while the control is visible.
    /// </summary>
    public class FlatProgressBar : Control
    {
        public enum ProgressStyle
        {
            Continuous,
            Marquee
        }

        private readonly Timer marqueeTimer = new Timer();
        private int _Value, marqueePosition;
        private ProgressStyle _Style = ProgressStyle.Continuous;
        private Color _BaseColor = Color.FromArgb(45, 47, 49);
        private Color _ProgressColor = Color.FromArgb(35, 168, 109);
        private bool _ShowBalloon, _ShowPattern;

        public int Value
        {
            get { return _Value; }
            set { _Value = Math.Max(0, Math.Min(100, value)); Invalidate(); }
        }

        public ProgressStyle Style
        {
            get { return _Style; }
            set { _Style = value; marqueePosition = 0; UpdateTimer(); Invalidate(); }
        }

        /// <summary>
        /// Milliseconds between two moves of the marquee bar.
        /// </summary>
        public int MarqueeAnimationSpeed
        {
            get { return marqueeTimer.Interval; }
            set { marqueeTimer.Interval = Math.Max(1, value); }
        }

        public int MarqueeBarWidth { get; set; } = 100;
        public Color BaseColor { get { return _BaseColor; } set { _BaseColor = value; Invalidate(); } }
        public Color ProgressColor { get { return _ProgressColor; } set { _ProgressColor = value; Invalidate(); } }
        /// <summary>
        /// Shows the percentage at the end of the progress.
        /// </summary>
        public bool ShowBalloon { get { return _ShowBalloon; } set { _ShowBalloon = value; Invalidate(); } }
        /// <summary>
        /// Hatches the progress with diagonal stripes.
        /// </summary>
        public bool ShowPattern { get { return _ShowPattern; } set { _ShowPattern = value; Invalidate(); } }

        public FlatProgressBar() : base()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Size = new Size(300, 10);
            marqueeTimer.Interval = 30;
            marqueeTimer.Tick += MarqueeTimer_Tick;
        }

        private void UpdateTimer()
        {
            marqueeTimer.Enabled = Style == ProgressStyle.Marquee && IsHandleCreated && Visible;
        }

        private void MarqueeTimer_Tick(object sender, EventArgs e)
        {
            if (!Visible)
            {
                marqueeTimer.Stop();
                return;
            }
            marqueePosition = (marqueePosition + Math.Max(1, Width / 100)) % (Width + MarqueeBarWidth);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (SolidBrush brush = new SolidBrush(BaseColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);

            Rectangle bar = Style == ProgressStyle.Marquee
                ? new Rectangle(marqueePosition - MarqueeBarWidth, 0, MarqueeBarWidth, Height)
                : new Rectangle(0, 0, Width * Value / 100, Height);
            using (SolidBrush brush = new SolidBrush(ProgressColor))
                e.Graphics.FillRectangle(brush, bar);
            if (ShowPattern)
            {
                using (HatchBrush hatch = new HatchBrush(HatchStyle.WideUpwardDiagonal, Color.FromArgb(40, Color.White), Color.Transparent))
                    e.Graphics.FillRectangle(hatch, bar);
            }
            if (ShowBalloon && Style == ProgressStyle.Continuous)
            {
                TextRenderer.DrawText(e.Graphics, Value + " %", Font, ClientRectangle, ForeColor,
                    TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            UpdateTimer();
        }

        protected override void OnParentVisibleChanged(EventArgs e)
        {
            base.OnParentVisibleChanged(e);
            UpdateTimer();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateTimer();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            marqueeTimer.Stop();
            base.OnHandleDestroyed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                marqueeTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
