/*
 * Holds appearance settings for the message box, each with a default. The form reads the button
 * colors when MessageBoxButtons is set and reads everything else in LoadTheme during Load, so a
 * change shows only if it is made before those points.
 */
using System.Drawing;

namespace VeldaRix.FlatUI.Forms
{
    public class FlatMessageBoxStyle
    {
        /// <summary>
        /// Zero means automatic, which is 40% of the screen's working-area width. Any other value
        /// is in logical pixels and is scaled by DPI before it becomes the form's maximum width.
        /// </summary>
        public int MaxWindowWidth { get; set; }
        /// <summary>
        /// Zero means the full working-area height. Other values are logical pixels, scaled like
        /// MaxWindowWidth.
        /// </summary>
        public int MaxWindowHeight { get; set; }

        // TITLEBAR
        public Color TitlebarColor { get; set; } =
             Color.FromArgb(45, 47, 49);
        public Color TitlebarTextColor { get; set; } =
            Color.FromArgb(234, 234, 234);
        public Font TitlebarTextFont { get; set; } =
            new Font("Segoe UI", 12);

        // CLOSE BUTTON
        public Color CloseButtonColor { get; set; } =
            Color.FromArgb(168, 35, 35);
        public Color CloseButtonTextColor { get; set; } =
            Color.FromArgb(243, 243, 243);
        public int CloseButtonAlphaValue { get; set; } = 30;

        // FORM/DIALOG BAR
        public Color BaseColor { get; set; } =
            Color.FromArgb(60, 70, 73);
        public Color BorderColor { get; set; } =
            Color.FromArgb(53, 58, 60);
        public Color ShadowColor { get; set; } =
            Color.Black;
        public Color IconColor { get; set; } =
            Color.White;
        /// <summary>
        /// Becomes the icon label's font size, while the form keeps the icon font family.
        /// </summary>
        public int IconSizeInPoints { get; set; } = 36;
        public Color HeadingColor { get; set; } = Color.White;
        public Font HeadingFont { get; set; } =
            new Font("Segoe UI", 16);
        public Color MessageColor { get; set; } =
            Color.White;
        public Font MessageFont { get; set; } =
            new Font("Segoe UI", 10);

        /// <summary>
        /// The four check box settings are applied in LoadTheme whether or not the check box is
        /// shown.
        /// </summary>
        public Color CheckBoxBaseColor { get; set; } =
            Color.FromArgb(60, 70, 73);
        public Color CheckBoxCheckColor { get; set; } =
            Color.FromArgb(35, 168, 109);
        public Color CheckBoxTextColor { get; set; } =
            Color.FromArgb(243, 243, 243);
        public Font CheckBoxFont { get; set; } =
            new Font("Segoe UI", 10);

        // BUTTONS
        public Color OKButtonColor { get; set; } =
            Color.FromArgb(35, 168, 109);
        public Color OKButtonTextColor { get; set; } =
            Color.White;

        /// <summary>
        /// Used in the OKCancel, YesNoCancel and RetryCancel layouts, always on the rightmost
        /// button.
        /// </summary>
        public Color CancelButtonColor { get; set; } =
            Color.FromArgb(35, 168, 109);
        public Color CancelButtonTextColor { get; set; } =
            Color.White;

        public Color AbortButtonColor { get; set; } =
            Color.FromArgb(35, 168, 109);
        public Color AbortButtonTextColor { get; set; } =
            Color.White;

        public Color RetryButtonColor { get; set; } =
            Color.FromArgb(35, 168, 109);
        public Color RetryButtonTextColor { get; set; } =
            Color.White;

        public Color IgnoreButtonColor { get; set; } =
            Color.FromArgb(35, 168, 109);
        public Color IgnoreButtonTextColor { get; set; } =
            Color.White;

        public Color YesButtonColor { get; set; } =
            Color.FromArgb(35, 168, 109);
        public Color YesButtonTextColor { get; set; } =
            Color.White;

        public Color NoButtonColor { get; set; } =
            Color.FromArgb(35, 168, 109);
        public Color NoButtonTextColor { get; set; } =
            Color.White;

        /// <summary>
        /// Applied together with ButtonsFont to every FlatButtonBase in the dialog bar, whatever
        /// its role.
        /// </summary>
        public int ButtonsAlphaValue { get; set; } = 20;
        public Font ButtonsFont { get; set; } =
            new Font("Segoe UI", 12);

        /// <summary>
        /// Sets the background of the bottom panel that holds the buttons and the check box.
        /// </summary>
        public Color DialogBarColor { get; set; } =
             Color.FromArgb(45, 47, 49);
    }
}
