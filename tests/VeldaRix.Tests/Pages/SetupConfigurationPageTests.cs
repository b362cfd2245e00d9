/*
 * Exercises the setup-configuration page against an installation preset with a UEFI package
 * holding a minimal boot config and a WIM image. The first test shows how the page derives
 * InstallOptions from the image and the disk. An FFU's metadata fixes the partition scheme and the
 * deployer and disables their combos, and a disk that needs compression keeps LZX on. Switching
 * back to a WIM re-enables the scheme combo but keeps wimlib forced. The second test shows that,
 * with SaveConfigOnExit set, closing the page writes the options to Config, and a new host reads
 * them back.
 */
using System.IO;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Pages;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Tests.FlatUI;
using Xunit;

namespace VeldaRix.Tests.Pages
{
    public class SetupConfigurationPageTests
    {
        /// <summary>
        /// It is internal, so other test classes in the assembly can reuse it; both paths given to
        /// UEFIPackage are the same folder, which holds only the required boot config file.
        /// </summary>
        internal static UEFIPackage NewUefiPackage()
        {
            string uefi = Path.Combine(TestEnvironment.RootPath, "config-uefi");
            Directory.CreateDirectory(uefi);
            File.WriteAllText(Path.Combine(uefi, BootConfig.RequiredFilename), "arm_64bit=1\n");
            return new UEFIPackage(uefi, uefi);
        }

        static PageHost NewHost()
        {
            var host = new PageHost();
            host.Installation.UEFIPackage = NewUefiPackage();
            // A WIM by default, so the page starts from its WIM rules; the first test swaps in an
            // FFU later.
            host.Installation.Image = new Image("install.wim", Image.ImageType.WIM);
            return host;
        }

        [Fact]
        public void AnFfuFixesSchemeAndDeployerAndADiskNeedingCompressionForcesWimlibWithLzxAgainAfterIt()
        {
            UiThread.Run(() =>
            {
                using (var host = NewHost())
                {
                    // Set before entering, so the page sees a disk that needs compression when it
                    // builds its options.
                    host.Installation.CompressionRequired = true;
                    var page = host.Enter(new SetupConfigurationPage());
                    // A boot config edited to be remembered on exit.
                    PageHost.Find<FlatCheckBox>(page, "SaveConfigOnExitCheck").Checked = true;
                    var editor = PageHost.Find<RichTextBox>(page, "RPiConfigEditor");
                    editor.Text = "gpu_mem=64";
                    // The edited text is checked after a later re-entry, so it must outlast this
                    // leave and the image changes between.
                    page.NavLeave();
                    host.Installation.Image = new Image("windows.ffu", Image.ImageType.FFU);
                    // The metadata string is parsed into the FFU edition's settings, and its MBR
                    // part appears as the partition scheme asserted below.
                    host.Installation.ImageEdition = new FfuImageEdition(1, "Windows", ImageEdition.Architecture.ARM64, 10, 0, 22631, 0,
                        FfuMetadata.Parse("VeldaRix-FFU MBR Compact"));
                    host.Enter(page);
                    // Kept in a local and read again after the page is re-entered with a WIM
                    // below.
                    var options = host.Installation.InstallOptions;
                    Assert.Equal(PartitionScheme.MBR, options.PartitionScheme);
                    Assert.Equal(ImageDeployer.DismFfuProvider, options.ImageDeployer);
                    // UseLZXCompression stays true under the FFU too, since the disk still needs
                    // compression.
                    Assert.True(options.UseLZXCompression);
                    Assert.False(PageHost.Find<FlatComboBox>(page, "SelectPartSchemeCombo").Enabled);
                    Assert.False(PageHost.Find<FlatComboBox>(page, "SelectImgInstallerCombo").Enabled);
                    // The page changes these options without showing any dialog.
                    Assert.Empty(host.Dialogs);

                    page.NavLeave();
                    // Lets the messages queued by leaving the page be handled before the image is
                    // swapped.
                    Pointer.Pump(300);
                    host.Installation.Image = new Image("install.wim", Image.ImageType.WIM);
                    host.Enter(page);
                    Assert.Equal("gpu_mem=64", editor.Text);
                    // Back on a WIM, the scheme returns to GPT and its combo is enabled, while
                    // wimlib and LZX stay forced by the required compression, so the deployer
                    // combo and the LZX box stay disabled.
                    Assert.Equal(PartitionScheme.GPT, options.PartitionScheme);
                    Assert.Equal(ImageDeployer.wimlib, options.ImageDeployer);
                    Assert.True(options.UseLZXCompression);
                    Assert.True(PageHost.Find<FlatComboBox>(page, "SelectPartSchemeCombo").Enabled);
                    Assert.False(PageHost.Find<FlatComboBox>(page, "SelectImgInstallerCombo").Enabled);
                    Assert.False(PageHost.Find<FlatCheckBox>(page, "EnableLZXCheck").Enabled);
                }
            });
        }

        [Fact]
        public void SettingsAreWrittenOnExitAndRestored()
        {
            UiThread.Run(() =>
            {
                try
                {
                    using (var host = NewHost())
                    {
                        var page = host.Enter(new SetupConfigurationPage());
                        PageHost.Find<FlatCheckBox>(page, "SaveConfigOnExitCheck").Checked = true;
                        // The combo's index is the ImageDeployer value, so casting the enum
                        // selects wimlib.
                        PageHost.Find<FlatComboBox>(page, "SelectImgInstallerCombo").SelectedIndex = (int)ImageDeployer.wimlib;
                        PageHost.Find<FlatCheckBox>(page, "EnableLZXCheck").Checked = true;
                        PageHost.Find<FlatNumeric>(page, "MemoryLimitEditor").Value = 2048;
                        PageHost.Find<FlatCheckBox>(page, "RecoveryEnabledCheck").Checked = false;
                        // Closing the page writes the settings; the host waits for the close task
                        // before it is disposed.
                        var closing = page.Close();
                        host.WaitUntil(() => closing.IsCompleted);
                    }
                    // Settings are stored as strings: the booleans as "1" or "0", and the deployer
                    // and scheme as numbers, "1" for the chosen wimlib here.
                    Assert.Equal("1", Config.Read("SaveConfigOnExit"));
                    Assert.Equal("0", Config.Read("PartitionScheme"));
                    Assert.Equal("1", Config.Read("ImageApplyMethod"));
                    Assert.Equal("1", Config.Read("UseLZXCompression"));
                    Assert.Equal("2048", Config.Read("MemoryLimit"));
                    Assert.Equal("0", Config.Read("RecoveryEnabled"));

                    using (var host = NewHost())
                    {
                        // A new host and page read the saved settings on entry, so the options
                        // come back without any control being touched.
                        host.Enter(new SetupConfigurationPage());
                        Assert.Equal(ImageDeployer.wimlib, host.Installation.InstallOptions.ImageDeployer);
                        Assert.True(host.Installation.InstallOptions.UseLZXCompression);
                        Assert.False(host.Installation.InstallOptions.RecoveryEnabled);
                    }
                }
                finally
                {
                    // Turns saving off again so that pages in later tests do not write their
                    // settings on exit.
                    Config.WriteBool("SaveConfigOnExit", false);
                }
            });
        }
    }
}
