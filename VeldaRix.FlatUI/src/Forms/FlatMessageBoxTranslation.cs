/*
 * Holds the texts for the message box buttons and check box. The form copies them when
 * MessageBoxButtons or ShowCheckBox is set, so later edits do not show.
 */
namespace VeldaRix.FlatUI.Forms
{
    public class FlatMessageBoxTranslation
    {
        public string OK { get; set; } = "OK";
        public string Cancel { get; set; } = "Cancel";

        public string Abort { get; set; } = "Abort";
        public string Retry { get; set; } = "Retry";
        public string Ignore { get; set; } = "Ignore";

        public string Yes { get; set; } = "Yes";
        public string No { get; set; } = "No";

        public string CheckBoxText { get; set; } = "Don't show this again";
    }
}
