using VeldaRix.FlatUI.Controls;
using VeldaRix.FlatUI.Forms;
using System.Drawing;

namespace VeldaRix.Windows
{
    partial class UpdateNotifyWindow : FlatForm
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateNotifyWindow));
            this.ChangelogBrowserContainer = new System.Windows.Forms.Panel();
            this.ChangelogBrowser = new System.Windows.Forms.WebBrowser();
            this.ChangelogLabel = new VeldaRix.FlatUI.Controls.FlatLabel();
            this.CloseDialogBtn = new VeldaRix.FlatUI.Controls.FlatButton();
            this.DownloadBtn = new VeldaRix.FlatUI.Controls.FlatButton();
            this.NewVersionAvailableLabel = new VeldaRix.FlatUI.Controls.FlatLabel();
            this.NewVersionAvailableBox = new VeldaRix.FlatUI.Controls.FlatLabel();
            this.ChangelogBrowserContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // closeBtn
            // 
            this.closeBtn.Location = new System.Drawing.Point(585, 6);
            // 
            // ChangelogBrowserContainer
            // 
            this.ChangelogBrowserContainer.BackColor = System.Drawing.Color.Transparent;
            this.ChangelogBrowserContainer.Controls.Add(this.ChangelogBrowser);
            this.ChangelogBrowserContainer.Controls.Add(this.ChangelogLabel);
            this.ChangelogBrowserContainer.Location = new System.Drawing.Point(3, 110);
            this.ChangelogBrowserContainer.Name = "ChangelogBrowserContainer";
            this.ChangelogBrowserContainer.Size = new System.Drawing.Size(603, 198);
            this.ChangelogBrowserContainer.TabIndex = 14;
            // 
            // ChangelogBrowser
            // 
            this.ChangelogBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ChangelogBrowser.IsWebBrowserContextMenuEnabled = false;
            this.ChangelogBrowser.Location = new System.Drawing.Point(4, 24);
            this.ChangelogBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.ChangelogBrowser.Name = "ChangelogBrowser";
            this.ChangelogBrowser.ScriptErrorsSuppressed = true;
            this.ChangelogBrowser.Size = new System.Drawing.Size(596, 171);
            this.ChangelogBrowser.TabIndex = 7;
            this.ChangelogBrowser.Url = new System.Uri("", System.UriKind.Relative);
            this.ChangelogBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // ChangelogLabel
            // 
            this.ChangelogLabel.AutoSize = true;
            this.ChangelogLabel.BackColor = System.Drawing.Color.Transparent;
            this.ChangelogLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.ChangelogLabel.ForeColor = System.Drawing.Color.FromArgb(38, 173, 242);
            this.ChangelogLabel.Location = new System.Drawing.Point(3, 0);
            this.ChangelogLabel.Name = "ChangelogLabel";
            this.ChangelogLabel.Size = new System.Drawing.Size(122, 21);
            this.ChangelogLabel.TabIndex = 13;
            this.ChangelogLabel.Text = "ChangelogLabel";
            // 
            // CloseDialogBtn
            // 
            this.CloseDialogBtn.AlphaValue = 20;
            this.CloseDialogBtn.BackColor = System.Drawing.Color.Transparent;
            this.CloseDialogBtn.BaseColor = System.Drawing.Color.FromArgb(51, 56, 59);
            this.CloseDialogBtn.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.CloseDialogBtn.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.CloseDialogBtn.Location = new System.Drawing.Point(380, 311);
            this.CloseDialogBtn.Name = "CloseDialogBtn";
            this.CloseDialogBtn.Rounded = false;
            this.CloseDialogBtn.Size = new System.Drawing.Size(110, 26);
            this.CloseDialogBtn.Sticky = false;
            this.CloseDialogBtn.TabIndex = 11;
            this.CloseDialogBtn.Text = "CloseBtn";
            this.CloseDialogBtn.TextColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.CloseDialogBtn.UseCompatibleTextRendering = false;
            this.CloseDialogBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // DownloadBtn
            // 
            this.DownloadBtn.AlphaValue = 20;
            this.DownloadBtn.BackColor = System.Drawing.Color.Transparent;
            this.DownloadBtn.BaseColor = System.Drawing.Color.FromArgb(38, 173, 242);
            this.DownloadBtn.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.DownloadBtn.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.DownloadBtn.Location = new System.Drawing.Point(496, 311);
            this.DownloadBtn.Name = "DownloadBtn";
            this.DownloadBtn.Rounded = false;
            this.DownloadBtn.Size = new System.Drawing.Size(110, 26);
            this.DownloadBtn.Sticky = false;
            this.DownloadBtn.TabIndex = 10;
            this.DownloadBtn.Text = "DownloadBtn";
            this.DownloadBtn.TextColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.DownloadBtn.UseCompatibleTextRendering = false;
            this.DownloadBtn.Click += new System.EventHandler(this.DownloadBtn_Click);
            // 
            // NewVersionAvailableLabel
            // 
            this.NewVersionAvailableLabel.BackColor = System.Drawing.Color.Transparent;
            this.NewVersionAvailableLabel.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.NewVersionAvailableLabel.ForeColor = System.Drawing.Color.White;
            this.NewVersionAvailableLabel.Location = new System.Drawing.Point(3, 28);
            this.NewVersionAvailableLabel.Name = "NewVersionAvailableLabel";
            this.NewVersionAvailableLabel.Size = new System.Drawing.Size(603, 32);
            this.NewVersionAvailableLabel.TabIndex = 9;
            this.NewVersionAvailableLabel.Text = "NewVersionAvailableLabel";
            this.NewVersionAvailableLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // NewVersionAvailableBox
            // 
            this.NewVersionAvailableBox.BackColor = System.Drawing.Color.Transparent;
            this.NewVersionAvailableBox.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            this.NewVersionAvailableBox.ForeColor = System.Drawing.Color.White;
            this.NewVersionAvailableBox.Location = new System.Drawing.Point(7, 64);
            this.NewVersionAvailableBox.Name = "NewVersionAvailableBox";
            this.NewVersionAvailableBox.Size = new System.Drawing.Size(596, 44);
            this.NewVersionAvailableBox.TabIndex = 15;
            this.NewVersionAvailableBox.Text = "NewVersionAvailableBox";
            this.NewVersionAvailableBox.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // UpdateNotifyWindow
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BaseColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.BorderColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.ClientSize = new System.Drawing.Size(609, 340);
            this.Controls.Add(this.NewVersionAvailableBox);
            this.Controls.Add(this.ChangelogBrowserContainer);
            this.Controls.Add(this.CloseDialogBtn);
            this.Controls.Add(this.DownloadBtn);
            this.Controls.Add(this.NewVersionAvailableLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateNotifyWindow";
            this.Padding = new System.Windows.Forms.Padding(0, 30, 0, 0);
            this.ShowIconTitlebar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "UpdateNotifyWindow";
            this.TitlebarColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.TitlebarHeight = 30;
            this.Load += new System.EventHandler(this.UpdateNotifyWindow_Load);
            this.Controls.SetChildIndex(this.NewVersionAvailableLabel, 0);
            this.Controls.SetChildIndex(this.DownloadBtn, 0);
            this.Controls.SetChildIndex(this.CloseDialogBtn, 0);
            this.Controls.SetChildIndex(this.closeBtn, 0);
            this.Controls.SetChildIndex(this.ChangelogBrowserContainer, 0);
            this.Controls.SetChildIndex(this.NewVersionAvailableBox, 0);
            this.ChangelogBrowserContainer.ResumeLayout(false);
            this.ChangelogBrowserContainer.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private FlatLabel NewVersionAvailableLabel;
        private FlatButton CloseDialogBtn;
        private FlatButton DownloadBtn;
        private FlatLabel ChangelogLabel;
        private System.Windows.Forms.Panel ChangelogBrowserContainer;
        private System.Windows.Forms.WebBrowser ChangelogBrowser;
        private FlatLabel NewVersionAvailableBox;
    }
}
