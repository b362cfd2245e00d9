/*
 * Holds the outcome of the message box: the chosen DialogResult and the check box state. The
 * constructor alone sets both values.
 */
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Forms
{
    public class FlatMessageBoxResult
    {
        public DialogResult DialogResult { get; private set; }
        public bool CheckBoxValue { get; private set; }

        public FlatMessageBoxResult(
            DialogResult dialogResult, bool checkBoxValue)
        {
            DialogResult = dialogResult;
            CheckBoxValue = checkBoxValue;
        }
    }
}
