/*
 * Checks that LocalPackageWarnDialog replays a remembered answer. The host first answers "+No",
 * ticking the box and clicking No, and then "+Yes". A later dialog then returns Yes without being
 * shown. The finally block turns the ShowAgain setting back on.
 */
using System.Windows.Forms;
using VeldaRix.Dialogs.Common;
using Xunit;

namespace VeldaRix.Tests.Pages
{
    public class CustomMessageBoxTests
    {
        [Fact]
        public void ATickedListedAnswerIsReplayedWithoutShowing()
        {
            UiThread.Run(() =>
            {
                try
                {
                    using (var host = new PageHost())
                    {
                        // No is not among the answers the custom package warning remembers.
                        host.Answer("+No", "+Yes");
                        Assert.Equal(DialogResult.No, new LocalPackageWarnDialog().Show(host.Window).DialogResult);
                        Assert.Equal(DialogResult.Yes, new LocalPackageWarnDialog().Show(host.Window).DialogResult);

                        var replayed = new LocalPackageWarnDialog();
                        Assert.Equal(DialogResult.Yes, replayed.Show(host.Window).DialogResult);
                        Assert.False(replayed.Shown);
                        // Only the first two dialogs were shown and answered; the replayed one
                        // never reached the host.
                        Assert.Equal(2, host.Dialogs.Count);
                    }
                }
                finally
                {
                    Config.WriteBool("LocalPackageWarnDialog.ShowAgain", true);
                }
            });
        }
    }
}
