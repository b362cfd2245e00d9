namespace VeldaRix.Setup
{
    /// <summary>
    /// What a setup status update reports: a new phase, progress inside the phase, or the outcome.
    /// </summary>
    public enum SetupStatus
    {
        ChangePhase,
        Progress,
        Success,
        Failure
    }
}
