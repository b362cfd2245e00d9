/*
 * Writes stable and prerelease version files into the test site's folder and runs VersionManager's
 * update check against them. The tests check which remote version is offered for a given local
 * channel and prerelease number, which changelog goes with it, and that the starting window opens
 * an update dialog only for a newer stable release.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using VeldaRix.Tests.FlatUI;
using Xunit;
using static VeldaRix.VersionManager;

namespace VeldaRix.Tests.App
{
    /// <summary>
    /// The update check against the stand-in site, whose version files the tests write.
    /// </summary>
    public class UpdateCheckTests : IDisposable
    {
        private static readonly string VersionFolder = Path.Combine(TestEnvironment.SitePath, "dldserv", "veldarix");

        private static void Publish(string stable, string prerelease)
        {
            Directory.CreateDirectory(VersionFolder);
            // The changelog URLs end in stable.html or pre.html, which lets a test tell which of
            // the two files supplied the offer.
            File.WriteAllText(Path.Combine(VersionFolder, "latestver"), $"[latestver]\nVer={stable}\nChangelog=http://127.0.0.1/stable.html\nDownload=http://127.0.0.1/stable.zip\n");
            File.WriteAllText(Path.Combine(VersionFolder, "latestver_prerelease"), $"[latestver]\nVer={prerelease}\nChangelog=http://127.0.0.1/pre.html\nDownload=http://127.0.0.1/pre.zip\n");
        }

        public void Dispose()
        {
            if (Directory.Exists(VersionFolder))
                Directory.Delete(VersionFolder, true);
            // xUnit disposes after each test, so LocalVersion, which the theory cases overwrite,
            // is restored before the next test.
            LoadLocalVersion();
        }

        /// <summary>
        /// The program's own version is a stable one.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheWindowOffersOnlyANewerReleaseWhenItStarts(bool newer)
        {
            Publish(newer ? "99.0.0" : GetLocalRawVersionString(), "1.0.0-beta.1");
            MainWindowTests.WithMainWindow((window, host) =>
            {
                // Waits up to 5 seconds for the window's own check to open a dialog; when none is
                // expected, the full 5 seconds pass.
                DateTime end = DateTime.Now.AddSeconds(5);
                while (DateTime.Now < end && host.Dialogs.Count == 0)
                    Pointer.Pump(100);

                Assert.Equal(newer ? new[] { "UpdateNotifyWindow:" } : new string[0], host.Dialogs);
            });
        }

        /// <summary>
        /// Worked cases: with local beta 1 and remote beta.2, beta.2 is offered. With local alpha
        /// 3, beta.1 is offered, so a beta ranks above any alpha. With local beta 2 against the
        /// same beta.2 and an older stable, nothing is offered. A stable 1.2.0 outranks the 1.2.0
        /// betas, so it is offered.
        /// </summary>
        [Theory]
        [InlineData("1.2.0", (int)ReleaseType.Beta, 1, "1.1.0", "1.2.0-beta.2", "1.2.0-beta.2")]
        [InlineData("1.2.0", (int)ReleaseType.Alpha, 3, "1.1.0", "1.2.0-beta.1", "1.2.0-beta.1")]
        [InlineData("1.2.0", (int)ReleaseType.Beta, 2, "1.1.0", "1.2.0-beta.2", null)]
        [InlineData("1.2.0", (int)ReleaseType.Beta, 2, "1.2.0", "1.2.0-beta.2", "1.2.0")]
        public async Task OffersTheNewerReleaseOfTheLocalChannel(string local, int type, uint prerelease, string stable, string remotePrerelease, string offered)
        {
            Publish(stable, remotePrerelease);
            LocalVersion = new AppVersion(Version.Parse(local), (ReleaseType)type, prerelease);

            Assert.Equal(offered != null, await CheckUpdateAvailable());
            if (offered != null)
            {
                Assert.Equal(offered, RemoteVersion);
                // Only prerelease version strings contain "-", and they must come with the
                // prerelease changelog.
                Assert.EndsWith(offered.Contains("-") ? "pre.html" : "stable.html", ChangelogPath);
            }
        }

        [Fact]
        public async Task OffersNothingWhenTheSiteHasNoVersionFile()
        {
            // No version file is published here, and any folder left by earlier tests has been
            // deleted by Dispose, so the check must report false.
            LoadLocalVersion();

            Assert.False(await CheckUpdateAvailable());
        }
    }
}
