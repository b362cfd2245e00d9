/*
 * Runs dism.exe to apply an FFU image to a physical drive and turns its text output into whole
 * percentages for a progress callback. Run picks the executable: the folder set as DismPath in the
 * config when DISMWrapper.IsLoadedFromCustomPath is set and dism.exe is there, and the system copy
 * otherwise. ApplyFfuImage stores its callback in a static field that InvokeProgressCallback reads
 * for each output line, so all applies share that one field.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using NLog;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Utils;

namespace VeldaRix.Wrappers {
    class DISMCmdWrapper {
        private static Logger                 Log                = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Captures the number before a percent sign, e.g. "57.3%" gives "57.3"; the unescaped dot
        /// accepts any single character between the digit runs.
        /// </summary>
        private static readonly Regex         progressRegex      = new Regex("(\\d*.\\d*)%");
        private static ProgressCallback       progressCallback;

        public static async Task Run(string                                 args,
                                     ProcessWrapper.ProcessOutputCallback   processOutputCallback) {
            // Config.Load must have run, since Read indexes the loaded data.
            string DISM_Path    = Config.Read("DismPath");
            string FinalPath    = String.Empty;

            if (DISMWrapper.IsLoadedFromCustomPath && File.Exists(Path.Combine(DISM_Path, "dism.exe"))) {
                FinalPath       = Path.Combine(DISM_Path, "dism.exe");
            } else if (Environment.Is64BitOperatingSystem) {
                // On a 64-bit OS the native copy is chosen, through Sysnative for a 32-bit process.
                FinalPath       = Path.Combine(Platform.GetSysFolderPath(), "dism.exe");
            } else {
                // Used on a 32-bit OS, where System32 holds the only copy.
                FinalPath       = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "System32", "dism.exe");
            }

            var pw              = new ProcessWrapper(FinalPath, args, true);

            await pw.Execute(processOutputCallback);
        }

        public static async Task ApplyFfuImage(Image            image,
                                               Disk             disk,
                                               ProgressCallback callback) {
            progressCallback    = callback;
            // disk.Index selects the device path, e.g. Index 2 gives \\.\PhysicalDrive2.
            await Run($"/apply-ffu /ImageFile=\"{image.Path}\" /ApplyDrive:\\\\.\\PhysicalDrive{disk.Index}",
                      InvokeProgressCallback);
        }

        private static void InvokeProgressCallback(string DismOutput) {
            // Lines without a percentage are ignored without calling the callback.
            Match m             = progressRegex.Match(DismOutput);
            if (m.Success) {
                string percentage           = m.Groups[1].Value;
                try {
                    // DISM output percentages are rounded, so 57.3% is reported as 57.
                    uint roundedPercentage  = Convert.ToUInt32(Convert.ToDouble(percentage));
                    progressCallback.Invoke(roundedPercentage);
                    return;
                } catch (FormatException e) {
                    Log.Warn($"Failed to get the percentage (value: {percentage})");
                    Log.Warn(e);
                }
            }
        }
    }
}
