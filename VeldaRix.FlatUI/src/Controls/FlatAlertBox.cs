/*
 * Paints an alert strip whose background, ring icon, glyph and message color all come from one of
 * four color pairs chosen by Type. OnPaint lays out an icon square and a text rectangle from fixed
 * pixel sizes. The private LogicalToDeviceUnits converts those sizes by multiplying them with a
 * factor that ScaleControl accumulates. Changing Text repaints the strip, while the color
 * properties are plain auto-properties that show up on the next repaint.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using VeldaRix.FlatUI.Utils;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Represents an alert box mainly to display feedback to the user. These control can be declared as static in forms and presented with different messages into order to notify the presence of an showing time event.
    /// </summary>
    public class FlatAlertBox : Control
    {
        #region Variables & Properties

        /// <summary>
        /// The members take the default values 0 to 3, and OnPaint compares Type against each of
        /// them in a switch, so any other value paints no background or icon and leaves the message
        /// color as Color.Empty.
        /// </summary>
        [Flags]
        public enum AlertType
        {
            Success,
            Error,
            Warning,
            Info            
        }

        #region - Style & Colors -
        /// <summary>
        /// Defines the type of alert of this control.
        /// </summary>
        [Category("Style")]
        public AlertType Type { get; set; }

        /// <summary>
        /// Success type alert color.
        /// </summary>
        [Category("Colors")]
        public Color SuccessColor { get; set; } = Color.FromArgb(60, 85, 79);
        /// <summary>
        /// Success type alert text color.
        /// </summary>
        [Category("Colors")]
        public Color SuccessTextColor { get; set; } = Color.FromArgb(35, 169, 110);
        /// <summary>
        /// Error type alert color.
        /// </summary>
        [Category("Colors")]
        public Color ErrorColor { get; set; } = Color.FromArgb(87, 71, 71);
        /// <summary>
        /// Error type alert text color.
        /// </summary>
        [Category("Colors")]
        public Color ErrorTextColor { get; set; } = Color.FromArgb(254, 142, 122);
        /// <summary>
        /// Warning type alert color.
        /// </summary>
        [Category("Colors")]
        public Color WarningColor { get; set; } = Color.FromArgb(90, 89, 71);
        /// <summary>
        /// Warning type alert text color.
        /// </summary>
        [Category("Colors")]
        public Color WarningTextColor { get; set; } = Color.FromArgb(254, 203, 122);
        /// <summary>
        /// Info type alert color.
        /// </summary>
        [Category("Colors")]
        public Color InfoColor { get; set; } = Color.FromArgb(70, 91, 94);
        /// <summary>
        /// Info type alert text color.
        /// </summary>
        [Category("Colors")]
        public Color InfoTextColor { get; set; } = Color.FromArgb(97, 185, 186);
        #endregion

        /// <summary>
        /// Starts at 1 and is multiplied by each horizontal factor passed to ScaleControl; for
        /// example, scalings by 1.25 and then 1.2 leave 1.5, so a logical 8 becomes 12 device
        /// pixels.
        /// </summary>
        private float scaleFactor = 1;
        #endregion

        public FlatAlertBox() : base()
        {            
            // SupportsTransparentBackColor must be on before BackColor is set to Transparent
            // below, since a plain Control rejects a transparent back color; OptimizedDoubleBuffer
            // with AllPaintingInWmPaint draws each frame off screen.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            Size = new Size(576, 42);
            BackColor = Color.Transparent;
            Font = new Font("Segoe UI", 10);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // At a factor of 1 the padding is 8, the icon square 24 and the inner circle 20
            // pixels; at 1.5 they become 12, 36 and 30.
            int leftPadding = LogicalToDeviceUnits(8);
            int iconSize = LogicalToDeviceUnits(24);
            int circleSize = iconSize - LogicalToDeviceUnits(4);

            // Icon.
            Rectangle iconRectangle = new Rectangle(leftPadding, (Height - iconSize) / 2, iconSize, iconSize);
            // The inner circle is centered in the icon square: with 24 and 20 it is inset (24 -
            // 20) / 2 = 2 pixels on each side, so filling the outer ellipse in the text color and
            // this one in the background color leaves a 2-pixel ring.
            Rectangle circleRectangle = new Rectangle(iconRectangle.X + (iconRectangle.Width - circleSize)/2, iconRectangle.Y + (iconRectangle.Height - circleSize)/2, circleSize, circleSize);

            // Cursor.
            int textLeft = iconRectangle.Right + leftPadding;
            // The message area starts one padding past the icon, at 8 + 24 + 8 = 40 pixels when
            // unscaled, and takes the rest of the width and the full height.
            Rectangle textRectangle = new Rectangle(textLeft, ClientRectangle.Y, Width - textLeft, Height);

            // Draw
            Color readableTextColor = Color.Empty;

            // Each branch fills the whole client area with the type's background color, draws the
            // ring, draws a one-character glyph in its own font, and records the type's text color
            // for the message drawn after the switch.
            switch (Type)
            {
                case AlertType.Success:

                    // BG
                    e.Graphics.FillRectangle(new SolidBrush(SuccessColor), ClientRectangle);

                    // Icon.
                    e.Graphics.FillEllipse(new SolidBrush(SuccessTextColor), iconRectangle);
                    e.Graphics.FillEllipse(new SolidBrush(SuccessColor), circleRectangle);
                    // The glyph is drawn at a point offset from the inner circle's top-left corner
                    // rather than centered in a rectangle, so each branch carries its own scaled
                    // offsets; its font goes through DrawingUtils.GetScaledPixelFont with the same
                    // scaleFactor.
                    TextRenderer.DrawText(e.Graphics, "ü", DrawingUtils.GetScaledPixelFont(new Font("Wingdings", 22), scaleFactor), new Point(circleRectangle.X - LogicalToDeviceUnits(5), circleRectangle.Y - LogicalToDeviceUnits(5)), SuccessTextColor);

                    // Data.
                    readableTextColor = SuccessTextColor;
                    break;
                case AlertType.Error:
                    // BG
                    e.Graphics.FillRectangle(new SolidBrush(ErrorColor), ClientRectangle);

                    // Icon.
                    e.Graphics.FillEllipse(new SolidBrush(ErrorTextColor), iconRectangle);
                    e.Graphics.FillEllipse(new SolidBrush(ErrorColor), circleRectangle);
                    TextRenderer.DrawText(e.Graphics, "r", DrawingUtils.GetScaledPixelFont(new Font("Marlett", 14), scaleFactor), new Point(circleRectangle.X - LogicalToDeviceUnits(3), circleRectangle.Y + LogicalToDeviceUnits(1)), ErrorTextColor);

                    // Data.
                    readableTextColor = ErrorTextColor;
                    break;
                case AlertType.Warning:
                    // BG
                    e.Graphics.FillRectangle(new SolidBrush(WarningColor), ClientRectangle);

                    // Icon.
                    e.Graphics.FillEllipse(new SolidBrush(WarningTextColor), iconRectangle);
                    e.Graphics.FillEllipse(new SolidBrush(WarningColor), circleRectangle);
                    TextRenderer.DrawText(e.Graphics, "!", DrawingUtils.GetScaledPixelFont(new Font("Segoe UI", 18, FontStyle.Bold), scaleFactor), new Point(circleRectangle.X + LogicalToDeviceUnits(1), circleRectangle.Y - LogicalToDeviceUnits(7)), WarningTextColor);

                    // Data.
                    readableTextColor = WarningTextColor;
                    break;
                case AlertType.Info:
                    // BG
                    e.Graphics.FillRectangle(new SolidBrush(InfoColor), ClientRectangle);

                    // Icon.
                    e.Graphics.FillEllipse(new SolidBrush(InfoTextColor), iconRectangle);
                    e.Graphics.FillEllipse(new SolidBrush(InfoColor), circleRectangle);
                    TextRenderer.DrawText(e.Graphics, "¡", DrawingUtils.GetScaledPixelFont(new Font("Segoe UI", 18, FontStyle.Bold), scaleFactor), new Point(circleRectangle.X + LogicalToDeviceUnits(1), circleRectangle.Y - LogicalToDeviceUnits(12)), InfoTextColor);

                    // Data.
                    readableTextColor = InfoTextColor;
                    break;
            }

            // Text.
            TextRenderer.DrawText(e.Graphics, Text, Font, textRectangle, readableTextColor, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // Only the horizontal factor is accumulated, and OnPaint uses it for vertical sizes
            // and offsets as well; the base call has already resized the bounds.
            scaleFactor *= factor.Width;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // The message is painted only in OnPaint, so a new Text needs an explicit repaint.
            Invalidate();
        }

        /// <summary>
        /// Scales by the tracked factor; Mono has no Control.LogicalToDeviceUnits.
        /// </summary>
        private new int LogicalToDeviceUnits(int value)
        {
            // Math.Round rounds exact halves to even: at a factor of 1.5, a value of 3 gives 4.5
            // and becomes 4, while 5 gives 7.5 and becomes 8.
            return (int)Math.Round(value * scaleFactor);
        }
    }
}
