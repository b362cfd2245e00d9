/*
 * Holds the partition scheme, deployer and other settings for one installation;
 * FfuImageEdition.GetInstallOptions fills three of them from FFU metadata.
 */
namespace VeldaRix.Setup.Prerequisites
{
    // Supported partition schemes
    public enum PartitionScheme
    {
        GPT,
        MBR
    }

    // Any other installation options
    public class InstallOptions
    {
        public PartitionScheme PartitionScheme { get; set; }
        public ImageDeployer ImageDeployer { get; set; }

        public uint MemoryLimit { get; set; }
        public bool UseLZXCompression;
        public bool RecoveryEnabled { get; set; }

        public InstallOptions() { }
    }
}
