using System.Drawing;

namespace VeldaRix.FlatUI.Utils
{
    public static class DrawingUtils
    {
        /// <summary>
        /// Returns a copy of the font whose size is multiplied by the scale factor, in pixels.
        /// </summary>
        public static Font GetScaledPixelFont(Font font, float scaleFactor)
        {
            return new Font(font.FontFamily, font.SizeInPoints * 96f / 72f * scaleFactor, font.Style, GraphicsUnit.Pixel);
        }
    }
}
