/*
 * Builds an OK-only error dialog from an exception and a target device, choosing the localized
 * wording by the exception's type.
 */
using System;
using System.Windows.Forms;
using VeldaRix.Exceptions;
using VeldaRix.FlatUI.Forms;
using VeldaRix.Setup.Prerequisites;

namespace VeldaRix.Dialogs.Common
{
    public class PackageExceptionDialog : CustomMessageBox
    {
        public PackageExceptionDialog(Exception exception, Device device)
        {
            Type = FlatMessageBoxType.Error;
            Buttons = MessageBoxButtons.OK;

            // A FileException, such as the one Package.Verify throws, gets a message naming the
            // device as its display name followed by the architecture in brackets, for example
            // "... [ARM64]". Any other exception shows its own Message under a generic heading.
            if (exception is FileException)
            {
                HeadingText = Locale.GetText("General", "MessageBox.SelectedPackageInvalid.Heading");
                MessageText = Locale.GetText("General", "MessageBox.SelectedPackageInvalid.Message", $"{device.DisplayName} [{device.CPUArch}]");
            }
            else
            {
                HeadingText = Locale.GetText("MessageBox.Common", "Heading.SomethingWentWrong");
                MessageText = exception.Message;
            }
        }
    }
}
