/*
 * Describes a second ARM64 target board: its user-facing names, accepted Windows build range,
 * GitHub driver and UEFI package sources, and required boot files. Every getter returns a freshly
 * built object on each call.
 */
using System.Collections.Generic;

namespace VeldaRix.Setup.Prerequisites.Devices
{
    public class RPi4_ARM64 : Device
    {
        // Properties
        public override string DisplayName { get { return "Raspberry Pi 4 / 400"; } }
        public override string DisplayShortName { get { return "RPi4-ARM64"; } }
        public override List<string> SupportedModelsName { get { return new List<string>() { "B" }; } }
        public override bool ExperimentalSupport { get { return false; } }
        public override ImageEdition.Architecture CPUArch { get { return ImageEdition.Architecture.ARM64; } }

        /// <summary>
        /// The lower bound of 19041 is above the RPi3_ARM64 entry's 18362, so builds from 18362 up
        /// to 19040 fit that board but not this one.
        /// </summary>
        public override int MinBuildSupported { get { return 19041; } }
        public override int MaxBuildSupported { get { return 25163; } }

        /// <summary>
        /// False: unlike the RPi3_ARM64 entry, images for this board need no GPT workaround.
        /// </summary>
        public override bool RequiresGptWorkaround { get { return false; } }

        public override GithubPackageSource DriversPackageSource
        {
            get
            {
                return new GithubPackageSource("galrerix/RPi-Windows-Drivers", "RPi4_Windows_ARM64");
            }
        }

        public override GithubPackageSource UEFIPackageSource
        {
            get
            {
                return new GithubPackageSource("pftf/RPi4");
            }
        }

        /// <summary>
        /// Three names with no bootcode.bin, and each must sit at the extracted package root when
        /// this list is given to UEFIPackage.BootloaderFiles.
        /// </summary>
        public override List<string> BootloaderFiles
        {
            get
            {
                return new List<string>
                {
                    "start4.elf",
                    "fixup4.dat",
                    "config.txt"
                };
            }
        }
    }
}
