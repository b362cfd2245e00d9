/*
 * Describes Raspberry Pi 2 and 3 boards as an experimental ARM32 setup target by overriding
 * Device's properties with fixed values. These cover names, models, build range, GPT workaround,
 * package sources and boot files.
 */
namespace VeldaRix.Setup.Prerequisites.Devices
{
    public class RPi3_ARM32 : Device
    {
        public override string DisplayName { get { return "Raspberry Pi 2/3"; } }
        public override string DisplayShortName { get { return "RPi-ARM32"; } }
        /// <summary>
        /// A new list is built on every read, so changes a caller makes do not carry over to later
        /// reads.
        /// </summary>
        public override System.Collections.Generic.List<string> SupportedModelsName { get { return new System.Collections.Generic.List<string>() { "Pi 2: [rev 1.1, rev 1.2]", "Pi 3: [B, B+]" }; } }
        public override bool ExperimentalSupport { get { return true; } }

        public override ImageEdition.Architecture CPUArch { get { return ImageEdition.Architecture.ARM32; } }
        /// <summary>
        /// With the maximum below, this sets the build range 0 to 25163 for this device.
        /// </summary>
        public override int MinBuildSupported { get { return 0; } }
        public override int MaxBuildSupported { get { return 25163; } }
        /// <summary>
        /// The Pi 2/3 firmware needs the GPT workaround, as for RPi3_ARM64.
        /// </summary>
        public override bool RequiresGptWorkaround { get { return true; } }

        /// <summary>
        /// The second argument selects the ARM32 driver package, while the UEFI source passes only
        /// a repository.
        /// </summary>
        public override GithubPackageSource DriversPackageSource { get { return new GithubPackageSource("galrerix/RPi-Windows-Drivers", "RPi3_Windows_ARM32"); } }
        public override GithubPackageSource UEFIPackageSource { get { return new GithubPackageSource("galrerix/RPi-UEFI"); } }
        /// <summary>
        /// These are the firmware boot files by name; like the other lists, it is rebuilt on each
        /// access.
        /// </summary>
        public override System.Collections.Generic.List<string> BootloaderFiles { get { return new System.Collections.Generic.List<string>() { "bootcode.bin", "start.elf", "fixup.dat", "config.txt" }; } }
    }
}
