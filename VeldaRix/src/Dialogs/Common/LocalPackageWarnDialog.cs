/*
 * Configures a Yes/No warning dialog with a "do not show again" checkbox, whose choice is stored
 * under the "LocalPackageWarnDialog" config key.
 */
using System;
using System.Windows.Forms;
using VeldaRix.FlatUI.Forms;

namespace VeldaRix.Dialogs.Common
{
    public class LocalPackageWarnDialog : CustomMessageBox
    {
        public LocalPackageWarnDialog()
        {
            ConfigName = "LocalPackageWarnDialog";
            Type = FlatMessageBoxType.Warning;
            HeadingText = Locale.GetText("MessageBox.Common", "Heading.Warning");
            MessageText = Locale.GetText("General", "MessageBox.CustomPackageWarn");
            Buttons = MessageBoxButtons.YesNo;
            ShowCheckBox = true;
            // Only Yes is listed, so ticking the checkbox and answering No saves nothing and the
            // dialog appears again next time.
            SaveCheckBoxStateOnResults = new DialogResult[] { DialogResult.Yes };
        }
    }
}
