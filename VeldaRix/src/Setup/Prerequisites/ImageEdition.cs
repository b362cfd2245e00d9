namespace VeldaRix.Setup.Prerequisites
{
    /// <summary>
    /// One image (edition) of a Windows image file, as DISM describes it.
    /// </summary>
    public class ImageEdition
    {
        public enum Architecture
        {
            x86,
            AMD64,
            ARM32,
            ARM64,
            Unknown
        }

        /// <summary>
        /// The image index inside the file, starting at 1.
        /// </summary>
        public uint Index { get; }
        public string Name { get; }
        public Architecture Arch { get; }
        public uint BuildNumber { get; }
        public uint SPBuildNumber { get; }

        /// <summary>
        /// The major and minor versions are not kept; devices and the setup only look at the build.
        /// </summary>
        public ImageEdition(uint index, string name, Architecture arch, uint majorVersion, uint minorVersion, uint buildNumber, uint spBuildNumber)
        {
            Index = index;
            Name = name;
            Arch = arch;
            BuildNumber = buildNumber;
            SPBuildNumber = spBuildNumber;
        }
    }
}
