/*
 * Checks that an extracted UEFI package holds each file named in BootloaderFiles, usually copied
 * from the target device.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace VeldaRix.Setup.Prerequisites
{
    public class UEFIPackage : Package
    {
        public UEFIPackage(string filePath) : base(filePath) { }
        public UEFIPackage(string filePath, string extractedPath) : base(filePath, extractedPath) { }

        public List<string> BootloaderFiles { get; set; }

        /// <summary>
        /// Returns false at the first name not found directly under ExtractedPath. BootloaderFiles
        /// must be set before calling, and an empty list passes.
        /// </summary>
        public override Task<bool> CheckIfValid()
        {
            return Task.Run(() =>
            {
                foreach (string file in BootloaderFiles)
                {
                    if (!File.Exists(Path.Combine(ExtractedPath, file)))
                        return false;
                }
                return true;
            });
        }
    }
}
