/*
 * Describes an ARM64 target board: its user-facing names, the Windows build range it accepts, the
 * GitHub sources for its driver and UEFI packages, and the boot files a UEFI package must contain.
 * Each getter builds a new list or source object on every call, so a caller that changes a
 * returned value does not affect later reads.
 */
using System.Collections.Generic;

namespace VeldaRix.Setup.Prerequisites.Devices
{
    public class RPi3_ARM64 : Device
    {
        // Properties
        public override string DisplayName { get { return "Raspberry Pi 2/3"; } }
        public override string DisplayShortName { get { return "RPi3-ARM64"; } }
        public override List<string> SupportedModelsName { get { return new List<string>() { "Pi 2: [rev 1.2]", "Pi 3: [B, B+]" }; } }
        public override bool ExperimentalSupport { get { return false; } }
        public override ImageEdition.Architecture CPUArch { get { return ImageEdition.Architecture.ARM64; } }

        /// <summary>
        /// Device documents this pair, 18362 to 25163, as the build bounds used to check whether a
        /// Windows image suits this board.
        /// </summary>
        public override int MinBuildSupported { get { return 18362; } }
        public override int MaxBuildSupported { get { return 25163; } }

        /// <summary>
        /// True means images for this board need the GPT workaround, which FfuMetadata.Parse flags
        /// for a bare "GPT" tag.
        /// </summary>
        public override bool RequiresGptWorkaround { get { return true; } }

        public override GithubPackageSource DriversPackageSource
        {
            get
            {
                return new GithubPackageSource("galrerix/RPi-Windows-Drivers", "RPi3_Windows_ARM64");
            }
        }

        public override GithubPackageSource UEFIPackageSource
        {
            get
            {
                return new GithubPackageSource("pftf/RPi3");
            }
        }

        /// <summary>
        /// When assigned to UEFIPackage.BootloaderFiles, each of these four names must exist at the
        /// root of the extracted package for CheckIfValid to pass.
        /// </summary>
        public override List<string> BootloaderFiles
        {
            get
            {
                return new List<string>
                {
                    "bootcode.bin",
                    "start.elf",
                    "fixup.dat",
                    "config.txt"
                };
            }
        }
    }
}
