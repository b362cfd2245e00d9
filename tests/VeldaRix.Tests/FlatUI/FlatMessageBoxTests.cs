/*
 * For each button set, shows a FlatMessageBox owned by a UserControl on a shown form and answers
 * it from a WinForms timer. The tests check that the result reports the clicked button and whether
 * the "don't show again" box was ticked.
 */
using System.Linq;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;
using VeldaRix.FlatUI.Forms;
using Xunit;

namespace VeldaRix.Tests.FlatUI
{
    public class FlatMessageBoxTests
    {
        [Theory]
        [InlineData(MessageBoxButtons.OK, "OK", DialogResult.OK, true)]
        [InlineData(MessageBoxButtons.OKCancel, "Cancel", DialogResult.Cancel, false)]
        [InlineData(MessageBoxButtons.AbortRetryIgnore, "Abort", DialogResult.Abort, true)]
        [InlineData(MessageBoxButtons.YesNoCancel, "No", DialogResult.No, true)]
        [InlineData(MessageBoxButtons.YesNo, "Yes", DialogResult.Yes, false)]
        [InlineData(MessageBoxButtons.RetryCancel, "Retry", DialogResult.Retry, true)]
        public void ShowReturnsTheClickedButtonAndTheTickedBox(MessageBoxButtons buttons, string button, DialogResult expected, bool tick)
        {
            UiThread.Run(() =>
            {
                using (var window = new Form())
                using (var timer = new Timer { Interval = 300 })
                {
                    // The program passes its pages, which are UserControls, as owners.
                    var page = new UserControl { Dock = DockStyle.Fill };
                    window.Controls.Add(page);
                    window.Show();
                    var box = new FlatMessageBox { Type = FlatMessageBoxType.Question, HeadingText = "Heading", MessageText = "Message", Buttons = buttons, ShowCheckBox = true };

                    int ticks = 0;
                    timer.Tick += (s, e) =>
                    {
                        // The dialog is the first visible open form other than the test window;
                        // the timer does nothing until one appears.
                        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form != window && form.Visible);
                        // The first tick that finds the dialog only lets it settle. When a tick is
                        // wanted, tick 2 ticks the box and tick 3 clicks the button; otherwise
                        // tick 2 clicks the button. Later ticks click again, and tick 20 closes
                        // the dialog so the test cannot hang.
                        if (dialog == null || ++ticks < 2)
                            return;
                        var controls = Pointer.Descendants(dialog).Where(control => control.Visible).ToList();
                        if (tick && ticks == 2)
                            Pointer.Click(controls.OfType<FlatCheckBox>().Single());
                        else if (ticks < 20)
                            Pointer.Click(controls.OfType<FlatButtonBase>().Single(control => control.Text == button));
                        else
                            dialog.Close();
                    };
                    timer.Start();
                    // The timer keeps firing while Show waits on the dialog, and those ticks are
                    // what answer it.
                    FlatMessageBoxResult result = box.Show(page);

                    Assert.Equal(expected, result.DialogResult);
                    Assert.Equal(tick, result.CheckBoxValue);
                }
            });
        }
    }
}
