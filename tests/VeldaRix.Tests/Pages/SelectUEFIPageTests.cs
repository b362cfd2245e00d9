/*
 * Publishes firmware releases to a local repository and checks how the UEFI page handles them. The
 * page downloads the latest release into a per-board folder under the resources path and skips a
 * release it already has. When the download fails, the page either ends in error or, if a local
 * copy exists, offers that copy through a Retry/Ignore dialog. The constructor and Dispose clear
 * the repository around each test, so each test starts with nothing published.
 */
using System;
using System.IO;
using VeldaRix.Pages;
using Xunit;

namespace VeldaRix.Tests.Pages
{
    public class SelectUEFIPageTests : IDisposable
    {
        const string Repository = "pftf/RPi4";
        /// <summary>
        /// config.txt is read back to tell which release was extracted, since its content is the
        /// tag and name, such as "v1.0 config.txt".
        /// </summary>
        static readonly string[] Firmware = { "start4.elf", "fixup4.dat", "config.txt" };
        /// <summary>
        /// The folder that the assertions expect as UEFIPackage.ExtractedPath for the test board.
        /// </summary>
        static readonly string CopyPath = Path.Combine(Constants.ResPath, "uefi", PageHost.Board.DisplayShortName);

        public SelectUEFIPageTests()
        {
            PageHost.Unpublish(Repository, "uefi");
        }

        public void Dispose()
        {
            PageHost.Unpublish(Repository, "uefi");
        }

        static string ConfigTxt => File.ReadAllText(Path.Combine(CopyPath, "config.txt"));

        [Fact]
        public void FirmwareIsDownloadedThenUpdatedOnlyWhenANewerReleaseIsOut()
        {
            UiThread.Run(() =>
            {
                PageHost.Publish(Repository, "v1.0", "RPi4_UEFI_Firmware_v1.0.zip", Firmware);
                using (var host = new PageHost())
                {
                    var page = host.Enter(new SelectUEFIPage());
                    Assert.Equal(UIStatus.Success, page.Status);
                    Assert.Equal(CopyPath, host.Installation.UEFIPackage.ExtractedPath);
                    Assert.Equal("v1.0 config.txt", ConfigTxt);

                    // The same release is not downloaded again.
                    File.WriteAllText(Path.Combine(CopyPath, "config.txt"), "edited");
                    // The edit survives this entry, which shows that the page did not extract the
                    // same tag again.
                    host.Enter(new SelectUEFIPage());
                    Assert.Equal("edited", ConfigTxt);

                    // A newer tag replaces the edited file with v1.1's content, and no dialog is
                    // shown at any point in this test.
                    PageHost.Publish(Repository, "v1.1", "RPi4_UEFI_Firmware_v1.1.zip", Firmware);
                    page = host.Enter(new SelectUEFIPage());
                    Assert.Equal(UIStatus.Success, page.Status);
                    Assert.Equal("v1.1 config.txt", ConfigTxt);
                    Assert.Empty(host.Dialogs);
                }
            });
        }

        [Fact]
        public void AFailedDownloadIsAnErrorOrOffersTheLocalCopy()
        {
            UiThread.Run(() =>
            {
                using (var host = new PageHost())
                {
                    // No release and no copy.
                    var page = host.Enter(new SelectUEFIPage(), "OK");
                    // With nothing published and no copy, the single dialog is answered OK and the
                    // page ends in error with no package.
                    Assert.Equal(UIStatus.Error, page.Status);
                    Assert.Null(host.Installation.UEFIPackage);

                    // A copy without a release: Retry fails again, Ignore takes the copy.
                    PageHost.Publish(Repository, "v1.0", "RPi4_UEFI_Firmware_v1.0.zip", Firmware);
                    // This entry downloads v1.0, so that a local copy exists once the release is
                    // deleted on the next line.
                    host.Enter(new SelectUEFIPage());
                    Directory.Delete(Path.Combine(TestEnvironment.ReleasesPath, Repository), true);
                    page = host.Enter(new SelectUEFIPage(), "Retry", "Ignore");
                    Assert.Equal(UIStatus.Success, page.Status);
                    Assert.Equal(CopyPath, host.Installation.UEFIPackage.ExtractedPath);
                    // Dialogs are recorded in order as form type and answer across both failing
                    // entries: OK from the first, then Retry and Ignore.
                    Assert.Equal(new[] { "FlatMessageBoxForm:OK", "FlatMessageBoxForm:Retry", "FlatMessageBoxForm:Ignore" }, host.Dialogs);
                }
            });
        }
    }
}
