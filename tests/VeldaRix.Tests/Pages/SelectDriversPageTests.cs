/*
 * Checks the drivers page's three sources of a package: a release published to a local repository
 * and downloaded after licence prompts, a zip dropped on the page, and a folder named by the
 * DriversPath setting. The repository is unpublished before and after each test, so each test
 * starts with no release and leaves none behind. Dialog answers are handed to the host before the
 * page asks, through WaitWhileBusy or Answer, and host.Dialogs records each dialog shown. That
 * record is how the tests count licence prompts across several pages of one host.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Pages;
using Xunit;

namespace VeldaRix.Tests.Pages
{
    public class SelectDriversPageTests : IDisposable
    {
        const string Repository = "galrerix/RPi-Windows-Drivers";
        /// <summary>
        /// One driver INF and two licence files; the first download below answers two licence
        /// dialogs.
        /// </summary>
        static readonly string[] Drivers = { "sd/sd.inf", "licenses/one.htm", "licenses/two.htm" };

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test and Dispose
        /// runs after it.
        /// </summary>
        public SelectDriversPageTests()
        {
            PageHost.Unpublish(Repository, "drivers");
        }

        public void Dispose()
        {
            PageHost.Unpublish(Repository, "drivers");
        }

        /// <summary>
        /// Enters a fresh page, checks the server package option and waits while the page is busy,
        /// handing over the given answers for the dialogs it shows on the way.
        /// </summary>
        static SelectDriversPage ChooseServer(PageHost host, params string[] answers)
        {
            var page = host.Enter(new SelectDriversPage());
            PageHost.Find<FlatRadioButton>(page, "ServerDrvPkgRadioBtn").Checked = true;
            host.WaitWhileBusy(page, answers);
            return page;
        }

        [Fact]
        public void ServerDriversAskTheirLicencesOnce()
        {
            UiThread.Run(() =>
            {
                PageHost.Publish(Repository, "v1", "RPi4_Windows_ARM64_v1.zip", Drivers);
                using (var host = new PageHost())
                {
                    var page = ChooseServer(host, "Accept", "Accept");
                    Assert.Equal(UIStatus.Success, page.Status);
                    Assert.True(File.Exists(Path.Combine(host.Installation.DriversPackage.ExtractedPath, "sd", "sd.inf")));
                    // Both Accept answers were used, one dialog each, for the first download.
                    Assert.Equal(2, host.Dialogs.Count);

                    // A second fresh page for the same release shows no dialog, because the count
                    // stays at 2, so the accepted licences hold across pages of one host.
                    page = ChooseServer(host);
                    Assert.Equal(UIStatus.Success, page.Status);
                    Assert.Equal(2, host.Dialogs.Count);
                }
            });
        }

        [Fact]
        public void ARefusedLicenceLeavesNoDrivers()
        {
            UiThread.Run(() =>
            {
                PageHost.Publish(Repository, "v1", "RPi4_Windows_ARM64_v1.zip", Drivers);
                using (var host = new PageHost())
                {
                    // Declining one licence and cancelling the next dialog leaves the page in
                    // error and sets no package.
                    var page = ChooseServer(host, "Decline", "Cancel");
                    Assert.Equal(UIStatus.Error, page.Status);
                    Assert.Null(host.Installation.DriversPackage);

                    // Asked again next time.
                    ChooseServer(host, "Accept", "Accept");
                    // Two dialogs from the refused attempt plus two from the accepted one make 4,
                    // so a refusal does not carry over to the next attempt.
                    Assert.Equal(4, host.Dialogs.Count);
                }
            });
        }

        [Fact]
        public void ADroppedZipIsTakenAfterTheWarning()
        {
            UiThread.Run(() =>
            {
                string zip = TestEnvironment.MakeZip(Path.Combine(TestEnvironment.RootPath, "local-drivers.zip"), "", "usb.inf");

                using (var host = new PageHost())
                {
                    var page = host.Enter(new SelectDriversPage());
                    // A file-drop payload holding the zip's path, as a drag onto the page would
                    // carry.
                    var drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { zip }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
                    // The answer is given before the drop, so the warning the drop raises gets
                    // Yes; Assert.Single below checks that it was the only dialog.
                    host.Answer("Yes");
                    // OnDragDrop is protected on Control, so reflection calls it to run the page's
                    // drop handling without a real drag.
                    typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { drop });
                    host.WaitWhileBusy(page);

                    Assert.Equal(UIStatus.Success, page.Status);
                    Assert.Equal(zip, host.Installation.DriversPackage.FilePath);
                    Assert.True(File.Exists(Path.Combine(host.Installation.DriversPackage.ExtractedPath, "usb.inf")));
                    Assert.Single(host.Dialogs);
                }
            });
        }

        [Fact]
        public void ADriversFolderSettingIsUsedWithoutShowingThePage()
        {
            UiThread.Run(() =>
            {
                // Written before the host and the page exist, so the page finds it when added; the
                // finally block clears it so later tests run without it.
                Config.Write("DriversPath", TestEnvironment.RootPath);
                try
                {
                    using (var host = new PageHost())
                    {
                        // The page is added but not yet entered, so its auto-selection flags can
                        // be checked first.
                        var page = host.Add(new SelectDriversPage());
                        Assert.True(page.AutoSelection);
                        Assert.False(page.ShowOnAutoSelection);
                        host.Enter(page);
                        // The configured folder is used as it stands as the package's extracted
                        // path.
                        Assert.Equal(TestEnvironment.RootPath, host.Installation.DriversPackage.ExtractedPath);
                        // Shown when the wizard comes to it again: the folder stands as the local package.
                        Assert.Equal(UIStatus.Success, page.Status);
                        Assert.Equal(TestEnvironment.RootPath, PageHost.Find<FlatTextBox>(page, "PathToDriversTextBox").Text);
                    }
                }
                finally
                {
                    Config.Write("DriversPath", null);
                }
            });
        }
    }
}
