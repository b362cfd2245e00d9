/*
 * Runs bcdedit.exe against the BCD store on a disk's boot partition and changes the
 * {bootloadersettings} entry. The helpers turn a boolean into the on/off or yes/no word that each
 * setting expects.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Utils;

namespace VeldaRix.Wrappers {
    class BCDEditWrapper {
        public static async Task Run(string args) {
            string system32     = Platform.GetSysFolderPath();
            var pw              = new ProcessWrapper(Path.Combine(system32, "bcdedit.exe"), args, true);
            await pw.Execute();
        }

        public static async Task SetParameter(Disk disk, string parameter, string value) {
            // The doubled braces in the interpolated string produce the literal
            // "{bootloadersettings}".
            await Run($@"/store {disk.BootPartitionLetter}:\EFI\Microsoft\Boot\BCD /set {{bootloadersettings}} {parameter} {value}");
        }

        public static async Task SetTestSigningMode(Disk disk, bool set) {
            await SetParameter(disk, "testsigning",         set ? "on" : "off");
        }

        public static async Task SetNoIntegrityChecks(Disk disk, bool set) {
            await SetParameter(disk, "nointegritychecks",   set ? "on" : "off");
        }

        public static async Task SetMemoryLimit(Disk disk, uint memoryLimitMB) {
            // Megabytes become bytes in ulong arithmetic, e.g. 4096 gives 4294967296, which is
            // larger than uint allows.
            await SetParameter(disk, "truncatememory",      Convert.ToString(memoryLimitMB * 1024UL * 1024UL));
        }

        public static async Task SetRecoveryEnabled(Disk disk, bool set) {
            await SetParameter(disk, "recoveryenabled",     set ? "yes" : "no");
        }
    }
}
