/*
 * Wraps the managed DISM API for offline Windows image servicing: optionally loading dismapi.dll
 * from a configured folder, adding and removing drivers, listing editions, and mounting or
 * unmounting images. Initialize must run before the other methods, and Shutdown undoes it. Both
 * share the static initialized flag, the custom-path flag and the native module handle. Each
 * servicing method runs its blocking DISM calls on a thread-pool task and turns DISM progress into
 * a 0–100 percent value for the optional ProgressCallback.
 */
using Microsoft.Dism;
using NLog;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using VeldaRix.Setup.Prerequisites;

namespace VeldaRix.Wrappers
{
    class DISMWrapper
    {
        private static Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Guards Initialize and Shutdown, so repeated calls do nothing until the flag flips.
        /// </summary>
        private static bool IsInitialized = false;
        /// <summary>
        /// True only while dismapi.dll was loaded from the configured DismPath folder; Shutdown
        /// resets it to false.
        /// </summary>
        public static bool IsLoadedFromCustomPath = false;

        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string path);
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool FreeLibrary(IntPtr hModule);
        /// <summary>
        /// Handle returned by LoadLibrary for the custom dismapi.dll, or zero when none was loaded
        /// or the load failed.
        /// </summary>
        private static IntPtr DismApiHandle;

        /// <summary>
        /// Initializes the DISM API. This must be called before any other DISM API functions.
        /// </summary>
        public static void Initialize()
        {
            if (IsInitialized)
                return;

            // An empty or missing DismPath setting skips the custom load and leaves DISM to load
            // its library the default way.
            string dismPath = Config.Read("DismPath");
            if (!string.IsNullOrEmpty(dismPath))
            {
                // Loading the module before DismApi.Initialize means later lookups of dismapi.dll
                // by name find this copy, which is already loaded.
                DismApiHandle = LoadLibrary(Path.Combine(dismPath, "dismapi.dll"));

                // A failed load returns zero, so the flag stays false and initialization goes on
                // with the default library.
                IsLoadedFromCustomPath = DismApiHandle != IntPtr.Zero;
                if (IsLoadedFromCustomPath)
                {
                    Log.Debug("DismPath: " + dismPath);
                }
            }
            
            // This runs whether or not the custom load succeeded. IsInitialized is set only after
            // it returns, so a throw here leaves the wrapper uninitialized.
            DismApi.Initialize(DismLogLevel.LogErrorsWarningsInfo);
            IsInitialized = true;
        }

        /// <summary>
        /// Shutdowns the DISM API. If DISM API was previously loaded from a custom path, then it will be reverted to the original path.
        /// </summary>
        public static void Shutdown()
        {
            if (!IsInitialized)
                return;

            // DISM is shut down before its module is released, while the library is still loaded.
            DismApi.Shutdown();

            // Revert to the original path.
            // This is required only when completing the setup.
            // Otherwise, device aggregation and first boot check will fail!
            if (DismApiHandle != IntPtr.Zero)
            {
                bool result = true;
                // FreeLibrary returns false once the module is no longer loaded, so the loop drops
                // every load count the process holds on it, not just the one taken by LoadLibrary.
                while (result)
                {
                    result = FreeLibrary(DismApiHandle);
                }
            }

            // Clearing the handle and both flags lets a later Initialize load the library afresh.
            DismApiHandle = IntPtr.Zero;
            IsInitialized = false;
            IsLoadedFromCustomPath = false;
        }

        /// <summary>
        /// Opens an offline session on the image at imagePath and adds every .inf file found under
        /// driversPath, including subfolders. The true argument is DISM's force-unsigned option.
        /// </summary>
        public static async Task AddDrivers(string driversPath, string imagePath, ProgressCallback progressCallback = null)
        {
            await Task.Run(() =>
            {
                using (DismSession session = DismApi.OpenOfflineSession(imagePath))
                {
                    string[] drivers = Directory.GetFiles(driversPath, "*.inf", SearchOption.AllDirectories);

                    for (uint i = 0; i < drivers.Length; i++)
                    {
                        DismApi.AddDriver(session, drivers[i], true);

                        // The percentage is computed after each driver, so 4 drivers report 25,
                        // 50, 75 and 100. An empty folder adds nothing and reports no progress.
                        progressCallback?.Invoke((uint)((i + 1) * 100 / drivers.Length));
                    }
                }
            });
        }

        /// <summary>
        /// Removes every driver package DISM lists for the offline image. The false argument asks
        /// GetDrivers for third-party drivers only, not the inbox ones.
        /// </summary>
        public static async Task RemoveDrivers(string imagePath)
        {
            await Task.Run(() =>
            {
                using (DismSession session = DismApi.OpenOfflineSession(imagePath))
                {
                    foreach (DismDriverPackage driverPackage in DismApi.GetDrivers(session, false))
                    {
                        DismApi.RemoveDriver(session, driverPackage.PublishedName);
                    }
                }
            });
        }

        /// <summary>
        /// Maps DISM's processor architecture onto the app's enum; any value not listed becomes
        /// Unknown.
        /// </summary>
        private static ImageEdition.Architecture GetImageEditionArch(DismImageInfo imageInfo)
        {
            switch (imageInfo.Architecture)
            {
                case DismProcessorArchitecture.Intel: return ImageEdition.Architecture.x86;
                case DismProcessorArchitecture.AMD64: return ImageEdition.Architecture.AMD64;
                case DismProcessorArchitecture.ARM: return ImageEdition.Architecture.ARM32;
                case DismProcessorArchitecture.ARM64: return ImageEdition.Architecture.ARM64;

                default: return ImageEdition.Architecture.Unknown;
            }
        }

        /// <summary>
        /// Builds a display name for an FFU edition: the image description when one is present,
        /// otherwise a name made from version, edition and language, so major version 10 gives
        /// "Windows 10 &lt;EditionId&gt; (&lt;DefaultLanguage&gt;)".
        /// </summary>
        private static string GetFfuImageName(DismImageInfo imageInfo)
        {
            if (imageInfo.ImageDescription == string.Empty)
            {
                return string.Format("Windows {0} {1} ({2})", imageInfo.ProductVersion.Major, imageInfo.EditionId, imageInfo.DefaultLanguage);
            }
            else
            {
                return imageInfo.ImageDescription;
            }
        }

        /// <summary>
        /// Reads the image's metadata through DISM and returns one ImageEdition per index. The list
        /// is filled inside the task and returned after the task completes.
        /// </summary>
        public static async Task<List<ImageEdition>> GetImageEditions(Image image)
        {
            List<ImageEdition> imageEditions = new List<ImageEdition>();

            await Task.Run(() =>
            {
                DismImageInfoCollection dismImageInfo = DismApi.GetImageInfo(image.Path);

                // An FFU is treated as a single edition. Only the first DISM entry is read, its
                // ImageName is parsed as FFU metadata, and the architecture comes from that
                // metadata rather than from DISM's architecture field.
                if (image.Type == Image.ImageType.FFU)
                {
                    DismImageInfo imageInfo = dismImageInfo[0];
                    FfuMetadata ffuMetadata = FfuMetadata.Parse(imageInfo.ImageName);
                    string ffuImageName = GetFfuImageName(imageInfo);
                    ImageEdition.Architecture arch = ffuMetadata.Architecture;
                    ImageEdition ffuImageEdition = new FfuImageEdition(
                        (uint)imageInfo.ImageIndex, ffuImageName,
                        arch,
                        (uint)imageInfo.ProductVersion.Major, (uint)imageInfo.ProductVersion.Minor,
                        (uint)imageInfo.ProductVersion.Build, (uint)imageInfo.ProductVersion.Revision,
                        ffuMetadata);

                    imageEditions.Add(ffuImageEdition);
                }
                else
                {
                    // Other image types yield one edition per DISM entry, each keeping DISM's
                    // index, name, architecture and four-part version.
                    foreach (DismImageInfo imageInfo in dismImageInfo)
                    {
                        ImageEdition.Architecture arch = GetImageEditionArch(imageInfo);
                        ImageEdition imageEdition = new ImageEdition(
                            (uint)imageInfo.ImageIndex, imageInfo.ImageName,
                            arch,
                            (uint)imageInfo.ProductVersion.Major, (uint)imageInfo.ProductVersion.Minor,
                            (uint)imageInfo.ProductVersion.Build, (uint)imageInfo.ProductVersion.Revision);
                    
                        imageEditions.Add(imageEdition);
                    }
                }
                
            });

            return imageEditions;
        }

        /// <summary>
        /// Mounts the given image index into mountPath. The false argument is DISM's read-only
        /// flag, so the mount is writable.
        /// </summary>
        public static async Task MountImage(string imageFilePath, string mountPath, int imageIndex, ProgressCallback progressCallback = null)
        {
            DismProgressCallback dismProgressCallback = delegate (DismProgress dismProgress)
            {
                // DISM progress is scaled to a percentage, so Current 30 of Total 60 reports 50.
                progressCallback?.Invoke((uint)(dismProgress.Current * 100 / dismProgress.Total));
            };

            await Task.Run(() =>
            {
                DismApi.MountImage(imageFilePath, mountPath, imageIndex, false, dismProgressCallback);
            });
        }

        /// <summary>
        /// Unmounts the image at mountPath, saving changes when commitChanges is true and
        /// discarding them otherwise, with the same percentage conversion as MountImage.
        /// </summary>
        public static async Task UnmountImage(string mountPath, bool commitChanges, ProgressCallback progressCallback = null)
        {
            DismProgressCallback dismProgressCallback = delegate (DismProgress dismProgress)
            {
                progressCallback?.Invoke((uint)(dismProgress.Current * 100 / dismProgress.Total));
            };

            await Task.Run(() =>
            {
                DismApi.UnmountImage(mountPath, commitChanges, dismProgressCallback);
            });
        }
    }
}
