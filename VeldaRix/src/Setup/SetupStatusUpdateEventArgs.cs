using System;

namespace VeldaRix.Setup
{
    /// <summary>
    /// Sent by SetupProcess on every status change, with the phase and progress at that moment.
    /// </summary>
    public class SetupStatusUpdateEventArgs : EventArgs
    {
        public SetupStatus Status { get; set; }
        public SetupPhase Phase { get; set; }
        public SetupProgressInfo Progress { get; set; }
    }
}
