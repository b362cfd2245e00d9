/*
 * Validates and inspects an extracted driver package, running each file scan on a thread-pool
 * task.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace VeldaRix.Setup.Prerequisites
{
    public class DriversPackage : Package
    {
        public DriversPackage(string filePath) : base(filePath) { }
        public DriversPackage(string filePath, string extractedPath) : base(filePath, extractedPath) { }

        /// <summary>
        /// Valid when at least one .inf file exists anywhere below ExtractedPath, which must
        /// already be set by ExtractToDir or the two-argument constructor.
        /// </summary>
        public override Task<bool> CheckIfValid()
        {
            return Task.Run(() =>
            {
                // Get and check if any of the driver installer files (with .inf extension) exists
                return Directory.GetFiles(ExtractedPath, "*.inf", SearchOption.AllDirectories).Any();
            });
        }

        /// <summary>
        /// Returns the .htm files directly inside the licenses folder, or null when that folder
        /// can't be read, for example when it is missing, so callers must check for null.
        /// </summary>
        public Task<FileInfo[]> GetLicenseFiles()
        {
            return Task.Run(() =>
            {
                try
                {
                    return new DirectoryInfo(Path.Combine(ExtractedPath, "licenses")).GetFiles("*.htm");
                }
                catch
                {
                    return null;
                }
            });
        }
    }
}
