/*
 * Builds real forms on the UI thread, shows them under the X server, and drives the flat controls
 * with the pointer or with direct calls. The tests cover option panels that forward clicks to
 * their radio button, numeric clamping, and the title-bar buttons of FlatForm.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;
using VeldaRix.FlatUI.Forms;
using Xunit;

namespace VeldaRix.Tests.FlatUI
{
    public class FlatControlsTests
    {
        [Fact]
        public void AClickOnAnOptionPanelOrItsLabelChecksItsRadioButtonAlone()
        {
            UiThread.Run(() =>
            {
                using (var window = new Form { ClientSize = new Size(300, 140) })
                {
                    // As on the drivers page: each radio button alone in its own option panel.
                    var panel1 = new FlatOptionPanel { Bounds = new Rectangle(0, 0, 300, 60) };
                    // Each radio button has its own parent panel, so WinForms' grouping within one
                    // container would not uncheck the other; the assertions need the flat controls
                    // to do that.
                    var radio1 = new FlatRadioButton { Bounds = new Rectangle(0, 0, 290, 25) };
                    var label1 = new FlatLabel { Text = "About the first", Bounds = new Rectangle(30, 30, 200, 20) };
                    panel1.Controls.Add(label1);
                    panel1.Controls.Add(radio1);
                    var panel2 = new FlatOptionPanel { Bounds = new Rectangle(0, 70, 300, 60) };
                    var radio2 = new FlatRadioButton { Bounds = new Rectangle(0, 0, 290, 25), Checked = true };
                    panel2.Controls.Add(radio2);
                    window.Controls.Add(panel1);
                    window.Controls.Add(panel2);
                    window.Show();
                    // The window must be on screen and placed before clicks are sent at screen
                    // coordinates.
                    Pointer.Pump(300);

                    Pointer.Click(label1);
                    Assert.True(radio1.Checked);
                    Assert.False(radio2.Checked);

                    // Point (150, 45) is in panel2's client area but below radio2, which ends at y
                    // = 25, so the click lands on the panel itself.
                    Pointer.Click(panel2, new Point(150, 45));
                    Assert.True(radio2.Checked);
                    Assert.False(radio1.Checked);
                }
            });
        }

        [Fact]
        public void NumericKeepsItsValueInRange()
        {
            UiThread.Run(() =>
            {
                // Setting 20 is clamped to Maximum 10. Typing "-3" is clamped to Minimum 2, and
                // the text is rewritten to "2".
                using (var numeric = new FlatNumeric { Maximum = 10, Minimum = 2 })
                {
                    numeric.Value = 20;
                    Assert.Equal(10, numeric.Value);
                    numeric.Text = "-3";
                    Assert.Equal(2, numeric.Value);
                    Assert.Equal("2", numeric.Text);
                }
            });
        }

        [Fact]
        public void TitlebarButtonsMaximizeRestoreAndCloseTheirForm()
        {
            UiThread.Run(() =>
            {
                // Maximizing a shown window is the window manager's work, and Xvfb has none; the form
                // keeps the state it is given while it is not shown.
                using (var form = new FlatForm())
                {
                    FlatMax max = Pointer.Descendants(form).OfType<FlatMax>().Single();
                    // Control.OnClick is protected, so it is reached through reflection; this
                    // raises the button's click while the form is not on screen.
                    MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
                    // The first click maximizes the form and the second restores it to Normal.
                    onClick.Invoke(max, new object[] { EventArgs.Empty });
                    Assert.Equal(FormWindowState.Maximized, form.WindowState);
                    onClick.Invoke(max, new object[] { EventArgs.Empty });
                    Assert.Equal(FormWindowState.Normal, form.WindowState);

                    bool shown = false, closed = false;
                    form.Shown += (s, e) => shown = true;
                    form.FormClosed += (s, e) => closed = true;
                    form.Show();
                    Pointer.Pump(300);
                    Assert.True(shown);
                    // The close button is clicked with the real pointer, once the Shown event has
                    // proved that the form is on screen.
                    Pointer.Click(Pointer.Descendants(form).OfType<FlatClose>().Single());
                    Assert.True(closed);
                }
            });
        }
    }
}
