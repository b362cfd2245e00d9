/*
 * Lets the user pick the drivers package for the current device, either from the device's remote
 * release source or from a local archive chosen by file dialog or drag-and-drop; a "DriversPath"
 * config value can preselect a package file or a folder. The two radio buttons drive everything:
 * their CheckedChanged handlers start a load or reuse an earlier result. A successful load goes
 * through SetDriversPackageFinal, which stores the package on CurrentInstallation and sets the
 * page status to success. Failures or declined licenses uncheck the radios and leave the status as
 * error, which is what blocks navigation. PreviousDevice, LocalPackageOk and the text box contents
 * carry state between visits so that work is not repeated.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using VeldaRix.Dialogs;
using VeldaRix.Dialogs.Common;
using VeldaRix.Exceptions;
using VeldaRix.FlatUI.Controls;
using VeldaRix.FlatUI.Forms;
using VeldaRix.Setup;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Utils;
using VeldaRix.Windows;

namespace VeldaRix.Pages
{
    public class SelectDriversPage : UIPage
    {
        /// <summary>
        /// Package built from the last file the user picked, or from the config folder; it is
        /// reused when the local radio is checked again, but only while PathToDriversTextBox is
        /// non-empty.
        /// </summary>
        private DriversPackage localDriversPackage;
        /// <summary>
        /// Rebuilt on every remote load; the server radio handler hands it straight to
        /// SetDriversPackageFinal while LocalPackageOk is true instead of downloading again.
        /// </summary>
        private DriversPackage remoteDriversPackage;

        /// <summary>
        /// Local archives are extracted here before they are verified.
        /// </summary>
        private static readonly string TempDrvPath = Path.Combine(Constants.TempPath, "drivers");
        /// <summary>
        /// Holds one subfolder per supported device, named by DisplayShortName, where remote
        /// packages are downloaded and kept between runs.
        /// </summary>
        private static readonly string ResDrvPath = Path.Combine(Constants.ResPath, "drivers");
        /// <summary>
        /// Value of the "DriversPath" config key, or null if reading it threw; NavEnter consumes it
        /// once and then sets it to null.
        /// </summary>
        private string ConfigDriversPath;
        private bool ConfigDriversPathIsPackage
        {
            // Uses a case-sensitive EndsWith and dereferences ConfigDriversPath, so callers check
            // it for null or empty first.
            get { return ConfigDriversPath.EndsWith(Package.FileExtension); }
        }

        // prevents multiple downloads when default option
        private Device PreviousDevice = null;
        /// <summary>
        /// Becomes true only after a remote package is verified and its licenses accepted, or after
        /// the user chooses Ignore on a failed update; Reset and each new remote load clear it.
        /// </summary>
        private bool LocalPackageOk = false;

        /// <summary>
        /// CreateDirectory does nothing for folders that already exist, so this is safe to run on
        /// every Initialize.
        /// </summary>
        private async Task SetupDirectories()
        {
            // running these on the UI thread will
            // take a few seconds to complete
            // so move it to another thread as
            // it doesn't touch the UI anyway
            await Task.Run(() =>
            {
                Directory.CreateDirectory(TempDrvPath);
                Directory.CreateDirectory(ResDrvPath);

                foreach (var d in Installation.SupportedDevices)
                {
                    Directory.CreateDirectory(Path.Combine(ResDrvPath, d.DisplayShortName));
                }
            });
        }
        /// <summary>
        /// The drag-and-drop event is shared by all windows; HandleDragAndDrop filters by this
        /// page's Handle.
        /// </summary>
        public SelectDriversPage()
        {
            InitializeComponent();

            // this only needs to happen once
            DragAndDropManager.Instance.DragAndDropEvent += HandleDragAndDrop;
        }

        /// <summary>
        /// Registers or unregisters this window for drag-and-drop together with normal input, so
        /// files cannot be dropped while the page is busy.
        /// </summary>
        protected override void EnableInput(bool enable)
        {
            // this needs to be handled since the drag and drop
            // expects to have a callback function when done
            DragAndDropManager.Instance.EnableDragAndDrop(Handle, enable);

            base.EnableInput(enable);
        }

        /// <summary>
        /// Being async void, this returns to its caller at the await, before SetupDirectories has
        /// finished.
        /// </summary>
        public override async void Initialize()
        {
            base.Initialize();

            try
            {
                // Any exception leaves ConfigDriversPath null, which turns off every config-path
                // branch below.
                ConfigDriversPath = Config.Read("DriversPath");
            }
            catch { }

            await SetupDirectories();
        }

        public override bool AutoSelection
        {
            get
            {
                // basic mode without a local package
                // or the config specifies a path
                return (Config.ReadBool("WizardBasicMode") && !LocalDrvPkgRadioBtn.Checked) ||
                    !string.IsNullOrEmpty(ConfigDriversPath);
            }
        }

        // in the case the path from the config file
        // was not a package, this page does not need to be shown
        public override bool ShowOnAutoSelection
        {
            get
            {
                // A configured folder is applied silently in NavEnter, so the page is skipped; a
                // configured package file still needs license dialogs and is shown.
                if (!string.IsNullOrEmpty(ConfigDriversPath) && !ConfigDriversPathIsPackage)
                {
                    return false;
                }

                // Any one of these is enough to show the page, for example a new device whose
                // package has not been loaded yet.
                return (
                    // this device is not the same
                    // as the previous one
                    CurrentInstallation.Device != PreviousDevice ||

                    // this page was visited before
                    // this config value was specified
                    Status != UIStatus.Success ||

                    // local package was selected
                    LocalDrvPkgRadioBtn.Checked
                );
            }
        }

        /// <summary>
        /// Runs on each arrival at the page: it resets state on a device change, then applies the
        /// config path or auto-selects the server source.
        /// </summary>
        public override async void NavEnter()
        {
            base.NavEnter();

            // this must be done to make sure the drivers are reloaded
            // if the device has changed so it can know where to get
            // the new drivers
            if (CurrentInstallation.Device != PreviousDevice)
            {
                // update the cached device
                // to its new value
                PreviousDevice = CurrentInstallation.Device;

                // clear state
                Reset();
            }

            // The config path applies to a single visit only, because it is cleared at the end of
            // this block.
            if (!string.IsNullOrEmpty(ConfigDriversPath))
            {
                if (ConfigDriversPathIsPackage)
                {
                    await LoadDriversPackageFromFile(ConfigDriversPath);
                }
                else
                {
                    // The folder is neither extracted nor verified here. The text box is filled
                    // before the radio is checked so that the local CheckedChanged handler sees a
                    // non-empty path and finalizes localDriversPackage.
                    CurrentInstallation.DriversPackage = localDriversPackage = new DriversPackage(ConfigDriversPath, ConfigDriversPath);
                    PathToDriversTextBox.Text = ConfigDriversPath;

                    // this must be set so that any configChanged events
                    // actually update the page status
                    LocalDrvPkgRadioBtn.Checked = true;
                }

                // do not consider this path again
                ConfigDriversPath = null;
            }
            else if (AutoSelection && ShowOnAutoSelection)
            {
                // Checking this raises ServerDrvPkgRadioBtn_CheckedChanged, which downloads the
                // package or reuses it.
                ServerDrvPkgRadioBtn.Checked = true;
            }
        }

        /// <summary>
        /// Unchecking the local radio raises its handler, which sets the error status. Clearing
        /// LocalPackageOk makes the next server selection download for the new device.
        /// </summary>
        private void Reset()
        {
            PathToDriversTextBox.Text = string.Empty;
            LocalDrvPkgRadioBtn.Checked = false;
            ServerDrvPkgRadioBtn.Checked = false;
            LocalPackageOk = false;
        }

        /// <summary>
        /// Only the text changes here; the extension is passed into the note so the message names
        /// the expected file type.
        /// </summary>
        protected override void OnLanguageChanged()
        {
            SelectDriversLabel.Text = Locale.GetText(this, nameof(SelectDriversLabel));

            ServerDrvPkgRadioBtn.Text = Locale.GetText(this, nameof(ServerDrvPkgRadioBtn));
            ServerPackageInfoLabel.Text = Locale.GetText("General", nameof(ServerPackageInfoLabel));

            LocalDrvPkgRadioBtn.Text = Locale.GetText(this, nameof(LocalDrvPkgRadioBtn));
            PathToDriversTextBox.TextPlaceholder = Locale.GetText("General", "FilePathTextPlaceholder", SearchDriversBtn.Text);

            DriversNoteTextBox.Text = Locale.GetText(this, "DriversNoteTextBox", Package.FileExtension);
        }

        // note that it must return true or false
        // so the caller knows whether it needs to cancel whateveer it was doing.
        private bool ShowAllLicenseDialogs(FileInfo[] licenseFiles)
        {
            // no licenses, so nothing to do
            if (licenseFiles == null)
                return true;

            // set to normal so the user can see the dialogs
            SetStatusIdle();

            // Each license opens its own modal window, and a single cancel stops the loop.
            foreach (FileInfo file in licenseFiles)
            {
                using (LicenseAgreementWindow licenseWindow = new LicenseAgreementWindow())
                {
                    licenseWindow.SetLicensePath(file.FullName);

                    if (licenseWindow.ShowDialog(ParentForm) == DialogResult.Cancel)
                    {
                        SetStatusError();
                        Log.Error("License \"{0}\" was not accepted!", Path.GetFileNameWithoutExtension(file.Name));

                        var msgResult = new CustomMessageBox()
                        {
                            Type = FlatMessageBoxType.WarningCancel,
                            HeadingText = Locale.GetText(this, "MessageBox.LicenseNotAccepted.Heading"),
                            MessageText = Locale.GetText(this, "MessageBox.LicenseNotAccepted.Message"),
                            Buttons = MessageBoxButtons.OKCancel
                        }.Show(this);

                        // show the license dialogs again
                        if (msgResult.DialogResult == DialogResult.OK)
                        {
                            // Accepting the warning starts again from the first license, not from
                            // the one that was declined.
                            return ShowAllLicenseDialogs(licenseFiles);
                        }

                        // go back to unchecked state

                        // this satisfies the precondition to call LoadDriversPackageFromFile
                        LocalDrvPkgRadioBtn.Checked = false;
                        // With both radios unchecked, the handlers no longer hold a stale
                        // selection, and the caller receives false and stops loading.
                        ServerDrvPkgRadioBtn.Checked = false;

                        return false;
                    }
                }
            }

            // Reached once every license has been accepted.
            return true;
        }

        /// <summary>
        /// Shared failure path for both sources: it logs the exception, clears the selection and
        /// shows the exception dialog for the current device.
        /// </summary>
        private void HandleSelectionException(Exception ex)
        {
            SetStatusError();
            Log.Error(ex);

            // unchecking these will disable the status
            // this will disable navigation
            LocalDrvPkgRadioBtn.Checked = false;
            ServerDrvPkgRadioBtn.Checked = false;

            new Dialogs.Common.PackageExceptionDialog(ex, CurrentInstallation.Device).Show(this);
        }

        private void HandleSelectionSuccess()
        {
            SetStatusSuccess();
        }
        /// <summary>
        /// Together with the config-folder branch in NavEnter, this is the only place that assigns
        /// CurrentInstallation.DriversPackage.
        /// </summary>
        private void SetDriversPackageFinal(DriversPackage package)
        {
            CurrentInstallation.DriversPackage = package;

            HandleSelectionSuccess();
        }

        /// <summary>
        /// Refreshes the device's cached package, verifies it, asks for license acceptance once per
        /// extracted copy, then finalizes it; download failures can fall back to the cached copy.
        /// </summary>
        private async Task LoadDriversPackageFromRemote()
        {
            var repository = CurrentInstallation.Device.DriversPackageSource.Repository;
            var driversRepositoryAssetFilter = CurrentInstallation.Device.DriversPackageSource.AssetNameFilter;
            // Per-device cache folder created by SetupDirectories.
            var drvPkgPath = Path.Combine(ResDrvPath, CurrentInstallation.Device.DisplayShortName);

            remoteDriversPackage = new DriversPackage(repository, drvPkgPath);
            GithubReleasesManager releasesManager = new GithubReleasesManager(drvPkgPath, repository);

            Log.Info("Drivers package remote repository: " + repository);

            try
            {
                LocalPackageOk = false;
                SetStatusBusy(Locale.GetText("General", "Message.DownloadingReqFiles"), false);

                // A valid cached copy is only updated; otherwise the latest asset is downloaded
                // from scratch.
                if (await remoteDriversPackage.CheckIfValid())
                {
                    await releasesManager.UpdateLocalAssetAsync(driversRepositoryAssetFilter);
                }
                else
                {
                    await releasesManager.DownloadLatestAssetAsync(driversRepositoryAssetFilter);
                }

                await remoteDriversPackage.Verify();

                const string licenseOkFile = "licenseok";
                // A marker file in the extracted folder records that its licenses were accepted,
                // so they are not shown on every visit.
                string licenseOkFilePath = Path.Combine(remoteDriversPackage.ExtractedPath, licenseOkFile);

                // licensek file does not exist, meaning downloaded file is new.
                if (!File.Exists(licenseOkFilePath))
                {
                    var licenses = await remoteDriversPackage.GetLicenseFiles();

                    // license not accepted so don't do anything
                    if (!ShowAllLicenseDialogs(licenses))
                    {
                        return;
                    }

                    // create licenseok file
                    try
                    {
                        // Create returns an open stream, which is disposed immediately to release
                        // the file. Failures are ignored, which only means the licenses will be
                        // shown again next time.
                        File.Create(licenseOkFilePath).Dispose();
                    }
                    catch { }
                }

                // Set before finalizing so that rechecking the server radio reuses this package.
                LocalPackageOk = true;
                SetDriversPackageFinal(remoteDriversPackage);
            }
            catch (Exception e)
            {
                // there was an error in the download
                // but the local files are OK to use
                if (await remoteDriversPackage.CheckIfValid())
                {
                    Log.Error(e);
                    var result = new PackageUpdateErrorDialog().Show(this);

                    switch (result.DialogResult)
                    {
                        // a second click will start another download
                        case DialogResult.Retry:
                            // Starts the whole download again recursively; its own failures are
                            // handled by that call.
                            await LoadDriversPackageFromRemote();
                            break;

                        case DialogResult.Ignore:
                            Log.Info("The setup will continue with the local drivers package which may be outdated!");
                            LocalPackageOk = true;
                            SetDriversPackageFinal(remoteDriversPackage);
                            break;

                        // Any other result, such as closing the dialog, drops the server selection
                        // and keeps the page in error.
                        default:
                            ServerDrvPkgRadioBtn.Checked = false;
                            SetStatusError();
                            break;
                    }

                    return;
                }

                // No usable cached copy exists, so this is treated like any other load failure.
                HandleSelectionException(e);
            }
        }

        /// <summary>
        /// Validates a package archive by extension, extraction and verification, shows its
        /// licenses, and only then writes its path to the text box and finalizes it.
        /// </summary>
        private async Task LoadDriversPackageFromFile(string drvPkgPath)
        {
            // Checking the radio raises its handler, which acts on whatever the text box holds at
            // that moment.
            LocalDrvPkgRadioBtn.Checked = true;
            localDriversPackage = new DriversPackage(drvPkgPath);

            Log.Info("Selected drivers package: " + drvPkgPath);

            try
            {
                // this is to show the user that
                // the link is broken until the package is verified
                PathToDriversTextBox.Text = string.Empty;

                // extension must match the extension/format
                if (!drvPkgPath.EndsWith(Package.FileExtension, StringComparison.OrdinalIgnoreCase))
                {
                    throw new FileException("The selected file is not a valid drivers package!");
                }

                SetStatusBusy(Locale.GetText("General", "Message.ExtractingPackageToTemp"), false);

                // Every local archive is extracted into the same temporary folder.
                await localDriversPackage.ExtractToDir(TempDrvPath);

                Log.Info("Validating drivers package...");

                await localDriversPackage.Verify();

                Log.Info("The selected drivers package is valid.");

                // will be null if there are none
                var licenses = await localDriversPackage.GetLicenseFiles();

                // license not accepted so don't do anything
                if (!ShowAllLicenseDialogs(licenses))
                {
                    return;
                }

                // set this to indicate the last path that was validated
                // must be an absolute path since this is being done from edit control
                // unlike a file dialog which sends in the absolute pathh already
                PathToDriversTextBox.Text = localDriversPackage.FilePath;
                // Reached only when the extension, extraction, verification and licenses all
                // succeeded.
                SetDriversPackageFinal(localDriversPackage);
            }
            catch (Exception ex)
            {
                HandleSelectionException(ex);
            }
        }

        // this is set to true when the user has accepted the dialog
        // to not show it again
        private bool localPackageWarnShown = false;

        /// <summary>
        /// Only a Yes answer is remembered; No or closing the dialog shows it again on the next
        /// attempt.
        /// </summary>
        private DialogResult ShowLocalPackageWarningBox()
        {
            if (!localPackageWarnShown)
            {
                // if user has not consented yet to local install
                var result = new LocalPackageWarnDialog().Show(this);
                localPackageWarnShown = result.DialogResult == DialogResult.Yes;
                return result.DialogResult;
            }

            return DialogResult.Yes;
        }

        /// <summary>
        /// Both the button and drag-and-drop require the local-package warning to be accepted
        /// before any file is loaded.
        /// </summary>
        private async void SearchDriversBtn_Click(object sender, EventArgs e)
        {
            if (ShowLocalPackageWarningBox() != DialogResult.Yes)
            {
                return;
            }

            using (OpenFileDialog driversOfd = new OpenFileDialog())
            {
                driversOfd.Title = "Open drivers ZIP archive";
                // Restricts the dialog to files with the package extension.
                driversOfd.Filter = "WoA Drivers archive|*" + Package.FileExtension;

                if (driversOfd.ShowDialog() == DialogResult.OK)
                {
                    await LoadDriversPackageFromFile(driversOfd.FileName);
                }
            }
        }

        private async void HandleDragAndDrop(object sender, DragAndDropArgs e)
        {
            // Ignores drops aimed at other windows and drops containing more than one file.
            if (e.WindowHandle == Handle && e.Files.Count == 1)
            {
                if (ShowLocalPackageWarningBox() != DialogResult.Yes)
                {
                    return;
                }

                await LoadDriversPackageFromFile(e.Files[0]);
            }
        }

        /// <summary>
        /// Unchecking always takes the else branch, so leaving the local source puts the page in
        /// error until the server load succeeds.
        /// </summary>
        private void LocalDrvPkgRadioBtn_CheckedChanged(object sender, EventArgs e)
        {
            // The text box is filled only after a file passed verification and license acceptance,
            // or with the DriversPath folder, and it is cleared when a new load starts. A non-empty
            // value therefore means localDriversPackage is the last validated package.
            if (PathToDriversTextBox.Text != string.Empty && LocalDrvPkgRadioBtn.Checked)
            {
                Log.Info("Drivers package source: local");
                SetDriversPackageFinal(localDriversPackage);
            }
            else
            {
                SetStatusError();
            }
        }

        /// <summary>
        /// Nothing happens on uncheck; the local handler already sets the status in that case.
        /// </summary>
        private async void ServerDrvPkgRadioBtn_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerDrvPkgRadioBtn.Checked)
            {
                Log.Info("Drivers package source: server");

                if (LocalPackageOk)
                {
                    SetDriversPackageFinal(remoteDriversPackage);
                }
                else
                {
                    await LoadDriversPackageFromRemote();
                }

            }
        }

        /// <summary>
        /// Designer-owned container and controls, created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private FlatButton SearchDriversBtn;
        private FlatTextBox PathToDriversTextBox;
        private FlatLabel SelectDriversLabel;
        private FlatRadioButton LocalDrvPkgRadioBtn;
        private FlatRadioButton ServerDrvPkgRadioBtn;
        private FlatLabel DriversNoteTextBox;
        private FlatOptionPanel LocalDrvPkgRadioOptionPanel;
        private FlatOptionPanel ServerDrvPkgRadioOptionPanel;
        private FlatLabel ServerPackageInfoLabel;
        private TableLayoutPanel ContentLayoutPanel;

        /// <summary>
        /// Standard designer disposal of the components container before base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the server option is in row 0, a 25-pixel spacer row is in row 1, and
        /// the local option is in row 2. The path box is read-only, so a path only arrives through
        /// the file dialog, a drop or the config value.
        /// </summary>
        private void InitializeComponent()
        {
            ContentLayoutPanel = new TableLayoutPanel();
            LocalDrvPkgRadioOptionPanel = new FlatOptionPanel();
            PathToDriversTextBox = new FlatTextBox();
            DriversNoteTextBox = new FlatLabel();
            SearchDriversBtn = new FlatButton();
            LocalDrvPkgRadioBtn = new FlatRadioButton();
            ServerDrvPkgRadioOptionPanel = new FlatOptionPanel();
            ServerPackageInfoLabel = new FlatLabel();
            ServerDrvPkgRadioBtn = new FlatRadioButton();
            SelectDriversLabel = new FlatLabel();
            ContentLayoutPanel.SuspendLayout();
            LocalDrvPkgRadioOptionPanel.SuspendLayout();
            ServerDrvPkgRadioOptionPanel.SuspendLayout();
            SuspendLayout();

            // ContentLayoutPanel
            ContentLayoutPanel.AutoSize = true;
            ContentLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ContentLayoutPanel.ColumnCount = 1;
            ContentLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            ContentLayoutPanel.Controls.Add(LocalDrvPkgRadioOptionPanel, 0, 2);
            ContentLayoutPanel.Controls.Add(ServerDrvPkgRadioOptionPanel, 0, 0);
            ContentLayoutPanel.Location = new Point(121, 70);
            ContentLayoutPanel.Name = "ContentLayoutPanel";
            ContentLayoutPanel.RowCount = 3;
            ContentLayoutPanel.RowStyles.Add(new RowStyle());
            ContentLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            ContentLayoutPanel.RowStyles.Add(new RowStyle());
            ContentLayoutPanel.Size = new Size(600, 176);
            ContentLayoutPanel.TabIndex = 22;

            // LocalDrvPkgRadioOptionPanel
            LocalDrvPkgRadioOptionPanel.AutoSize = true;
            LocalDrvPkgRadioOptionPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            LocalDrvPkgRadioOptionPanel.BackColor = Color.Transparent;
            LocalDrvPkgRadioOptionPanel.Controls.Add(PathToDriversTextBox);
            LocalDrvPkgRadioOptionPanel.Controls.Add(DriversNoteTextBox);
            LocalDrvPkgRadioOptionPanel.Controls.Add(SearchDriversBtn);
            LocalDrvPkgRadioOptionPanel.Controls.Add(LocalDrvPkgRadioBtn);
            LocalDrvPkgRadioOptionPanel.Location = new Point(3, 85);
            LocalDrvPkgRadioOptionPanel.Name = "LocalDrvPkgRadioOptionPanel";
            LocalDrvPkgRadioOptionPanel.ReceiveEventsFromChildContainers = true;
            LocalDrvPkgRadioOptionPanel.Size = new Size(594, 88);
            LocalDrvPkgRadioOptionPanel.TabIndex = 20;

            // PathToDriversTextBox
            PathToDriversTextBox.BackColor = Color.Transparent;
            PathToDriversTextBox.BaseColor = Color.FromArgb(37, 37, 38);
            PathToDriversTextBox.BorderColor = Color.FromArgb(35, 168, 109);
            PathToDriversTextBox.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 238);
            PathToDriversTextBox.Location = new Point(35, 35);
            PathToDriversTextBox.MaxLength = 32767;
            PathToDriversTextBox.Multiline = false;
            PathToDriversTextBox.Name = "PathToDriversTextBox";
            PathToDriversTextBox.PasswordChar = '\0';
            PathToDriversTextBox.ReadOnly = true;
            PathToDriversTextBox.ShowTextPlaceholderOnFocus = true;
            PathToDriversTextBox.Size = new Size(522, 28);
            PathToDriversTextBox.TabIndex = 12;
            PathToDriversTextBox.TabStop = false;
            PathToDriversTextBox.TextAlign = HorizontalAlignment.Left;
            PathToDriversTextBox.TextColor = Color.White;
            PathToDriversTextBox.TextMargin = 5;
            PathToDriversTextBox.TextPlaceholder = "";
            PathToDriversTextBox.TextPlaceholderColor = Color.FromArgb(192, 192, 192);
            PathToDriversTextBox.UseSystemPasswordChar = false;
            PathToDriversTextBox.WordWrap = true;

            // DriversNoteTextBox
            DriversNoteTextBox.AutoSize = true;
            DriversNoteTextBox.BackColor = Color.Transparent;
            DriversNoteTextBox.Font = new Font("Segoe UI Semilight", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            DriversNoteTextBox.ForeColor = Color.White;
            DriversNoteTextBox.Location = new Point(31, 68);
            DriversNoteTextBox.MaximumSize = new Size(558, 0);
            DriversNoteTextBox.Name = "DriversNoteTextBox";
            DriversNoteTextBox.Size = new Size(136, 20);
            DriversNoteTextBox.TabIndex = 19;
            DriversNoteTextBox.Text = "DriversNoteTextBox";

            // SearchDriversBtn
            SearchDriversBtn.AlphaValue = 20;
            SearchDriversBtn.BackColor = Color.Transparent;
            SearchDriversBtn.BaseColor = Color.FromArgb(38, 173, 242);
            SearchDriversBtn.Cursor = Cursors.Arrow;
            SearchDriversBtn.Font = new Font("Segoe UI", 12F);
            SearchDriversBtn.Location = new Point(563, 35);
            SearchDriversBtn.Name = "SearchDriversBtn";
            SearchDriversBtn.Rounded = false;
            SearchDriversBtn.Size = new Size(28, 28);
            SearchDriversBtn.Sticky = false;
            SearchDriversBtn.TabIndex = 13;
            SearchDriversBtn.Text = "...";
            SearchDriversBtn.TextColor = Color.FromArgb(243, 243, 243);
            SearchDriversBtn.UseCompatibleTextRendering = false;
            SearchDriversBtn.Click += SearchDriversBtn_Click;

            // LocalDrvPkgRadioBtn
            LocalDrvPkgRadioBtn.AutoSizeWidth = false;
            LocalDrvPkgRadioBtn.BackColor = Color.Transparent;
            LocalDrvPkgRadioBtn.BaseColor = Color.FromArgb(37, 37, 38);
            LocalDrvPkgRadioBtn.CheckColor = Color.FromArgb(38, 173, 242);
            LocalDrvPkgRadioBtn.Checked = false;
            LocalDrvPkgRadioBtn.Cursor = Cursors.Default;
            LocalDrvPkgRadioBtn.Font = new Font("Segoe UI Semilight", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            LocalDrvPkgRadioBtn.Location = new Point(0, 0);
            LocalDrvPkgRadioBtn.Name = "LocalDrvPkgRadioBtn";
            LocalDrvPkgRadioBtn.Size = new Size(590, 29);
            LocalDrvPkgRadioBtn.TabIndex = 17;
            LocalDrvPkgRadioBtn.Text = "LocalDrvPkgRadioBtn";
            LocalDrvPkgRadioBtn.TextColor = Color.FromArgb(38, 173, 242);
            LocalDrvPkgRadioBtn.CheckedChanged += LocalDrvPkgRadioBtn_CheckedChanged;

            // ServerDrvPkgRadioOptionPanel
            ServerDrvPkgRadioOptionPanel.AutoSize = true;
            ServerDrvPkgRadioOptionPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ServerDrvPkgRadioOptionPanel.BackColor = Color.Transparent;
            ServerDrvPkgRadioOptionPanel.Controls.Add(ServerPackageInfoLabel);
            ServerDrvPkgRadioOptionPanel.Controls.Add(ServerDrvPkgRadioBtn);
            ServerDrvPkgRadioOptionPanel.Location = new Point(3, 3);
            ServerDrvPkgRadioOptionPanel.Name = "ServerDrvPkgRadioOptionPanel";
            ServerDrvPkgRadioOptionPanel.ReceiveEventsFromChildContainers = true;
            ServerDrvPkgRadioOptionPanel.Size = new Size(593, 51);
            ServerDrvPkgRadioOptionPanel.TabIndex = 21;

            // ServerPackageInfoLabel
            ServerPackageInfoLabel.AutoSize = true;
            ServerPackageInfoLabel.BackColor = Color.Transparent;
            ServerPackageInfoLabel.Font = new Font("Segoe UI Semilight", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            ServerPackageInfoLabel.ForeColor = Color.White;
            ServerPackageInfoLabel.Location = new Point(31, 31);
            ServerPackageInfoLabel.MaximumSize = new Size(558, 0);
            ServerPackageInfoLabel.Name = "ServerPackageInfoLabel";
            ServerPackageInfoLabel.Size = new Size(166, 20);
            ServerPackageInfoLabel.TabIndex = 20;
            ServerPackageInfoLabel.Text = "ServerPackageInfoLabel";

            // ServerDrvPkgRadioBtn
            ServerDrvPkgRadioBtn.AutoSizeWidth = false;
            ServerDrvPkgRadioBtn.BackColor = Color.Transparent;
            ServerDrvPkgRadioBtn.BaseColor = Color.FromArgb(37, 37, 38);
            ServerDrvPkgRadioBtn.CheckColor = Color.FromArgb(38, 173, 242);
            ServerDrvPkgRadioBtn.Checked = false;
            ServerDrvPkgRadioBtn.Cursor = Cursors.Default;
            ServerDrvPkgRadioBtn.Font = new Font("Segoe UI Semilight", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            ServerDrvPkgRadioBtn.Location = new Point(0, 0);
            ServerDrvPkgRadioBtn.Name = "ServerDrvPkgRadioBtn";
            ServerDrvPkgRadioBtn.Size = new Size(590, 29);
            ServerDrvPkgRadioBtn.TabIndex = 18;
            ServerDrvPkgRadioBtn.Text = "ServerDrvPkgRadioBtn";
            ServerDrvPkgRadioBtn.TextColor = Color.FromArgb(38, 173, 242);
            ServerDrvPkgRadioBtn.CheckedChanged += ServerDrvPkgRadioBtn_CheckedChanged;

            // SelectDriversLabel
            SelectDriversLabel.BackColor = Color.Transparent;
            SelectDriversLabel.Font = new Font("Segoe UI", 24F, FontStyle.Regular, GraphicsUnit.Point, 238);
            SelectDriversLabel.ForeColor = Color.White;
            SelectDriversLabel.Location = new Point(0, 14);
            SelectDriversLabel.Name = "SelectDriversLabel";
            SelectDriversLabel.Size = new Size(842, 45);
            SelectDriversLabel.TabIndex = 11;
            SelectDriversLabel.Text = "SelectDriversLabel";
            SelectDriversLabel.TextAlign = ContentAlignment.MiddleCenter;

            // SelectDriversPage
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(ContentLayoutPanel);
            Controls.Add(SelectDriversLabel);
            Name = "SelectDriversPage";
            ContentLayoutPanel.ResumeLayout(false);
            ContentLayoutPanel.PerformLayout();
            LocalDrvPkgRadioOptionPanel.ResumeLayout(false);
            LocalDrvPkgRadioOptionPanel.PerformLayout();
            ServerDrvPkgRadioOptionPanel.ResumeLayout(false);
            ServerDrvPkgRadioOptionPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
