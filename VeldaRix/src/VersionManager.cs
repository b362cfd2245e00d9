/*
 * Works out the running build's version from the assembly's file version and checks a stable and a
 * prerelease INI file on the server for a newer release. Each version string is parsed into a base
 * Version, a release type and a prerelease number. LoadLocalVersion must run before
 * CheckUpdateAvailable. That method works on a background task: it downloads both files, picks the
 * one to offer and fills RemoteVersion, ChangelogPath and DownloadPath for the caller, while any
 * failure logs a warning and yields false.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using IniParser;
using IniParser.Model;
using IniParser.Parser;
using NLog;

namespace VeldaRix {
    class VersionManager {
        private static   Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Comparisons rely on the declaration order, Alpha &lt; Beta &lt; Stable.
        /// </summary>
        public  enum     ReleaseType { Alpha, Beta, Stable }

        public  class AppVersion {
            public  Version     Base        { get; set; }
            public  ReleaseType ReleaseType { get; set; }
            public  uint        Prerelease  { get; set; }

            public AppVersion(Version baseVer, ReleaseType releaseType, uint preRelease) {
                Base            = baseVer;
                ReleaseType     = releaseType;
                Prerelease      = preRelease;
            }
        }

        /// <summary>
        /// These three are assigned only when an update is found and keep their earlier values
        /// otherwise.
        /// </summary>
        public  static  string          RemoteVersion;
        public  static  string          ChangelogPath;
        public  static  string          DownloadPath;

        public  static  AppVersion      LocalVersion;

        public static void LoadLocalVersion() {
            LocalVersion    = Parse(GetLocalRawVersionString());
        }

        public static Task<bool> CheckUpdateAvailable() {
            return Task.Run(() => {
                try {
                    Log.Info("Checking for updates...");

                    // Both files are fetched even for a stable build, so a failure of either ends
                    // the check with false.
                    IniData updDownloadedData               = GetLatestVerData(Constants.UpdateFileAddress);
                    IniData updPrereleaseDownloadedData     = GetLatestVerData(Constants.PrereleaseUpdateFileAddress);

                    AppVersion stableVersion                = Parse(GetLatestVerRawVersion(updDownloadedData));
                    AppVersion prereleaseVersion            = Parse(GetLatestVerRawVersion(updPrereleaseDownloadedData));

                    bool updateAvailable                    = false;
                    IniData usedUpdData                     = null;

                    switch (LocalVersion.ReleaseType) {
                        case ReleaseType.Alpha:
                        case ReleaseType.Beta:
                            // E.g. local 1.2.0-beta.3 against remote 1.2.0-beta.4 is an update,
                            // and against 1.2.0-rc.1 as well, since unknown types parse as Stable;
                            // 1.2.0-alpha.9 is not, since Alpha < Beta.
                            if (LocalVersion.Base == prereleaseVersion.Base) {
                                if (LocalVersion.ReleaseType < prereleaseVersion.ReleaseType ||
                                    (LocalVersion.ReleaseType == prereleaseVersion.ReleaseType &&
                                     LocalVersion.Prerelease < prereleaseVersion.Prerelease)) {
                                    updateAvailable = true;
                                    usedUpdData     = updPrereleaseDownloadedData;
                                }
                            }
                            // Checked after the prerelease test, so a stable offer replaces a
                            // prerelease one; <= means 1.2.0-beta.3 is offered stable 1.2.0 with
                            // the same base.
                            if (LocalVersion.Base <= stableVersion.Base) {
                                updateAvailable     = true;
                                usedUpdData         = updDownloadedData;
                            }
                            break;

                        case ReleaseType.Stable:
                            // A stable build is offered only a strictly newer base; prerelease
                            // files are ignored.
                            if (LocalVersion.Base < stableVersion.Base) {
                                updateAvailable     = true;
                                usedUpdData         = updDownloadedData;
                            }
                            break;
                    }

                    if (updateAvailable) {
                        RemoteVersion               = GetLatestVerRawVersion(usedUpdData);
                        ChangelogPath               = GetLatestVerChangelog(usedUpdData);
                        DownloadPath                = GetLatestVerDownload(usedUpdData);
                        Log.Info("Version " + RemoteVersion + " is available!");
                        return true;
                    }

                    Log.Info("No updates found.");
                    return false;
                } catch (Exception) {
                    Log.Warn("Couldn't obtain the version number from the server!");
                }
                return false;
            });
        }

        private static IniData GetLatestVerData(string latestVerUrl) {
            WebClient webClient = new WebClient();
            string contents     = webClient.DownloadString(latestVerUrl);
            // The downloaded text is parsed as INI, and the helpers below read its "latestver"
            // section.
            return new IniDataParser().Parse(contents);
        }

        private static string GetLatestVerRawVersion(IniData data) {
            return data["latestver"]["Ver"];
        }

        private static string GetLatestVerChangelog(IniData data) {
            return data["latestver"]["Changelog"];
        }

        private static string GetLatestVerDownload(IniData data) {
            return data["latestver"]["Download"];
        }

        private static AppVersion Parse(string rawVersionStr) {
            if (rawVersionStr.Contains('-')) {
                int dashIndex           = rawVersionStr.IndexOf('-');
                Version baseVer         = Version.Parse(rawVersionStr.Substring(0, dashIndex));
                int lastDotIndex        = rawVersionStr.LastIndexOf('.');
                if (!Enum.TryParse(rawVersionStr.Substring(dashIndex + 1, lastDotIndex - dashIndex - 1),
                                   true,
                                   out ReleaseType releaseType)) {
                    releaseType         = ReleaseType.Stable;
                }
                uint preRelease         = UInt32.Parse(rawVersionStr.Substring(lastDotIndex + 1));
                return new AppVersion(baseVer, releaseType, preRelease);
            } else {
                return new AppVersion(Version.Parse(rawVersionStr), ReleaseType.Stable, 0);
            }
        }

        /// <summary>
        /// Reads the FileVersion resource of the executable that contains this code.
        /// </summary>
        public static string GetLocalRawVersionString()
            => FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
    }
}
