using System.IO;
using System.Threading.Tasks;

namespace VeldaRix.Setup.Prerequisites
{
    /// <summary>
    /// Represents the Boot Configuration file (config.txt) used by the BDM
    /// </summary>
    public class BootConfig
    {
        /// <summary>
        /// Name the boot config must have on the boot partition, whatever the source file is
        /// called.
        /// </summary>
        public static readonly string RequiredFilename = "config.txt";

        /// <summary>
        /// Gets or sets the absolute path of the file
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Creates a new boot config object and sets the file path
        /// </summary>
        /// <param name="path">The absolute path of the boot config file</param>
        public BootConfig(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Reads the file contents synchronously
        /// </summary>
        public string Read()
        {
            return File.ReadAllText(Path);
        }

        /// <summary>
        /// Reads the file contents asynchronously
        /// </summary>
        public async Task<string> ReadAsync()
        {
            return await Task.Run(() => Read());
        }

        /// <summary>
        /// Writes contents to the file synchronously
        /// </summary>
        public void Write(string contents)
        {
            // CRLF is converted to LF before writing, so the file always holds LF line endings and
            // readers split on '\n'.
            File.WriteAllText(Path, contents.Replace("\r\n", "\n"));
        }

        /// <summary>
        /// Writes contents to the file asynchronously
        /// </summary>
        public async Task WriteAsync(string contents)
        {
            await Task.Run(() => Write(contents));
        }
    }
}
