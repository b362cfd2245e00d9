/*
 * Runs the installation steps against a chosen disk and reports every stage to the UI through
 * StatusChangedEvent. The constructor only stores an Installation. Run copies its elements into
 * fields and wipes the disk. It then takes either the FFU path (DISM apply, partition extension,
 * optional refresh of drivers and boot files) or the WIM path (partitions, WIMGAPI or wimlib
 * apply, drivers, boot files, BCD). Progress from the three imaging back ends reaches callbacks
 * that write the shared ImageApplyProgress field and raise ApplyingImageProgressUpdate. Telemetry
 * with the elapsed milliseconds is sent whether the run succeeds or fails.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using Microsoft.Wim;
using NLog;
using VeldaRix.Wrappers;
using VeldaRix.Utils;

namespace VeldaRix
{
    /// <summary>
    /// Payload of each status event. ImageApplyProgress is meaningful for
    /// ApplyingImageProgressUpdate but is copied into every event.
    /// </summary>
    public class StatusChangedEventArgs : EventArgs
    {
        public Status status { get; set; }
        public int ImageApplyProgress { get; set; }

        #region Status Type Enum
        /// <summary>
        /// Values 0 to 11 are outcome states shown by the setup UI, and 12 to 28 name steps of a
        /// running installation. The numbers in the comments follow from declaration order, so
        /// inserting a member shifts every later value.
        /// </summary>
        public enum Status
        {
            #region Setup UI Related Status
            Idle,                       // 0
            DiskSelectionSuccess,       // 1
            ImageSelectionSuccess,      // 2
            DriversSelectionSuccess,    // 3
            BootPackageSuccess,         // 4
            SetupConfigSuccess,         // 5
            InstallationSuccess,        // 6
            DiskSelectionError,         // 7
            ImageSelectionError,        // 8
            DriversSelectionError,      // 9
            BootPackageError,           // 10
            InstallationError,          // 11
            #endregion

            #region Installation Process Related Status
            GettingReady,               // 12
            LoadingDisks,               // 13
            MountingISO,                // 14
            UnmountingISO,              // 15
            VerifyingImage,             // 16
            ExtractingDrvToTemp,        // 17
            DownloadingReqFiles,        // 18
            FormattingDisk,             // 19
            ApplyingGPTImage,           // 20
            CreatingPartitions,         // 21
            ApplyingImage,              // 22
            ApplyingImageProgressUpdate,// 23
            InstallingDrivers,          // 24
            CopyingBootFiles,           // 25
            CreatingBCD,                // 26
            SettingTestMode,            // 27
            ConvertingEFI,              // 28
            #endregion
        }
        #endregion
    }
    public class SetupProcess
    {
        #region Process Events
        /// <summary>
        /// "StatusChangedEvent Event" is the only one that's used to communicate with the Main Form.
        /// The Event is fired ('SetStatus()' function) every time the setup status
        /// is changed. Then the main form catches this event and writes to
        /// the apropiate components.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> StatusChangedEvent;

        #endregion
        #region Process Variables

        private Installation installation;
        private Disk disk;
        private Image image;
        private ImageEdition imageEdition;
        private DriversPackage driversPackage;
        private UEFIPackage uefiPackage;
        private InstallOptions options;
        /// <summary>
        /// Last reported percentage. All three progress callbacks share it, and SetStatus copies it
        /// into every event.
        /// </summary>
        private int ImageApplyProgress;
        public static Logger Log = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// This function makes StatusChangedEventArgs 
        /// contain the info of the RaisedStatus.
        /// </summary>
        private void SetStatus(StatusChangedEventArgs.Status status)
        {
            // A fresh args object is made on each call, so a handler that keeps one sees the
            // values of that moment rather than later updates.
            StatusChangedEventArgs processed_args = new StatusChangedEventArgs();

            processed_args.status = status;
            processed_args.ImageApplyProgress = ImageApplyProgress;

            // With no subscriber the status is dropped without any error.
            StatusChangedEvent?.Invoke(this, processed_args);
        }
        #region Constructor and the Installation Tasks

        public SetupProcess(Installation installation)
        {
            this.installation = installation;
        }

        private WimMessageResult WIMGAPICallback(WimMessageType messageType, object message, object userData)
        {
            switch (messageType)
            {
                // Every WIMGAPI progress message raises an event, even when the percentage has not
                // changed since the last one.
                case WimMessageType.Progress:

                    WimMessageProgress msgProgress = (WimMessageProgress)message;
                    ImageApplyProgress = msgProgress.PercentComplete;
                    SetStatus(StatusChangedEventArgs.Status.ApplyingImageProgressUpdate);
                    break;

                // These two are usually called on a bad weather basis

                case WimMessageType.Warning:
                    WimMessageWarning msgWarning = (WimMessageWarning)message;
                    Log.Warn("File: " + msgWarning.Path + " (" + msgWarning.Win32ErrorCode + ")");
                    break;

                case WimMessageType.Error:
                    WimMessageError msgError = (WimMessageError)message;
                    Log.Error("File: " + msgError.Path + " (" + msgError.Win32ErrorCode + ")");
                    break;
            }

            // Warnings and errors are only logged. Returning Success lets imaging go on.
            return WimMessageResult.Success;
        }

        private ManagedWimLib.CallbackStatus WimlibCallback(ManagedWimLib.ProgressMsg msg, object info, object progctx)
        {
            switch (info)
            {
                // Only extraction progress is handled. Other info types fall through, and imaging
                // continues.
                case ManagedWimLib.ProgressInfo_Extract extract:
                    // Maps wimlib's three extraction phases onto one 0 to 100 scale: file
                    // structure covers 0 to 10, streams 10 to 90, and metadata 90 to 100. Any
                    // other extract message leaves the value at 0.
                    ulong percentage = 0;
                    switch (msg)
                    {
                        case ManagedWimLib.ProgressMsg.ExtractFileStructure:
                            // The zero checks avoid division by zero while wimlib has not reported
                            // its totals yet.
                            if (extract.EndFileCount > 0)
                            {
                                percentage = extract.CurrentFileCount * 10 / extract.EndFileCount;
                            }
                            break;

                        case ManagedWimLib.ProgressMsg.ExtractStreams:
                            if (extract.TotalBytes > 0)
                            {
                                // Multiplying before dividing keeps the integer result meaningful.
                                // For example, 500 of 1000 bytes gives 10 + 500*80/1000 = 50.
                                percentage = 10 + extract.CompletedBytes * 80 / extract.TotalBytes;
                            }
                            break;

                        case ManagedWimLib.ProgressMsg.ExtractMetadata:
                            if (extract.EndFileCount > 0)
                            {
                                percentage = 90 + extract.CurrentFileCount * 10 / extract.EndFileCount;
                            }
                            break;
                    }

                    // An event is raised only when the whole percentage changes, so many callbacks
                    // within one percent produce a single update.
                    if (ImageApplyProgress != (int)percentage)
                    {
                        ImageApplyProgress = (int)percentage;
                        SetStatus(StatusChangedEventArgs.Status.ApplyingImageProgressUpdate);
                    }
                    break;
            }

            return ManagedWimLib.CallbackStatus.Continue;
        }

        /// <summary>
        /// DISM reports a ready-made percentage, so it is passed through with the same change
        /// filter as wimlib.
        /// </summary>
        private void DismProgressCallback(uint progress)
        {
            if (ImageApplyProgress != (int)progress)
            {
                ImageApplyProgress = (int)progress;
                SetStatus(StatusChangedEventArgs.Status.ApplyingImageProgressUpdate);
            }
        }

        /// <summary>
        /// Because this is async void, the caller cannot await it or catch its exceptions.
        /// Completion and failure are known only through the InstallationSuccess and
        /// InstallationError events.
        /// </summary>
        public async void Run()
        {
            // Installation elements
            disk = installation.disk;
            // The elements are read once here, so reassigning members of the Installation after
            // Run starts has no effect on this run.
            image = installation.image;
            imageEdition = installation.imageEdition;
            driversPackage = installation.driversPackage;
            uefiPackage = installation.uefiPackage;
            options = installation.installOptions;

            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();

            Log.Info("The installation process has started!");

            try
            {
                // Wiping comes first on both paths, so the whole target disk is erased before any
                // image is written.
                await CleanDiskTask();

                // On this path CreatePartitionsTask is never called. The partition layout is the
                // one DISM writes from the image.
                if (options.ImageDeployer == InstallOptions.ImageDeployers.DismFfuProvider)
                {
                    // We can't use WIMGAPI/wimlib with FFU images!
                    await ApplyFfuTask();
                    await ExtendWindowsPartitionTask();

                    // When this is set, drive letters are assigned to the flashed partitions and
                    // the image's drivers are replaced with the chosen package. The boot files and
                    // BCD are then rewritten. The BDP and ESP conversions around them act only
                    // with GPT.
                    if (options.UpdateBinariesOnFfuInstallation)
                    {
                        // Letters are chosen before any step that uses disk.BootPartitionLetter.
                        // On this path diskpart then applies them to the flashed partitions.
                        disk.AssignPartitionLetters();
                        await AssignPartitionLettersToDiskTask();
                        await RemoveDriversTask();
                        await InstallDriversTask();
                        await ConvertBootPartitionToBDPTask();
                        await CopyBootFilesTask();
                        await CreateAndConfigureBCDTask();
                        await ConvertBootPartitionToESPTask();
                    }
                }
                else
                {
                    // Letters must be chosen before CreatePartitionsTask, because ApplyWimTask and
                    // CopyBootFilesTask write to those letters.
                    disk.AssignPartitionLetters();
                    await CreatePartitionsTask();
                    await ApplyWimTask();
                    await InstallDriversTask();
                    await CopyBootFilesTask();
                    await CreateAndConfigureBCDTask();
                    await ConvertBootPartitionToESPTask();
                }

                // Send data
                await InstallationTelemetry.SendData(installation, stopWatch.ElapsedMilliseconds.ToString(), true);

                // The telemetry call just above is inside the try. If it throws, the run is
                // reported as an error and telemetry is sent again with false.
                SetStatus(StatusChangedEventArgs.Status.InstallationSuccess);
                Log.Info("The installation has been finished!");
            }
            catch (Exception ex)
            {
                // Sends the elapsed time with a failure flag. The exception message is only logged
                // and does not travel in the event.
                await InstallationTelemetry.SendData(installation, stopWatch.ElapsedMilliseconds.ToString(), false);
                SetStatus(StatusChangedEventArgs.Status.InstallationError);
                Log.Error(ex.Message);
                Log.Warn("The installation could not be finished!");
            }
            stopWatch.Stop();
        }

        private async Task CleanDiskTask()
        {
            SetStatus(StatusChangedEventArgs.Status.FormattingDisk);
            Log.Info("Formatting the target device...");
            await DiskpartWrapper.Clean(disk);
            // A fixed 3.5 s pause follows the clean before the next disk operation starts.
            await Task.Delay(3500);
            Log.Info("The target device has been erased!");
        }

        private async Task CreatePartitionsTask()
        {
            SetStatus(StatusChangedEventArgs.Status.CreatingPartitions);

            // For GPT, gpt.img from the boot package folder is first written raw to the disk, and
            // diskpart then creates the partitions. Other schemes go straight to diskpart.
            if (options.PartitionScheme == InstallOptions.PartitionSchemes.GPT)
            {
                SetStatus(StatusChangedEventArgs.Status.ApplyingGPTImage);
                Log.Info("Applying the GPT image file to disk...");
                if (options.GPTImageFlasher == InstallOptions.ImageFlasher.EtcherCLI)
                {
                    await EtcherCliWrapper.ApplyImage(Path.Combine(Constants.ResBootPackagePath, "gpt.img"),
                                              disk: disk,
                                              options: options);
                }
                else
                {
                    await DDWrapper.WriteImage(Path.Combine(Constants.ResBootPackagePath, "gpt.img"), disk);
                }
                Log.Info("The GPT image file has been applied!");
                // Another fixed pause, 3 s, between the raw image write and diskpart.
                await Task.Delay(3000);
            }

            // Sets the status back to CreatingPartitions after the GPT step reported
            // ApplyingGPTImage.
            SetStatus(StatusChangedEventArgs.Status.CreatingPartitions);
            Log.Info("Creating the partitions...");
            await DiskpartWrapper.CreatePartitions(disk, options);
            Log.Info("The partitions have been created!");
        }

        private async Task ApplyWimTask()
        {
            SetStatus(StatusChangedEventArgs.Status.ApplyingImage);
            Log.Info("Applying the WIM image to: " + disk.WindowsPartitionLetter);
            // Run calls this only when the deployer is not DismFfuProvider. Here the two remaining
            // choices pick WIMGAPI or wimlib, each with its own progress callback.
            if (options.ImageDeployer == InstallOptions.ImageDeployers.WIMGAPI)
            {
                Log.Trace("Started Windows Imaging");
                await WIMGAPIWrapper.ApplyImage(image, disk, imageEdition, new WimMessageCallback(WIMGAPICallback));
                Log.Trace("Windows Imaging finished the task successfully!");
            }
            else if (options.ImageDeployer == InstallOptions.ImageDeployers.wimlib)
            {
                Log.Trace("Started wimlib");
                await WimlibWrapper.ApplyImage(image: image,
                                               disk: disk,
                                               imageEdition: imageEdition,
                                               options: options,
                                               progCallback: WimlibCallback);
                Log.Trace("wimlib finished the task successfully!");
            }
            Log.Info("The image has been applied to: " + disk.WindowsPartitionLetter);
        }

        private async Task ApplyFfuTask()
        {
            SetStatus(StatusChangedEventArgs.Status.ApplyingImage);
            Log.Info("Applying the FFU image to disk " + disk.DiskNumber);
            // DISM writes to the whole disk, identified by its number, rather than to a lettered
            // partition.
            await DISMCmdWrapper.ApplyFfuImage(image: image, disk: disk, progressCallback: DismProgressCallback);
            Log.Info("The image has been applied to disk " + disk.DiskNumber);
        }

        private async Task AssignPartitionLettersToDiskTask()
        {
            Log.Info("Assigning the partition letters to the disk...");
            await DiskpartWrapper.AssignPartitionLettersOnFfuInstallation(disk, options);
            Log.Info("The partition letters have been assigned to the disk!");
        }

        private async Task ExtendWindowsPartitionTask()
        {
            Log.Info("Extending the Windows partition size...");
            await DiskpartWrapper.ExtendWindowsPartitionOnFfuInstallation(disk, options);
            Log.Info("The Windows partition size has been extended!");
        }

        private async Task RemoveDriversTask()
        {
            SetStatus(StatusChangedEventArgs.Status.InstallingDrivers);
            Log.Info("Removing the old drivers...");
            // Runs only on the FFU path. It clears the drivers present in the flashed image before
            // InstallDriversTask adds the selected package.
            await DISMWrapper.RemoveDrivers(disk);
            Log.Info("The old drivers have been removed!");
        }

        private async Task InstallDriversTask()
        {
            SetStatus(StatusChangedEventArgs.Status.InstallingDrivers);
            Log.Info("Installing the drivers...");
            // Reads from the package's already extracted folder, so the drivers package must be
            // extracted before Run starts.
            await DISMWrapper.AddDrivers(driversPackage.DrvPkgExtractedPath, disk: disk);
            Log.Info("The drivers have been installed!");
        }

        private async Task ConvertBootPartitionToBDPTask()
        {
            // Boot partition conversions happen only with GPT. Otherwise both the BDP and ESP
            // steps do nothing.
            if (options.PartitionScheme == InstallOptions.PartitionSchemes.GPT)
            {
                SetStatus(StatusChangedEventArgs.Status.CopyingBootFiles);
                Log.Info("Converting boot partition to BDP...");
                await DiskpartWrapper.ConvertBoot_BDP(disk);
                Log.Info("Boot partition converted to BDP.");
            }
        }

        private async Task CopyBootFilesTask()
        {
            SetStatus(StatusChangedEventArgs.Status.CopyingBootFiles);
            Log.Info("Installing the boot files on: " + disk.BootPartitionLetter);
            // The boot partition root is emptied first, because File.Copy without the overwrite
            // flag throws when a target file already exists.
            await FileUtils.RecursiveDeleteAsync(new DirectoryInfo(disk.BootPartitionLetter + ":\\"));
            await Task.Run(() =>
            {
                // bootcode.bin, fixup.dat and start.elf come from the folder BootPackage extracts
                // into. The UEFI firmware is copied as RPI_EFI.fd, and the boot config is copied
                // as config.txt.
                File.Copy(Path.Combine(Constants.ResBootPackagePath, "bootcode.bin"), disk.BootPartitionLetter + ":\\bootcode.bin");
                File.Copy(Path.Combine(Constants.ResBootPackagePath, "fixup.dat"), disk.BootPartitionLetter + ":\\fixup.dat");
                File.Copy(Path.Combine(Constants.ResBootPackagePath, "start.elf"), disk.BootPartitionLetter + ":\\start.elf");
                File.Copy(uefiPackage.FirmPath, disk.BootPartitionLetter + ":\\RPI_EFI.fd");
                File.Copy(Constants.BootConfigPath, disk.BootPartitionLetter + ":\\config.txt");
            });
            Log.Info("The boot files have been copied to: " + disk.BootPartitionLetter);
        }

        private async Task CreateAndConfigureBCDTask()
        {
            SetStatus(StatusChangedEventArgs.Status.CreatingBCD);
            Log.Info("Creating the BCD...");
            await BCDUtils.CreateBCD(disk);
            Log.Info("The BCD has been created!");

            SetStatus(StatusChangedEventArgs.Status.SettingTestMode);

            Log.Info("Setting testsigning and nointegritychecks on...");
            // SetTestMode runs only after CreateBCD has completed.
            await BCDUtils.SetTestMode(disk);
            Log.Info("testsigning and nointegritychecks have been enabled!");
        }

        private async Task ConvertBootPartitionToESPTask()
        {
            // Turns the boot partition back into an ESP as the last step on both paths, only with
            // GPT.
            if (options.PartitionScheme == InstallOptions.PartitionSchemes.GPT)
            {
                SetStatus(StatusChangedEventArgs.Status.ConvertingEFI);
                Log.Info("Converting boot partition to ESP...");
                await DiskpartWrapper.ConvertBoot_ESP(disk);
                Log.Info("Boot partition converted to ESP.");
            }
        }
        #endregion
    }
}
