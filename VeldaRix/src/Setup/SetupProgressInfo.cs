namespace VeldaRix.Setup
{
    /// <summary>
    /// Progress of the whole installation and of the current operation, both in percent.
    /// </summary>
    public class SetupProgressInfo
    {
        public uint Total { get; set; }
        public uint CurrentOperation { get; set; }

        public SetupProgressInfo(uint total, uint currentOperation)
        {
            Total = total;
            CurrentOperation = currentOperation;
        }
    }
}
