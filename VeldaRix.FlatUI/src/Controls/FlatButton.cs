using System.Drawing;
using System.Windows.Forms;
using VeldaRix.FlatUI.Utils;

namespace VeldaRix.FlatUI.Controls
{
    public class FlatButton : FlatButtonBase
    {
        #region Variables & Properties

        /// <summary>
        /// Set to <c>true</c> to use a slightly less accurate text rendering engine when drawing compatible text. This can fix some or whole issues, loading & scaling performance or when spacing is defined for some family fonts.
        /// <para>Set to <c>false</c> by default - Uses the new TextRenderer API.</para>
        /// </summary>
        public bool UseCompatibleTextRendering { get; set; } = false;
        #endregion

        public FlatButton() : base()
        {
            Size = new Size(106, 32);
            Font = new Font("Segoe UI", 12);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Draw text.
            if (UseCompatibleTextRendering)
            {
                using (StringFormat format = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center,
                    Trimming = StringTrimming.EllipsisCharacter,                    
                })
                using (SolidBrush brush = new SolidBrush(TextColor))
                {
                    e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
                }
            }
            else
            {
                var rect = ClientRectangle;
                // The text rectangle is moved 1px right and 1px up to correct the visual centering
                // of the text.
                rect.X += 1;
                rect.Y -= 1;

                TextRenderer.DrawText(e.Graphics, Text, Font, rect, TextColor, TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            }
        }
    }
}
