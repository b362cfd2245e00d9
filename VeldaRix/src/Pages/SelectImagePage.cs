/*
 * Lets the user pick a Windows image file and one of its editions that the current board can run.
 * Browsing or dropping a file leads to LoadImage, which unmounts any earlier ISO, picks the image
 * type from the extension, mounts an ISO, reads its editions and lists them. Picking a list item
 * leads to SelectEdition, which checks the edition against CurrentInstallation.Device and then
 * either stores the image and edition or warns and clears the selection. NavEnter runs that check
 * again when the board has changed, and Close unmounts the ISO.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using VeldaRix.Dialogs;
using VeldaRix.Exceptions;
using VeldaRix.FlatUI.Controls;
using VeldaRix.FlatUI.Forms;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Utils;
using Image = VeldaRix.Setup.Prerequisites.Image;

namespace VeldaRix.Pages
{
    /// <summary>
    /// Wizard page that sets CurrentInstallation.Image and ImageEdition from an ISO, WIM, ESD or
    /// FFU file, browsed or dropped, and one of its editions that the board can run.
    /// </summary>
    public class SelectImagePage : UIPage
    {
        /// <summary>
        /// The last image whose editions were read; an ISO stays mounted while it is chosen.
        /// </summary>
        private Image image;
        /// <summary>
        /// Kept in the same order as EditionsListBox.Items, so a list index is also an index here;
        /// OnLanguageChanged and SelectEdition both depend on this.
        /// </summary>
        private List<ImageEdition> editions = new List<ImageEdition>();

        /// <summary>
        /// The board the chosen edition was checked against.
        /// </summary>
        private Device checkedDevice;

        public SelectImagePage()
        {
            InitializeComponent();

            // The manager is a single shared instance, so this page gets the drops of every
            // window; HandleDragAndDrop keeps only its own.
            DragAndDropManager.Instance.DragAndDropEvent += HandleDragAndDrop;
        }

        protected override void EnableInput(bool enable)
        {
            // When enable is false, drops are no longer accepted on this page or on any control
            // inside it.
            DragAndDropManager.Instance.EnableDragAndDrop(Handle, enable);

            base.EnableInput(enable);
        }

        protected override void OnLanguageChanged()
        {
            SelectImageLabel.Text = Locale.GetText(this, nameof(SelectImageLabel));
            PathToImageTextBox.TextPlaceholder = Locale.GetText("General", "FilePathTextPlaceholder", SearchImageBtn.Text);

            // The items are changed in place, so the selection does not change.
            for (int i = 0; i < editions.Count; i++)
                ((FlatAdvancedListBoxItem)EditionsListBox.Items[i]).Description.Text = GetEditionDescription(editions[i]);
            EditionsListBox.Invalidate();
        }

        private string GetEditionDescription(ImageEdition edition)
        {
            return Locale.GetText(this, "EditionDescription", edition.Arch, edition.BuildNumber, edition.SPBuildNumber);
        }

        public override void NavEnter()
        {
            base.NavEnter();

            // The board may have changed since the edition was chosen.
            if (Status == UIStatus.Success && CurrentInstallation.Device != checkedDevice)
                SelectEdition(EditionsListBox.SelectedIndex);
        }

        public override async Task Close()
        {
            await UnmountImage();
            await base.Close();
        }

        private async Task UnmountImage()
        {
            // A null image, or an image that was never mounted, has nothing to unmount.
            if (image?.ISOMountPath == null)
                return;

            try
            {
                await image.Unmount();
            }
            catch (Exception ex)
            {
                // The error is only logged, so Close and LoadImage carry on after a failed
                // unmount.
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Reads the editions of the image file at path; the browse button and a drop both come
        /// here. The type comes from the file extension.
        /// </summary>
        internal async Task LoadImage(string path)
        {
            Log.Info("Selected image: " + path);

            // Everything is cleared before reading, so a failed load leaves no image chosen and no
            // old editions that could be picked.
            PathToImageTextBox.Text = string.Empty;
            EditionsListBox.Items.Clear();
            editions.Clear();
            CurrentInstallation.Image = null;
            CurrentInstallation.ImageEdition = null;
            SetStatusBusy(Locale.GetText(this, "Message.ReadingImage"));

            try
            {
                await UnmountImage();

                // For example "D:\win.iso" gives "ISO"; upper-casing is needed because
                // Enum.IsDefined matches member names exactly, and a path with no extension gives
                // an empty string, which is then rejected as unsupported.
                string extension = Path.GetExtension(path).TrimStart('.').ToUpperInvariant();
                if (!Enum.IsDefined(typeof(Image.ImageType), extension))
                    throw new UnsupportedImageException("The file type is not supported: " + path);

                image = new Image(path, (Image.ImageType)Enum.Parse(typeof(Image.ImageType), extension));
                // The ISO stays mounted while its editions are listed, until the next LoadImage or
                // Close unmounts it.
                if (image.Type == Image.ImageType.ISO)
                    await image.Mount();

                editions = await image.GetImageEditions();
                foreach (ImageEdition edition in editions)
                {
                    EditionsListBox.Items.Add(new FlatAdvancedListBoxItem(
                        new FlatAdvancedListBoxItemText(edition.Name),
                        new FlatAdvancedListBoxItemText(GetEditionDescription(edition))));
                }

                // The path is shown only after the whole read has succeeded.
                PathToImageTextBox.Text = path;
                SetStatusIdle();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // Clearing the editions here means a failed load leaves nothing to select or
                // relabel.
                editions.Clear();
                await UnmountImage();
                SetStatusError();

                // The two known image errors get localised text; any other error shows its own
                // message.
                string message = ex.Message;
                if (ex is InvalidImageException)
                    message = Locale.GetText(this, "MessageBox.InvalidImage");
                else if (ex is UnsupportedImageException)
                    message = Locale.GetText(this, "MessageBox.UnsupportedImage");
                ShowMessage(FlatMessageBoxType.Error, Locale.GetText("MessageBox.Common", "Heading.SomethingWentWrong"), message);
            }
        }

        /// <summary>
        /// Chooses the edition at index of the list, unless the board can't run its architecture
        /// or build.
        /// </summary>
        private void SelectEdition(int index)
        {
            // The index must be valid in editions; callers pass a selected index of 0 or more.
            ImageEdition edition = editions[index];
            Device device = CurrentInstallation.Device;
            // The board is recorded before the check, so NavEnter checks again only when the board
            // changes after this.
            checkedDevice = device;

            // For example, an ARM64 edition of build 22000 passes on an ARM64 board supporting
            // builds 19041 to 22621, while build 25000 or an AMD64 edition fails.
            if (edition.Arch != device.CPUArch || edition.BuildNumber < device.MinBuildSupported || edition.BuildNumber > device.MaxBuildSupported)
            {
                Log.Error("The {0} can't run {1} ({2}, build {3})", device.DisplayShortName, edition.Name, edition.Arch, edition.BuildNumber);
                SetStatusError();
                // Without a selection, choosing the same edition again is noticed.
                EditionsListBox.SelectedIndex = -1;
                ShowMessage(FlatMessageBoxType.Warning, Locale.GetText("MessageBox.Common", "Heading.Warning"),
                    Locale.GetText(this, "MessageBox.UnsupportedEdition", device.DisplayName, device.CPUArch,
                        device.MinBuildSupported, device.MaxBuildSupported, edition.Arch, edition.BuildNumber));
                return;
            }

            // This is the only place that sets the image, and it always sets it together with its
            // edition.
            CurrentInstallation.Image = image;
            CurrentInstallation.ImageEdition = edition;
            Log.Info("Selected image edition: {0} (index {1})", edition.Name, edition.Index);
            SetStatusSuccess();
        }

        private void ShowMessage(FlatMessageBoxType type, string heading, string message)
        {
            new CustomMessageBox()
            {
                Type = type,
                HeadingText = heading,
                MessageText = message,
                Buttons = MessageBoxButtons.OK
            }.Show(this);
        }

        private void EditionsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting the index to -1 in SelectEdition also raises this event, so the guard skips
            // it.
            if (EditionsListBox.SelectedIndex >= 0)
                SelectEdition(EditionsListBox.SelectedIndex);
        }

        private async void SearchImageBtn_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog imageOfd = new OpenFileDialog())
            {
                imageOfd.Title = Locale.GetText(this, "OpenFileDialog.Title");
                // The localised description is followed by a pattern that covers the four accepted
                // extensions.
                imageOfd.Filter = Locale.GetText(this, "OpenFileDialog.Filter") + "|*.iso;*.wim;*.esd;*.ffu";

                // Cancelling the dialog keeps the image that is already loaded.
                if (imageOfd.ShowDialog() == DialogResult.OK)
                    await LoadImage(imageOfd.FileName);
            }
        }

        private async void HandleDragAndDrop(object sender, DragAndDropArgs e)
        {
            // A page of a closed window is still subscribed, and has no handle any more.
            if (IsHandleCreated && e.WindowHandle == Handle && e.Files.Count == 1)
                await LoadImage(e.Files[0]);
        }

        private FlatLabel SelectImageLabel;
        private FlatTextBox PathToImageTextBox;
        private FlatButton SearchImageBtn;
        private FlatAdvancedListBox EditionsListBox;

        /// <summary>
        /// Builds the page layout and connects the button and list box to their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            SelectImageLabel = new FlatLabel();
            PathToImageTextBox = new FlatTextBox();
            SearchImageBtn = new FlatButton();
            EditionsListBox = new FlatAdvancedListBox();
            SuspendLayout();

            // SelectImageLabel
            SelectImageLabel.BackColor = Color.Transparent;
            SelectImageLabel.Font = new Font("Segoe UI", 24F, FontStyle.Regular, GraphicsUnit.Point, 238);
            SelectImageLabel.ForeColor = Color.White;
            SelectImageLabel.Location = new Point(0, 14);
            SelectImageLabel.Name = "SelectImageLabel";
            SelectImageLabel.Size = new Size(842, 45);
            SelectImageLabel.TabIndex = 0;
            SelectImageLabel.Text = "SelectImageLabel";
            SelectImageLabel.TextAlign = ContentAlignment.MiddleCenter;

            // PathToImageTextBox
            PathToImageTextBox.BackColor = Color.Transparent;
            PathToImageTextBox.BaseColor = Color.FromArgb(37, 37, 38);
            PathToImageTextBox.BorderColor = Color.FromArgb(35, 168, 109);
            PathToImageTextBox.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 238);
            PathToImageTextBox.Location = new Point(121, 76);
            PathToImageTextBox.MaxLength = 32767;
            PathToImageTextBox.Multiline = false;
            PathToImageTextBox.Name = "PathToImageTextBox";
            PathToImageTextBox.PasswordChar = '\0';
            PathToImageTextBox.ReadOnly = true;
            PathToImageTextBox.ShowTextPlaceholderOnFocus = true;
            PathToImageTextBox.Size = new Size(566, 28);
            PathToImageTextBox.TabIndex = 1;
            PathToImageTextBox.TabStop = false;
            PathToImageTextBox.TextAlign = HorizontalAlignment.Left;
            PathToImageTextBox.TextColor = Color.White;
            PathToImageTextBox.TextMargin = 5;
            PathToImageTextBox.TextPlaceholder = "";
            PathToImageTextBox.TextPlaceholderColor = Color.FromArgb(192, 192, 192);
            PathToImageTextBox.UseSystemPasswordChar = false;
            PathToImageTextBox.WordWrap = true;

            // SearchImageBtn
            SearchImageBtn.AlphaValue = 20;
            SearchImageBtn.BackColor = Color.Transparent;
            SearchImageBtn.BaseColor = Color.FromArgb(38, 173, 242);
            SearchImageBtn.Cursor = Cursors.Arrow;
            SearchImageBtn.Font = new Font("Segoe UI", 12F);
            SearchImageBtn.Location = new Point(693, 76);
            SearchImageBtn.Name = "SearchImageBtn";
            SearchImageBtn.Rounded = false;
            SearchImageBtn.Size = new Size(28, 28);
            SearchImageBtn.Sticky = false;
            SearchImageBtn.TabIndex = 2;
            SearchImageBtn.Text = "...";
            SearchImageBtn.TextColor = Color.FromArgb(243, 243, 243);
            SearchImageBtn.UseCompatibleTextRendering = false;
            SearchImageBtn.Click += SearchImageBtn_Click;

            // EditionsListBox
            EditionsListBox.BaseColor = Color.FromArgb(37, 37, 38);
            EditionsListBox.ItemHeight = 56;
            EditionsListBox.Location = new Point(121, 114);
            EditionsListBox.Name = "EditionsListBox";
            EditionsListBox.SelectedColor = Color.FromArgb(38, 173, 242);
            EditionsListBox.Size = new Size(600, 230);
            EditionsListBox.TabIndex = 3;
            EditionsListBox.SelectedIndexChanged += EditionsListBox_SelectedIndexChanged;

            // SelectImagePage
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(EditionsListBox);
            Controls.Add(SearchImageBtn);
            Controls.Add(PathToImageTextBox);
            Controls.Add(SelectImageLabel);
            Name = "SelectImagePage";
            ResumeLayout(false);
        }
    }
}
