/*
 * Builds a warning dialog with Abort, Retry and Ignore buttons and no config name, so
 * CustomMessageBox never saves or replays its answer.
 */
using VeldaRix.FlatUI.Forms;

namespace VeldaRix.Dialogs.Common
{
    public class PackageUpdateErrorDialog : CustomMessageBox
    {
        public PackageUpdateErrorDialog()
        {
            Type = FlatMessageBoxType.Warning;
            HeadingText = Locale.GetText("General", "MessageBox.PackageUpdateError.Heading");
            MessageText = Locale.GetText("General", "MessageBox.PackageUpdateError.Message");
            Buttons = System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore;
        }
    }
}
