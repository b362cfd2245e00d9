/*
 * Makes sure the latest UEFI package for the chosen device is on disk and sets it as
 * CurrentInstallation.UEFIPackage. NavEnter starts a load when the device has changed or the last
 * load did not succeed. The load keeps each device's files in a folder under the resource path. If
 * a valid copy is already there it is updated; if not, the latest release asset is downloaded, and
 * the result is then verified. When the download fails but the local files are still valid, the
 * user can retry, go on with the local copy, or stop. Each outcome refreshes the info label
 * through OnLanguageChanged.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using VeldaRix.Dialogs.Common;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Utils;

namespace VeldaRix.Pages
{
    /// <summary>
    /// Wizard page that sets CurrentInstallation.UEFIPackage to the latest UEFI firmware of the
    /// device's repository, downloaded or updated on entering.
    /// </summary>
    public class SelectUEFIPage : UIPage
    {
        /// <summary>
        /// Each device gets its own folder here, named by its DisplayShortName.
        /// </summary>
        private static readonly string ResUefiPath = Path.Combine(Constants.ResPath, "uefi");

        // prevents another download when the device has not changed
        private Device PreviousDevice = null;

        private FlatLabel SelectUEFILabel;
        private FlatLabel UEFIInfoLabel;

        public SelectUEFIPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// In basic wizard mode this page reports that it can select on its own.
        /// </summary>
        public override bool AutoSelection
        {
            get { return Config.ReadBool("WizardBasicMode"); }
        }

        public override async void NavEnter()
        {
            base.NavEnter();

            // Coming back with the same device keeps the package that is already in place.
            if (CurrentInstallation.Device != PreviousDevice || Status != UIStatus.Success)
            {
                // The device is recorded before loading, so a failed load still leads to a new
                // attempt on the next NavEnter, because Status is not Success.
                PreviousDevice = CurrentInstallation.Device;
                await LoadUEFIPackageFromRemote();
            }
        }

        /// <summary>
        /// The info line says what the page does until a load ends, then its result.
        /// </summary>
        protected override void OnLanguageChanged()
        {
            SelectUEFILabel.Text = Locale.GetText(this, nameof(SelectUEFILabel));

            if (Status == UIStatus.Success)
            {
                UEFIInfoLabel.Text = Locale.GetText(this, "Message.PackageReady", CurrentInstallation.Device.DisplayName);
            }
            else if (Status == UIStatus.Error)
            {
                UEFIInfoLabel.Text = Locale.GetText(this, "Message.PackageNotReady");
            }
            else
            {
                UEFIInfoLabel.Text = Locale.GetText(this, nameof(UEFIInfoLabel));
            }
        }

        private void SetUEFIPackageFinal(UEFIPackage package)
        {
            CurrentInstallation.UEFIPackage = package;
            SetStatusSuccess();
            // Calling this again updates the info label to match the new status.
            OnLanguageChanged();
        }

        private void HandleLoadError()
        {
            SetStatusError();
            OnLanguageChanged();
        }

        private async Task LoadUEFIPackageFromRemote()
        {
            var device = CurrentInstallation.Device;
            var repository = device.UEFIPackageSource.Repository;
            var uefiPkgPath = Path.Combine(ResUefiPath, device.DisplayShortName);

            // The package and the releases manager share uefiPkgPath, so the validity check looks
            // where the download is written.
            var uefiPackage = new UEFIPackage(repository, uefiPkgPath) { BootloaderFiles = device.BootloaderFiles };
            GithubReleasesManager releasesManager = new GithubReleasesManager(uefiPkgPath, repository);

            Log.Info("UEFI package remote repository: " + repository);

            try
            {
                UEFIInfoLabel.Text = Locale.GetText(this, nameof(UEFIInfoLabel));
                SetStatusBusy(Locale.GetText("General", "Message.DownloadingReqFiles"), false);

                // A valid local package is only brought up to date; anything else means a full
                // download of the latest asset.
                if (await uefiPackage.CheckIfValid())
                {
                    await releasesManager.UpdateLocalAssetAsync(device.UEFIPackageSource.AssetNameFilter);
                }
                else
                {
                    await releasesManager.DownloadLatestAssetAsync(device.UEFIPackageSource.AssetNameFilter);
                }

                // A package that fails verification throws and is handled in the catch below.
                await uefiPackage.Verify();

                SetUEFIPackageFinal(uefiPackage);
            }
            catch (Exception e)
            {
                Log.Error(e);

                // there was an error in the download
                // but the local files are OK to use
                if (await uefiPackage.CheckIfValid())
                {
                    var result = new PackageUpdateErrorDialog().Show(this);

                    switch (result.DialogResult)
                    {
                        case DialogResult.Retry:
                            // A retry runs the whole load again and waits for it, and that load
                            // may show this dialog again.
                            await LoadUEFIPackageFromRemote();
                            break;

                        case DialogResult.Ignore:
                            Log.Info("The setup will continue with the local UEFI package which may be outdated!");
                            SetUEFIPackageFinal(uefiPackage);
                            break;

                        // Any other answer leaves the page in the error state, and no package is
                        // set.
                        default:
                            HandleLoadError();
                            break;
                    }

                    return;
                }

                // With no valid local files there is nothing to fall back on, so the page shows
                // the error together with details about the device.
                HandleLoadError();
                new PackageExceptionDialog(e, device).Show(this);
            }
        }

        /// <summary>
        /// Builds the page layout: a heading and an info label.
        /// </summary>
        private void InitializeComponent()
        {
            SelectUEFILabel = new FlatLabel();
            UEFIInfoLabel = new FlatLabel();
            SuspendLayout();

            // SelectUEFILabel
            SelectUEFILabel.BackColor = Color.Transparent;
            SelectUEFILabel.Font = new Font("Segoe UI", 24F, FontStyle.Regular, GraphicsUnit.Point, 238);
            SelectUEFILabel.ForeColor = Color.White;
            SelectUEFILabel.Location = new Point(0, 14);
            SelectUEFILabel.Name = "SelectUEFILabel";
            SelectUEFILabel.Size = new Size(842, 45);
            SelectUEFILabel.TabIndex = 0;
            SelectUEFILabel.Text = "SelectUEFILabel";
            SelectUEFILabel.TextAlign = ContentAlignment.MiddleCenter;

            // UEFIInfoLabel
            UEFIInfoLabel.BackColor = Color.Transparent;
            UEFIInfoLabel.Font = new Font("Segoe UI Semilight", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            UEFIInfoLabel.ForeColor = Color.White;
            UEFIInfoLabel.Location = new Point(121, 76);
            UEFIInfoLabel.Name = "UEFIInfoLabel";
            UEFIInfoLabel.Size = new Size(600, 120);
            UEFIInfoLabel.TabIndex = 1;
            UEFIInfoLabel.Text = "UEFIInfoLabel";
            UEFIInfoLabel.TextAlign = ContentAlignment.TopCenter;

            // SelectUEFIPage
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(UEFIInfoLabel);
            Controls.Add(SelectUEFILabel);
            Name = "SelectUEFIPage";
            ResumeLayout(false);
        }
    }
}
