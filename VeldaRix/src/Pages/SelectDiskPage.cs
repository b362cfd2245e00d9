/*
 * Reads the machine's physical disks through the WMI Win32_DiskDrive class on every visit, lists
 * them, and stores the chosen disk in CurrentInstallation. For disks under 32 GiB it also sets
 * CompressionRequired. The disks field and the list items share positions, so OnLanguageChanged
 * and the selection handler index one by the other. A failed read is logged, sets the error status
 * and is reported in a message box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Management;
using System.Threading.Tasks;
using System.Windows.Forms;
using VeldaRix.Dialogs;
using VeldaRix.FlatUI.Controls;
using VeldaRix.FlatUI.Forms;
using VeldaRix.Setup.Prerequisites;

namespace VeldaRix.Pages
{
    /// <summary>
    /// Wizard page that sets CurrentInstallation.Disk to one of the machine's disks, and
    /// CompressionRequired when the disk is small.
    /// </summary>
    public class SelectDiskPage : UIPage
    {
        /// <summary>
        /// Disk sizes are kept in whole gigabytes of 1024^3 bytes (GiB), rounded down, as Windows
        /// counts them.
        /// </summary>
        private const ulong BytesPerGigabyte = 1024UL * 1024 * 1024;

        /// <summary>
        /// An uncompressed Windows on ARM install does not fit on a disk smaller than this, in GiB,
        /// so the image is then applied compressed.
        /// </summary>
        private const uint CompressionRequiredBelowGigabytes = 32;

        /// <summary>
        /// Runs in step with DisksListBox.Items. It starts empty, so a language change before the
        /// first visit updates nothing.
        /// </summary>
        private List<Disk> disks = new List<Disk>();

        public SelectDiskPage()
        {
            InitializeComponent();
        }

        protected override void OnLanguageChanged()
        {
            SelectDiskLabel.Text = Locale.GetText(this, nameof(SelectDiskLabel));

            // The items are changed in place, so the selection does not change.
            for (int i = 0; i < disks.Count; i++)
                ((FlatAdvancedListBoxItem)DisksListBox.Items[i]).Description.Text = GetDiskDescription(disks[i]);
            // Repaints the list so the changed descriptions are drawn.
            DisksListBox.Invalidate();
        }

        private string GetDiskDescription(Disk disk)
        {
            // Passes the disk number, its size in whole GiB and its WMI media type.
            return Locale.GetText(this, "DiskDescription", disk.Index, disk.Size, disk.Type);
        }

        /// <summary>
        /// The disks are read again on every visit; the chosen one stays chosen while it is there.
        /// </summary>
        public override async void NavEnter()
        {
            base.NavEnter();

            SetStatusBusy(Locale.GetText(this, "Message.ReadingDisks"));
            try
            {
                // The WMI query runs on a worker thread; the await resumes on the UI thread, where
                // the list is rebuilt.
                List<Disk> foundDisks = await Task.Run(() => ReadDisks());

                // The choice lives in CurrentInstallation and is read before the list is rebuilt.
                Disk chosenDisk = CurrentInstallation.Disk;
                DisksListBox.Items.Clear();
                // Replaced only after a successful read, so a failure leaves the old list and
                // field still matching.
                disks = foundDisks;
                foreach (Disk disk in disks)
                {
                    DisksListBox.Items.Add(new FlatAdvancedListBoxItem(
                        new FlatAdvancedListBoxItemText(disk.Name),
                        new FlatAdvancedListBoxItemText(GetDiskDescription(disk))));
                }

                SetStatusIdle();
                // Matches on both number and model, since disk numbers can change between visits.
                // FindIndex gives -1 when the disk is gone, and the handler ignores a negative
                // index.
                if (chosenDisk != null)
                    DisksListBox.SelectedIndex = disks.FindIndex(disk => disk.Index == chosenDisk.Index && disk.Name == chosenDisk.Name);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                SetStatusError();
                new CustomMessageBox()
                {
                    Type = FlatMessageBoxType.Error,
                    HeadingText = Locale.GetText("MessageBox.Common", "Heading.SomethingWentWrong"),
                    MessageText = ex.Message,
                    Buttons = MessageBoxButtons.OK
                }.Show(this);
            }
        }

        private static List<Disk> ReadDisks()
        {
            var foundDisks = new List<Disk>();
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive"))
            {
                foreach (ManagementObject drive in searcher.Get())
                {
                    // WMI returns Index as a boxed uint, so it is unboxed as uint before the cast
                    // to int. Size is divided by whole GiB and rounded down, e.g. 31,914,983,424
                    // bytes gives 29.
                    foundDisks.Add(new Disk((int)(uint)drive["Index"], (string)drive["Model"], (string)drive["MediaType"],
                        (uint)((ulong)drive["Size"] / BytesPerGigabyte)));
                }
            }
            return foundDisks;
        }

        private void DisksListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (DisksListBox.SelectedIndex < 0)
                return;

            CurrentInstallation.Disk = disks[DisksListBox.SelectedIndex];
            // For example, a 29 GiB disk sets compression, while a 32 GiB disk does not.
            CurrentInstallation.CompressionRequired = CurrentInstallation.Disk.Size < CompressionRequiredBelowGigabytes;
            Log.Info("Selected disk: {0} ({1}, {2} GiB), compression required: {3}", CurrentInstallation.Disk.Index,
                CurrentInstallation.Disk.Name, CurrentInstallation.Disk.Size, CurrentInstallation.CompressionRequired);
            SetStatusSuccess();
        }

        private FlatLabel SelectDiskLabel;
        private FlatAdvancedListBox DisksListBox;

        private void InitializeComponent()
        {
            SelectDiskLabel = new FlatLabel();
            DisksListBox = new FlatAdvancedListBox();
            SuspendLayout();

            // SelectDiskLabel
            SelectDiskLabel.BackColor = Color.Transparent;
            SelectDiskLabel.Font = new Font("Segoe UI", 24F, FontStyle.Regular, GraphicsUnit.Point, 238);
            SelectDiskLabel.ForeColor = Color.White;
            SelectDiskLabel.Location = new Point(0, 14);
            SelectDiskLabel.Name = "SelectDiskLabel";
            SelectDiskLabel.Size = new Size(842, 45);
            SelectDiskLabel.TabIndex = 0;
            SelectDiskLabel.Text = "SelectDiskLabel";
            SelectDiskLabel.TextAlign = ContentAlignment.MiddleCenter;

            // DisksListBox
            DisksListBox.BaseColor = Color.FromArgb(37, 37, 38);
            DisksListBox.ItemHeight = 56;
            DisksListBox.Location = new Point(121, 76);
            DisksListBox.Name = "DisksListBox";
            DisksListBox.SelectedColor = Color.FromArgb(38, 173, 242);
            DisksListBox.Size = new Size(600, 260);
            DisksListBox.TabIndex = 1;
            DisksListBox.SelectedIndexChanged += DisksListBox_SelectedIndexChanged;

            // SelectDiskPage
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(DisksListBox);
            Controls.Add(SelectDiskLabel);
            Name = "SelectDiskPage";
            ResumeLayout(false);
        }
    }
}
