using System;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Base class for option controls that expose their protected mouse handlers with event-handler
    /// signatures, so other controls' events can be wired straight to them.
    /// </summary>
    public abstract class FlatOptionControlBase : Control
    {
        /// <summary>
        /// Creates and raises a <see cref="MouseDown"/> event using the supplied arguments.
        /// Without overriding the default behavior for this method subsequent calls to <see cref="OnMouseDown"/> will raise the event again.
        /// </summary>
        public void PerformMouseDown(object sender, MouseEventArgs e)
        {
            // The sender is ignored, so the event is raised as if it came from this control
            // itself.
            OnMouseDown(e);
        }

        /// <summary>
        /// Creates and raises a <see cref="MouseUp"/> event using the supplied arguments.
        /// Without overriding the default behavior for this method subsequent calls to <see cref="OnMouseUp"/> will raise the event again.
        /// </summary>
        public void PerformMouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        /// <summary>
        /// Creates and raises a <see cref="MouseEnter"/> event using the supplied arguments.
        /// Without overriding the default behavior for this method subsequent calls to <see cref="OnMouseEnter"/> will raise the event again.
        /// </summary>
        public void PerformMouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }

        /// <summary>
        /// Creates and raises a <see cref="MouseLeave"/> event using the supplied arguments.
        /// Without overriding the default behavior for this method subsequent calls to <see cref="OnMouseLeave"/> will raise the event again.
        /// </summary>
        public void PerformMouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave(e);
        }

        /// <summary>
        /// Creates and raises a <see cref="Click"/> event using the supplied arguments.
        /// Without overriding the default behavior for this method subsequent calls to <see cref="OnClick"/> will raise the event again.
        /// </summary>
        public void PerformClick(object sender, EventArgs e)
        {
            OnClick(e);
        }
    }
}
