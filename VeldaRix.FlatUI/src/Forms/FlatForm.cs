/*
 * Draws its own title bar on a ModernUIForm. Each paint fills the client area and a header strip,
 * draws the icon and title, and moves the close, maximize and minimize buttons to the right end of
 * the strip. OnMouseDown hit-tests the header rectangle that OnPaint saves: a left press starts a
 * system window move and a double press toggles the maximized state. Setting MaximizeBox or
 * MinimizeBox adds or removes its button. Visibility changes switch the shadow decorator after a
 * short delay.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Forms;

using NetDimension.WinForm;
using VeldaRix.FlatUI.Controls;

namespace VeldaRix.FlatUI.Forms
{
    public class FlatForm : ModernUIForm
    {
        #region Title bar & controls

        /// <summary>
        /// SC_MOVE + HTCAPTION is 0xF012, the command word OnMouseDown sends with WM_SYSCOMMAND.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MOVE = 0xF010;
        private const int HTCAPTION = 0x0002;

        [DllImport("user32.dll")]
        private static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        private static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// Empty until the first paint, and an empty rectangle contains no point, so title bar
        /// presses do nothing before then.
        /// </summary>
        private Rectangle headerRectangle = Rectangle.Empty;
        protected FlatClose closeBtn = new FlatClose();
        protected FlatMax maximizeBtn = new FlatMax();
        protected FlatMini minimizeBtn = new FlatMini();
        private int _TitlebarHeight = 50;

        [Category("Colors")]
        public Color TitlebarColor { get; set; } = Color.FromArgb(45, 47, 49);
        [Category("Colors")]
        public Color BaseColor { get; set; } = Color.FromArgb(60, 70, 73);
        [Category("Colors")]
        public override Color BorderColor { get; set; } = Color.FromArgb(53, 58, 60);
        private Color _ShadowColor = Color.Black;
        [Category("Colors")]
        public override Color ShadowColor
        {
            get { return _ShadowColor; }
            set { _ShadowColor = value; base.ShadowColor = value; }
        }

        [Category("Colors")]
        public Color TextColor { get; set; } = Color.FromArgb(234, 234, 234);
        public int IconSize { get; set; } = 20;

        /// <summary>
        /// Declared with new, so only assignments through a FlatForm reference add or remove the
        /// button; setting it through a Form reference changes the flag alone.
        /// </summary>
        public new bool MaximizeBox
        {
            get { return base.MaximizeBox; }
            set
            {
                base.MaximizeBox = value;
                AddTitlebarButtons();
            }
        }

        public new bool MinimizeBox
        {
            get { return base.MinimizeBox; }
            set
            {
                base.MinimizeBox = value;
                AddTitlebarButtons();
            }
        }

        public override Font Font { get; set; } = new Font("Segoe UI", 12);

        public int TitlebarHeight
        {
            get { return _TitlebarHeight; }
            // The header rectangle and button positions are recomputed only in OnPaint, so a new
            // height needs a repaint.
            set { _TitlebarHeight = value; Invalidate(); }
        }

        private bool _ShowIconTitlebar = true;
        public bool ShowIconTitlebar
        {
            get { return _ShowIconTitlebar; }
            set { _ShowIconTitlebar = value; Invalidate(); }
        }
        #endregion

        public FlatForm() : base()
        {
            DoubleBuffered = true;

            // At least the close button is acessable
            Controls.Add(closeBtn);

            // The close button is always present; this call adds the other two only if the
            // inherited flags are already on.
            AddTitlebarButtons();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The strip spans the full form Width at the top of the client area and is kept in the
            // field for OnMouseDown.
            headerRectangle = new Rectangle(ClientRectangle.X, ClientRectangle.Y, Width, TitlebarHeight);

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            e.Graphics.Clear(BackColor);

            // Title bar buttons.
            int padding = LogicalToDeviceUnits(6);
            // Buttons are placed right to left and centered in the strip: for example, with a
            // right edge of 800, a 20-pixel close button and padding 6, close sits at x = 774;
            // minimize aligns to close when there is no maximize button.
            closeBtn.Location = new Point(ClientRectangle.Right - closeBtn.Width - padding, headerRectangle.Y + (headerRectangle.Height - closeBtn.Height) / 2);
            if (MaximizeBox)
            {
                maximizeBtn.Location = new Point(closeBtn.Location.X - maximizeBtn.Width - padding, headerRectangle.Y + (headerRectangle.Height - maximizeBtn.Height) / 2);
            }
            if (MinimizeBox)
            {
                int toAlignX = MaximizeBox ? maximizeBtn.Location.X : closeBtn.Location.X;
                minimizeBtn.Location = new Point(toAlignX - minimizeBtn.Width - padding, headerRectangle.Y + (headerRectangle.Height - minimizeBtn.Height) / 2);
            }

            // Draw background.
            using (SolidBrush baseBrush = new SolidBrush(BaseColor), titlebarBrush = new SolidBrush(TitlebarColor))
            {
                e.Graphics.FillRectangle(baseBrush, ClientRectangle);
                e.Graphics.FillRectangle(titlebarBrush, headerRectangle);
            }

            // Title
            int left, textLeft;

            // LogicalToDeviceUnits returns its argument unchanged, so left is 6 and IconSize is
            // taken as pixels.
            left = LogicalToDeviceUnits(6);
            textLeft = left;

            if (ShowIcon && ShowIconTitlebar)
            {
                int iconWidth = LogicalToDeviceUnits(IconSize);
                Rectangle rectangle = new Rectangle(headerRectangle.X + left, headerRectangle.Y + (headerRectangle.Height - iconWidth) / 2, iconWidth, iconWidth);
                e.Graphics.DrawIcon(Icon, rectangle);

                int margin = LogicalToDeviceUnits(2);
                // With the defaults the icon spans x = 6 to 26 and the title starts at 26 + 2 =
                // 28; without the icon it starts at 6.
                textLeft = rectangle.Right + margin;
            }

            Rectangle textRectangle = new Rectangle(textLeft, headerRectangle.Y - 2, ClientRectangle.Width - textLeft, headerRectangle.Height);
            TextRenderer.DrawText(e.Graphics, Text, Font, textRectangle, TextColor, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (IsDisposed)
                return;

            // Visible is read when the action runs, after the delay, so a quick hide-then-show
            // makes both queued actions apply the latest state.
            Action action = () => {
                if (Visible)
                {
                    shadowDecorator.Enable(true);
                    if (IsActive)
                        shadowDecorator.SetFocus();
                }
                else
                {
                    shadowDecorator.Enable(false);
                }
            };

            // The decorator change is deferred to a pool task that waits 180 ms and then runs the
            // action on the form's thread through Invoke.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(180); // https://stackoverflow.com/a/22144157

                if (InvokeRequired)
                    Invoke(new MethodInvoker(action));
                else
                    action();
            });
        }

        protected int LogicalToDeviceUnits(int value)
        {
            // The forms are laid out with AutoScaleMode.None, so logical units are device units
            // (Mono has no Control.LogicalToDeviceUnits).
            return value;
        }

        public override void DpiScaleChanged(SizeF scaleFactor)
        {
            // After the base call the title bar height is scaled and rounded, so 50 at a factor of
            // 1.5 becomes 75; each call multiplies the current value, and the property setter
            // repaints.
            base.DpiScaleChanged(scaleFactor);

            // Scale defined sizes
            TitlebarHeight = (int)Math.Round(TitlebarHeight * scaleFactor.Height);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button != MouseButtons.Left)
                return;

            // Check if the mouse is on the title bars.
            if (headerRectangle.Contains(e.X, e.Y))
            {
                // Maximize on double-click
                if (e.Clicks == 2 && MaximizeBox)
                {
                    // Any state other than Normal, including Minimized, goes back to Normal; the
                    // move below still starts after the toggle.
                    WindowState = WindowState == FormWindowState.Normal ? FormWindowState.Maximized : FormWindowState.Normal;
                }

                // Release the mouse capture and let the system move the window as if the title bar was dragged.
                ReleaseCapture();
                SendMessage(Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
            }
        }

        #region Helpers

        /// <summary>
        /// Brings the collection in line with the current flags; Controls.Remove of a button that
        /// is not a child does nothing.
        /// </summary>
        private void AddTitlebarButtons()
        {
            if (MaximizeBox)
                Controls.Add(maximizeBtn);
            else
                Controls.Remove(maximizeBtn);
            if (MinimizeBox)
                Controls.Add(minimizeBtn);
            else
                Controls.Remove(minimizeBtn);
        }
        #endregion
    }
}
