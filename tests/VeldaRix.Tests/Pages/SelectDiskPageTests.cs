/*
 * Drives the disk-selection page through a PageHost and checks that picking a listed disk sets the
 * installation's disk and whether compression is required, and that the choice is still selected
 * when the page is entered again.
 */
using System;
using System.IO;
using System.Linq;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Pages;
using Xunit;

namespace VeldaRix.Tests.Pages
{
    public class SelectDiskPageTests
    {
        [Fact]
        public void ListsTheDisksAndRequiresCompressionBelow32Gigabytes()
        {
            UiThread.Run(() =>
            {
                using (var host = new PageHost())
                {
                    var page = host.Enter(new SelectDiskPage());
                    var list = PageHost.Find<FlatAdvancedListBox>(page, "DisksListBox");
                    // The machine's disks 1 (32 GB) and 2 (8 GB), as the page describes them.
                    int ItemOf(int index, int size) => list.Items.Cast<FlatAdvancedListBoxItem>().ToList().FindIndex(item =>
                        item.Description.Text == Locale.GetText("SelectDiskPage", "DiskDescription", index, size, "Removable Media"));

                    // Items are found by the page's own description text rather than by position,
                    // so the test does not depend on the order in which the page lists the disks.
                    list.SelectedIndex = ItemOf(1, 32);
                    Assert.True(page.SelectionOk);
                    Assert.Equal(1, host.Installation.Disk.Index);
                    Assert.False(host.Installation.CompressionRequired);

                    // At 8 GB, disk 2 is below the 32 GB of the test's name, so choosing it turns
                    // CompressionRequired on, while disk 1 at 32 GB leaves it off.
                    list.SelectedIndex = ItemOf(2, 8);
                    Assert.Equal(2, host.Installation.Disk.Index);
                    Assert.True(host.Installation.CompressionRequired);

                    // Read again on the next visit, the chosen disk stays chosen.
                    host.Enter(page);
                    Assert.Equal(ItemOf(2, 8), list.SelectedIndex);
                    Assert.True(page.SelectionOk);
                }
            });
        }
    }
}
