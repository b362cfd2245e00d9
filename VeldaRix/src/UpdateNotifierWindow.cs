/*
 * Shows a borderless dialog announcing a newer version, with the changelog loaded in an embedded
 * browser. Its texts are localized on load. Download opens the download location through the
 * shell, and Close dismisses the window.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace VeldaRix
{
    public partial class UpdateNotifierWindow : Form
    {
        #region Window Constructors

        public UpdateNotifierWindow()
        {
            InitializeComponent();

            // Set after InitializeComponent, which replaces the empty relative Url assigned by the
            // designer.
            ChangelogBrowser.Url = new Uri(UpdateNotifier.ChangelogPath);
        }
        #endregion

        #region Event Handles 

        private void UpdateNotifierWindow_Load(object sender, EventArgs e)
        {
            Text = Locale.GetText(this, "WindowTitle");
            UpdateNotifierWindowSkin.Text = Locale.GetText(this, "WindowTitle");
            NewVersionAvailableLabel.Text = Locale.GetText(this, "NewVersionAvailableLabel");
            // "%ver%" in the localized text is replaced with the version string reported by the
            // server.
            NewVersionAvailableBox.Text = Locale.GetText(this, "NewVersionAvailableBox")
                                       .Replace("%ver%", UpdateNotifier.RemoteVersion);
            // Reuses the About window's changelog caption instead of a key of its own.
            ChangelogLabel.Text = Locale.GetText("AboutWindow", "ChangelogPage");
            DownloadBtn.Text = Locale.GetText(this, "DownloadBtn");
            CloseBtn.Text = Locale.GetText(this, "CloseBtn");
        }
        private void CloseBtn_Click(object sender, EventArgs e) => this.Close();
        private void DownloadBtn_Click(object sender, EventArgs e) => Process.Start(UpdateNotifier.DownloadPath);

        private void NewVersionAvailableLabel_SizeChanged(object sender, EventArgs e)
        {
            // Recenters the label horizontally whenever localized text changes its width. For a
            // 609-pixel client area and a 293-pixel label, Left = (609 - 293) / 2 = 158.
            NewVersionAvailableLabel.Left = (this.ClientSize.Width - NewVersionAvailableLabel.Size.Width) / 2;
        }
        #endregion
    }
}
