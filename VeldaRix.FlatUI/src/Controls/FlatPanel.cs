/*
 * A panel that draws through user painting with double buffering and starts transparent;
 * SupportsTransparentBackColor is set before BackColor so that Transparent is accepted.
 */
using System.Windows.Forms;
using System.Drawing;

namespace VeldaRix.FlatUI.Controls
{
    public class FlatPanel : Panel
    {
        public FlatPanel() : base()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
        }
    }
}
