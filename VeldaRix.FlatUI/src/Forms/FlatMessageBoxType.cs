namespace VeldaRix.FlatUI.Forms
{
    /// <summary>
    /// Icon and sound of a message box. The form handles None, Info, Success, Question, Warning and
    /// Error; Multiline and WarningCancel are used by the program but have no icon or sound.
    /// </summary>
    public enum FlatMessageBoxType
    {
        None,
        Info,
        Success,
        Question,
        Warning,
        Error,
        Multiline,
        WarningCancel
    }
}
