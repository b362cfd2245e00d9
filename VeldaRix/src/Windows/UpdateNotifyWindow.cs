using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace VeldaRix.Windows
{
    /// <summary>
    /// The update notification window.
    /// </summary>
    public partial class UpdateNotifyWindow : VeldaRix.FlatUI.Forms.FlatForm
    {
        /// <summary>
        /// Creates a new instance of <see cref="UpdateNotifyWindow"/>.
        /// </summary>
        public UpdateNotifyWindow()
        {
            InitializeComponent();
            // Set after InitializeComponent, which creates the browser and sets its Url to an
            // empty relative URI. ChangelogPath must be absolute, or the Uri constructor throws.
            ChangelogBrowser.Url = new Uri(VersionManager.ChangelogPath);
        }
        /// <summary>
        /// Handles the <see cref="Form.Load"/> event of this <see cref="Form"/> by localising it.
        /// </summary>
        private void UpdateNotifyWindow_Load(object sender, EventArgs e)
        {
            Text                           = Locale.GetText(this, "WindowTitle");
            NewVersionAvailableLabel.Text  = Locale.GetText(this, "NewVersionAvailableLabel");
            NewVersionAvailableBox.Text    = Locale.GetText(this, "NewVersionAvailableBox", VersionManager.RemoteVersion);
            // The heading reuses the AboutWindow string, so both windows share one translation.
            ChangelogLabel.Text            = Locale.GetText("AboutWindow", "ChangelogPage");
            DownloadBtn.Text               = Locale.GetText(this, "DownloadBtn");
            CloseDialogBtn.Text            = Locale.GetText(this, "CloseBtn");
        }
        /// <summary>
        /// Closes the window.
        /// </summary>
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Opens the download location of the new version.
        /// </summary>
        private void DownloadBtn_Click(object sender, EventArgs e)
        {
            // The window stays open after the download location is handed to Process.Start.
            Process.Start(VersionManager.DownloadPath);
        }
    }
}
