namespace VeldaRix
{
    partial class UpdateNotifierWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateNotifierWindow));
            this.UpdateNotifierWindowSkin = new FlatUI.FormSkinMini();
            this.NewVersionAvailableBox = new FlatUI.FlatTextBox();
            this.ChangelogBrowserContainer = new System.Windows.Forms.Panel();
            this.ChangelogBrowser = new System.Windows.Forms.WebBrowser();
            this.ChangelogLabel = new FlatUI.FlatLabel();
            this.CloseBtn = new FlatUI.FlatButton();
            this.DownloadBtn = new FlatUI.FlatButton();
            this.NewVersionAvailableLabel = new FlatUI.FlatLabel();
            this.UpdateNotifierWindowSkin.SuspendLayout();
            this.ChangelogBrowserContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // UpdateNotifierWindowSkin
            // 
            this.UpdateNotifierWindowSkin.BackColor = System.Drawing.Color.White;
            this.UpdateNotifierWindowSkin.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(47)))), ((int)(((byte)(49)))));
            this.UpdateNotifierWindowSkin.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(58)))), ((int)(((byte)(60)))));
            this.UpdateNotifierWindowSkin.Controls.Add(this.NewVersionAvailableBox);
            this.UpdateNotifierWindowSkin.Controls.Add(this.ChangelogBrowserContainer);
            this.UpdateNotifierWindowSkin.Controls.Add(this.CloseBtn);
            this.UpdateNotifierWindowSkin.Controls.Add(this.DownloadBtn);
            this.UpdateNotifierWindowSkin.Controls.Add(this.NewVersionAvailableLabel);
            this.UpdateNotifierWindowSkin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UpdateNotifierWindowSkin.FlatColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(173)))), ((int)(((byte)(242)))));
            this.UpdateNotifierWindowSkin.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.UpdateNotifierWindowSkin.HeaderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(47)))), ((int)(((byte)(49)))));
            this.UpdateNotifierWindowSkin.HeaderMaximize = false;
            this.UpdateNotifierWindowSkin.Location = new System.Drawing.Point(0, 0);
            this.UpdateNotifierWindowSkin.Name = "UpdateNotifierWindowSkin";
            this.UpdateNotifierWindowSkin.Size = new System.Drawing.Size(609, 340);
            this.UpdateNotifierWindowSkin.TabIndex = 0;
            this.UpdateNotifierWindowSkin.Text = "UpdateNotifierWindow";
            // 
            // NewVersionAvailableBox
            // 
            this.NewVersionAvailableBox.BackColor = System.Drawing.Color.Transparent;
            this.NewVersionAvailableBox.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(47)))), ((int)(((byte)(49)))));
            this.NewVersionAvailableBox.EnableSelection = false;
            this.NewVersionAvailableBox.FocusOnHover = false;
            this.NewVersionAvailableBox.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.NewVersionAvailableBox.Location = new System.Drawing.Point(7, 60);
            this.NewVersionAvailableBox.MaxLength = 32767;
            this.NewVersionAvailableBox.Multiline = true;
            this.NewVersionAvailableBox.Name = "NewVersionAvailableBox";
            this.NewVersionAvailableBox.ReadOnly = true;
            this.NewVersionAvailableBox.Size = new System.Drawing.Size(596, 51);
            this.NewVersionAvailableBox.TabIndex = 15;
            this.NewVersionAvailableBox.Text = "NewVersionAvailableBox";
            this.NewVersionAvailableBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.NewVersionAvailableBox.TextColor = System.Drawing.Color.White;
            this.NewVersionAvailableBox.UseSystemPasswordChar = false;
            // 
            // ChangelogBrowserContainer
            // 
            this.ChangelogBrowserContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(47)))), ((int)(((byte)(49)))));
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
            this.ChangelogLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(173)))), ((int)(((byte)(242)))));
            this.ChangelogLabel.Location = new System.Drawing.Point(3, 0);
            this.ChangelogLabel.Name = "ChangelogLabel";
            this.ChangelogLabel.Size = new System.Drawing.Size(122, 21);
            this.ChangelogLabel.TabIndex = 13;
            this.ChangelogLabel.Text = "ChangelogLabel";
            // 
            // CloseBtn
            // 
            this.CloseBtn.BackColor = System.Drawing.Color.Transparent;
            this.CloseBtn.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(58)))), ((int)(((byte)(60)))));
            this.CloseBtn.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.CloseBtn.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.CloseBtn.Location = new System.Drawing.Point(380, 311);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Rounded = false;
            this.CloseBtn.Size = new System.Drawing.Size(110, 26);
            this.CloseBtn.TabIndex = 11;
            this.CloseBtn.Text = "CloseBtn";
            this.CloseBtn.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // DownloadBtn
            // 
            this.DownloadBtn.BackColor = System.Drawing.Color.Transparent;
            this.DownloadBtn.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(173)))), ((int)(((byte)(242)))));
            this.DownloadBtn.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.DownloadBtn.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.DownloadBtn.Location = new System.Drawing.Point(496, 311);
            this.DownloadBtn.Name = "DownloadBtn";
            this.DownloadBtn.Rounded = false;
            this.DownloadBtn.Size = new System.Drawing.Size(110, 26);
            this.DownloadBtn.TabIndex = 10;
            this.DownloadBtn.Text = "DownloadBtn";
            this.DownloadBtn.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.DownloadBtn.Click += new System.EventHandler(this.DownloadBtn_Click);
            // 
            // NewVersionAvailableLabel
            // 
            this.NewVersionAvailableLabel.AutoSize = true;
            this.NewVersionAvailableLabel.BackColor = System.Drawing.Color.Transparent;
            this.NewVersionAvailableLabel.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.NewVersionAvailableLabel.ForeColor = System.Drawing.Color.White;
            this.NewVersionAvailableLabel.Location = new System.Drawing.Point(183, 28);
            this.NewVersionAvailableLabel.Name = "NewVersionAvailableLabel";
            this.NewVersionAvailableLabel.Size = new System.Drawing.Size(293, 32);
            this.NewVersionAvailableLabel.TabIndex = 9;
            this.NewVersionAvailableLabel.Text = "NewVersionAvailableLabel";
            this.NewVersionAvailableLabel.SizeChanged += new System.EventHandler(this.NewVersionAvailableLabel_SizeChanged);
            // 
            // UpdateNotifierWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(609, 340);
            this.Controls.Add(this.UpdateNotifierWindowSkin);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateNotifierWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "UpdateNotifierWindow";
            this.TransparencyKey = System.Drawing.Color.Fuchsia;
            this.Load += new System.EventHandler(this.UpdateNotifierWindow_Load);
            this.UpdateNotifierWindowSkin.ResumeLayout(false);
            this.UpdateNotifierWindowSkin.PerformLayout();
            this.ChangelogBrowserContainer.ResumeLayout(false);
            this.ChangelogBrowserContainer.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private FlatUI.FormSkinMini UpdateNotifierWindowSkin;
        private FlatUI.FlatLabel NewVersionAvailableLabel;
        private FlatUI.FlatButton CloseBtn;
        private FlatUI.FlatButton DownloadBtn;
        private FlatUI.FlatLabel ChangelogLabel;
        private System.Windows.Forms.Panel ChangelogBrowserContainer;
        private System.Windows.Forms.WebBrowser ChangelogBrowser;
        private FlatUI.FlatTextBox NewVersionAvailableBox;
    }
}
