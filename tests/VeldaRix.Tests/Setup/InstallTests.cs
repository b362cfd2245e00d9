/*
 * Runs complete installations on the test machine's disks and checks the results. Each test builds
 * WIM or FFU images, a drivers folder and a firmware folder into an Installation, then drives
 * either the InstallPage or SetupProcess on a Windows Forms UI thread. The checks cover the
 * partitions' contents, the BCD, the partition table and the autorun value. OnUiThread sets
 * autorun to its own value first and, however the action ends, restores it and removes the
 * drive-letter entries. PumpUntil handles messages until a condition holds, and fails after 90
 * seconds. The last test checks ProcessWrapper on its own, against tools that write or read a lot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Pages;
using VeldaRix.Setup;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Setup.Prerequisites.Devices;
using VeldaRix.Tests.FlatUI;
using VeldaRix.Utils;
using VeldaRix.Wrappers;
using Xunit;

namespace VeldaRix.Tests.Setup
{
    /// <summary>
    /// Installs on the stand-in machine's disks, through the install page or SetupProcess.
    /// </summary>
    public class InstallTests
    {
        /// <summary>
        /// Every tree, image and folder built by these tests goes under this folder.
        /// </summary>
        private static readonly string WorkPath = Path.Combine(TestEnvironment.RootPath, "install");
        /// <summary>
        /// Written as the edited boot config, and expected verbatim as config.txt on the boot
        /// partition.
        /// </summary>
        private const string BootConfigText = "arm_64bit=1\nenable_uart=1\n";
        /// <summary>
        /// Set before each run, so that a restored value can be told apart from the one the setup
        /// sets during the install.
        /// </summary>
        private const uint AutorunBefore = 0x91;

        /// <summary>
        /// Writes the text, or the file's own relative name when no text is given, after creating
        /// the directories; name-as-content lets AssertInstalled check each file by its content.
        /// </summary>
        private static string Write(string folder, string file, string text = null)
        {
            string path = Path.Combine(folder, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text ?? file);
            return path;
        }

        /// <summary>
        /// Example: disk 1 is the machine folder combined with "\\.\PhysicalDrive1", and partition
        /// 3 of it is that path plus ".part3".
        /// </summary>
        private static string DiskPath(int disk) => Path.Combine(TestEnvironment.MachinePath, @"\\.\PhysicalDrive" + disk);
        private static string PartitionPath(int disk, int partition) => DiskPath(disk) + ".part" + partition;

        /// <summary>
        /// A WIM of one ARM64 edition, with a recovery image when asked.
        /// </summary>
        private static string MakeWim(string name, bool withRecovery)
        {
            // AssertInstalled looks for ntoskrnl.exe on the Windows partition and for bootmgfw.efi
            // on the boot partition, so these two files are all the tree needs.
            string tree = Path.Combine(WorkPath, name);
            Write(tree, "Windows/System32/ntoskrnl.exe");
            Write(tree, "Windows/Boot/EFI/bootmgfw.efi");
            if (withRecovery)
            {
                // The recovery tree "name-re" is captured into Windows/System32/Recovery/winre.wim
                // inside the main tree, so the main capture carries it along.
                Write(tree + "-re", "Windows/System32/winpeshl.ini");
                Directory.CreateDirectory(Path.Combine(tree, "Windows/System32/Recovery"));
                TestEnvironment.Capture(tree + "-re", Path.Combine(tree, "Windows/System32/Recovery/winre.wim"), "Microsoft Windows Recovery Environment");
            }
            TestEnvironment.Capture(tree, tree + ".wim", "Windows 11 Pro");
            return tree + ".wim";
        }

        /// <summary>
        /// A stand-in FFU (README, "The stand-ins") of a GPT disk whose Windows holds an old driver;
        /// without layout when it is to be broken.
        /// </summary>
        private static string MakeFfu(string name, bool broken = false)
        {
            string folder = Path.Combine(WorkPath, name);
            Write(folder, "ffu.ini", "[Image]\nName=VeldaRix-FFU GPT-Native ARM64\nDescription=\nVersion=10.0.22631.2861\nEditionId=Professional\nLanguage=en-US\n");
            // A three-partition GPT layout in sectors; the FFU test later checks that the
            // partition starting at 296960 was grown to the disk's end.
            Write(folder, "layout.sfdisk", "label: gpt\nunit: sectors\n" +
                "start=2048, size=262144, type=C12A7328-F81F-11D2-BA4B-00A0C93EC93B\n" +
                "start=264192, size=32768, type=E3C9E316-0B5C-4DB8-817D-F92DF00215AE\n" +
                "start=296960, size=1048576, type=EBD0A0A2-B9E5-4433-87C0-68B6B72699C7\n");
            Write(folder, "part1/EFI/Boot/bootaa64.efi");
            Write(folder, "part3/Windows/System32/ntoskrnl.exe");
            Write(folder, "part3/Windows/Boot/EFI/bootmgfw.efi");
            // This old oem0.inf must not survive, because AssertInstalled expects only the two
            // package drivers among the oem*.inf files.
            Write(folder, "part3/Windows/INF/oem0.inf", "old driver");
            // The broken image zips ffu.ini alone, without the layout or the partition folders;
            // either way the zip is written beside the folder as name.ffu.
            TestEnvironment.Run("bash", $"-c \"cd '{folder}' && zip -qr ../{name}.ffu ffu.ini {(broken ? "" : "layout.sfdisk part1 part3")}\"");
            return folder + ".ffu";
        }

        private static Installation MakeInstallation(Device device, int disk, Image image, InstallOptions options)
        {
            // Done at start and by the drivers page in the program.
            DISMWrapper.Initialize();
            Directory.CreateDirectory(Constants.TempPath);
            string drivers = Path.Combine(WorkPath, "drivers");
            // Two INFs whose text is their own relative path, the two values AssertInstalled
            // compares against.
            Write(drivers, "sd/sd.inf");
            Write(drivers, "gpio/gpio.inf");
            string uefi = Path.Combine(WorkPath, "uefi-" + device.DisplayShortName);
            // The device's bootloader files plus RPI_EFI.fd, each holding its own name, so each
            // copy to the boot partition can be checked.
            foreach (string file in device.BootloaderFiles.Append("RPI_EFI.fd"))
                Write(uefi, file);

            // The installation takes the image's first edition; InstallOptions may be null here
            // for FFU images, whose tests set them afterwards from the edition.
            return new Installation
            {
                Device = device,
                Disk = new Disk(disk, "Stand-in disk", "Removable Media", 32),
                Image = image,
                ImageEdition = Task.Run(() => image.GetImageEditions()).Result[0],
                DriversPackage = new DriversPackage(null, drivers),
                UEFIPackage = new UEFIPackage(null, uefi),
                InstallOptions = options,
                BootConfig = new BootConfig(Write(WorkPath, "edited-config.txt", BootConfigText)),
            };
        }

        /// <summary>
        /// Runs the action as the program's UI thread does (a Windows Forms context, messages handled
        /// until done), with autorun set to a value of its own; puts back what other tests rely on.
        /// </summary>
        private static void OnUiThread(Action<Form> action)
        {
            // Waited for before the UI thread starts, so the install sees this value from its
            // beginning.
            AutorunPolicy.SetValue(AutorunBefore).Wait();
            try
            {
                UiThread.Run(() =>
                {
                    using (var form = new Form { ClientSize = new System.Drawing.Size(842, 362) })
                    {
                        form.Show();
                        action(form);
                    }
                });
            }
            finally
            {
                // Runs even when the action throws: autorun is cleared, DISMWrapper is set up
                // again and the letter entries are removed.
                AutorunPolicy.SetValue(null).Wait();
                DISMWrapper.Initialize();
                // The letters of the machine point at disks that other tests clean.
                foreach (string letter in MachineEntries(@"^[A-Z]:\\$"))
                    unlink(letter);
            }
        }

        /// <summary>
        /// libc's unlink removes a directory entry by name; here it drops each bare drive-letter
        /// entry.
        /// </summary>
        [DllImport("libc")]
        private static extern int unlink(string path);

        private static IEnumerable<string> MachineEntries(string pattern)
        {
            // Matches entry names in the machine folder against the pattern: ^[A-Z]:\\$ picks bare
            // letters such as "E:\", and ^[A-Z]:\\. picks longer names that start that way.
            return Directory.GetFileSystemEntries(TestEnvironment.MachinePath).Where(path => Regex.IsMatch(Path.GetFileName(path), pattern));
        }

        /// <summary>
        /// Handles the messages until done, then a little longer for what the setup does after its
        /// last update (logging, restoring autorun).
        /// </summary>
        private static void PumpUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                // Fails the test after 90 seconds instead of hanging when the install never ends.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(90), "The installation did not end.");
                // DoEvents keeps the form and any dialog handling messages while this loop holds
                // the UI thread.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // The extra pumping lets the work after the last update, such as logging and restoring
            // autorun, finish before the checks.
            Pointer.Pump(500);
        }

        /// <summary>
        /// Runs SetupProcess with the form as owner and returns every status update it sent.
        /// </summary>
        private static List<SetupStatusUpdateEventArgs> RunSetup(Installation installation, Form owner, Action<SetupStatusUpdateEventArgs> onUpdate = null)
        {
            var updates = new List<SetupStatusUpdateEventArgs>();
            var setup = new SetupProcess(installation);
            setup.SetupStatusUpdateEvent += (sender, e) =>
            {
                lock (updates)
                    updates.Add(new SetupStatusUpdateEventArgs { Status = e.Status, Phase = e.Phase, Progress = new SetupProgressInfo(e.Progress.Total, e.Progress.CurrentOperation) });
                onUpdate?.Invoke(e);
            };
            setup.Run(owner);
            // Returns once a Success or Failure update has been recorded.
            PumpUntil(() => { lock (updates) return updates.Any(u => u.Status == SetupStatus.Success || u.Status == SetupStatus.Failure); });
            return updates;
        }

        private static InstallPage RunPage(Installation installation, Form form, Action whileRunning = null)
        {
            // The page is added to the form before NavEnter and starts the install on entry, and
            // it reports CriticalTaskInProgress until the install is done.
            var page = new InstallPage { CurrentInstallation = installation };
            form.Controls.Add(page);
            page.NavEnter();
            PumpUntil(() =>
            {
                // whileRunning is called once per loop round, which is how the autorun test
                // samples the value during the install.
                whileRunning?.Invoke();
                return page.Status != UIStatus.CriticalTaskInProgress;
            });
            return page;
        }

        /// <summary>
        /// The edition's files, the package's drivers, the UEFI files with the edited config and a
        /// BCD with the boot settings; nothing left beside the drive letters.
        /// </summary>
        private static string AssertInstalled(Installation installation, int windowsPartition)
        {
            // The boot partition is taken as partition 1, while the Windows partition's number
            // comes from the caller: 3 for the GPT and FFU tests, 2 for MBR.
            string windows = PartitionPath(installation.Disk.Index, windowsPartition);
            string boot = PartitionPath(installation.Disk.Index, 1);
            Assert.True(File.Exists(Path.Combine(windows, "Windows/System32/ntoskrnl.exe")));
            // The texts of the oem*.inf files, sorted, must be exactly the two package drivers, so
            // the FFU's old oem0.inf must be gone.
            Assert.Equal(new[] { "gpio/gpio.inf", "sd/sd.inf" }, Directory.GetFiles(Path.Combine(windows, "Windows/INF"), "oem*.inf").Select(File.ReadAllText).OrderBy(text => text));
            // The required boot-config file is skipped here because it holds the edited text,
            // which the next line checks.
            foreach (string file in installation.Device.BootloaderFiles.Where(file => file != BootConfig.RequiredFilename).Append("RPI_EFI.fd"))
                Assert.Equal(file, File.ReadAllText(Path.Combine(boot, file)));
            Assert.Equal(BootConfigText, File.ReadAllText(Path.Combine(boot, "config.txt")));
            Assert.True(File.Exists(Path.Combine(boot, "EFI/Microsoft/Boot/bootmgfw.efi")));
            string bcd = File.ReadAllText(Path.Combine(boot, "EFI/Microsoft/Boot/BCD"));
            Assert.Contains("testsigning=on", bcd);
            Assert.Contains("nointegritychecks=on", bcd);
            // Only bare letter entries may remain in the machine folder; any entry under a letter
            // means something was left behind.
            Assert.Empty(MachineEntries(@"^[A-Z]:\\."));
            return bcd;
        }

        [Fact]
        public void WimInstallFromThePageAddsTheDriversToRecoveryToo()
        {
            // GPT with WIMGAPI, recovery on and a 2048 MB memory limit, which appears in the BCD
            // as truncatememory=2147483648, that is 2048 × 1024 × 1024.
            var installation = MakeInstallation(new RPi4_ARM64(), 1, new Image(MakeWim("recovery", true), Image.ImageType.WIM), new InstallOptions
            {
                PartitionScheme = PartitionScheme.GPT,
                ImageDeployer = ImageDeployer.WIMGAPI,
                RecoveryEnabled = true,
                MemoryLimit = 2048
            });

            OnUiThread(form =>
            {
                InstallPage page = RunPage(installation, form);

                Assert.Equal(UIStatus.Success, page.Status);
                var alert = (FlatAlertBox)page.Controls["ResultAlertBox"];
                Assert.True(alert.Visible);
                Assert.Equal(FlatAlertBox.AlertType.Success, alert.Type);
                Assert.Equal(100, ((FlatProgressBar)page.Controls["TotalProgressBar"]).Value);
                // By the time the page reports success, autorun is back at the value set before
                // the run.
                Assert.Equal(AutorunBefore, AutorunPolicy.GetValue().Result);
            });

            string bcd = AssertInstalled(installation, 3);
            Assert.Contains("truncatememory=2147483648", bcd);
            // With a recovery image present, recoveryenabled is not written to the BCD; the MBR
            // test, which has no recovery image, finds recoveryenabled=no.
            Assert.DoesNotContain("recoveryenabled", bcd);
            // sfdisk reads back the first partition's GPT type from the disk.
            Assert.Equal("C12A7328-F81F-11D2-BA4B-00A0C93EC93B", TestEnvironment.Run("sfdisk", $"--part-type '{DiskPath(1)}' 1").Trim());
            string recovery = Path.Combine(WorkPath, "recovery-applied");
            // The winre.wim on the Windows partition is applied to a folder to show that both
            // package drivers were added to the recovery image too.
            TestEnvironment.Run("wimapply", $"'{PartitionPath(1, 3)}/Windows/System32/Recovery/winre.wim' 1 '{recovery}'");
            Assert.Equal(2, Directory.GetFiles(Path.Combine(recovery, "Windows/INF"), "oem*.inf").Length);
        }

        [Fact]
        public void FfuInstallReplacesTheOldDriversAndRunsThePreFinalizeScript()
        {
            // Options are null when the installation is made and come from the FFU edition's
            // metadata instead.
            var installation = MakeInstallation(new RPi4_ARM64(), 2, new Image(MakeFfu("gpt"), Image.ImageType.FFU), null);
            installation.InstallOptions = ((FfuImageEdition)installation.ImageEdition).GetInstallOptions();
            // The setup runs scripts/prefinalize.cmd under the app path; the test checks that its
            // LogInfo event line reaches the day's log and that its Progress|42 line becomes a
            // RunningScript update.
            string script = Write(Path.Combine(Constants.AppPath, "scripts"), "prefinalize.cmd",
                "#!/bin/bash\necho 'VeldaRix-Event|LogInfo|The script sees '$VELDARIX_DISK_WINDOWSPARTITION\necho plain output\necho 'VeldaRix-Event|Progress|42'\n");
            // Made executable so that it runs as a bash script through its shebang line.
            TestEnvironment.Run("chmod", $"+x \"{script}\"");
            List<SetupStatusUpdateEventArgs> updates = null;
            try
            {
                OnUiThread(form => updates = RunSetup(installation, form));
            }
            finally
            {
                // Removed even when the setup fails, so later installs do not run it.
                File.Delete(script);
            }

            Assert.Equal(SetupStatus.Success, updates.Last().Status);
            AssertInstalled(installation, 3);
            // The Windows partition reaches the end of the disk.
            long end = new FileInfo(DiskPath(2)).Length / 512 - 33;
            Assert.Matches($@"start=\s*296960, size=\s*{end - 296960},", TestEnvironment.Run("sfdisk", $"-d '{DiskPath(2)}'"));
            // DISM's progress lines, as the apply goes.
            var applying = updates.Where(u => u.Phase.Name == "InstallingWindows" && u.Status == SetupStatus.Progress).Select(u => u.Progress.CurrentOperation).ToList();
            Assert.True(applying.Count > 1 && applying.First() < 100);
            Assert.Equal(100u, applying.Last());
            Assert.Contains(updates, u => u.Phase.Name == "RunningScript" && u.Progress.CurrentOperation == 42);
            // The log is the file named for the current date under LogsPath, and the script's line
            // must show the Windows letter followed by a colon.
            string log = Path.Combine(Constants.LogsPath, DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            Assert.Contains("The script sees " + installation.Disk.WindowsPartitionLetter + ":", File.ReadAllText(log));
        }

        [Fact]
        public void MbrInstallRetriesDiskpartAndGoesOnWithoutAMissingRecoveryImageWhenTold()
        {
            // MBR with wimlib and LZX, and recovery asked for although the WIM has no recovery
            // image.
            var installation = MakeInstallation(new RPi3_ARM64(), 1, new Image(MakeWim("norecovery", false), Image.ImageType.WIM), new InstallOptions
            {
                PartitionScheme = PartitionScheme.MBR,
                ImageDeployer = ImageDeployer.wimlib,
                UseLZXCompression = true,
                RecoveryEnabled = true
            });
            // Counts the starts of the FormattingDisk phase, one per diskpart attempt.
            int attempts = 0;
            List<SetupStatusUpdateEventArgs> updates = null;

            OnUiThread(form =>
            {
                using (var timer = new System.Windows.Forms.Timer { Interval = 300 })
                {
                    int ticks = 0;
                    timer.Tick += (s, e) =>
                    {
                        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
                        // ticks only grows, so the first dialog waits for a second tick before OK
                        // is clicked, and each later one is clicked on the first tick it is seen.
                        if (dialog != null && ++ticks >= 2)
                            Pointer.Click(Pointer.Descendants(dialog).OfType<FlatButtonBase>().Single(button => button.Visible && button.Text == "OK"));
                    };
                    timer.Start();
                    // The Windows letter is taken during the first attempt only.
                    updates = RunSetup(installation, form, e =>
                    {
                        // Only the start of a FormattingDisk phase counts; other updates pass
                        // through.
                        if (e.Status != SetupStatus.ChangePhase || e.Phase.Name != "FormattingDisk")
                            return;
                        string letter = Path.Combine(TestEnvironment.MachinePath, installation.Disk.WindowsPartitionLetter + @":\");
                        if (++attempts == 1)
                            Directory.CreateDirectory(letter);
                        else if (Directory.Exists(letter))
                            Directory.Delete(letter);
                    });
                }
            });

            Assert.Equal(2, attempts);
            Assert.Equal(SetupStatus.Success, updates.Last().Status);
            Assert.Contains("recoveryenabled=no", AssertInstalled(installation, 2));
            // The first MBR partition starts at sector 2048, spans 262144 sectors and is marked
            // bootable.
            Assert.Matches(@"start=\s*2048, size=\s*262144, type=c, bootable", TestEnvironment.Run("sfdisk", $"-d '{DiskPath(1)}'"));
        }

        [Fact]
        public void AutorunIsRestoredWhenAToolFailsAndWhenTheProgramClosesDuringAnInstall()
        {
            // The broken FFU holds only ffu.ini, so applying it fails and the run ends in error.
            var installation = MakeInstallation(new RPi4_ARM64(), 2, new Image(MakeFfu("broken", true), Image.ImageType.FFU), null);
            installation.InstallOptions = ((FfuImageEdition)installation.ImageEdition).GetInstallOptions();
            var autorunDuring = new HashSet<uint?>();

            OnUiThread(form =>
            {
                // Each pump round records the autorun value, so the set holds every value seen
                // while the install ran.
                InstallPage page = RunPage(installation, form, () => autorunDuring.Add(AutorunPolicy.GetValue().Result));

                Assert.Equal(UIStatus.Error, page.Status);
                var alert = (FlatAlertBox)page.Controls["ResultAlertBox"];
                Assert.Equal(FlatAlertBox.AlertType.Error, alert.Type);
                Assert.Equal(Locale.GetText(page, "Alert.Failure"), alert.Text);
                // Autorun was off for all drives at some point during the install, and afterwards
                // it is back to the value set before.
                Assert.Contains((uint?)AutorunPolicy.DisableForAllDrivesValue, autorunDuring);
                Assert.Equal(AutorunBefore, AutorunPolicy.GetValue().Result);

                // Entering again starts a new installation, which closing aborts before its tool fails.
                Func<int> applies = () => Regex.Matches(File.ReadAllText("tools.log"), "dism /apply-ffu").Count;
                int appliesBefore = applies();
                page.NavEnter();
                // Waits until the new install has turned autorun off, that is until it has
                // started, before closing.
                PumpUntil(() => AutorunPolicy.GetValue().Result == AutorunPolicy.DisableForAllDrivesValue);
                Task closing = page.Close();
                PumpUntil(() => closing.IsCompleted);
                Assert.Equal(AutorunBefore, AutorunPolicy.GetValue().Result);
                // No apply was logged by the time Close completed and autorun was restored; the
                // last wait holds the test until the apply is logged.
                Assert.Equal(appliesBefore, applies());
                PumpUntil(() => applies() > appliesBefore);
            });
        }

        [Fact]
        public void AToolThatWritesMuchOrReadsItsInputToTheEndIsNotWaitedForForever()
        {
            // More than a pipe holds, on both streams.
            Task<ProcessOutput> writer = new ProcessWrapper("python3", "-c \"import sys; sys.stdout.write('o' * 200000); sys.stderr.write('e' * 200000)\"").Execute();
            // cat echoes the given input lines and exits only at end of input, so standard input
            // has to be closed after writing.
            Task<ProcessOutput> reader = new ProcessWrapper("cat", new[] { "select disk 1", "exit" }).Execute();

            // Each wait is capped at 20 seconds, so a hang fails the test instead of stopping the
            // run.
            Assert.True(writer.Wait(20000));
            Assert.Equal(200000, writer.Result.StandardOutput.Length);
            Assert.Equal(200000, writer.Result.StandardError.Length);
            Assert.True(reader.Wait(20000));
            // Each input line arrives followed by a newline.
            Assert.Equal("select disk 1\nexit\n", reader.Result.StandardOutput);
        }
    }
}
