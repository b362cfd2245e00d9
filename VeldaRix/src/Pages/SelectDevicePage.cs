/*
 * Lists the supported devices with translated model descriptions and stores the chosen one in
 * CurrentInstallation.Device. List positions match Installation.SupportedDevices positions, which
 * the selection handler depends on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Setup.Prerequisites;

namespace VeldaRix.Pages
{
    /// <summary>
    /// Wizard page that sets CurrentInstallation.Device to one of the supported boards.
    /// </summary>
    public class SelectDevicePage : UIPage
    {
        private FlatLabel SelectDeviceLabel;
        private FlatAdvancedListBox DevicesListBox;

        public SelectDevicePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The list is rebuilt on every language change, since the model and experimental texts are
        /// translated; the selection is kept.
        /// </summary>
        protected override void OnLanguageChanged()
        {
            SelectDeviceLabel.Text = Locale.GetText(this, nameof(SelectDeviceLabel));

            // Clearing the items drops the selection, so its index is saved here and put back
            // after the rebuild.
            int selectedIndex = DevicesListBox.SelectedIndex;
            DevicesListBox.Items.Clear();
            foreach (Device device in Installation.SupportedDevices)
            {
                string description = Locale.GetText(this, "DeviceModels", string.Join(", ", device.SupportedModelsName));
                if (device.ExperimentalSupport)
                    description += " - " + Locale.GetText(this, "ExperimentalSupport");

                DevicesListBox.Items.Add(new FlatAdvancedListBoxItem(
                    new FlatAdvancedListBoxItemText(device.DisplayName),
                    new FlatAdvancedListBoxItemText(description, device.ExperimentalSupport ? Color.FromArgb(254, 203, 122) : Color.Empty)));
            }
            DevicesListBox.SelectedIndex = selectedIndex;
        }

        private void DevicesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A negative index means nothing is selected, and the current device is then left as
            // it is.
            if (DevicesListBox.SelectedIndex < 0)
                return;

            // This works only while the items are added in the order of SupportedDevices.
            CurrentInstallation.Device = Installation.SupportedDevices[DevicesListBox.SelectedIndex];
            Log.Info("Selected device: " + CurrentInstallation.Device.DisplayShortName);
            SetStatusSuccess();
        }

        private void InitializeComponent()
        {
            SelectDeviceLabel = new FlatLabel();
            DevicesListBox = new FlatAdvancedListBox();
            SuspendLayout();

            // SelectDeviceLabel
            SelectDeviceLabel.BackColor = Color.Transparent;
            SelectDeviceLabel.Font = new Font("Segoe UI", 24F, FontStyle.Regular, GraphicsUnit.Point, 238);
            SelectDeviceLabel.ForeColor = Color.White;
            SelectDeviceLabel.Location = new Point(0, 14);
            SelectDeviceLabel.Name = "SelectDeviceLabel";
            SelectDeviceLabel.Size = new Size(842, 45);
            SelectDeviceLabel.TabIndex = 0;
            SelectDeviceLabel.Text = "SelectDeviceLabel";
            SelectDeviceLabel.TextAlign = ContentAlignment.MiddleCenter;

            // DevicesListBox
            DevicesListBox.BaseColor = Color.FromArgb(37, 37, 38);
            DevicesListBox.ItemHeight = 56;
            DevicesListBox.Location = new Point(121, 76);
            DevicesListBox.Name = "DevicesListBox";
            DevicesListBox.SelectedColor = Color.FromArgb(38, 173, 242);
            DevicesListBox.Size = new Size(600, 260);
            DevicesListBox.TabIndex = 1;
            DevicesListBox.SelectedIndexChanged += DevicesListBox_SelectedIndexChanged;

            // SelectDevicePage
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(DevicesListBox);
            Controls.Add(SelectDeviceLabel);
            Name = "SelectDevicePage";
            ResumeLayout(false);
        }
    }
}
