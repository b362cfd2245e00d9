using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VeldaRix.Tests.FlatUI
{
    /// <summary>
    /// Clicks with the X server's pointer (xdotool), as a user does.
    /// </summary>
    static class Pointer
    {
        /// <summary>
        /// Clicks a control at a point of its client area (its middle by default) and lets the
        /// program handle the click.
        /// </summary>
        public static void Click(Control control, Point? at = null)
        {
            Point p = control.PointToScreen(at ?? new Point(control.Width / 2, control.Height / 2));
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", $"mousemove {p.X} {p.Y} click 1") { UseShellExecute = false }))
                xdotool.WaitForExit();
            Pump(300);
        }

        /// <summary>
        /// Handles the window messages of the given time.
        /// </summary>
        public static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }
    }
}
