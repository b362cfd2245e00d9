/*
 * Drives a full device installation from one Installation object: Run walks the disk, image,
 * driver, boot-file, BCD and script steps in a fixed order and reports each stage through
 * SetupStatusUpdateEvent. FFU images are applied to a cleaned disk and the partition letters are
 * set afterwards; WIM and ESD images get their partitions and letters first and are then applied
 * to the Windows partition. State shared across steps lives in the object: the current phase and
 * progress, a recovery flag that a missing WinRE image can turn off, and the saved autorun policy
 * value that the restore calls put back. Any exception ends Run with a failure status and an
 * autorun restore, and Abort performs only that restore.
 */
using Microsoft.Dism;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using VeldaRix.Dialogs;
using VeldaRix.Exceptions;
using VeldaRix.FlatUI.Forms;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Utils;
using VeldaRix.Utils.Filesystem;
using VeldaRix.Wrappers;

namespace VeldaRix.Setup
{
    public class SetupProcess
    {
        /// <summary>
        /// One logger shared by all instances; every step writes its progress here.
        /// </summary>
        private static Logger Log = LogManager.GetCurrentClassLogger();

        private static readonly string ScriptsPath = Path.Combine(Constants.AppPath, "scripts");
        /// <summary>
        /// The optional script is scripts\prefinalize.cmd under the application directory; Run
        /// checks for it before any disk work starts.
        /// </summary>
        private static readonly string PreFinalizeScriptPath = Path.Combine(ScriptsPath, "prefinalize.cmd");

        /// <summary>
        /// Counts whole attempts, so a diskpart step runs at most four times with three 3.5 s waits
        /// between them.
        /// </summary>
        private static readonly int DISKPART_MAX_ATTEMPTS = 4;

        /// <summary>
        /// Raised synchronously from SetSetupStatus on every phase change, progress step, success
        /// and failure; with no handler attached the call does nothing.
        /// </summary>
        public event EventHandler<SetupStatusUpdateEventArgs> SetupStatusUpdateEvent;

        /// <summary>
        /// Supplies every input the steps read: disk, device, image, edition, packages, boot config
        /// and options.
        /// </summary>
        Prerequisites.Installation CurrentInstallation;
        /// <summary>
        /// Set at the start of Run; used as the owner and locale source of the missing-recovery
        /// dialog.
        /// </summary>
        private IWin32Window Parent;

        // Currently stores the status only, but since we always have a phase and a progress object (a.k.a. state),
        // we could let code modules observe all the available info in a non-verbose way.
        private SetupPhase currentPhase;
        /// <summary>
        /// Kept so later progress reports can reuse the phase total; ImageApplyProgressCallback
        /// changes its fields in place before reporting.
        /// </summary>
        private SetupProgressInfo currentProgress;

        // To do not affect the UI when we need to enable the recovery stuff and remove the setup cache, we must temporary disable the recovery
        private bool RecoveryEnabledTemp;

        // Holds the original policy setting so we can revert.
        // Uninitialized when it is -1
        private Nullable<int> DisableAutorunPolicyValueTemp;

        /// <summary>
        /// Builds new phase and progress objects, stores them as the current state, and only then
        /// raises the event, so handlers and later SetCurrentProgress calls see the same values.
        /// </summary>
        private void SetSetupStatus(SetupStatus status, string phaseName, uint progressTotal, uint progressCurrentOperation, bool phaseIsLengthy=false)
        {
            var eventArgs = new SetupStatusUpdateEventArgs();
            eventArgs.Status = status;
            eventArgs.Phase = new SetupPhase(phaseName, phaseIsLengthy);
            eventArgs.Progress = new SetupProgressInfo(progressTotal, progressCurrentOperation);

            currentPhase = eventArgs.Phase;
            currentProgress = eventArgs.Progress;

            SetupStatusUpdateEvent?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Starts a phase at operation 0. Totals across the run go 0, 10, 19, 70, 80, 85, 88, 90,
        /// 95 and then 100 at success or failure.
        /// </summary>
        private void SetPhase(string name, uint progressTotal, bool isLengthy=false)
        {
            SetSetupStatus(SetupStatus.ChangePhase, name, progressTotal, 0, isLengthy);
        }

        /// <summary>
        /// Keeps the current phase's name and lengthy flag, so a phase must have been set before
        /// this is called.
        /// </summary>
        private void SetCurrentProgress(uint progressTotal, uint progressCurrentOperation)
        {
            SetSetupStatus(SetupStatus.Progress, currentPhase.Name, progressTotal, progressCurrentOperation, currentPhase.IsLengthy);
        }

        private void SetStatusSuccess()
        {
            SetSetupStatus(SetupStatus.Success, "InstallFinished", 100, 0);
        }

        private void SetStatusFailure()
        {
            SetSetupStatus(SetupStatus.Failure, "InstallFailed", 100, 0);
        }

        /// <summary>
        /// Copies RecoveryEnabled into a separate flag so the install can drop recovery at runtime
        /// without changing InstallOptions, and marks the autorun backup as not yet taken (-1).
        /// </summary>
        public SetupProcess(Prerequisites.Installation CurrentInstallation)
        {
            this.CurrentInstallation = CurrentInstallation;
            this.RecoveryEnabledTemp = CurrentInstallation.InstallOptions.RecoveryEnabled;
            this.DisableAutorunPolicyValueTemp = -1;
        }

        /// <summary>
        /// Shared by the WIMGAPI, wimlib and FFU appliers; each reported value moves the operation,
        /// and even values also raise the phase total by one.
        /// </summary>
        private void ImageApplyProgressCallback(uint progressValue)
        {
            // Repeated values are dropped; since SetPhase leaves the operation at 0, an initial
            // report of 0 raises nothing.
            if (currentProgress.CurrentOperation == progressValue)
            {
                return;
            }

            currentProgress.CurrentOperation = progressValue;

            // Example: from the InstallingWindows total of 19, if each value from 1 to 100 arrives
            // once, the 50 even ones lift the total to 69, just below the 70 that
            // InstallingDrivers starts from.
            if (progressValue % 2 == 0)
            {
                currentProgress.Total++;
            }

            SetCurrentProgress(currentProgress.Total, currentProgress.CurrentOperation);
        }

        /// <summary>
        /// Writes a snapshot of the chosen inputs to the log before any change is made; reading the
        /// boot config here means an unreadable file fails Run before the disk is touched.
        /// </summary>
        private async Task LogInstallInfo()
        {
            Log.Info("-- Installation details --");

            Log.Info("Disk");
            Log.Info("  Index: {0}", CurrentInstallation.Disk.Index);
            Log.Info("  Name: {0}", CurrentInstallation.Disk.Name);
            Log.Info("  Type: {0}", CurrentInstallation.Disk.Type);
            Log.Info("  Size: {0}", CurrentInstallation.Disk.Size);

            Log.Info("Device");
            Log.Info("  Type: {0}", CurrentInstallation.Device.DisplayShortName);

            Log.Info("Image");
            Log.Info("  Format: {0}", CurrentInstallation.Image.Type);
            Log.Info("  Index: {0}", CurrentInstallation.ImageEdition.Index);
            Log.Info("  Name: {0}", CurrentInstallation.ImageEdition.Name);
            Log.Info("  Arch: {0}", CurrentInstallation.ImageEdition.Arch);
            Log.Info("  Build: {0}.{1}", CurrentInstallation.ImageEdition.BuildNumber, CurrentInstallation.ImageEdition.SPBuildNumber);

            Log.Info("Drivers package");
            Log.Info("  FilePath: {0}", CurrentInstallation.DriversPackage.FilePath);
            Log.Info("  ExtractedPath: {0}", CurrentInstallation.DriversPackage.ExtractedPath);

            Log.Info("UEFI package");
            Log.Info("  FilePath: {0}", CurrentInstallation.UEFIPackage.FilePath);
            Log.Info("  ExtractedPath: {0}", CurrentInstallation.UEFIPackage.ExtractedPath);

            Log.Info("Options");
            Log.Info("  UseLZXCompression: {0}", CurrentInstallation.InstallOptions.UseLZXCompression);
            Log.Info("  PartitionScheme: {0}", CurrentInstallation.InstallOptions.PartitionScheme);
            Log.Info("  ImageDeployer: {0}", CurrentInstallation.InstallOptions.ImageDeployer);
            Log.Info("  MemoryLimit: {0}", CurrentInstallation.InstallOptions.MemoryLimit);
            Log.Info("  RecoveryEnabled: {0}", CurrentInstallation.InstallOptions.RecoveryEnabled);

            Log.Info("Boot config");
            Log.Info("  Path: {0}", CurrentInstallation.BootConfig.Path);
            Log.Info("  Contents:");
            // The file is stored with LF line endings by BootConfig.Write, so splitting on '\n'
            // gives one log line per config line.
            foreach (string line in (await CurrentInstallation.BootConfig.ReadAsync()).Split('\n'))
            {
                Log.Info("     " + line);
            }

            Log.Info("CompressionRequired: {0}", CurrentInstallation.CompressionRequired);

            Log.Info("-- End of installation details --");
        }

        /// <summary>
        /// async void: callers cannot await or catch it, so every failure is handled by the catch
        /// below and only reported through the event and the log.
        /// </summary>
        public async void Run(IWin32Window parent)
        {
            Parent = parent;

            // Started only after LogInstallInfo, so a failure while logging the details leaves the
            // reported elapsed time at 00:00:00.
            Stopwatch stopWatch = new Stopwatch();

            try
            {
                await LogInstallInfo();

                stopWatch.Start();
                Log.Info("The installation process has started!");

                // The script's presence is decided here, once; a file added or removed during the
                // install does not change whether it runs.
                bool runPreFinalizeScript = await CheckPreFinalizeScript();

                // We can't format the volume because we need the free space in it to install the drivers!
                // (the WinRE image is about 500mb and the temp folder is about 1.3gb)
                // We must remove them.
                if (CurrentInstallation.Image.Type == Setup.Prerequisites.Image.ImageType.FFU)
                {
                    // Autorun is turned off before the clean so Windows does not react to the new
                    // volumes; it is restored once the partitions have letters.
                    await DisableAutorunTask();
                    await RunDiskpartTaskWithRetry(CleanDiskTask); // Cleans the disk for FFU installs
                    await ApplyFfuTask();

                    // The FFU contains partitions with fixed hidden sectors values and this confuses the GPT when the partitions
                    // are extended. We need to update the hidden sectors values manually.
                    await ExtendWindowsPartitionTask();
                    // The cast is evaluated only when the device needs the workaround, thanks to
                    // the short-circuit; an FFU image whose edition is not an FfuImageEdition then
                    // throws and Run reports failure.
                    if (CurrentInstallation.Device.RequiresGptWorkaround && !((FfuImageEdition)CurrentInstallation.ImageEdition).FfuMetadata.HasGptWorkaround)
                        await ApplyGptWorkaroundTask();

                    // This could be done better (but how?), because we reference the assigned letter manually.
                    CurrentInstallation.Disk.AssignPartitionLetters();
                    // Applies the letters chosen on the disk object to the partitions that the FFU
                    // created.
                    await AssignPartitionLettersToDiskTask();

                    await RestoreAutorunTask();
                    // Only the FFU path removes drivers, since its image arrives with a Windows
                    // installation that already holds drivers.
                    await RemoveDriversTask();
                    await InstallDriversTask();
                    await ConvertBootPartitionToBDPTask();
                }
                else // For WIM and ESD installs
                {
                    // In this path the letters are chosen on the disk object before the diskpart
                    // step runs.
                    await DisableAutorunTask();

                    // This could be done better (but how?), because we reference the assigned letter manually.
                    CurrentInstallation.Disk.AssignPartitionLetters();

                    // The whole clean-and-partition step, including the GPT patch, is repeated on
                    // each retry.
                    await RunDiskpartTaskWithRetry(CleanDiskAndCreatePartitionsTask); // Cleans the disk and creates partitions for WIM and ESD installs
                    await RestoreAutorunTask();

                    // Deploy the WIM or ESD file into the disk
                    await ApplyWimTask();

                    await InstallDriversTask();
                }

                // Both paths meet here: boot files, then the BCD, which must come after driver
                // installation because that step can clear RecoveryEnabledTemp.
                await CopyBootFilesTask();
                await CreateAndConfigureBCDTask();

                await SetMemoryLimitTask();

                if (runPreFinalizeScript)
                {
                    await RunPreFinalizeScriptTask();
                }

                // The last disk step; GPT boot partitions in the FFU path were turned into a BDP
                // earlier and are turned back here.
                await ConvertBootPartitionToESPTask();

                SetStatusSuccess();
                Log.Info("The installation has been finished!");
            }
            catch (Exception ex)
            {
                // The failure status is raised before cleanup, so listeners learn of it even if
                // the restore below is slow.
                SetStatusFailure();
                Log.Error(ex);
                // Harmless if autorun was already restored, because the restore is skipped once
                // the saved value is back to -1.
                await RestoreAutorunTask();
                Log.Warn("The installation could not be finished!");
            }

            Log.Info("Elapsed time: {0:00}:{1:00}:{2:00}", stopWatch.Elapsed.Hours, stopWatch.Elapsed.Minutes, stopWatch.Elapsed.Seconds);
            stopWatch.Stop();
        }

        /// <summary>
        /// Retries only ProcessException; any other exception leaves on the first attempt. The last
        /// ProcessException is rethrown so Run ends in failure.
        /// </summary>
        private async Task RunDiskpartTaskWithRetry(Func<Task> task)
        {
            for (int attempt = 1; attempt <= DISKPART_MAX_ATTEMPTS; attempt++)
            {
                try
                {
                    await task();
                    break;
                }
                catch (ProcessException ex)
                {
                    Log.Warn("Diskpart retry attempt {0}/{1} failed!", attempt, DISKPART_MAX_ATTEMPTS);
                    if (attempt == DISKPART_MAX_ATTEMPTS)
                    {
                        Log.Error("Aborting...");
                        throw ex;
                    }
                    Log.Warn("Retrying... (3.5s delay)");
                    // Together with the 3.5 s wait inside CleanDiskTask, a retry of a clean waits
                    // at least 7 s before diskpart runs again.
                    await Task.Delay(3500); // Just to be safe
                }
            }
        }

        /// <summary>
        /// Phase total 0 marks the start of the overall progress.
        /// </summary>
        private async Task CleanDiskTask()
        {
            SetPhase("FormattingDisk", 0);

            Log.Info("Formatting the target device...");
            await DiskpartWrapper.Clean(CurrentInstallation.Disk);
            await Task.Delay(3500); // Just to be safe
            Log.Info("The target device has been erased!");
        }

        /// <summary>
        /// Used only for WIM and ESD installs; the partition layout comes from InstallOptions.
        /// </summary>
        private async Task CleanDiskAndCreatePartitionsTask()
        {
            await CleanDiskTask();

            // Cleans, creates partitions, applies VBR patch for GPT if needed
            SetPhase("CreatingPartitions", 10);

            Log.Info("Creating the partitions...");
            await DiskpartWrapper.CreatePartitions(CurrentInstallation.Disk, CurrentInstallation.InstallOptions);
            Log.Info("The partitions have been created!");

            // Runs inside the retry wrapper, so the patch is applied again on each successful
            // retry of the partitioning.
            await ApplyGptWorkaroundTask();
        }

        /// <summary>
        /// Does nothing unless the scheme is GPT and the device needs the workaround; the FFU path
        /// calls it directly only when the image metadata does not already carry it.
        /// </summary>
        private async Task ApplyGptWorkaroundTask()
        {
            // UEFI firmware madness: it uses the hidden sectors field from both the VBR of the Windows partition and
            // the PMBR to compute the end of the GPT partition, making it ignored.
            if (CurrentInstallation.InstallOptions.PartitionScheme == PartitionScheme.GPT && CurrentInstallation.Device.RequiresGptWorkaround)
            {
                Log.Info("Applying the VBR patch...");
                await Utils.Filesystem.FirmwareGptHack.ApplyVbrPatchAsync(CurrentInstallation.Disk);
                Log.Info("The disk has been successfully patched!");
            }
        }

        /// <summary>
        /// The deployer option picks the applier; both report through ImageApplyProgressCallback
        /// starting from a total of 19.
        /// </summary>
        private async Task ApplyWimTask()
        {
            SetPhase("InstallingWindows", 19, true);
            Log.Info("Applying the WIM image to: " + CurrentInstallation.Disk.WindowsPartitionLetter);

            if (CurrentInstallation.InstallOptions.ImageDeployer == ImageDeployer.WIMGAPI)
            {
                Log.Trace("Started Windows Imaging");
                await WIMGAPIWrapper.ApplyImage(CurrentInstallation.Image, CurrentInstallation.Disk, CurrentInstallation.ImageEdition, ImageApplyProgressCallback);
                Log.Trace("Windows Imaging finished the task successfully!");
            }
            else if (CurrentInstallation.InstallOptions.ImageDeployer == ImageDeployer.wimlib)
            {
                Log.Trace("Started wimlib");
                await WimlibWrapper.ApplyImage(CurrentInstallation.Image, CurrentInstallation.Disk, CurrentInstallation.ImageEdition, CurrentInstallation.InstallOptions, ImageApplyProgressCallback);
                Log.Trace("wimlib finished the task successfully!");
            }

            Log.Info("The image has been applied to: " + CurrentInstallation.Disk.WindowsPartitionLetter);
        }

        /// <summary>
        /// Targets the whole disk by index rather than a partition letter, because the FFU brings
        /// its own partition layout.
        /// </summary>
        private async Task ApplyFfuTask() {
            SetPhase("InstallingWindows", 19, true);
            Log.Info("Applying the FFU image to disk " + CurrentInstallation.Disk.Index);
            await DISMCmdWrapper.ApplyFfuImage(CurrentInstallation.Image, CurrentInstallation.Disk, ImageApplyProgressCallback);
            Log.Info("The image has been applied to disk " + CurrentInstallation.Disk.Index);
        }

        /// <summary>
        /// Letters are assigned after the partition has been extended and any GPT patch applied.
        /// </summary>
        private async Task AssignPartitionLettersToDiskTask()
        {
            Log.Info("Assigning the partition letters to the disk...");
            await DiskpartWrapper.AssignPartitionLettersOnFfuInstallation(CurrentInstallation.Disk, CurrentInstallation.InstallOptions);
            Log.Info("The partition letters have been assigned to the disk!");
        }

        /// <summary>
        /// The FFU's Windows partition is grown to use the rest of the disk.
        /// </summary>
        private async Task ExtendWindowsPartitionTask()
        {
            Log.Info("Extending the Windows partition size...");
            await DiskpartWrapper.ExtendWindowsPartitionOnFfuInstallation(CurrentInstallation.Disk, CurrentInstallation.InstallOptions);
            Log.Info("The Windows partition size has been extended!");
        }

        /// <summary>
        /// Works on the offline Windows installation at the root of its assigned letter, for
        /// example "C:\".
        /// </summary>
        private async Task RemoveDriversTask()
        {
            SetPhase("InstallingDrivers", 70);

            Log.Info("Removing the old drivers...");
            await DISMWrapper.RemoveDrivers(CurrentInstallation.Disk.WindowsPartitionLetter + @":\");
            Log.Info("The old drivers have been removed!");
        }

        /// <summary>
        /// Total progress runs from 70 to 80 and the operation from 0 to 100. With recovery on, the
        /// base image takes totals 70–75 and operations 0–20, and WinRE takes 75–80 and 20–100;
        /// with it off, the base image spans the whole range.
        /// </summary>
        private async Task InstallDriversTask()
        {
            uint minProgress = 70;
            SetPhase("InstallingDrivers", minProgress);

            // Calculates the progress depending on whether recovery should be enabled or not
            uint maxCurrentProgressInitial = RecoveryEnabledTemp ? 20u : 100u;
            // Example with recovery on: at driver progress 50 the total is 70 + 50*5/100 = 72 and
            // the operation is 50*20/100 = 10, using integer division.
            uint maxTotalProgressInitial = RecoveryEnabledTemp ? 5u : 10u;

            // Install drivers into the base image

            Log.Info("Installing drivers into the base image...");
            // Drivers come from the extracted package folder and go into the offline Windows
            // installation.
            await DISMWrapper.AddDrivers(CurrentInstallation.DriversPackage.ExtractedPath, CurrentInstallation.Disk.WindowsPartitionLetter + @":\",
                progress => SetCurrentProgress(minProgress + (progress * maxTotalProgressInitial / 100), progress * maxCurrentProgressInitial / 100)
            );

            // Install drivers into the WinRE image
            if (RecoveryEnabledTemp)
            {
                // RecoveryEnabledTemp is read again here, not cached, but it can only change
                // inside this call.
                await InstallDriversWinReTask(progress => SetCurrentProgress((maxTotalProgressInitial + minProgress) + (progress * maxTotalProgressInitial / 100), maxCurrentProgressInitial + (progress * (100 - maxCurrentProgressInitial) / 100)));
            }

            Log.Info("The drivers have been installed!");
        }

        /// <summary>
        /// OK lets the install continue without recovery; any other result aborts it.
        /// </summary>
        private FlatMessageBoxResult ShowRecoveryWarnDialog()
        {
            return new CustomMessageBox()
            {
                Type = FlatMessageBoxType.Warning,
                HeadingText = Locale.GetText(Parent, "MessageBox.RecoveryNotFoundWarn.Heading"),
                MessageText = Locale.GetText(Parent, "MessageBox.RecoveryNotFoundWarn.Message"),
                Buttons = MessageBoxButtons.OKCancel
            }.Show(Parent);
        }

        /// <summary>
        /// Returns candidate mount directories in the order they are tried: the application's own
        /// temp folder first, then a unique folder in the system temp directory.
        /// </summary>
        private async Task<List<string>> GetTempPaths()
        {
            var pathsList = new List<string>();
            pathsList.Add(Path.Combine(Constants.TempPath, "setup")); // Normal method

            try
            {
                // A failure while building the unique path is only logged, leaving a one-entry
                // list.
                await Task.Run(() =>
                {
                    // A more robust method just in case the first one fails, although it could leave cache files.
                    // It generates a string that combines the current PID and a new GUID: 26a2a834-dcbf-4ea9-97a3-9001dc73ae7b1280
                    string guid = Guid.NewGuid().ToString();
                    Process process = Process.GetCurrentProcess();
                    string pid = process.Id.ToString();
                    process.Dispose();
                    pathsList.Add(Path.Combine(Path.GetTempPath(), pid + guid));
                });
            }
            catch (Exception ex)
            {
                Log.Warn("Couldn't get unique temporary path: " + ex.Message);
            }

            return pathsList;
        }

        /// <summary>
        /// Looks under the Windows partition root in two places in order and returns the first
        /// existing file, or null when neither exists.
        /// </summary>
        private async Task<string> FindWinReImage()
        {
            string[] possibleWinReLocations = new string[]
            {
                Path.Combine("Windows", "System32", "Recovery", "winre.wim"),
                Path.Combine("Recovery", "WindowsRE", "winre.wim")
            };

            foreach (string location in possibleWinReLocations)
            {
                string fullPath = Path.Combine(CurrentInstallation.Disk.WindowsPartitionLetter + @":\", location);

                if (await Task.Run(() => File.Exists(fullPath)))
                {
                    return fullPath; // WinRE image found.
                }
            }

            return null; // WinRE image not found.
        }

        /// <summary>
        /// Mounts the WinRE image, adds the drivers and unmounts while committing the changes,
        /// reporting 0–40, 40–60 and 60–100 through the callback. If anything fails after a
        /// successful mount, the handler below discards the changes, removes the mount folder and
        /// rethrows.
        /// </summary>
        private async Task InstallDriversWinReTask(ProgressCallback progressCallback)
        {
            // The first image in winre.wim is the one mounted.
            int winreImageIndex = 1;
            string winreMountPath = null;

            try
            {
                Log.Info("Finding WinRE image...");
                string winreImagePath = await FindWinReImage();

                if (winreImagePath != null)
                {
                    Log.Info("Found image at: {0}", winreImagePath);
                }
                else // WinRE image not found.
                {
                    Log.Warn("Couldn't find the recovery image!");

                    // Blocks on a modal dialog; OK turns recovery off for the rest of the run, so
                    // CreateAndConfigureBCDTask will disable it in the BCD.
                    if (ShowRecoveryWarnDialog().DialogResult == DialogResult.OK)
                    {
                        Log.Warn("Ignoring...");
                        RecoveryEnabledTemp = false;
                        return;
                    }
                    else
                    {
                        // Thrown before anything is mounted, so it passes the filtered handler
                        // below and reaches Run's failure path.
                        throw new Exception("Installation aborted due to missing recovery image.");
                    }
                }

                // We must use a temporary directory to mount the WinRE image.
                // Why not %temp%? Many applications and system processes use it, which could affect the mount process, causing it to fail.
                // We will try to use a more specific directory first (%temp%\VeldaRix\setup)...
                Log.Info("Getting list of available temporary paths...");
                var tempPaths = await GetTempPaths(); // And if it fails, we will try with another method because %temp%\VeldaRix\setup can't be accessed/deleted...

                // A failed mount on any path but the last deletes that folder and tries the next
                // one; a failure on the last path is not caught there and leaves the method.
                foreach (string path in tempPaths)
                {
                    try
                    {
                        Log.Info("Mounting the image at: {0}", path);
                        await Task.Run(() => Directory.CreateDirectory(path));
                        // Example: a mount progress of 50 reports 50*40/100 = 20 to the caller.
                        await DISMWrapper.MountImage(winreImagePath, path, winreImageIndex, (progress) => {
                            progressCallback(progress * 40 / 100); // We use 40% here because 60% remains for installing and unmounting it.
                        });
                        // Set only after a successful mount; the handler below acts only while
                        // this is non-null.
                        winreMountPath = path; // Set globally in case we have to discard the changes and delete it manually
                        break;
                    }
                    catch (Exception ex) when (path != tempPaths.Last())
                    {
                        Log.Error(ex);
                        // Deletes recursively so files left by a partial mount do not block
                        // removal.
                        try { await Task.Run(() => Directory.Delete(path, true)); }
                        catch (Exception ex2) { Log.Warn("Couldn't delete the mount directory: " + ex2.Message); }
                        Log.Info("Trying another temporary path...");
                    }
                }

                // Example: add-driver progress of 50 reports 40 + 50*20/100 = 50.
                Log.Info("Installing drivers into the WinRE image...");
                await DISMWrapper.AddDrivers(CurrentInstallation.DriversPackage.ExtractedPath, winreMountPath, (progress) => {
                    progressCallback(40 + (progress * 20 / 100));
                });

                Log.Info("Unmounting the image and saving the changes...");
                // true commits the driver changes into winre.wim; progress 50 here reports 60 +
                // 50*40/100 = 80.
                await DISMWrapper.UnmountImage(winreMountPath, true, (progress) => {
                    progressCallback(60 + (progress * 40 / 100));
                });

                try { await Task.Run(() => Directory.Delete(winreMountPath, true)); }
                catch (Exception ex) { Log.Warn("Couldn't delete the mount directory: " + ex.Message); }
                // Cleared once the image is unmounted, showing that nothing is left mounted.
                winreMountPath = null;
            }
            catch (Exception ex) when (winreMountPath != null) // An exception has been thrown but the WinRE image is mounted.
            {
                Log.Info("Unmounting the image and discarding the changes...");
                // false discards the changes; a failure here is only logged so the folder deletion
                // and the rethrow still happen.
                try { await DISMWrapper.UnmountImage(winreMountPath, false, null); }
                catch (Exception ex2) { Log.Warn("Couldn't unmount the image: " + ex2.Message); }

                // We have to delete the mount directory manually because dism can't do it when we discard changes
                // https://docs.microsoft.com/en-us/windows-hardware/manufacture/desktop/mount-and-modify-an-image#error-214-when-you-unmount-an-image
                try { await Task.Run(() => Directory.Delete(winreMountPath, true)); }
                catch (Exception ex2) { Log.Warn("Couldn't delete the mount directory: " + ex2.Message); }

                // Rethrown so Run stops and reports failure.
                throw ex; // We shouldn't continue the installation process so we throw the exception.
            }
        }

        /// <summary>
        /// GPT only; the FFU path runs this right after installing drivers, and
        /// ConvertBootPartitionToESPTask turns it back at the end.
        /// </summary>
        private async Task ConvertBootPartitionToBDPTask()
        {
            if (CurrentInstallation.InstallOptions.PartitionScheme == PartitionScheme.GPT)
            {
                SetPhase("InstallingBootFiles", 80);

                Log.Info("Converting boot partition to BDP...");
                await DiskpartWrapper.ConvertBoot_BDP(CurrentInstallation.Disk);
                Log.Info("Boot partition converted to BDP.");
            }
        }

        /// <summary>
        /// Empties the boot partition, optionally copies the package subfolders, copies the
        /// package's top-level files, and finally writes the chosen boot config as config.txt.
        /// </summary>
        private async Task CopyBootFilesTask()
        {
            SetPhase("InstallingBootFiles", 80);

            Log.Info("Installing the boot files on: " + CurrentInstallation.Disk.BootPartitionLetter);

            string bootPartitionPath = CurrentInstallation.Disk.BootPartitionLetter + @":\";

            // The partition must be empty first because File.Copy below does not overwrite
            // existing files.
            await FileUtils.RecursiveDeleteAsync(new DirectoryInfo(bootPartitionPath));

            await Task.Run(() =>
            {
                bool copyUefiDirs = false;
                // A missing or unreadable setting leaves the copy off, because any read error is
                // swallowed.
                try { copyUefiDirs = Config.ReadBool("CopyUefiDirectories"); } catch { }

                if (copyUefiDirs)
                {
                    // Each subfolder of the extracted package goes to the boot partition root.
                    foreach (DirectoryInfo dirInfo in new DirectoryInfo(CurrentInstallation.UEFIPackage.ExtractedPath).GetDirectories())
                        FileUtils.RecursiveCopy(dirInfo, new DirectoryInfo(bootPartitionPath));
                }

                string[] files = Directory.GetFiles(CurrentInstallation.UEFIPackage.ExtractedPath);
                foreach (string file in files)
                {
                    string filename = Path.GetFileName(file);
                    // Skips any file named config.txt and any file with the same name as the
                    // chosen boot config, so only the chosen config ends up as config.txt.
                    if (filename == BootConfig.RequiredFilename || filename == Path.GetFileName(CurrentInstallation.BootConfig.Path))
                        continue;

                    File.Copy(file, bootPartitionPath + Path.GetFileName(file));
                }

                // The chosen config is always saved under the required name, whatever its own file
                // name is.
                File.Copy(CurrentInstallation.BootConfig.Path, bootPartitionPath + BootConfig.RequiredFilename);
            });

            Log.Info("The boot files have been copied to: " + CurrentInstallation.Disk.BootPartitionLetter);
        }

        /// <summary>
        /// Creates the BCD, enables testsigning and nointegritychecks, and disables recovery when
        /// RecoveryEnabledTemp is false because of the options or the missing-WinRE choice.
        /// </summary>
        private async Task CreateAndConfigureBCDTask()
        {
            SetPhase("InstallingBootFiles", 85);

            // Run BCDBoot to create the BCD
            Log.Info("Creating the BCD...");
            await BCDBootWrapper.CreateBCD(CurrentInstallation.Disk);
            Log.Info("The BCD has been created!");
            SetPhase("InstallingBootFiles", 88);

            // Force-enable TestSigning to install unsigned drivers without issues
            // https://docs.microsoft.com/en-us/windows-hardware/drivers/display/installing-a-test-build-driver#use-bcdedit-to-turn-on-test-mode
            Log.Info("Setting testsigning and nointegritychecks on...");
            // Both flags are set on the installed disk's BCD.
            await BCDEditWrapper.SetTestSigningMode(CurrentInstallation.Disk, true);
            await BCDEditWrapper.SetNoIntegrityChecks(CurrentInstallation.Disk, true);
            Log.Info("testsigning and nointegritychecks have been enabled!");

            if (!RecoveryEnabledTemp)
            {
                Log.Info("Disabling the recovery environment...");
                await BCDEditWrapper.SetRecoveryEnabled(CurrentInstallation.Disk, false);
                Log.Info("The recovery environment has been disabled!");
            }
        }

        /// <summary>
        /// Runs the file check on a worker thread and reports whether the script exists.
        /// </summary>
        private async Task<bool> CheckPreFinalizeScript()
        {
            return await Task.Run(() => File.Exists(PreFinalizeScriptPath));
        }

        /// <summary>
        /// Runs the script with install details in VELDARIX_* environment variables and turns its
        /// specially formed output lines into log entries or progress updates.
        /// </summary>
        private async Task RunPreFinalizeScriptTask()
        {
            SetPhase("RunningScript", 90);

            Log.Info("Running \"{0}\"", Path.GetFileName(PreFinalizeScriptPath));

            // This process is used to launch the script. The wrapper redirects stdout to output to our callback.
            ProcessWrapper process = new ProcessWrapper(PreFinalizeScriptPath);

            // Setup environment variables available to script
            process.EnvironmentVariables["VELDARIX_APP_DIR"] = Constants.AppPath;
            // Numbers and enums are passed as their ToString text; the partition letters get a
            // trailing colon, as in "C:".
            process.EnvironmentVariables["VELDARIX_DISK_INDEX"] = CurrentInstallation.Disk.Index.ToString();
            process.EnvironmentVariables["VELDARIX_DISK_NAME"] = CurrentInstallation.Disk.Name;
            process.EnvironmentVariables["VELDARIX_DISK_TYPE"] = CurrentInstallation.Disk.Type;
            process.EnvironmentVariables["VELDARIX_DISK_SIZE"] = CurrentInstallation.Disk.Size.ToString();
            process.EnvironmentVariables["VELDARIX_DISK_BOOTPARTITION"] = CurrentInstallation.Disk.BootPartitionLetter + ":";
            process.EnvironmentVariables["VELDARIX_DISK_WINDOWSPARTITION"] = CurrentInstallation.Disk.WindowsPartitionLetter + ":";
            process.EnvironmentVariables["VELDARIX_DEVICE_TYPE"] = CurrentInstallation.Device.DisplayShortName;
            process.EnvironmentVariables["VELDARIX_IMAGE_NAME"] = CurrentInstallation.ImageEdition.Name;
            process.EnvironmentVariables["VELDARIX_IMAGE_ARCH"] = CurrentInstallation.ImageEdition.Arch.ToString();
            process.EnvironmentVariables["VELDARIX_IMAGE_BUILDNUMBER"] = CurrentInstallation.ImageEdition.BuildNumber.ToString();
            process.EnvironmentVariables["VELDARIX_IMAGE_SPBUILDNUMBER"] = CurrentInstallation.ImageEdition.SPBuildNumber.ToString();
            process.EnvironmentVariables["VELDARIX_INSTALLOPTIONS_USELZXCOMPRESSION"] = CurrentInstallation.InstallOptions.UseLZXCompression.ToString();
            process.EnvironmentVariables["VELDARIX_INSTALLOPTIONS_PARTITIONSCHEME"] = CurrentInstallation.InstallOptions.PartitionScheme.ToString();
            process.EnvironmentVariables["VELDARIX_INSTALLOPTIONS_MEMORYLIMIT"] = CurrentInstallation.InstallOptions.MemoryLimit.ToString();
            process.EnvironmentVariables["VELDARIX_INSTALLOPTIONS_RECOVERYENABLED"] = CurrentInstallation.InstallOptions.RecoveryEnabled.ToString();

            // Handle VELDARIX-Event protocol on each script output line
            ProcessWrapper.ProcessOutputCallback processOutputCallback = new ProcessWrapper.ProcessOutputCallback(output =>
            {
                // Example: "VeldaRix-Event|Progress|42" splits into three fields; fields after the
                // third are ignored, and a '|' inside the data cuts it short.
                string[] outputSplit = output.Split('|');

                // Lines that do not start with "VeldaRix-Event" are ignored. A matching line needs the
                // form "VeldaRix-Event|type|data"; with fewer fields the indexing throws.
                if (outputSplit[0] != "VeldaRix-Event") return;

                // Field 1 picks the handler below and field 2 is its text.
                string eventType = outputSplit[1];
                string eventData = outputSplit[2];


                switch (eventType)
                {
                    case "LogTrace":
                        Log.Trace(eventData);
                        break;
                    case "LogDebug":
                        Log.Debug(eventData);
                        break;
                    case "LogInfo":
                        Log.Info(eventData);
                        break;
                    case "LogWarn":
                        Log.Warn(eventData);
                        break;
                    case "LogError":
                        Log.Error(eventData);
                        break;
                    case "LogFatal":
                        Log.Fatal(eventData);
                        break;
                    case "Progress":
                        // Keeps the phase total of 90 and sets the operation to the parsed number,
                        // so the data must be an unsigned integer.
                        SetCurrentProgress(currentProgress.Total, uint.Parse(eventData));
                        break;
                    default:
                        Log.Warn("Unknown event type \"{0}\" with data \"{1}\"", eventType, eventData);
                        break;
                }
            });

            // Returns once the script has finished and its output has been handled.
            await process.Execute(processOutputCallback);
        }

        /// <summary>
        /// GPT only; the final conversion of the boot partition after all files and the BCD are in
        /// place.
        /// </summary>
        private async Task ConvertBootPartitionToESPTask()
        {
            if (CurrentInstallation.InstallOptions.PartitionScheme == PartitionScheme.GPT)
            {
                SetPhase("InstallingBootFiles", 95);

                Log.Info("Converting boot partition to ESP...");
                await DiskpartWrapper.ConvertBoot_ESP(CurrentInstallation.Disk);
                Log.Info("Boot partition converted to ESP.");
            }
        }

        /// <summary>
        /// MemoryLimit is in megabytes and is written into the BCD of the installed disk.
        /// </summary>
        private async Task SetMemoryLimitTask()
        {
            // Zero or negative values leave the memory limit unset.
            if (CurrentInstallation.InstallOptions.MemoryLimit > 0)
            {
                Log.Info("Limiting the RAM to {0} MB...", CurrentInstallation.InstallOptions.MemoryLimit);
                await BCDEditWrapper.SetMemoryLimit(CurrentInstallation.Disk, CurrentInstallation.InstallOptions.MemoryLimit);
                Log.Info("The RAM has been limited!", CurrentInstallation.InstallOptions.MemoryLimit);
            }
        }

        /// <summary>
        /// Saves the current policy so RestoreAutorunTask can put it back; errors are logged and
        /// swallowed so the install goes on with autorun unchanged.
        /// </summary>
        private async Task DisableAutorunTask()
        {
            try
            {
                Log.Info("Disabling autorun (Windows format dialogs)...");

                // A null read is kept as null, which differs from -1, so the restore will write
                // null back.
                DisableAutorunPolicyValueTemp = (int?)await AutorunPolicy.GetValue();

                if (DisableAutorunPolicyValueTemp == AutorunPolicy.DisableForAllDrivesValue)
                {
                    Log.Info("Autorun is already disabled.");
                    // Nothing was changed, so the saved value goes back to -1 and the restore is
                    // skipped.
                    DisableAutorunPolicyValueTemp = -1;
                    return;
                }

                await AutorunPolicy.SetValue(AutorunPolicy.DisableForAllDrivesValue);
                Log.Info("Autorun disabled!");
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Writes back the value saved by DisableAutorunTask, then resets it to -1 so calls from
        /// Run, its failure path and Abort act only once.
        /// </summary>
        private async Task RestoreAutorunTask()
        {
            if (DisableAutorunPolicyValueTemp == -1)
            {
                return;
            }

            try
            {
                Log.Info("Restoring autorun...");
                await AutorunPolicy.SetValue((uint?)DisableAutorunPolicyValueTemp);
                // Reset only after a successful write; if the write throws, a later call tries
                // again.
                DisableAutorunPolicyValueTemp = -1;
                Log.Info("Autorun restored!");
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Only restores autorun; it does not stop a running Run.
        /// </summary>
        public async Task Abort()
        {
            await RestoreAutorunTask();
        }
    }
}
