/*
 * Builds a WIM with two ARM64 editions and loads it into the image page, either directly or from
 * inside an ISO, and checks how the page lists the editions and accepts or refuses them. The first
 * test switches host.Installation.Device between Installation.SupportedDevices[0] and
 * PageHost.Board. This shows that the page judges the selected edition by the current device, both
 * when it is selected and again when the page is entered. The second test checks that the page
 * finds sources/install.wim inside the ISO and that closing the page removes its mount folder.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Pages;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Tests.FlatUI;
using Xunit;

namespace VeldaRix.Tests.Pages
{
    public class SelectImagePageTests
    {
        // A WIM of two ARM64 editions: build 22000, which every board runs, and build 18363, which
        // the Pi 3 runs and the Pi 4 (from 19041) does not.
        static string MakeWim(string folder)
        {
            // Both editions are captured from this one small folder into the same WIM, so they
            // differ only in the name and build passed to Capture.
            string files = Path.Combine(folder, "files");
            Directory.CreateDirectory(files);
            File.WriteAllText(Path.Combine(files, "readme.txt"), "Windows");
            string wim = Path.Combine(folder, "two.wim");
            // Capture order sets the WIM indexes: 1 is build 22000 and 2 is build 18363, the order
            // the list assertion below expects.
            foreach (string build in new[] { "22000", "18363" })
                TestEnvironment.Capture(files, wim, "Windows Pro " + build, build);
            return wim;
        }

        static string NewFolder(string name)
        {
            // Each test gets its own named folder under the test root, so the WIM and ISO tests do
            // not share files.
            string folder = Path.Combine(TestEnvironment.RootPath, name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ListsTheEditionsAndRefusesOneTheBoardDoesNotRun()
        {
            UiThread.Run(() =>
            {
                string wim = MakeWim(NewFolder("image-wim"));
                using (var host = new PageHost())
                {
                    var page = host.Enter(new SelectImagePage());
                    page.LoadImage(wim);
                    host.WaitWhileBusy(page);
                    var list = PageHost.Find<FlatAdvancedListBox>(page, "EditionsListBox");
                    // The list shows the editions by name, in WIM order.
                    Assert.Equal(new[] { "Windows Pro 22000", "Windows Pro 18363" }, list.Items.Cast<FlatAdvancedListBoxItem>().Select(item => item.Name.Text));

                    list.SelectedIndex = 0;
                    Assert.True(page.SelectionOk);
                    Assert.Equal(wim, host.Installation.Image.Path);
                    // The edition index is 1-based: list position 0 maps to WIM index 1.
                    Assert.Equal(1u, host.Installation.ImageEdition.Index);

                    list.SelectedIndex = 1;
                    // Build 18363 is refused for PageHost.Board, and the refusal shows exactly one
                    // dialog.
                    Assert.False(page.SelectionOk);
                    Assert.Single(host.Dialogs);

                    // The Pi 3 runs it; when the board is a Pi 4 again, the page refuses it on entry.
                    host.Installation.Device = Installation.SupportedDevices[0];
                    // Selecting it again after the device change makes the page check the edition
                    // against the new device, which accepts it.
                    list.SelectedIndex = 1;
                    Assert.True(page.SelectionOk);
                    host.Installation.Device = PageHost.Board;
                    // Entering again with the board restored re-checks the kept selection, refuses
                    // it and shows a second dialog.
                    host.Enter(page);
                    Assert.False(page.SelectionOk);
                    Assert.Equal(2, host.Dialogs.Count);
                }
            });
        }

        [Fact]
        public void FindsTheImageInAnIsoAndUnmountsItOnClose()
        {
            UiThread.Run(() =>
            {
                string folder = NewFolder("image-iso");
                string isoFiles = Path.Combine(folder, "iso");
                Directory.CreateDirectory(Path.Combine(isoFiles, "sources"));
                // The WIM is moved to sources/install.wim, the name the assertion below expects
                // the page to find inside the ISO.
                File.Move(MakeWim(folder), Path.Combine(isoFiles, "sources", "install.wim"));
                string iso = Path.Combine(folder, "windows.iso");
                // xorriso in mkisofs mode builds the ISO from the folder, with Joliet (-J) and
                // Rock Ridge (-R) names.
                TestEnvironment.Run("xorriso", $"-as mkisofs -quiet -J -R -o {iso} {isoFiles}");

                using (var host = new PageHost())
                {
                    var page = host.Enter(new SelectImagePage());
                    page.LoadImage(iso);
                    host.WaitWhileBusy(page);
                    PageHost.Find<FlatAdvancedListBox>(page, "EditionsListBox").SelectedIndex = 0;
                    Assert.True(page.SelectionOk);
                    Assert.True(File.Exists(host.Installation.Image.Path));
                    Assert.Equal("install.wim", Path.GetFileName(host.Installation.Image.Path));

                    // Read before Close, because the mount folder must still be known after the
                    // page has let go of the image.
                    string mountPath = host.Installation.Image.ISOMountPath;
                    Task closing = page.Close();
                    // Runs up to 100 rounds of Pointer.Pump(100) while Close runs, handling UI
                    // messages until its task completes.
                    for (int i = 0; i < 100 && !closing.IsCompleted; i++)
                        Pointer.Pump(100);
                    Assert.False(Directory.Exists(mountPath));
                }
            });
        }
    }
}
