/*
 * Carries a page's new status and its message to StatusChangedEvent handlers.
 */
using System;

namespace VeldaRix {
    public class UIStatusChangedEventArgs : EventArgs {
        public UIStatus Status { get; set; }
        public string   Text   { get; set; }
    }
}
