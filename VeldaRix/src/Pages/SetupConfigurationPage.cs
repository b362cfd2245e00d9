/*
 * Drives the configuration step of an install wizard: most controls on this page write their
 * values into CurrentInstallation.InstallOptions as they change, and the boot config text is kept
 * in a file beside the UEFI package. Initialize creates fresh InstallOptions and calls SetUIVars,
 * which rebuilds the combos, applies defaults and then, if SaveConfigOnExit is true, restores the
 * stored values. Each NavEnter then adapts the controls to the chosen image and disk, using
 * IsPreviousImageFfu, PreviousDiskRequiredCompression and PreviousDevice so that locking and
 * reloading happen only on a change. NavLeave writes the boot config and memory limit, and Close
 * stores settings through Config.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using VeldaRix.Dialogs;
using VeldaRix.FlatUI.Controls;
using VeldaRix.FlatUI.Forms;
using VeldaRix.Setup.Prerequisites;

namespace VeldaRix.Pages
{
    /// <summary>
    /// This wizard page collects the partition scheme, deployer, compression, boot config, memory
    /// limit and recovery into CurrentInstallation, and can restore them on the next run.
    /// </summary>
    public class SetupConfigurationPage : UIPage
    {
        /// <summary>
        /// The name is fixed, so a copy saved in one run is found by LoadBootConfig in the next, as
        /// long as the UEFI package extracts to the same path.
        /// </summary>
        private static readonly string ModifiedBootConfigFilename = "_veldarix_boot_config.txt";
        /// <summary>
        /// Whether the last NavEnter saw an FFU image; NavEnter compares it to detect a switch in
        /// either direction, so the FFU item is added once and SetUIVars runs only when leaving
        /// FFU.
        /// </summary>
        private bool IsPreviousImageFfu;
        /// <summary>
        /// True while the deployer combo and LZX box are locked for a disk that needs compression;
        /// SetUIVars clears it because rebuilding unlocks them.
        /// </summary>
        private bool PreviousDiskRequiredCompression;
        /// <summary>
        /// The device whose boot config the editor holds, compared in NavEnter; null makes the next
        /// NavEnter reload.
        /// </summary>
        private Device PreviousDevice;
        /// <summary>
        /// Set from the boot config warning's answer and mirrored into the editor's ReadOnly; stays
        /// false until the user answers Yes.
        /// </summary>
        private bool configEditorWarnConfirmed;
        /// <summary>
        /// Once true, later MBR selections on non-FFU images skip the warning and leave recovery as
        /// it is.
        /// </summary>
        private bool mbrPartSchemeWarnConfirmed;
        /// <summary>
        /// Null means the key was missing or unreadable, or a true value has already been used
        /// once; AutoSelection then reads WizardBasicMode.
        /// </summary>
        private bool? ConfigSkipConfigurationPage;
        /// <summary>
        /// Once true, switching to the advanced tab no longer asks.
        /// </summary>
        private bool advancedPageWarnConfirmed;

        private IContainer components;
        private FlatGroupBox InstallOptionsGroup;
        private FlatComboBox SelectImgInstallerCombo;
        private FlatLabel ImgInstallLabel;
        private FlatComboBox SelectPartSchemeCombo;
        private FlatLabel PartSchemeLabel;
        private FlatLabel ConfigurationLabel;
        private FlatTabControl ConfigurationTabControl;
        private TabPage MainTabPage;
        private TabPage AdvancedTabPage;
        private FlatGroupBox WindowsBootOptionsGroup;
        private FlatNumeric MemoryLimitEditor;
        private FlatLabel MemoryLimitLabel;
        private FlatCheckBox EnableLZXCheck;
        private FlatGroupBox BootOptionsGroup;
        private RichTextBox RPiConfigEditor;
        private FlatCheckBox RecoveryEnabledCheck;
        private FlatButton LoadDefaultSettingsBtn;
        private FlatGroupBox VeldaRixOptionsGroup;
        private FlatOptionPanel SaveConfigOnExitCheckOptionPanel;
        private FlatLabel SaveConfigOnExitCheckInfoLabel;
        private FlatCheckBox SaveConfigOnExitCheck;

        public SetupConfigurationPage()
        {
            // Controls and event wiring come from the designer method; values are filled in later
            // by Initialize and NavEnter.
            InitializeComponent();
            SetStatusSuccess();
        }

        private void LoadDefaultSettings()
        {
            // Disabled controls hold values forced by an FFU image or required compression, and
            // those values are left in place.
            if (SelectPartSchemeCombo.Enabled)
            {
                // GPT never meets the MBR warning, so resetting raises no dialog.
                SetPartScheme(PartitionScheme.GPT);
            }
            
            if (SelectImgInstallerCombo.Enabled)
            {
                // When the index changes, the selection handler runs and, for any deployer other
                // than wimlib, hides and unchecks the LZX box.
                SetImgInstaller(ImageDeployer.WIMGAPI);
            }

            if (EnableLZXCheck.Enabled)
            {
                EnableLZXCheck.Checked = false;
            }

            // Only the editor text is replaced; CurrentInstallation.BootConfig keeps pointing at
            // the saved copy, so the defaults are written there on the next save.
            LoadDefaultBootConfig();
            // Only the editor is reset here; InstallOptions.MemoryLimit follows it when NavLeave
            // calls SaveMemoryLimit.
            LoadMemoryLimitEditor();
            // Through RecoveryEnabledCheck_CheckedChanged this also updates
            // InstallOptions.RecoveryEnabled when the box changes.
            RecoveryEnabledCheck.Checked = true;
        }

        private void LoadDefaultSettingsBtn_Click(object sender, EventArgs e)
        {
            // Unlike SetUIVars, this does not read stored settings, so it resets even when
            // SaveConfigOnExit is on.
            LoadDefaultSettings();
        }

        private string SavedBootConfigPath
        {
            // The edited copy uses its own filename beside the required file in the extracted UEFI
            // package, so the default stays untouched.
            get => Path.Combine(CurrentInstallation.UEFIPackage.ExtractedPath, ModifiedBootConfigFilename);
        }
        
        private string DefaultBootConfigPath
        {
            // The default file is only ever read by this page, through LoadDefaultBootConfig.
            get => Path.Combine(CurrentInstallation.UEFIPackage.ExtractedPath, BootConfig.RequiredFilename);
        }

        private void LoadRPiConfigEditor(string contents)
        {
            // Every reload reapplies the lock from the confirmation flag, so a confirmed editor
            // stays editable across device changes and resets.
            RPiConfigEditor.ReadOnly = !configEditorWarnConfirmed;
            RPiConfigEditor.Text = contents;
        }

        private bool ShowRPiConfigEditorWarn()
        {
            CustomMessageBox messageBox = new CustomMessageBox
            {
                ConfigName = "RPiConfigEditorWarnDialog",
                Type = FlatMessageBoxType.Multiline,
                HeadingText = Locale.GetText("MessageBox.Common", "Heading.Warning"),
                MessageText = Locale.GetText(this, "MessageBox.BootConfigEditorWarn"),
                Buttons = MessageBoxButtons.YesNo,
                ShowCheckBox = true,
                SaveCheckBoxStateOnResults = new DialogResult[] { DialogResult.Yes }
            };
            FlatMessageBoxResult dialogResult = messageBox.Show(this);

            // Any result other than Yes, such as No or closing the dialog, leaves the flag false,
            // so the next key press in the editor raises the check again.
            configEditorWarnConfirmed = dialogResult.DialogResult == DialogResult.Yes;

            // This returns whether the dialog was displayed, not the user's answer. The answer is
            // kept in configEditorWarnConfirmed.
            return messageBox.Shown;
        }

        private void RPiConfigEditor_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The first key press while the warning is unconfirmed opens the dialog. If it was
            // actually shown, that key meets the still read-only editor, and ReadOnly is updated
            // on a later key press.
            if (!configEditorWarnConfirmed && ShowRPiConfigEditorWarn())
            {
                return;
            }

            // Reached when the flag was already true or no dialog appeared; the editor's lock then
            // follows the flag.
            RPiConfigEditor.ReadOnly = !configEditorWarnConfirmed;
        }

        private void LoadDefaultBootConfig()
        {
            // The required file is read anew on every call, so the defaults reflect the extracted
            // package as it is now.
            BootConfig bootConfig = new BootConfig(DefaultBootConfigPath);
            string contents = bootConfig.Read();
            LoadRPiConfigEditor(contents);
        }

        private void LoadBootConfig()
        {
            // BootConfig always targets the saved file, even when the editor shows the defaults.
            // Edits are therefore written there and never to the required default file.
            CurrentInstallation.BootConfig = new BootConfig(SavedBootConfigPath);

            // An absent or empty saved file, or the remember option being off, falls back to the
            // default boot config.
            if (SaveConfigOnExitCheck.Checked && File.Exists(SavedBootConfigPath) && new FileInfo(SavedBootConfigPath).Length > 0)
            {
                // Reading through CurrentInstallation.BootConfig loads the saved copy, since it
                // was just pointed at the saved path.
                LoadRPiConfigEditor(CurrentInstallation.BootConfig.Read());
            }
            else
            {
                LoadDefaultBootConfig();
            }
        }

        private async Task SaveBootConfig()
        {
            // Writes to the path chosen in LoadBootConfig, so it relies on NavEnter having run
            // LoadBootConfig at least once.
            await CurrentInstallation.BootConfig.WriteAsync(RPiConfigEditor.Text);
        }

        private void SetImgInstaller(ImageDeployer deployer)
        {
            // The combo index is the deployer cast to int. The item order built in SetUIVars, plus
            // the FFU item appended in NavEnter, must match the ImageDeployer values.
            SelectImgInstallerCombo.SelectedIndex = (int)deployer;
            // InstallOptions is written directly, so the value is stored even when setting the
            // index raises no change event.
            CurrentInstallation.InstallOptions.ImageDeployer = deployer;
        }

        private void SetPartScheme(PartitionScheme partitionScheme)
        {
            // The MBR warning applies only to non-FFU images. Answering Yes turns recovery off,
            // and No reverts to GPT with recovery on. Confirmation lasts for the life of this
            // page.
            if (
                CurrentInstallation.Image.Type != Setup.Prerequisites.Image.ImageType.FFU &&
                partitionScheme == PartitionScheme.MBR &&
                !mbrPartSchemeWarnConfirmed
            )
            {
                // For example, with a non-FFU image and no prior confirmation, picking MBR shows
                // this dialog; No resets the combo to GPT, which re-enters SetPartScheme with GPT
                // and shows nothing.
                FlatMessageBoxResult dialogResult =  new CustomMessageBox
                {
                    ConfigName = "MbrPartSchemeWarnDialog",
                    Type = FlatMessageBoxType.Multiline,
                    HeadingText = Locale.GetText("MessageBox.Common", "Heading.Warning"),
                    MessageText = Locale.GetText(this, "MessageBox.MbrPartSchemeWarn"),
                    Buttons = MessageBoxButtons.YesNo,
                    ShowCheckBox = true,
                    SaveCheckBoxStateOnResults = new DialogResult[] { DialogResult.Yes }
                }.Show(this);

                if (dialogResult.DialogResult == DialogResult.Yes)
                {
                    mbrPartSchemeWarnConfirmed = true;
                    RecoveryEnabledCheck.Checked = false;
                }
                else
                {
                    partitionScheme = PartitionScheme.GPT;
                    RecoveryEnabledCheck.Checked = true;
                }
            }

            // Setting SelectedIndex raises SelectedIndexChanged, which calls SetPartScheme again
            // with the same value. The warning flag is set, or the scheme reverted to GPT, before
            // this line, so that nested call shows no second dialog.
            SelectPartSchemeCombo.SelectedIndex = (int)partitionScheme;
            // The stored scheme is the final one, which is GPT after a declined warning even
            // though MBR was requested.
            CurrentInstallation.InstallOptions.PartitionScheme = partitionScheme;
        }

        private void SetUIVars()
        {
            SelectPartSchemeCombo.Enabled = true;
            // Clearing first keeps repeated calls from duplicating the two entries.
            SelectPartSchemeCombo.Items.Clear();
            SelectPartSchemeCombo.Items.Add("GUID Partition Table (GPT)");
            SelectPartSchemeCombo.Items.Add("Master Boot Record (MBR)");

            SelectImgInstallerCombo.Enabled = true;
            SelectImgInstallerCombo.Items.Clear();
            SelectImgInstallerCombo.Items.Add("Windows Imaging");
            SelectImgInstallerCombo.Items.Add("wimlib");

            EnableLZXCheck.Enabled = true;
            SaveConfigOnExitCheck.Enabled = true;
            // The rebuilt controls are unlocked, so a disk needing compression must force them again.
            PreviousDiskRequiredCompression = false;

            // Defaults are applied first, so any saved value that is missing or fails to read
            // keeps its default.
            LoadDefaultSettings();
            // The editor now holds the default boot config, so the next NavEnter loads it again.
            PreviousDevice = null;

            bool isSaveConfigOnExit = false;
            // A missing or unreadable key is treated as false.
            try
            {
                isSaveConfigOnExit = Config.ReadBool("SaveConfigOnExit");
            } catch { }

            if (isSaveConfigOnExit)
            {
                // Assigning the index raises SelectedIndexChanged, so a saved MBR goes through
                // SetPartScheme and its warning.
                SelectPartSchemeCombo.SelectedIndex = Convert.ToUInt16(Config.Read("PartitionScheme"));
                SelectImgInstallerCombo.SelectedIndex = Convert.ToUInt16(Config.Read("ImageApplyMethod"));
                // Restoring the checkbox keeps the option on, so WriteConfig stores the settings
                // again at close unless the user unchecks it.
                SaveConfigOnExitCheck.Checked = true;

                bool isUseLZXCompression = false;
                try
                {
                    isUseLZXCompression = Config.ReadBool("UseLZXCompression");
                } catch { }
                if (isUseLZXCompression)
                {
                    // The deployer must be wimlib before LZX is checked, because
                    // SelectImgInstallerCombo_SelectedIndexChanged unchecks the box for any other
                    // deployer.
                    SetImgInstaller(ImageDeployer.wimlib);
                    EnableLZXCheck.Checked = true;
                }

                try
                {
                    // A failing parse keeps the default 0; a stored value is the editor text
                    // written by WriteConfig, such as "512".
                    MemoryLimitEditor.Value = uint.Parse(Config.Read("MemoryLimit"));
                } catch { }

                try
                {
                    // Read after the partition scheme, so a stored value overrides whatever the
                    // MBR warning set on recovery during the restore above.
                    RecoveryEnabledCheck.Checked = Config.ReadBool("RecoveryEnabled");
                } catch { }
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // A fresh InstallOptions is created before SetUIVars, because the setters and handlers
            // it triggers write into it.
            CurrentInstallation.InstallOptions = new InstallOptions();
            // SetUIVars dereferences CurrentInstallation.Image through SetPartScheme and
            // CurrentInstallation.UEFIPackage through the default boot config path, so both must
            // be set before Initialize.
            SetUIVars();

            try
            {
                // Only a readable key sets the override; otherwise it keeps its previous value.
                ConfigSkipConfigurationPage = Config.ReadBool("SkipConfigurationPage");
            } catch { }
        }

        private void LoadFfuConfig()
        {
            // The cast requires the chosen edition to be an FfuImageEdition; NavEnter calls this
            // only when the image type is FFU.
            InstallOptions ffuInstallConfig = ((FfuImageEdition)CurrentInstallation.ImageEdition).GetInstallOptions();
            // With an FFU image SetPartScheme skips the MBR warning, so the image's scheme is
            // applied without asking.
            SetPartScheme(ffuInstallConfig.PartitionScheme);
            // Selecting a non-wimlib deployer runs the handler that unchecks LZX and so clears
            // UseLZXCompression; the FFU value is therefore assigned after this call.
            SetImgInstaller(ffuInstallConfig.ImageDeployer);
            // The FFU image's LZX setting goes straight into the options, and the checkbox is left
            // as it is.
            CurrentInstallation.InstallOptions.UseLZXCompression = ffuInstallConfig.UseLZXCompression;
        }

        protected override void OnLanguageChanged()
        {
            // Only labels, groups, tabs and checkboxes are localized; combo entries keep the fixed
            // text set in SetUIVars and NavEnter.
            ConfigurationLabel.Text = Locale.GetText(this, "ConfigurationLabel");


            MainTabPage.Text = Locale.GetText(this, "ConfigurationTabControl.MainTabPage");

            InstallOptionsGroup.Text = Locale.GetText(this, "InstallOptionsGroup");
            PartSchemeLabel.Text = Locale.GetText(this, "PartSchemeLabel");
            ImgInstallLabel.Text = Locale.GetText(this, "ImgInstallLabel");
            EnableLZXCheck.Text = Locale.GetText(this, "EnableLZXCheck");

            BootOptionsGroup.Text = Locale.GetText(this, "BootOptionsGroup");


            AdvancedTabPage.Text = Locale.GetText(this, "ConfigurationTabControl.AdvancedTabPage");

            WindowsBootOptionsGroup.Text = Locale.GetText(this, "WindowsBootOptionsGroup");
            MemoryLimitLabel.Text = Locale.GetText(this, "MemoryLimitLabel");
            RecoveryEnabledCheck.Text = Locale.GetText(this, "RecoveryEnabledCheck");


            VeldaRixOptionsGroup.Text = Locale.GetText(this, "VeldaRixOptionsGroup");
            SaveConfigOnExitCheck.Text = Locale.GetText(this, "SaveConfigOnExitCheck");
            SaveConfigOnExitCheckInfoLabel.Text = Locale.GetText(this, "SaveConfigOnExitCheckInfoLabel");
        }

        public override bool AutoSelection
        {
            get
            {
                // An explicit SkipConfigurationPage value overrides WizardBasicMode.
                if (ConfigSkipConfigurationPage != null)
                {
                    return (bool)ConfigSkipConfigurationPage;
                }
                return Config.ReadBool("WizardBasicMode");
            }
        }

        public override bool ShowOnAutoSelection => false;

        public override void NavEnter()
        {
            base.NavEnter();

            if (CurrentInstallation.Image.Type == Setup.Prerequisites.Image.ImageType.FFU)
            {
                if (!IsPreviousImageFfu)
                {
                    IsPreviousImageFfu = true;
                    SelectPartSchemeCombo.Enabled = false;
                    // The FFU item is added only once per switch to FFU. SetUIVars clears the list
                    // and drops it again when a non-FFU image is chosen.
                    SelectImgInstallerCombo.Items.Add("DISM FFU Provider");
                    SelectImgInstallerCombo.Enabled = false;
                }
                // Runs on every entry with an FFU image, not just the first, so the options always
                // match the current FFU edition.
                LoadFfuConfig();
            }
            else
            {
                if (IsPreviousImageFfu)
                {
                    // Rebuilding restores the two selectable items, re-enables the controls and
                    // reapplies defaults and saved settings.
                    SetUIVars(); IsPreviousImageFfu = false;
                }

                // Example: a disk needing compression locks the deployer to wimlib with LZX on;
                // moving to a disk that does not runs SetUIVars below, unlocking the controls and
                // restoring defaults or stored values.
                if (CurrentInstallation.CompressionRequired)
                {
                    if (!PreviousDiskRequiredCompression)
                    {
                        // The order matters here: switch to wimlib first, so the selection handler
                        // leaves the LZX box visible and checked, then lock both controls.
                        SetImgInstaller(ImageDeployer.wimlib);
                        SelectImgInstallerCombo.Enabled = false;
                        EnableLZXCheck.Checked = true;
                        EnableLZXCheck.Enabled = false;
                        PreviousDiskRequiredCompression = true;
                    }
                }
                else if (PreviousDiskRequiredCompression)
                {
                    // This reverts all page options to defaults and stored values, not only the
                    // two locked controls.
                    SetUIVars();
                    PreviousDiskRequiredCompression = false;
                }
            }

            // The boot config is reloaded only when the device changes, so edits survive moving
            // back and forth in the wizard with the same device.
            if (PreviousDevice != CurrentInstallation.Device)
            {
                PreviousDevice = CurrentInstallation.Device;
                // Loading replaces the editor text with the saved or default boot config for the
                // new device.
                LoadBootConfig();
            }

            // A true SkipConfigurationPage value skips the page only once. After it is cleared,
            // AutoSelection follows WizardBasicMode.
            if (ConfigSkipConfigurationPage == true)
            {
                ConfigSkipConfigurationPage = null;
            }
        }

        private void SelectImgInstallerCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is cast straight back to ImageDeployer, the reverse of SetImgInstaller,
            // which then reassigns the same index.
            SetImgInstaller((ImageDeployer)SelectImgInstallerCombo.SelectedIndex);

            if (CurrentInstallation.InstallOptions.ImageDeployer == ImageDeployer.wimlib)
            {
                EnableLZXCheck.Visible = true;
            }
            else
            {
                // Unchecking also clears UseLZXCompression through EnableLZXCheck_CheckedChanged.
                EnableLZXCheck.Visible = false;
                EnableLZXCheck.Checked = false;
            }
        }

        private void SelectPartSchemeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetPartScheme((PartitionScheme)SelectPartSchemeCombo.SelectedIndex);
        }

        private void EnableLZXCheck_CheckedChanged(object sender, EventArgs e)
        {
            // This is the only path by which the checkbox updates UseLZXCompression; LoadFfuConfig
            // sets the option without touching the box.
            CurrentInstallation.InstallOptions.UseLZXCompression = EnableLZXCheck.Checked;
        }

        private void ConfigurationTabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {

            // Only the advanced tab is guarded, and a Yes lasts for the life of this page.
            if (e.TabPage == AdvancedTabPage && !advancedPageWarnConfirmed)
            {
                // The tab switch is cancelled first, so closing the dialog with anything but Yes
                // keeps the current tab.
                e.Cancel = true;
                FlatMessageBoxResult dialogResult = new CustomMessageBox
                {
                    ConfigName = "AdvancedTabPageWarnDialog",
                    Type = FlatMessageBoxType.Multiline,
                    HeadingText = Locale.GetText("MessageBox.Common", "Heading.Warning"),
                    MessageText = Locale.GetText(this, "MessageBox.AdvancedTabPageWarn"),
                    Buttons = MessageBoxButtons.YesNo,
                    ShowCheckBox = true,
                    SaveCheckBoxStateOnResults = new DialogResult[] { DialogResult.Yes }
                }.Show(this);

                if (dialogResult.DialogResult == DialogResult.Yes)
                {
                    advancedPageWarnConfirmed = true;
                    e.Cancel = false;
                }
            }
        }

        private void LoadMemoryLimitEditor()
        {
            // This resets the editor to its minimum; SetUIVars may replace it afterwards with the
            // stored value.
            MemoryLimitEditor.Value = 0;
        }

        private void SaveMemoryLimit()
        {
            // The editor range is 0 to 99999 MB, so the value always fits a uint.
            CurrentInstallation.InstallOptions.MemoryLimit = Convert.ToUInt32(MemoryLimitEditor.Value);
        }

        private void RecoveryEnabledCheck_CheckedChanged(object sender, EventArgs e)
        {
            // SetPartScheme and LoadDefaultSettings change recovery through the checkbox, so this
            // handler carries their changes into InstallOptions too.
            CurrentInstallation.InstallOptions.RecoveryEnabled = RecoveryEnabledCheck.Checked;
        }

        private async Task WriteConfig()
        {
            if (SaveConfigOnExitCheck.Checked)
            {
                // The boot config file is saved first; it is what LoadBootConfig reads on the next
                // run when this option is on.
                await SaveBootConfig();

                // Only enabled combos are stored, so values forced by an FFU image or required
                // compression are not saved as the user's choice.
                if (SelectPartSchemeCombo.Enabled)
                {
                    Config.Write("PartitionScheme", ((int)CurrentInstallation.InstallOptions.PartitionScheme).ToString());
                }

                if (SelectImgInstallerCombo.Enabled)
                {
                    Config.Write("ImageApplyMethod", ((int)CurrentInstallation.InstallOptions.ImageDeployer).ToString());
                    // LZX is stored together with the deployer, so a forced LZX setting is not
                    // kept while the deployer combo is locked.
                    Config.WriteBool("UseLZXCompression", CurrentInstallation.InstallOptions.UseLZXCompression);
                }

                // Stored as the decimal's text, so 512 becomes "512", which uint.Parse in
                // SetUIVars reads back.
                Config.Write("MemoryLimit", MemoryLimitEditor.Value.ToString());
                Config.WriteBool("RecoveryEnabled", RecoveryEnabledCheck.Checked);
            }

            // This is written even when unchecked, so turning the option off stops the restore on
            // the next run.
            Config.WriteBool("SaveConfigOnExit", SaveConfigOnExitCheck.Checked);
        }

        /// <summary>
        /// This is async void to match the override, and callers cannot await it. The memory limit
        /// is stored only after the boot config write completes.
        /// </summary>
        public override async void NavLeave()
        {
            base.NavLeave();
            // Each leave writes the editor text to the saved path whether or not SaveConfigOnExit
            // is checked; only reading it back on a later run depends on that option.
            await SaveBootConfig();
            SaveMemoryLimit();
        }

        public override async Task Close()
        {
            // Settings are written before the base close runs.
            await WriteConfig();
            await base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: wires the event handlers used above, starts the editor read-only and
        /// the LZX box hidden, and limits the memory editor to 0 through 99999; labels show their
        /// names until OnLanguageChanged sets localized text.
        /// </summary>
        private void InitializeComponent()
        {
            this.InstallOptionsGroup = new FlatGroupBox();
            this.EnableLZXCheck = new FlatCheckBox();
            this.SelectImgInstallerCombo = new FlatComboBox();
            this.ImgInstallLabel = new FlatLabel();
            this.SelectPartSchemeCombo = new FlatComboBox();
            this.PartSchemeLabel = new FlatLabel();
            this.ConfigurationLabel = new FlatLabel();
            this.ConfigurationTabControl = new FlatTabControl();
            this.MainTabPage = new TabPage();
            this.BootOptionsGroup = new FlatGroupBox();
            this.RPiConfigEditor = new RichTextBox();
            this.AdvancedTabPage = new TabPage();
            this.WindowsBootOptionsGroup = new FlatGroupBox();
            this.RecoveryEnabledCheck = new FlatCheckBox();
            this.MemoryLimitEditor = new FlatNumeric();
            this.MemoryLimitLabel = new FlatLabel();
            this.LoadDefaultSettingsBtn = new FlatButton();
            this.VeldaRixOptionsGroup = new FlatGroupBox();
            this.SaveConfigOnExitCheckOptionPanel = new FlatOptionPanel();
            this.SaveConfigOnExitCheckInfoLabel = new FlatLabel();
            this.SaveConfigOnExitCheck = new FlatCheckBox();
            this.InstallOptionsGroup.SuspendLayout();
            this.ConfigurationTabControl.SuspendLayout();
            this.MainTabPage.SuspendLayout();
            this.BootOptionsGroup.SuspendLayout();
            this.AdvancedTabPage.SuspendLayout();
            this.WindowsBootOptionsGroup.SuspendLayout();
            this.VeldaRixOptionsGroup.SuspendLayout();
            this.SaveConfigOnExitCheckOptionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // InstallOptionsGroup
            // 
            this.InstallOptionsGroup.BackColor = Color.Transparent;
            this.InstallOptionsGroup.BaseColor = Color.Transparent;
            this.InstallOptionsGroup.BorderColor = Color.FromArgb(38, 173, 242);
            this.InstallOptionsGroup.BorderWidth = 2;
            this.InstallOptionsGroup.Controls.Add(this.EnableLZXCheck);
            this.InstallOptionsGroup.Controls.Add(this.SelectImgInstallerCombo);
            this.InstallOptionsGroup.Controls.Add(this.ImgInstallLabel);
            this.InstallOptionsGroup.Controls.Add(this.SelectPartSchemeCombo);
            this.InstallOptionsGroup.Controls.Add(this.PartSchemeLabel);
            this.InstallOptionsGroup.Font = new Font("Segoe UI Semilight", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.InstallOptionsGroup.Location = new Point(3, 13);
            this.InstallOptionsGroup.Name = "InstallOptionsGroup";
            this.InstallOptionsGroup.ShowBorder = false;
            this.InstallOptionsGroup.ShowText = true;
            this.InstallOptionsGroup.Size = new Size(447, 151);
            this.InstallOptionsGroup.TabIndex = 11;
            this.InstallOptionsGroup.Text = "InstallOptionsGroup";
            this.InstallOptionsGroup.TextColor = Color.FromArgb(38, 173, 242);
            // 
            // EnableLZXCheck
            // 
            this.EnableLZXCheck.AutoSizeWidth = false;
            this.EnableLZXCheck.BackColor = Color.Transparent;
            this.EnableLZXCheck.BaseColor = Color.FromArgb(37, 37, 38);
            this.EnableLZXCheck.CheckColor = Color.FromArgb(38, 173, 242);
            this.EnableLZXCheck.Checked = false;
            this.EnableLZXCheck.Cursor = Cursors.Default;
            this.EnableLZXCheck.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.EnableLZXCheck.Location = new Point(14, 98);
            this.EnableLZXCheck.Name = "EnableLZXCheck";
            this.EnableLZXCheck.Size = new Size(341, 21);
            this.EnableLZXCheck.TabIndex = 4;
            this.EnableLZXCheck.Text = "EnableLZXCheck";
            this.EnableLZXCheck.TextColor = Color.FromArgb(243, 243, 243);
            this.EnableLZXCheck.Visible = false;
            this.EnableLZXCheck.CheckedChanged += new EventHandler(this.EnableLZXCheck_CheckedChanged);
            // 
            // SelectImgInstallerCombo
            // 
            this.SelectImgInstallerCombo.BackColor = Color.FromArgb(45, 45, 48);
            this.SelectImgInstallerCombo.BaseColor = Color.FromArgb(37, 37, 38);
            this.SelectImgInstallerCombo.ButtonColor = Color.FromArgb(25, 27, 29);
            this.SelectImgInstallerCombo.ButtonSymbolColor = Color.LightGray;
            this.SelectImgInstallerCombo.Cursor = Cursors.Default;
            this.SelectImgInstallerCombo.DrawMode = DrawMode.OwnerDrawFixed;
            this.SelectImgInstallerCombo.DropDownColor = Color.FromArgb(25, 27, 29);
            this.SelectImgInstallerCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SelectImgInstallerCombo.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.SelectImgInstallerCombo.ForeColor = Color.White;
            this.SelectImgInstallerCombo.FormattingEnabled = true;
            this.SelectImgInstallerCombo.HoverColor = Color.FromArgb(38, 173, 242);
            this.SelectImgInstallerCombo.ItemHeight = 20;
            this.SelectImgInstallerCombo.Location = new Point(205, 66);
            this.SelectImgInstallerCombo.Name = "SelectImgInstallerCombo";
            this.SelectImgInstallerCombo.Size = new Size(218, 26);
            this.SelectImgInstallerCombo.TabIndex = 3;
            this.SelectImgInstallerCombo.TextColor = Color.White;
            this.SelectImgInstallerCombo.TextEmptyList = "";
            this.SelectImgInstallerCombo.TextEmptyListColor = Color.FromArgb(192, 192, 192);
            this.SelectImgInstallerCombo.TextNoItemSelected = "";
            this.SelectImgInstallerCombo.TextNoItemSelectedColor = Color.FromArgb(192, 192, 192);
            this.SelectImgInstallerCombo.SelectedIndexChanged += new EventHandler(this.SelectImgInstallerCombo_SelectedIndexChanged);
            // 
            // ImgInstallLabel
            // 
            this.ImgInstallLabel.AutoSize = true;
            this.ImgInstallLabel.BackColor = Color.Transparent;
            this.ImgInstallLabel.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.ImgInstallLabel.ForeColor = Color.White;
            this.ImgInstallLabel.Location = new Point(10, 66);
            this.ImgInstallLabel.Name = "ImgInstallLabel";
            this.ImgInstallLabel.Size = new Size(113, 21);
            this.ImgInstallLabel.TabIndex = 2;
            this.ImgInstallLabel.Text = "ImgInstallLabel";
            // 
            // SelectPartSchemeCombo
            // 
            this.SelectPartSchemeCombo.BackColor = Color.FromArgb(45, 45, 48);
            this.SelectPartSchemeCombo.BaseColor = Color.FromArgb(37, 37, 38);
            this.SelectPartSchemeCombo.ButtonColor = Color.FromArgb(25, 27, 29);
            this.SelectPartSchemeCombo.ButtonSymbolColor = Color.LightGray;
            this.SelectPartSchemeCombo.Cursor = Cursors.Default;
            this.SelectPartSchemeCombo.DrawMode = DrawMode.OwnerDrawFixed;
            this.SelectPartSchemeCombo.DropDownColor = Color.FromArgb(25, 27, 29);
            this.SelectPartSchemeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SelectPartSchemeCombo.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.SelectPartSchemeCombo.ForeColor = Color.White;
            this.SelectPartSchemeCombo.FormattingEnabled = true;
            this.SelectPartSchemeCombo.HoverColor = Color.FromArgb(38, 173, 242);
            this.SelectPartSchemeCombo.ItemHeight = 20;
            this.SelectPartSchemeCombo.Location = new Point(205, 34);
            this.SelectPartSchemeCombo.Name = "SelectPartSchemeCombo";
            this.SelectPartSchemeCombo.Size = new Size(218, 26);
            this.SelectPartSchemeCombo.TabIndex = 1;
            this.SelectPartSchemeCombo.TextColor = Color.White;
            this.SelectPartSchemeCombo.TextEmptyList = "";
            this.SelectPartSchemeCombo.TextEmptyListColor = Color.FromArgb(192, 192, 192);
            this.SelectPartSchemeCombo.TextNoItemSelected = "";
            this.SelectPartSchemeCombo.TextNoItemSelectedColor = Color.FromArgb(192, 192, 192);
            this.SelectPartSchemeCombo.SelectedIndexChanged += new EventHandler(this.SelectPartSchemeCombo_SelectedIndexChanged);
            // 
            // PartSchemeLabel
            // 
            this.PartSchemeLabel.AutoSize = true;
            this.PartSchemeLabel.BackColor = Color.Transparent;
            this.PartSchemeLabel.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.PartSchemeLabel.ForeColor = Color.White;
            this.PartSchemeLabel.Location = new Point(10, 34);
            this.PartSchemeLabel.Name = "PartSchemeLabel";
            this.PartSchemeLabel.Size = new Size(125, 21);
            this.PartSchemeLabel.TabIndex = 0;
            this.PartSchemeLabel.Text = "PartSchemeLabel";
            // 
            // ConfigurationLabel
            // 
            this.ConfigurationLabel.BackColor = Color.Transparent;
            this.ConfigurationLabel.Font = new Font("Segoe UI", 24F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.ConfigurationLabel.ForeColor = Color.White;
            this.ConfigurationLabel.Location = new Point(0, 14);
            this.ConfigurationLabel.Name = "ConfigurationLabel";
            this.ConfigurationLabel.Size = new Size(842, 45);
            this.ConfigurationLabel.TabIndex = 10;
            this.ConfigurationLabel.Text = "ConfigurationLabel";
            this.ConfigurationLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // ConfigurationTabControl
            // 
            this.ConfigurationTabControl.ActiveColor = Color.FromArgb(38, 173, 242);
            this.ConfigurationTabControl.BaseColor = Color.FromArgb(51, 56, 59);
            this.ConfigurationTabControl.Controls.Add(this.MainTabPage);
            this.ConfigurationTabControl.Controls.Add(this.AdvancedTabPage);
            this.ConfigurationTabControl.EnableNavigation = true;
            this.ConfigurationTabControl.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.ConfigurationTabControl.ItemSize = new Size(140, 25);
            this.ConfigurationTabControl.Location = new Point(0, 62);
            this.ConfigurationTabControl.Multiline = true;
            this.ConfigurationTabControl.Name = "ConfigurationTabControl";
            this.ConfigurationTabControl.SelectedIndex = 0;
            this.ConfigurationTabControl.Size = new Size(842, 203);
            this.ConfigurationTabControl.SizeMode = TabSizeMode.Fixed;
            this.ConfigurationTabControl.TabIndex = 13;
            this.ConfigurationTabControl.TabPageColor = Color.FromArgb(51, 56, 59);
            this.ConfigurationTabControl.TextColor = Color.White;
            this.ConfigurationTabControl.Selecting += new TabControlCancelEventHandler(this.ConfigurationTabControl_Selecting);
            // 
            // MainTabPage
            // 
            this.MainTabPage.BackColor = Color.FromArgb(51, 56, 59);
            this.MainTabPage.Controls.Add(this.BootOptionsGroup);
            this.MainTabPage.Controls.Add(this.InstallOptionsGroup);
            this.MainTabPage.Location = new Point(4, 29);
            this.MainTabPage.Name = "MainTabPage";
            this.MainTabPage.Padding = new Padding(3);
            this.MainTabPage.Size = new Size(834, 170);
            this.MainTabPage.TabIndex = 0;
            this.MainTabPage.Text = "MainTabPage";
            // 
            // BootOptionsGroup
            // 
            this.BootOptionsGroup.BackColor = Color.Transparent;
            this.BootOptionsGroup.BaseColor = Color.Transparent;
            this.BootOptionsGroup.BorderColor = Color.FromArgb(38, 173, 242);
            this.BootOptionsGroup.BorderWidth = 2;
            this.BootOptionsGroup.Controls.Add(this.RPiConfigEditor);
            this.BootOptionsGroup.Font = new Font("Segoe UI Semilight", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.BootOptionsGroup.Location = new Point(478, 13);
            this.BootOptionsGroup.Name = "BootOptionsGroup";
            this.BootOptionsGroup.ShowBorder = false;
            this.BootOptionsGroup.ShowText = true;
            this.BootOptionsGroup.Size = new Size(355, 157);
            this.BootOptionsGroup.TabIndex = 14;
            this.BootOptionsGroup.Text = "BootOptionsGroup";
            this.BootOptionsGroup.TextColor = Color.FromArgb(38, 173, 242);
            // 
            // RPiConfigEditor
            // 
            this.RPiConfigEditor.BackColor = Color.FromArgb(37, 37, 38);
            this.RPiConfigEditor.BorderStyle = BorderStyle.None;
            this.RPiConfigEditor.Font = new Font("Segoe UI", 10F);
            this.RPiConfigEditor.ForeColor = Color.Silver;
            this.RPiConfigEditor.Location = new Point(14, 35);
            this.RPiConfigEditor.Name = "RPiConfigEditor";
            this.RPiConfigEditor.ReadOnly = true;
            this.RPiConfigEditor.Size = new Size(335, 116);
            this.RPiConfigEditor.TabIndex = 0;
            this.RPiConfigEditor.Text = "";
            this.RPiConfigEditor.KeyPress += new KeyPressEventHandler(this.RPiConfigEditor_KeyPress);
            // 
            // AdvancedTabPage
            // 
            this.AdvancedTabPage.BackColor = Color.FromArgb(51, 56, 59);
            this.AdvancedTabPage.Controls.Add(this.WindowsBootOptionsGroup);
            this.AdvancedTabPage.Location = new Point(4, 29);
            this.AdvancedTabPage.Name = "AdvancedTabPage";
            this.AdvancedTabPage.Padding = new Padding(3);
            this.AdvancedTabPage.Size = new Size(834, 170);
            this.AdvancedTabPage.TabIndex = 1;
            this.AdvancedTabPage.Text = "AdvancedTabPage";
            // 
            // WindowsBootOptionsGroup
            // 
            this.WindowsBootOptionsGroup.BackColor = Color.Transparent;
            this.WindowsBootOptionsGroup.BaseColor = Color.Transparent;
            this.WindowsBootOptionsGroup.BorderColor = Color.FromArgb(38, 173, 242);
            this.WindowsBootOptionsGroup.BorderWidth = 2;
            this.WindowsBootOptionsGroup.Controls.Add(this.RecoveryEnabledCheck);
            this.WindowsBootOptionsGroup.Controls.Add(this.MemoryLimitEditor);
            this.WindowsBootOptionsGroup.Controls.Add(this.MemoryLimitLabel);
            this.WindowsBootOptionsGroup.Font = new Font("Segoe UI Semilight", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.WindowsBootOptionsGroup.Location = new Point(3, 13);
            this.WindowsBootOptionsGroup.Name = "WindowsBootOptionsGroup";
            this.WindowsBootOptionsGroup.ShowBorder = false;
            this.WindowsBootOptionsGroup.ShowText = true;
            this.WindowsBootOptionsGroup.Size = new Size(393, 107);
            this.WindowsBootOptionsGroup.TabIndex = 12;
            this.WindowsBootOptionsGroup.Text = "WindowsBootOptionsGroup";
            this.WindowsBootOptionsGroup.TextColor = Color.FromArgb(38, 173, 242);
            // 
            // RecoveryEnabledCheck
            // 
            this.RecoveryEnabledCheck.AutoSizeWidth = false;
            this.RecoveryEnabledCheck.BackColor = Color.Transparent;
            this.RecoveryEnabledCheck.BaseColor = Color.FromArgb(37, 37, 38);
            this.RecoveryEnabledCheck.CheckColor = Color.FromArgb(38, 173, 242);
            this.RecoveryEnabledCheck.Checked = false;
            this.RecoveryEnabledCheck.Cursor = Cursors.Default;
            this.RecoveryEnabledCheck.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.RecoveryEnabledCheck.Location = new Point(13, 70);
            this.RecoveryEnabledCheck.Name = "RecoveryEnabledCheck";
            this.RecoveryEnabledCheck.Size = new Size(341, 21);
            this.RecoveryEnabledCheck.TabIndex = 14;
            this.RecoveryEnabledCheck.Text = "RecoveryEnabledCheck";
            this.RecoveryEnabledCheck.TextColor = Color.FromArgb(243, 243, 243);
            this.RecoveryEnabledCheck.CheckedChanged += new EventHandler(this.RecoveryEnabledCheck_CheckedChanged);
            // 
            // MemoryLimitEditor
            // 
            this.MemoryLimitEditor.BackColor = Color.FromArgb(37, 37, 38);
            this.MemoryLimitEditor.BaseColor = Color.FromArgb(37, 37, 38);
            this.MemoryLimitEditor.ButtonsWidth = 24;
            this.MemoryLimitEditor.DecimalPlaces = 0;
            this.MemoryLimitEditor.DownButtonColor = Color.FromArgb(38, 173, 242);
            this.MemoryLimitEditor.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.MemoryLimitEditor.Hexadecimal = false;
            this.MemoryLimitEditor.Increment = new decimal(new int[] { 1, 0, 0, 0 });
            this.MemoryLimitEditor.InterceptArrowKeys = true;
            this.MemoryLimitEditor.Location = new Point(205, 35);
            this.MemoryLimitEditor.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.MemoryLimitEditor.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.MemoryLimitEditor.Name = "MemoryLimitEditor";
            this.MemoryLimitEditor.Size = new Size(117, 28);
            this.MemoryLimitEditor.SpinDelay = 500;
            this.MemoryLimitEditor.SpinInterval = 5;
            this.MemoryLimitEditor.SpinSmoothAcceleration = true;
            this.MemoryLimitEditor.TabIndex = 13;
            this.MemoryLimitEditor.Text = "0";
            this.MemoryLimitEditor.TextColor = Color.White;
            this.MemoryLimitEditor.ThousandsSeparator = false;
            this.MemoryLimitEditor.UnitPosition = FlatNumeric.NumericUnitPosition.Right;
            this.MemoryLimitEditor.UnitText = "MB";
            this.MemoryLimitEditor.UpButtonColor = Color.FromArgb(38, 173, 242);
            this.MemoryLimitEditor.Value = new decimal(new int[] { 0, 0, 0, 0 });
            // 
            // MemoryLimitLabel
            // 
            this.MemoryLimitLabel.AutoSize = true;
            this.MemoryLimitLabel.BackColor = Color.Transparent;
            this.MemoryLimitLabel.Font = new Font("Segoe UI Semilight", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.MemoryLimitLabel.ForeColor = Color.White;
            this.MemoryLimitLabel.Location = new Point(9, 37);
            this.MemoryLimitLabel.Name = "MemoryLimitLabel";
            this.MemoryLimitLabel.Size = new Size(136, 21);
            this.MemoryLimitLabel.TabIndex = 4;
            this.MemoryLimitLabel.Text = "MemoryLimitLabel";
            // 
            // LoadDefaultSettingsBtn
            // 
            this.LoadDefaultSettingsBtn.AlphaValue = 20;
            this.LoadDefaultSettingsBtn.BackColor = Color.Transparent;
            this.LoadDefaultSettingsBtn.BaseColor = Color.FromArgb(38, 173, 242);
            this.LoadDefaultSettingsBtn.Cursor = Cursors.Arrow;
            this.LoadDefaultSettingsBtn.Font = new Font("Segoe MDL2 Assets", 11F);
            this.LoadDefaultSettingsBtn.Location = new Point(766, 65);
            this.LoadDefaultSettingsBtn.Name = "LoadDefaultSettingsBtn";
            this.LoadDefaultSettingsBtn.RightToLeft = RightToLeft.No;
            this.LoadDefaultSettingsBtn.Rounded = false;
            this.LoadDefaultSettingsBtn.Size = new Size(65, 25);
            this.LoadDefaultSettingsBtn.Sticky = false;
            this.LoadDefaultSettingsBtn.TabIndex = 20;
            this.LoadDefaultSettingsBtn.Text = "\uE149";
            this.LoadDefaultSettingsBtn.TextColor = Color.FromArgb(243, 243, 243);
            this.LoadDefaultSettingsBtn.UseCompatibleTextRendering = false;
            this.LoadDefaultSettingsBtn.Click += new EventHandler(this.LoadDefaultSettingsBtn_Click);
            // 
            // VeldaRixOptionsGroup
            // 
            this.VeldaRixOptionsGroup.BackColor = Color.Transparent;
            this.VeldaRixOptionsGroup.BaseColor = Color.Transparent;
            this.VeldaRixOptionsGroup.BorderColor = Color.FromArgb(38, 173, 242);
            this.VeldaRixOptionsGroup.BorderWidth = 2;
            this.VeldaRixOptionsGroup.Controls.Add(this.SaveConfigOnExitCheckOptionPanel);
            this.VeldaRixOptionsGroup.Font = new Font("Segoe UI Semilight", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.VeldaRixOptionsGroup.Location = new Point(8, 264);
            this.VeldaRixOptionsGroup.Name = "VeldaRixOptionsGroup";
            this.VeldaRixOptionsGroup.ShowBorder = false;
            this.VeldaRixOptionsGroup.ShowText = true;
            this.VeldaRixOptionsGroup.Size = new Size(824, 93);
            this.VeldaRixOptionsGroup.TabIndex = 21;
            this.VeldaRixOptionsGroup.Text = "VeldaRixOptionsGroup";
            this.VeldaRixOptionsGroup.TextColor = Color.FromArgb(38, 173, 242);
            // 
            // SaveConfigOnExitCheckOptionPanel
            // 
            this.SaveConfigOnExitCheckOptionPanel.AutoSize = true;
            this.SaveConfigOnExitCheckOptionPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.SaveConfigOnExitCheckOptionPanel.BackColor = Color.Transparent;
            this.SaveConfigOnExitCheckOptionPanel.Controls.Add(this.SaveConfigOnExitCheckInfoLabel);
            this.SaveConfigOnExitCheckOptionPanel.Controls.Add(this.SaveConfigOnExitCheck);
            this.SaveConfigOnExitCheckOptionPanel.Location = new Point(14, 29);
            this.SaveConfigOnExitCheckOptionPanel.Name = "SaveConfigOnExitCheckOptionPanel";
            this.SaveConfigOnExitCheckOptionPanel.ReceiveEventsFromChildContainers = true;
            this.SaveConfigOnExitCheckOptionPanel.Size = new Size(222, 43);
            this.SaveConfigOnExitCheckOptionPanel.TabIndex = 5;
            // 
            // SaveConfigOnExitCheckInfoLabel
            // 
            this.SaveConfigOnExitCheckInfoLabel.AutoSize = true;
            this.SaveConfigOnExitCheckInfoLabel.BackColor = Color.Transparent;
            this.SaveConfigOnExitCheckInfoLabel.Font = new Font("Segoe UI Semilight", 9.75F);
            this.SaveConfigOnExitCheckInfoLabel.ForeColor = Color.White;
            this.SaveConfigOnExitCheckInfoLabel.Location = new Point(26, 26);
            this.SaveConfigOnExitCheckInfoLabel.MaximumSize = new Size(820, 0);
            this.SaveConfigOnExitCheckInfoLabel.Name = "SaveConfigOnExitCheckInfoLabel";
            this.SaveConfigOnExitCheckInfoLabel.Size = new Size(193, 17);
            this.SaveConfigOnExitCheckInfoLabel.TabIndex = 5;
            this.SaveConfigOnExitCheckInfoLabel.Text = "SaveConfigOnExitCheckInfoLabel";
            // 
            // SaveConfigOnExitCheck
            // 
            this.SaveConfigOnExitCheck.AutoSizeWidth = true;
            this.SaveConfigOnExitCheck.BackColor = Color.Transparent;
            this.SaveConfigOnExitCheck.BaseColor = Color.FromArgb(37, 37, 38);
            this.SaveConfigOnExitCheck.CheckColor = Color.FromArgb(38, 173, 242);
            this.SaveConfigOnExitCheck.Checked = false;
            this.SaveConfigOnExitCheck.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.SaveConfigOnExitCheck.Location = new Point(0, 0);
            this.SaveConfigOnExitCheck.Name = "SaveConfigOnExitCheck";
            this.SaveConfigOnExitCheck.Size = new Size(208, 25);
            this.SaveConfigOnExitCheck.TabIndex = 4;
            this.SaveConfigOnExitCheck.Text = "SaveConfigOnExitCheck";
            this.SaveConfigOnExitCheck.TextColor = Color.FromArgb(243, 243, 243);
            // 
            // SetupConfigurationPage
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.VeldaRixOptionsGroup);
            this.Controls.Add(this.LoadDefaultSettingsBtn);
            this.Controls.Add(this.ConfigurationTabControl);
            this.Controls.Add(this.ConfigurationLabel);
            this.Name = "SetupConfigurationPage";
            this.InstallOptionsGroup.ResumeLayout(false);
            this.InstallOptionsGroup.PerformLayout();
            this.ConfigurationTabControl.ResumeLayout(false);
            this.MainTabPage.ResumeLayout(false);
            this.BootOptionsGroup.ResumeLayout(false);
            this.AdvancedTabPage.ResumeLayout(false);
            this.WindowsBootOptionsGroup.ResumeLayout(false);
            this.WindowsBootOptionsGroup.PerformLayout();
            this.VeldaRixOptionsGroup.ResumeLayout(false);
            this.VeldaRixOptionsGroup.PerformLayout();
            this.SaveConfigOnExitCheckOptionPanel.ResumeLayout(false);
            this.SaveConfigOnExitCheckOptionPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
