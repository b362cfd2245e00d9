using System;
using System.Windows.Forms;

namespace VeldaRix.Windows
{
    /// <summary>
    /// The window which displays a license agreement.
    /// </summary>
    public partial class LicenseAgreementWindow : VeldaRix.FlatUI.Forms.FlatForm
    {
        /// <summary>
        /// Creates a new instance of <see cref="LicenseAgreementWindow"/>.
        /// </summary>
        public LicenseAgreementWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Handles the <see cref="Form.Load"/> event of this <see cref="Form"/> by localising it.
        /// </summary>
        private void LicenseAgreementWindow_Load(object sender, EventArgs e)
        {
            // Localise the window contents.
            Text = Locale.GetText(this, "WindowTitle");
            AcceptBtn.Text = Locale.GetText(this, "AcceptBtn");
            DeclineBtn.Text = Locale.GetText(this, "DeclineBtn");
        }
        /// <summary>
        /// Navigates the <see cref="LicenseBrowser"/> <see cref="WebBrowser"/> to the <see cref="string"/> Path.
        /// </summary>
        /// <param name="Path">The path to the local license file.</param>
        public void SetLicensePath(string Path)
        {
            LicenseBrowser.Url = new Uri(String.Format("file:///{0}", Path));
        }

        private void AcceptBtn_Click(object sender, EventArgs e)
        {
            // OK is what ShowDialog returns to the caller on acceptance. Close also ends a window
            // that was not shown modally.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void DeclineBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
