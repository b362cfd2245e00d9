/*
 * Extends an image edition with metadata parsed from an FFU, and turns that metadata into install
 * options for the DISM FFU deployer.
 */
namespace VeldaRix.Setup.Prerequisites
{
    public class FfuImageEdition : ImageEdition
    {
        public FfuMetadata FfuMetadata { get; set; }

        public FfuImageEdition(
            uint index, string name, Architecture arch, uint majorVersion,
            uint minorVersion, uint buildNumber, uint spBuildNumber,
            FfuMetadata ffuMetadata)
            : base (index, name, arch, majorVersion, minorVersion, buildNumber, spBuildNumber)
        {
            FfuMetadata = ffuMetadata;
        }

        /// <summary>
        /// Sets only the deployer, partition scheme and LZX flag, so the other options keep their
        /// defaults, such as MemoryLimit 0 and RecoveryEnabled false. FfuMetadata must be set
        /// before calling.
        /// </summary>
        public InstallOptions GetInstallOptions()
        {
            // Most of the options are irrelevant and unused with FFUs
            return new InstallOptions()
            {
                ImageDeployer = ImageDeployer.DismFfuProvider,
                PartitionScheme = FfuMetadata.PartitionScheme,
                UseLZXCompression = FfuMetadata.IsCompact,
            };
        }
    }
}
