/*
 * Enumerates five UI states, including two levels of task in progress.
 */
namespace VeldaRix
{
    public enum UIStatus
    {
        Idle,
        TaskInProgress,
        CriticalTaskInProgress,
        Success,
        Error
    }
}
