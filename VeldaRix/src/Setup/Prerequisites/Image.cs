using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using VeldaRix.Exceptions;

namespace VeldaRix.Setup.Prerequisites
{
    /// <summary>
    /// A Windows image chosen by the user. For an ISO, Path stays null until Mount finds the WIM or
    /// ESD inside it.
    /// </summary>
    public class Image
    {
        public enum ImageType
        {
            ISO,
            WIM,
            ESD,
            FFU
        }

        private static Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The image file that editions are read from; InitialPath keeps the file the user picked,
        /// such as the ISO itself.
        /// </summary>
        public string Path { get; private set; }
        public ImageType Type { get; private set; }
        public string InitialPath { get; private set; }

        /// <summary>
        /// Root of the mounted ISO, such as "E:\", and null when it is not mounted.
        /// </summary>
        public string ISOMountPath { get; private set; }

        /// <summary>
        /// Name of WIM image filenames to search for inside of .ISO images.
        /// The main Windows image file used during installation.
        /// </summary>
        public static string[] PossibleWimFilenamesFromISO
        {
            get
            {
                // The order sets the preference: install.wim is used when both files exist in the
                // sources folder.
                return new[]
                {
                    "install.wim",
                    "install.esd"
                };
            }
        }

        public static string WimDirectoryFromISO
        {
            get
            {
                return "sources";
            }
        }

        /// <summary>
        /// For an ISO, Path stays null here, so Mount must run before the image is read.
        /// </summary>
        public Image(string path, ImageType type)
        {
            InitialPath = path;
            Type = type;

            // Set Path to the will image immediately as long as it does not need to be mounted.
            if (type != ImageType.ISO)
                Path = path;
        }

        /// <summary>
        /// Takes the first candidate that exists under ISOMountPath. If none exists it throws, so
        /// an ISO without a Windows image fails the mount.
        /// </summary>
        private void FindAndSetWimPath(string isoPath)
        {
            foreach (string filename in Image.PossibleWimFilenamesFromISO)
            {
                // Form the Windows image path
                var possibleImagePath = System.IO.Path.Combine(ISOMountPath, WimDirectoryFromISO, filename);

                // Handle the first possible .wim/.esd image
                if (File.Exists(possibleImagePath))
                {
                    Log.Info($"Found WIM image: {possibleImagePath}");
                    Path = possibleImagePath;
                    break;
                }
            }

            if (Path == null)
                throw new InvalidImageException("The Windows image couldn't be found!");
        }

        /// <summary>
        /// Mounts the ISO image to extract WIM image.
        /// </summary>
        public async Task Mount()
        {
            // Only ISO images can be mounted; the other types already have a usable Path.
            if (Type != ImageType.ISO)
                throw new ImageException($"{Type} image type can't be mounted.");

            await Task.Run(() =>
            {
                Log.Info("Mounting the ISO image...");
                
                using (var powerShell = System.Management.Automation.PowerShell.Create())
                {
                    // Mount the disk image
                    var cmd = powerShell.AddCommand("Mount-DiskImage");
                    cmd.AddParameter("ImagePath", InitialPath);
                    // Invoked on its own so the image is attached before it is queried below.
                    cmd.Invoke();

                    // Retrieve the disk image, then volume associated with it to find the drive letter to
                    // fetch the Windows image file path from.
                    powerShell.Commands.Clear();
                    var pipeline = powerShell.Runspace.CreatePipeline();

                    // Get-DiskImage piped into Get-Volume returns the volume the mounted image
                    // exposes.
                    var getImage = new System.Management.Automation.Runspaces.Command("Get-DiskImage");
                    getImage.Parameters.Add("ImagePath", InitialPath);
                    pipeline.Commands.Add(getImage);

                    pipeline.Commands.Add("Get-Volume");
                    var result = pipeline.Invoke();

                    // Takes the first volume, so a DriveLetter of "E" gives an ISOMountPath of
                    // "E:\".
                    ISOMountPath = result[0].Members["DriveLetter"].Value + @":\";
                    Log.Info($"ISO file mounted on: {ISOMountPath}");
                    FindAndSetWimPath(ISOMountPath);
                }
            });
        }

        /// <summary>
        /// Unmounts the ISO image.
        /// </summary>
        public async Task Unmount()
        {
            // Like Mount, this accepts only ISO images.
            if (Type != ImageType.ISO)
                throw new ImageException($"{Type} image type can't be unmounted.");

            await Task.Run(() =>
            {
                Log.Info("Unmounting the ISO image...");

                using (var powerShell = System.Management.Automation.PowerShell.Create())
                {
                    // Unmount the disk image
                    powerShell.AddCommand("Dismount-DiskImage").AddParameter("ImagePath", InitialPath);
                    powerShell.Invoke();
                    powerShell.Commands.Clear();
                }

                // Cleared so the old mount root is not used after dismounting.
                ISOMountPath = null;
                Log.Info("The ISO image has been unmounted!");
            });
        }

        // Retrieve Windows images (editions) from a WIM file
        public Task<List<ImageEdition>> GetImageEditions()
        {
            return Wrappers.DISMWrapper.GetImageEditions(this);
        }
    }
}
