/*
 * Holds the program's names, update-server addresses and folder paths as static fields, computed
 * once when the class is first used. The web addresses are built by appending to SiteAddress, and
 * the folder paths by combining with AppPath.
 */
using System;
using System.IO;
using System.Reflection;

namespace VeldaRix {
    public static class Constants {
        public static readonly    string    AppName                     = "Windows on Raspberry";
        public static readonly    string    ShortAppName                = "VeldaRix";
        /// <summary>
        /// An environment variable overrides the built-in site address. It should end with a slash,
        /// because the addresses below append their paths directly.
        /// </summary>
        public static readonly    string    SiteAddress                 = Environment.GetEnvironmentVariable("VELDARIX_SITE_ADDRESS") ?? "https://www.project-site.example/";
        public static readonly    string    SiteContributeAddress       = SiteAddress + "contribute";
        public static readonly    string    UpdateFileAddress           = SiteAddress + "dldserv/veldarix/latestver";
        /// <summary>
        /// The pre-release file sits at the stable address with "_prerelease" added to the end.
        /// </summary>
        public static readonly    string    PrereleaseUpdateFileAddress = UpdateFileAddress + "_prerelease";

        /// <summary>
        /// Must equal a language file name without its extension. Locale.LoadFallbackLanguage
        /// throws if no loaded language has this code.
        /// </summary>
        public static readonly    string    DefaultLang                 = "en-US";

        /// <summary>
        /// Every path below is based on the folder of the running executable, not on the working
        /// directory.
        /// </summary>
        public static             string    AppPath                     = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        /// <summary>
        /// These paths are computed from AppPath at type initialization, so assigning AppPath later
        /// does not change them.
        /// </summary>
        public static readonly    string    LogsPath                    = Path.Combine(AppPath, "logs");
        public static readonly    string    AssetsPath                  = Path.Combine(AppPath, "assets");
        public static readonly    string    AssetsImagesPath            = Path.Combine(AssetsPath, "images");
        public static readonly    string    LanguagePath                = Path.Combine(AppPath, "lang");
        public static readonly    string    ConfigFile                  = Path.Combine(AppPath, "settings.ini");
        public static readonly    string    TempPath                    = Path.Combine(AppPath, "temp");
        public static readonly    string    TempWIMGAPIPath             = Path.Combine(TempPath, "wim");
        public static readonly    string    ResPath                     = Path.Combine(AppPath, "res");
    }
}
