/*
 * Publishes a drivers release and a UEFI firmware release on the test server and turns on the
 * wizard's basic mode. It then enters the drivers page of the real main window with the install
 * page removed. The wizard must fill the drivers package, the UEFI package and the install
 * options, then initialize the configuration page without opening any dialog. The finally block
 * removes the releases and the board's copies.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VeldaRix.Pages;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Tests.App;
using VeldaRix.Windows;
using Xunit;

namespace VeldaRix.Tests.Pages
{
    public class BasicModeTests
    {
        [Fact]
        public void TheWizardPassesFromTheDriversPageThroughTheConfigurationByItself()
        {
            // Each zip holds the named files, and each file contains its own name.
            PageHost.Publish("galrerix/RPi-Windows-Drivers", "v1", "RPi4_Windows_ARM64_v1.zip", "sd.inf");
            PageHost.Publish("pftf/RPi4", "v1.0", "RPi4_UEFI_Firmware_v1.0.zip", "start4.elf", "fixup4.dat", "config.txt");
            try
            {
                MainWindowTests.WithMainWindow((window, host) =>
                {
                    try
                    {
                        Config.WriteBool("WizardBasicMode", true);
                        // The window's private page list is changed in place, so removing
                        // InstallPage changes where the wizard can go.
                        var pages = (List<UIPage>)typeof(MainWindow).GetField("Pages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
                        // Without the install page the wizard stops after the configuration page.
                        pages.RemoveAll(page => page is InstallPage);
                        Installation installation = pages[0].CurrentInstallation;
                        installation.Device = PageHost.Board;
                        installation.Image = new Image("install.wim", Image.ImageType.WIM);

                        // As if Next was pressed on the disk page.
                        var configurationPage = pages.OfType<SetupConfigurationPage>().Single();
                        typeof(MainWindow).GetMethod("EnterPage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { pages.OfType<SelectDriversPage>().Single(), true });
                        // Waits up to 30 seconds; with no answers queued, an unexpected dialog
                        // would be closed and recorded, which makes the Empty assertion fail.
                        host.WaitUntil(() => configurationPage.IsInitialized);

                        Assert.Empty(host.Dialogs);
                        Assert.NotNull(installation.DriversPackage);
                        Assert.NotNull(installation.UEFIPackage);
                        Assert.NotNull(installation.InstallOptions);
                        // No page is left visible once the wizard has passed through the
                        // configuration page with no install page after it.
                        Assert.All(pages, page => Assert.False(page.Visible));
                    }
                    finally
                    {
                        // Before closing, which saves the settings.
                        Config.WriteBool("WizardBasicMode", false);
                    }
                });
            }
            finally
            {
                // The second argument names the resource folder that holds the board's copy and
                // its .tag file.
                PageHost.Unpublish("galrerix/RPi-Windows-Drivers", "drivers");
                PageHost.Unpublish("pftf/RPi4", "uefi");
            }
        }
    }
}
