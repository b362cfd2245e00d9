using System;
using VeldaRix.Exceptions;

namespace VeldaRix.Setup.Prerequisites
{
    /// <summary>
    /// Install settings derived from the text stored in an FFU.
    /// </summary>
    public class FfuMetadata
    {
        public PartitionScheme PartitionScheme { get; set; }
        public bool HasGptWorkaround { get; set; }
        // Whether the FFU is compacted (will use LZX compression)
        public bool IsCompact { get; set; }
        public ImageEdition.Architecture Architecture { get; set; }

        public FfuMetadata(PartitionScheme partitionScheme, bool hasGptWorkaround, bool isCompact, ImageEdition.Architecture architecture)
        {
            PartitionScheme = partitionScheme;
            HasGptWorkaround = hasGptWorkaround;
            IsCompact = isCompact;
            Architecture = architecture;
        }

        // Basic FFU metadata parsing, returns a FfuMetadata instance based on raw metadata
        public static FfuMetadata Parse(string rawMetadata)
        {
            string signature = "VeldaRix-FFU";
            // Text that does not start with the signature is rejected before any keyword is read.
            if (!rawMetadata.StartsWith(signature))
                throw new UnsupportedImageException("The FFU signature is invalid!");

            PartitionScheme partitionScheme;
            bool hasGptWorkaround = false;
            bool isCompact = false;

            // These are plain substring tests, in this order. "MBR" wins over any GPT tag, and
            // "GPT-Native" must be tested before "GPT", which it contains, or native images would
            // get the workaround.
            if (rawMetadata.Contains("MBR"))
            {
                partitionScheme = PartitionScheme.MBR;
            }
            else if (rawMetadata.Contains("GPT-Native"))
            {
                partitionScheme = PartitionScheme.GPT;
            }
            else if (rawMetadata.Contains("GPT"))
            {
                partitionScheme = PartitionScheme.GPT;
                // A bare "GPT" tag means the workaround is needed, so "VeldaRix-FFU GPT" gives GPT
                // with the workaround.
                hasGptWorkaround = true;
            }
            else
            {
                throw new UnsupportedImageException("The FFU metadata is invalid!");
            }

            // Without "Compact" the image counts as uncompressed; IsCompact later sets
            // UseLZXCompression.
            if (rawMetadata.Contains("Compact")) isCompact = true;

            // NOTE: ARM64 at the moment is the default architecture
            ImageEdition.Architecture architecture = ImageEdition.Architecture.ARM64;
            // Only "ARM32" overrides the default; any other text keeps ARM64.
            if (rawMetadata.Contains("ARM32")) architecture = ImageEdition.Architecture.ARM32;

            return new FfuMetadata(partitionScheme, hasGptWorkaround, isCompact, architecture);
        }
    }
}
