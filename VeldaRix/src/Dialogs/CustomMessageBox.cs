using System;
using System.Drawing;
using System.Windows.Forms;
using VeldaRix.FlatUI.Forms;

namespace VeldaRix.Dialogs
{
    /// <summary>
    /// Themed message box that can remember "do not show again" for each ConfigName and replay the
    /// saved answer.
    /// </summary>
    public class CustomMessageBox : FlatMessageBox
    {
        private const string ShowAgainPropertyName = "ShowAgain";
        private const string DialogResultPropertyName = "DialogResult";

        /// <summary>
        /// Name of the configuration.
        /// </summary>
        public string ConfigName { get; set; }

        /// <summary>
        /// The dialog results after specifically selecting which to save the Show again state.
        /// </summary>
        public DialogResult[] SaveCheckBoxStateOnResults { get; set; }

        /// <summary>
        /// False when Show returned a saved answer without displaying the dialog.
        /// </summary>
        public bool Shown { get; private set; }

        /// <summary>
        /// This runs before a subclass constructor body, so subclasses set their texts and buttons
        /// after the style and translation.
        /// </summary>
        public CustomMessageBox()
        {
            LoadStyle();
            LoadTranslation();
        }

        private void LoadStyle()
        {
            MessageBoxStyle.MaxWindowWidth = 500;
            Color buttonColor = Color.FromArgb(38, 173, 242);

            // This dialog theme mimics the dark theme of the application
            MessageBoxStyle.TitlebarColor = Color.FromArgb(37, 37, 38);
            MessageBoxStyle.BorderColor = MessageBoxStyle.TitlebarColor;
            MessageBoxStyle.BaseColor = Color.FromArgb(51, 56, 59);
            MessageBoxStyle.CheckBoxBaseColor = MessageBoxStyle.BaseColor;
            MessageBoxStyle.DialogBarColor = MessageBoxStyle.TitlebarColor;
            MessageBoxStyle.AbortButtonColor = buttonColor;
            MessageBoxStyle.CancelButtonColor = buttonColor;
            MessageBoxStyle.YesButtonColor = buttonColor;
            MessageBoxStyle.NoButtonColor = buttonColor;
            MessageBoxStyle.OKButtonColor = buttonColor;
            MessageBoxStyle.RetryButtonColor = buttonColor;
            MessageBoxStyle.IgnoreButtonColor = buttonColor;
            MessageBoxStyle.CheckBoxCheckColor = buttonColor;
        }

        private void LoadTranslation()
        {
            // ButtonTextOK -> MessageBox.Button.OK
            MessageBoxTranslation.OK = Locale.GetText("MessageBox", "Button.OK");
            MessageBoxTranslation.Cancel = Locale.GetText("MessageBox", "Button.Cancel");
            MessageBoxTranslation.Abort = Locale.GetText("MessageBox", "Button.Abort");
            MessageBoxTranslation.Retry = Locale.GetText("MessageBox", "Button.Retry");
            MessageBoxTranslation.Ignore = Locale.GetText("MessageBox", "Button.Ignore");
            MessageBoxTranslation.Yes = Locale.GetText("MessageBox", "Button.Yes");
            MessageBoxTranslation.No = Locale.GetText("MessageBox", "Button.No");
            MessageBoxTranslation.CheckBoxText = Locale.GetText("MessageBox", "CheckBox.DoNotShowAgain");
        }

        public override FlatMessageBoxResult Show(IWin32Window owner)
        {
            // Read before showing, so a suppressed dialog never appears.
            var previousResult = GetSavedState();

            // Silently return the dialog result when the user has chosen not to show the dialog again
            if (ShowCheckBox && previousResult.CheckBoxValue)
            {
                // A dialog is skipped only when it shows the checkbox and the saved state says not
                // to show it again.
                Shown = false;
                return previousResult;
            }

            var result = base.Show(owner);

            // The "Do not show this again" state is saved only for the configured dialog results
            if (SaveCheckBoxStateOnResults != null)
            {
                // Saving needs both a listed result and a ticked checkbox. When
                // SaveCheckBoxStateOnResults is null nothing is saved, so the dialog keeps
                // appearing.
                if (Array.Exists(SaveCheckBoxStateOnResults, x => x == result.DialogResult) && result.CheckBoxValue)
                {
                    SaveState(result);
                }
            }

            Shown = true;
            return result;
        }

        private string GetMsgBoxConfigProperty(string property)
        {
            // For example, "LocalPackageWarnDialog.ShowAgain".
            return $"{this.ConfigName}.{property}";
        }

        /// <summary>
        /// Gets the saved dialog result state and "Show One More Time" checkbox state.
        /// </summary>
        /// <returns>The result</returns>
        private FlatMessageBoxResult GetSavedState()
        {
            // Return an empty result if the configuration name no value
            if (String.IsNullOrEmpty(this.ConfigName))
                return new FlatMessageBoxResult(DialogResult.None, false);

            try
            {
                // The value is stored as ShowAgain, so it is inverted to get CheckBoxValue.
                bool showAgain = Config.ReadBool(GetMsgBoxConfigProperty(ShowAgainPropertyName));
                return new FlatMessageBoxResult((DialogResult)Enum.Parse(typeof(DialogResult), Config.Read(GetMsgBoxConfigProperty(DialogResultPropertyName))), !showAgain);
            }
            catch
            {
                // A missing key or an unparsable result means nothing is suppressed, so the dialog
                // is shown.
                return new FlatMessageBoxResult(DialogResult.None, false);
            }
        }

        /// <summary>
        /// Saves the dialog result and "Show One More Time" checkbox state.
        /// </summary>
        /// <param name="result">The result values to save</param>
        private void SaveState(FlatMessageBoxResult result)
        {
            // Only save the state when a valid config name is specified
            if (String.IsNullOrEmpty(this.ConfigName))
                return;

            try
            {
                // Stores the inverse of the checkbox to match the read in GetSavedState.
                Config.WriteBool(GetMsgBoxConfigProperty(ShowAgainPropertyName), !result.CheckBoxValue);
                // "g" writes the enum name, such as "Yes", which Enum.Parse reads back.
                Config.Write(GetMsgBoxConfigProperty(DialogResultPropertyName), result.DialogResult.ToString("g"));
            }
            catch { /* We don't care if this actually writes to disk successfully or not. */ }
        }
    }
}
