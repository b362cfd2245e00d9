// Stands in for Microsoft.Dism's DismApi (Windows' DISM API): image information of a WIM or ESD
// (through Debian's wimlib) and of an FFU in the stand-in machine's format (a zip holding ffu.ini);
// drivers of an offline Windows folder; mounting an image into a folder and writing it back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Wimlib;

namespace Microsoft.Dism
{
    public static class DismApi
    {
        private static bool initialized;

        private class Mount
        {
            public string ImagePath;
            public int Index;
            public bool ReadOnly;
        }

        // Mounted images by the full path of their mount folder.
        private static readonly Dictionary<string, Mount> mounts = new Dictionary<string, Mount>();

        /// <summary>
        /// The logLevel argument is ignored here and no log is written, whereas Microsoft.Dism's
        /// Initialize sets the level at which DISM logs.
        /// </summary>
        public static void Initialize(DismLogLevel logLevel)
        {
            initialized = true;
        }

        public static void Shutdown()
        {
            CheckInitialized();
            initialized = false;
        }

        private static void CheckInitialized()
        {
            if (!initialized)
                throw new InvalidOperationException("DismApi.Initialize has not been called.");
        }

        public static DismImageInfoCollection GetImageInfo(string imageFilePath)
        {
            CheckInitialized();
            byte[] magic = new byte[4];
            using (var file = File.OpenRead(imageFilePath))
                file.Read(magic, 0, 4);
            if (magic[0] == 'P' && magic[1] == 'K' && magic[2] == 3 && magic[3] == 4)
                return new DismImageInfoCollection(new[] { GetFfuInfo(imageFilePath) });

            var list = new List<DismImageInfo>();
            IntPtr wim = WimlibNative.Open(imageFilePath, 0, null);
            try
            {
                int count = WimlibNative.ImageCount(wim);
                for (int i = 1; i <= count; i++)
                {
                    Func<string, string> property = name => WimlibNative.ImageProperty(wim, i, "WINDOWS/" + name);
                    Func<string, int> number = name => property(name) == null ? 0 : int.Parse(property(name), CultureInfo.InvariantCulture);
                    string language = property("LANGUAGES/DEFAULT") ?? property("LANGUAGES/LANGUAGE");
                    list.Add(new DismImageInfo
                    {
                        ImageIndex = i,
                        ImageName = WimlibNative.ImageName(wim, i) ?? string.Empty,
                        ImageDescription = WimlibNative.ImageDescription(wim, i) ?? string.Empty,
                        // A WIM without WINDOWS/ARCH gets -1, which is none of the named values.
                        Architecture = (DismProcessorArchitecture)(property("ARCH") == null ? -1 : number("ARCH")),
                        ProductVersion = new Version(number("VERSION/MAJOR"), number("VERSION/MINOR"), number("VERSION/BUILD"), number("VERSION/SPBUILD")),
                        EditionId = property("EDITIONID"),
                        DefaultLanguage = language == null ? CultureInfo.InvariantCulture : new CultureInfo(language)
                    });
                }
            }
            finally
            {
                WimlibNative.Free(wim);
            }
            return new DismImageInfoCollection(list);
        }

        /// <summary>The one image of a stand-in FFU, from the [Image] section of its ffu.ini.</summary>
        private static DismImageInfo GetFfuInfo(string path)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                ZipArchiveEntry entry = zip.GetEntry("ffu.ini");
                if (entry == null)
                    throw new InvalidDataException(path + " holds no ffu.ini.");
                using (var reader = new StreamReader(entry.Open()))
                {
                    string section = null, line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        line = line.Trim();
                        int eq = line.IndexOf('=');
                        if (line.StartsWith("["))
                            section = line.Trim('[', ']');
                        else if (section == "Image" && eq > 0)
                            values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
            string value;
            return new DismImageInfo
            {
                ImageIndex = 1,
                ImageName = values["Name"],
                ImageDescription = values.TryGetValue("Description", out value) ? value : string.Empty,
                // ffu.ini names no architecture (the program reads it from the name).
                Architecture = (DismProcessorArchitecture)(-1),
                ProductVersion = new Version(values["Version"]),
                EditionId = values["EditionId"],
                DefaultLanguage = new CultureInfo(values["Language"])
            };
        }

        public static DismSession OpenOfflineSession(string imagePath)
        {
            CheckInitialized();
            if (!Directory.Exists(Path.Combine(imagePath, "Windows")))
                throw new DirectoryNotFoundException("No offline Windows image at " + imagePath);
            return new DismSession(imagePath);
        }

        private static string InfFolder(DismSession session)
        {
            return Path.Combine(session.ImagePath, "Windows", "INF");
        }

        private static string DriverStore(DismSession session)
        {
            return Path.Combine(session.ImagePath, "Windows", "System32", "DriverStore", "FileRepository");
        }

        /// <summary>
        /// Copies the .inf and the other files of its folder into the image's driver store (folder
        /// "name.inf_oemN") and publishes the .inf as Windows/INF/oemN.inf, N the next free number.
        /// </summary>
        public static void AddDriver(DismSession session, string driverPath, bool forceUnsigned)
        {
            // forceUnsigned is ignored and no signature is checked here, whereas DISM can refuse
            // an unsigned driver unless forceUnsigned is set.
            CheckInitialized();
            if (!File.Exists(driverPath) || !driverPath.EndsWith(".inf", StringComparison.OrdinalIgnoreCase))
                throw new FileNotFoundException("No driver .inf file at " + driverPath, driverPath);
            Directory.CreateDirectory(InfFolder(session));
            int n = 0;
            while (File.Exists(Path.Combine(InfFolder(session), "oem" + n + ".inf")))
                n++;
            string published = "oem" + n;
            string store = Path.Combine(DriverStore(session), Path.GetFileName(driverPath).ToLowerInvariant() + "_" + published);
            Directory.CreateDirectory(store);
            // Every file in the .inf's folder is copied, not only the files the .inf lists, which
            // are the ones DISM stages.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(Path.GetFullPath(driverPath))))
                File.Copy(file, Path.Combine(store, Path.GetFileName(file)), true);
            File.Copy(driverPath, Path.Combine(InfFolder(session), published + ".inf"));
        }

        /// <summary>The published (oemN.inf) drivers; allDrivers adds the image's other .inf files.</summary>
        public static DismDriverPackageCollection GetDrivers(DismSession session, bool allDrivers)
        {
            CheckInitialized();
            var list = new List<DismDriverPackage>();
            if (Directory.Exists(InfFolder(session)))
            {
                foreach (string inf in Directory.GetFiles(InfFolder(session), allDrivers ? "*.inf" : "oem*.inf").OrderBy(f => f, StringComparer.Ordinal))
                    list.Add(new DismDriverPackage(Path.GetFileName(inf)));
            }
            return new DismDriverPackageCollection(list);
        }

        public static void RemoveDriver(DismSession session, string driverPath)
        {
            CheckInitialized();
            string inf = Path.Combine(InfFolder(session), driverPath);
            if (!File.Exists(inf))
                throw new FileNotFoundException("No published driver " + driverPath, driverPath);
            File.Delete(inf);
            if (Directory.Exists(DriverStore(session)))
            {
                foreach (string store in Directory.GetDirectories(DriverStore(session), "*_" + Path.GetFileNameWithoutExtension(driverPath)))
                    Directory.Delete(store, true);
            }
        }

        /// <summary>Extracts image imageIndex of the WIM into the (existing) folder mountPath.</summary>
        public static void MountImage(string imageFilePath, string mountPath, int imageIndex, bool readOnly, DismProgressCallback progressCallback)
        {
            CheckInitialized();
            string key = Path.GetFullPath(mountPath);
            // The folder need not be empty here, whereas DISM refuses to mount into a folder that
            // holds files.
            if (!Directory.Exists(key))
                throw new DirectoryNotFoundException("No mount folder " + mountPath);
            // Mounts are known only to this process through the mounts dictionary, whereas DISM's
            // mounts outlive the process and are listed for any caller.
            lock (mounts)
            {
                if (mounts.ContainsKey(key))
                    throw new InvalidOperationException("An image is already mounted at " + mountPath);
            }
            IntPtr wim = WimlibNative.Open(imageFilePath, 0, (msg, info) => Report(progressCallback, WimlibNative.BytesPercent(msg, info)));
            try
            {
                WimlibNative.Extract(wim, imageIndex, key, 0);
            }
            finally
            {
                WimlibNative.Free(wim);
            }
            lock (mounts)
                mounts[key] = new Mount { ImagePath = Path.GetFullPath(imageFilePath), Index = imageIndex, ReadOnly = readOnly };
            Report(progressCallback, 100);
        }

        /// <summary>
        /// Commit writes the folder back into the same image of the WIM; discard leaves the WIM as it
        /// was. Either way the folder's files stay for the caller to delete.
        /// </summary>
        public static void UnmountImage(string mountPath, bool commitChanges, DismProgressCallback progressCallback)
        {
            CheckInitialized();
            string key = Path.GetFullPath(mountPath);
            Mount mount;
            lock (mounts)
            {
                if (!mounts.TryGetValue(key, out mount))
                    throw new InvalidOperationException("No image is mounted at " + mountPath);
            }
            if (commitChanges)
            {
                if (mount.ReadOnly)
                    throw new InvalidOperationException("The image at " + mountPath + " is mounted read-only.");
                IntPtr wim = WimlibNative.Open(mount.ImagePath, WimlibNative.OpenFlagWriteAccess, (msg, info) => Report(progressCallback, WimlibNative.BytesPercent(msg, info)));
                try
                {
                    WimlibNative.ReplaceImageTree(wim, mount.Index, key);
                }
                finally
                {
                    WimlibNative.Free(wim);
                }
            }
            // The extracted files stay in the folder here, whereas DISM's unmount leaves the mount
            // folder empty.
            lock (mounts)
                mounts.Remove(key);
            Report(progressCallback, 100);
        }

        private static void Report(DismProgressCallback progressCallback, int percent)
        {
            if (percent >= 0 && progressCallback != null)
                progressCallback(new DismProgress(percent, 100));
        }
    }
}
