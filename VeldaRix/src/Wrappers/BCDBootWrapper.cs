/*
 * Runs bcdboot.exe from the system folder and waits for it; CreateBCD writes UEFI boot files for a
 * disk's Windows partition onto its boot partition.
 */
using System.IO;
using System.Threading.Tasks;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Utils;

namespace VeldaRix.Wrappers {
    class BCDBootWrapper {
        public static async Task Run(string args) {
            string system32     = Platform.GetSysFolderPath();
            var pw              = new ProcessWrapper(Path.Combine(system32, "bcdboot.exe"), args, true);
            await pw.Execute();
        }

        public static async Task CreateBCD(Disk disk) {
            // With Windows on C and boot on S, this passes "C:\Windows /s S: /f UEFI".
            await Run($@"{disk.WindowsPartitionLetter}:\Windows /s {disk.BootPartitionLetter}: /f UEFI");
        }
    }
}
