/*
 * Drives diskpart.exe by writing a list of commands to a script file and running it with /s. On
 * top of that it builds disk layouts for installation: wiping a disk, converting it to MBR or GPT,
 * creating the boot and Windows partitions, switching the boot partition's type, and assigning
 * letters or extending the Windows partition after an FFU is written. Every step goes through Run,
 * which returns the captured diskpart output and, by ProcessWrapper's default, throws
 * ProcessException when diskpart exits non-zero. Under GPT, CreatePartitions makes BOOT partition
 * 1, MSR partition 2 and Windows partition 3; under MBR, Windows is partition 2. The FFU helpers
 * select these same numbers.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Utils;

namespace VeldaRix.Wrappers
{
    class DiskpartWrapper
    {
        private static Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Each call overwrites the same script file, so a command list must be complete, including
        /// its final exit, before diskpart is launched.
        /// </summary>
        public static async Task<ProcessOutput> Run(string[] commands)
        {
            string Diskpartfilename = string.Empty;
            if (Environment.Is64BitOperatingSystem)
            {
                // On a 64-bit OS this picks the native copy, through Sysnative for a 32-bit
                // process, and the one under System32 otherwise.
                Diskpartfilename = Path.Combine(Platform.GetSysFolderPath(), "diskpart.exe");
            }
            else
            {
                // On a 32-bit OS the native copy is the one under the Windows folder's System32.
                Diskpartfilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "System32", "diskpart.exe");
            }

            string tempScriptPath = Path.Combine(Constants.TempPath, "diskpart.script");

            Log.Debug("Creating diskpart script with the following commands: {0}", string.Join(" , ", commands));
            await Task.Run(() =>
            {
                // Writes one command per line, as diskpart /s expects.
                File.WriteAllLines(tempScriptPath, commands);
            });

            // The script path is quoted so that a temp folder containing spaces still parses as
            // one argument.
            return await new ProcessWrapper(Diskpartfilename, "/s \"" + tempScriptPath + "\"").Execute();
        }

        /// <summary>
        /// clean removes every partition and the partition table from the selected disk.
        /// </summary>
        public static async Task Clean(Disk disk)
        {
            await Run(new string[]
            {
                "select disk " + disk.Index,
                "clean",
                "exit"
            });
        }

        public static async Task CreatePartitions(Disk disk, InstallOptions options)
        {
            // Convert to GPT/MBR
            await ConvertPartitionScheme(disk, options);

            List<string> commands = new List<string>();

            // Create BOOT partition
            commands.Add("select disk " + disk.Index);
            // A 128 MB FAT32 partition labelled BOOT is created first, which makes it partition 1
            // for the boot-type helpers below.
            commands.Add("create partition primary size=128");
            commands.Add("format fs=fat32 quick label=BOOT");
            commands.Add("assign letter=" + disk.BootPartitionLetter);

            if (options.PartitionScheme == PartitionScheme.MBR)
            {
                // MBR firmware boots from the active partition, so BOOT is marked active only
                // under MBR.
                commands.Add("active");
            }

            // Create MSR partition (GPT only)
            if (options.PartitionScheme == PartitionScheme.GPT)
            {
                // The 16 MB Microsoft reserved partition is created only for GPT. It sits between
                // BOOT and Windows and so makes Windows partition 3.
                commands.Add("create partition msr size=16");
            }

            // Create Windows partition
            commands.Add("create partition primary");
            // With no size given, the Windows partition takes all remaining space before getting
            // an NTFS quick format and its letter.
            commands.Add("format fs=ntfs quick label=Windows");
            commands.Add("assign letter=" + disk.WindowsPartitionLetter);

            commands.Add("exit");

            await Run(commands.ToArray());
        }

        /// <summary>
        /// Returns true when the diskpart output contains any of the marker strings; each check is
        /// a plain substring match, with no parsing of the listed partitions.
        /// </summary>
        private static bool MsrPartitionExists(string diskpartOutput)
        {
            string[] markers = new string[] { "###", "-------", "15 MB", "17 KB" };
            foreach (string marker in markers)
            {
                if (diskpartOutput.Contains(marker))
                {
                    return true;
                }
            }
            return false;
        }

        public static async Task ConvertPartitionScheme(Disk disk, InstallOptions options)
        {
            // convert mbr is always issued first; for GPT it is followed by convert gpt in the
            // same script.
            List<string> Commands = new List<string>();
            Commands.Add("select disk " + disk.Index);
            Commands.Add("convert mbr");

            if (options.PartitionScheme == PartitionScheme.GPT)
            {
                Commands.Add("convert gpt");
                
                // Check if MSR partition exists
                Commands.Add("list partition");
                Commands.Add("exit");

                // Run
                var DiskpartOutput = await Run(Commands.ToArray());
                // For GPT, the method ends here after one run when no marker is found. Otherwise
                // the command list is rebuilt to delete partition 1 with override and is run
                // through the shared exit path below.
                if (MsrPartitionExists(DiskpartOutput.StandardOutput))
                {
                    Log.Debug("Found unwanted MSR partition! Deleting...");

                    Commands.Clear();
                    Commands.Add("select disk " + disk.Index);
                    Commands.Add("select partition 1");
                    Commands.Add("delete partition override");
                }
                else
                {
                    return;
                }
            }

            // For MBR this is the first and only run: select, convert mbr, exit.
            Commands.Add("exit");
            await Run(Commands.ToArray());
        }

        /// <summary>
        /// Turns partition 1 into an EFI System Partition by setting the standard ESP type GUID,
        /// after first removing its drive letter.
        /// </summary>
        public static async Task ConvertBoot_ESP(Disk disk)
        {
            await Run(new List<string>
            {
                "select disk " + disk.Index,
                "select partition 1",
                "remove letter=" + disk.BootPartitionLetter + ":",
                "set id=C12A7328-F81F-11D2-BA4B-00A0C93EC93B override",
                "exit"
            }.ToArray());
        }

        /// <summary>
        /// Reverses ConvertBoot_ESP: partition 1 gets the basic data type GUID back and then the
        /// boot letter, so its files can be reached again.
        /// </summary>
        public static async Task ConvertBoot_BDP(Disk disk)
        {
            await Run(new List<string>
            {
                "select disk " + disk.Index,
                "select partition 1",
                "set id=EBD0A0A2-B9E5-4433-87C0-68B6B72699C7 override",
                "assign letter=" + disk.BootPartitionLetter + ":",
                "exit"
            }.ToArray());
        }

        /// <summary>
        /// Under GPT only partition 3 gets the Windows letter and the boot partition stays
        /// unlettered. Under MBR, partition 1 gets the boot letter and partition 2 the Windows
        /// letter.
        /// </summary>
        public static async Task AssignPartitionLettersOnFfuInstallation(Disk disk, InstallOptions options)
        {
            List<string> commands = new List<string>();

            commands.Add("select disk " + disk.Index);
            if (options.PartitionScheme == PartitionScheme.GPT)
            {
                commands.Add("select partition 3");
                commands.Add("assign letter=" + disk.WindowsPartitionLetter);
            }
            else
            {
                commands.Add("select partition 1");
                commands.Add("assign letter=" + disk.BootPartitionLetter);
                commands.Add("select partition 2");
                commands.Add("assign letter=" + disk.WindowsPartitionLetter);
            }
            commands.Add("exit");

            await Run(commands.ToArray());
        }

        /// <summary>
        /// extend with no size grows the selected Windows partition (3 under GPT, 2 under MBR) into
        /// the free space that follows it on the disk.
        /// </summary>
        public static async Task ExtendWindowsPartitionOnFfuInstallation(Disk disk, InstallOptions options)
        {
            List<string> commands = new List<string>();

            commands.Add("select disk " + disk.Index);
            if (options.PartitionScheme == PartitionScheme.GPT)
            {
                commands.Add("select partition 3");
                commands.Add("extend");
            }
            else
            {
                commands.Add("select partition 2");
                commands.Add("extend");
            }
            commands.Add("exit");

            await Run(commands.ToArray());
        }
    }
}
