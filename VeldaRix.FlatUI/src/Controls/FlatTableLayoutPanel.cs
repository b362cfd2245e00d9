/*
 * Applies FlatPanel's styles to a table layout: user painting and double buffering, with
 * SupportsTransparentBackColor enabled before the back color is set to Transparent.
 */
using System.Windows.Forms;
using System.Drawing;

namespace VeldaRix.FlatUI.Controls
{
    public class FlatTableLayoutPanel : TableLayoutPanel
    {
        public FlatTableLayoutPanel() : base()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
        }        
    }
}
