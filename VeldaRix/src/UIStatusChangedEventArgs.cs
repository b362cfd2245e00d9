using System;
using VeldaRix.Setup.Prerequisites;
using Text = System.String;

namespace VeldaRix {
    /// <summary>
    /// Status and message sent by UIPage.SetStatus. Text is empty for every status except busy.
    /// </summary>
    public class UIStatusChangedEventArgs : EventArgs {
        public UIStatus Status { get; set; }
        public Text     Text   { get; set; }
    }
}
