using VeldaRix.FlatUI.Controls;
using VeldaRix.FlatUI.Forms;
using System.Drawing;

namespace VeldaRix.Windows
{
    partial class LicenseAgreementWindow : FlatForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseAgreementWindow));
            this.LicenseBrowserContainer = new System.Windows.Forms.Panel();
            this.LicenseBrowser = new System.Windows.Forms.WebBrowser();
            this.DeclineBtn = new VeldaRix.FlatUI.Controls.FlatButton();
            this.AcceptBtn = new VeldaRix.FlatUI.Controls.FlatButton();
            this.LicenseBrowserContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // closeBtn
            // 
            this.closeBtn.Location = new System.Drawing.Point(610, 6);
            // 
            // LicenseBrowserContainer
            // 
            this.LicenseBrowserContainer.BackColor = System.Drawing.Color.Transparent;
            this.LicenseBrowserContainer.Controls.Add(this.LicenseBrowser);
            this.LicenseBrowserContainer.Location = new System.Drawing.Point(0, 30);
            this.LicenseBrowserContainer.Name = "LicenseBrowserContainer";
            this.LicenseBrowserContainer.Size = new System.Drawing.Size(631, 339);
            this.LicenseBrowserContainer.TabIndex = 8;
            // 
            // LicenseBrowser
            // 
            this.LicenseBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LicenseBrowser.IsWebBrowserContextMenuEnabled = false;
            this.LicenseBrowser.Location = new System.Drawing.Point(0, 0);
            this.LicenseBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.LicenseBrowser.Name = "LicenseBrowser";
            this.LicenseBrowser.ScriptErrorsSuppressed = true;
            this.LicenseBrowser.Size = new System.Drawing.Size(631, 339);
            this.LicenseBrowser.TabIndex = 7;
            this.LicenseBrowser.Url = new System.Uri("", System.UriKind.Relative);
            this.LicenseBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // DeclineBtn
            // 
            this.DeclineBtn.AlphaValue = 20;
            this.DeclineBtn.BackColor = System.Drawing.Color.Transparent;
            this.DeclineBtn.BaseColor = System.Drawing.Color.FromArgb(206, 0, 10);
            this.DeclineBtn.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.DeclineBtn.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.DeclineBtn.Location = new System.Drawing.Point(431, 375);
            this.DeclineBtn.Name = "DeclineBtn";
            this.DeclineBtn.Rounded = false;
            this.DeclineBtn.Size = new System.Drawing.Size(97, 26);
            this.DeclineBtn.Sticky = false;
            this.DeclineBtn.TabIndex = 6;
            this.DeclineBtn.Text = "DeclineBtn";
            this.DeclineBtn.TextColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.DeclineBtn.UseCompatibleTextRendering = false;
            this.DeclineBtn.Click += new System.EventHandler(this.DeclineBtn_Click);
            // 
            // AcceptBtn
            // 
            this.AcceptBtn.AlphaValue = 20;
            this.AcceptBtn.BackColor = System.Drawing.Color.Transparent;
            this.AcceptBtn.BaseColor = System.Drawing.Color.FromArgb(38, 173, 242);
            this.AcceptBtn.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.AcceptBtn.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.AcceptBtn.Location = new System.Drawing.Point(534, 375);
            this.AcceptBtn.Name = "AcceptBtn";
            this.AcceptBtn.Rounded = false;
            this.AcceptBtn.Size = new System.Drawing.Size(97, 26);
            this.AcceptBtn.Sticky = false;
            this.AcceptBtn.TabIndex = 5;
            this.AcceptBtn.Text = "AcceptBtn";
            this.AcceptBtn.TextColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.AcceptBtn.UseCompatibleTextRendering = false;
            this.AcceptBtn.Click += new System.EventHandler(this.AcceptBtn_Click);
            // 
            // LicenseAgreementWindow
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BaseColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.BorderColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.ClientSize = new System.Drawing.Size(634, 405);
            this.Controls.Add(this.LicenseBrowserContainer);
            this.Controls.Add(this.DeclineBtn);
            this.Controls.Add(this.AcceptBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseAgreementWindow";
            this.Padding = new System.Windows.Forms.Padding(0, 30, 0, 0);
            this.ShowIconTitlebar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "LicenseAgreementWindow";
            this.TitlebarColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.TitlebarHeight = 30;
            this.Load += new System.EventHandler(this.LicenseAgreementWindow_Load);
            this.Controls.SetChildIndex(this.AcceptBtn, 0);
            this.Controls.SetChildIndex(this.DeclineBtn, 0);
            this.Controls.SetChildIndex(this.LicenseBrowserContainer, 0);
            this.Controls.SetChildIndex(this.closeBtn, 0);
            this.LicenseBrowserContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private FlatButton DeclineBtn;
        private FlatButton AcceptBtn;
        private System.Windows.Forms.WebBrowser LicenseBrowser;
        private System.Windows.Forms.Panel LicenseBrowserContainer;
    }
}
