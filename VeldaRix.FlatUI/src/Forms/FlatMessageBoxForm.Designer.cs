namespace VeldaRix.FlatUI.Forms
{
    partial class FlatMessageBoxForm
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
            this.DialogLayoutPanel = new VeldaRix.FlatUI.Controls.FlatTableLayoutPanel();
            this.Button1 = new VeldaRix.FlatUI.Controls.FlatButton();
            this.Button2 = new VeldaRix.FlatUI.Controls.FlatButton();
            this.Button3 = new VeldaRix.FlatUI.Controls.FlatButton();
            this.CheckBox = new VeldaRix.FlatUI.Controls.FlatCheckBox();
            this.MessageLabel = new VeldaRix.FlatUI.Controls.FlatLabel();
            this.HeadingLabel = new VeldaRix.FlatUI.Controls.FlatLabel();
            this.IconCharLabel = new VeldaRix.FlatUI.Controls.FlatLabel();
            this.ContentLayoutPanel = new VeldaRix.FlatUI.Controls.FlatTableLayoutPanel();
            this.DialogLayoutPanel.SuspendLayout();
            this.ContentLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // closeBtn
            // 
            this.closeBtn.Location = new System.Drawing.Point(493, 6);
            // 
            // maximizeBtn
            // 
            this.maximizeBtn.Location = new System.Drawing.Point(752, 16);
            // 
            // minimizeBtn
            // 
            this.minimizeBtn.Location = new System.Drawing.Point(728, 16);
            // 
            // DialogLayoutPanel
            // 
            this.DialogLayoutPanel.BackColor = System.Drawing.Color.FromArgb(45, 47, 49);
            this.DialogLayoutPanel.ColumnCount = 5;
            this.DialogLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.DialogLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.DialogLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.DialogLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.DialogLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.DialogLayoutPanel.Controls.Add(this.Button1, 2, 0);
            this.DialogLayoutPanel.Controls.Add(this.Button2, 3, 0);
            this.DialogLayoutPanel.Controls.Add(this.Button3, 4, 0);
            this.DialogLayoutPanel.Controls.Add(this.CheckBox, 0, 0);
            this.DialogLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.DialogLayoutPanel.Location = new System.Drawing.Point(0, 109);
            this.DialogLayoutPanel.Name = "DialogLayoutPanel";
            this.DialogLayoutPanel.RowCount = 1;
            this.DialogLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.DialogLayoutPanel.Size = new System.Drawing.Size(517, 31);
            this.DialogLayoutPanel.TabIndex = 2;
            // 
            // Button1
            // 
            this.Button1.AlphaValue = 20;
            this.Button1.BackColor = System.Drawing.Color.Transparent;
            this.Button1.BaseColor = System.Drawing.Color.FromArgb(35, 168, 109);
            this.Button1.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.Button1.Location = new System.Drawing.Point(184, 3);
            this.Button1.Name = "Button1";
            this.Button1.Rounded = false;
            this.Button1.Size = new System.Drawing.Size(106, 25);
            this.Button1.Sticky = false;
            this.Button1.TabIndex = 0;
            this.Button1.Text = "Button1";
            this.Button1.TextColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.Button1.UseCompatibleTextRendering = false;
            this.Button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // Button2
            // 
            this.Button2.AlphaValue = 20;
            this.Button2.BackColor = System.Drawing.Color.Transparent;
            this.Button2.BaseColor = System.Drawing.Color.FromArgb(35, 168, 109);
            this.Button2.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.Button2.Location = new System.Drawing.Point(296, 3);
            this.Button2.Name = "Button2";
            this.Button2.Rounded = false;
            this.Button2.Size = new System.Drawing.Size(106, 25);
            this.Button2.Sticky = false;
            this.Button2.TabIndex = 1;
            this.Button2.Text = "Button2";
            this.Button2.TextColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.Button2.UseCompatibleTextRendering = false;
            this.Button2.Click += new System.EventHandler(this.Button2_Click);
            // 
            // Button3
            // 
            this.Button3.AlphaValue = 20;
            this.Button3.BackColor = System.Drawing.Color.Transparent;
            this.Button3.BaseColor = System.Drawing.Color.FromArgb(35, 168, 109);
            this.Button3.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.Button3.Location = new System.Drawing.Point(408, 3);
            this.Button3.Name = "Button3";
            this.Button3.Rounded = false;
            this.Button3.Size = new System.Drawing.Size(106, 25);
            this.Button3.Sticky = false;
            this.Button3.TabIndex = 2;
            this.Button3.Text = "Button3";
            this.Button3.TextColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.Button3.UseCompatibleTextRendering = false;
            this.Button3.Click += new System.EventHandler(this.Button3_Click);
            // 
            // CheckBox
            // 
            this.CheckBox.AutoSizeWidth = true;
            this.CheckBox.BackColor = System.Drawing.Color.Transparent;
            this.CheckBox.BaseColor = System.Drawing.Color.FromArgb(60, 70, 73);
            this.CheckBox.CheckColor = System.Drawing.Color.FromArgb(35, 168, 109);
            this.CheckBox.Checked = false;
            this.CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CheckBox.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.CheckBox.Location = new System.Drawing.Point(3, 3);
            this.CheckBox.Name = "CheckBox";
            this.CheckBox.Size = new System.Drawing.Size(150, 25);
            this.CheckBox.TabIndex = 3;
            this.CheckBox.Text = "CheckBox";
            this.CheckBox.TextColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.CheckBox.Visible = false;
            // 
            // MessageLabel
            // 
            this.MessageLabel.AutoEllipsis = true;
            this.MessageLabel.AutoSize = true;
            this.MessageLabel.BackColor = System.Drawing.Color.Transparent;
            this.MessageLabel.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.MessageLabel.ForeColor = System.Drawing.Color.White;
            this.MessageLabel.Location = new System.Drawing.Point(93, 25);
            this.MessageLabel.Margin = new System.Windows.Forms.Padding(4, 3, 3, 3);
            this.MessageLabel.Name = "MessageLabel";
            this.MessageLabel.Size = new System.Drawing.Size(79, 13);
            this.MessageLabel.TabIndex = 2;
            this.MessageLabel.Text = "MessageLabel";
            // 
            // HeadingLabel
            // 
            this.HeadingLabel.AutoEllipsis = true;
            this.HeadingLabel.AutoSize = true;
            this.HeadingLabel.BackColor = System.Drawing.Color.Transparent;
            this.HeadingLabel.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.HeadingLabel.ForeColor = System.Drawing.Color.White;
            this.HeadingLabel.Location = new System.Drawing.Point(92, 8);
            this.HeadingLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 1);
            this.HeadingLabel.Name = "HeadingLabel";
            this.HeadingLabel.Size = new System.Drawing.Size(78, 13);
            this.HeadingLabel.TabIndex = 1;
            this.HeadingLabel.Text = "HeadingLabel";
            // 
            // IconCharLabel
            // 
            this.IconCharLabel.AutoSize = true;
            this.IconCharLabel.BackColor = System.Drawing.Color.Transparent;
            this.IconCharLabel.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.IconCharLabel.ForeColor = System.Drawing.Color.White;
            this.IconCharLabel.Location = new System.Drawing.Point(6, 8);
            this.IconCharLabel.Name = "IconCharLabel";
            this.ContentLayoutPanel.SetRowSpan(this.IconCharLabel, 2);
            this.IconCharLabel.Size = new System.Drawing.Size(80, 13);
            this.IconCharLabel.TabIndex = 0;
            this.IconCharLabel.Text = "IconCharLabel";
            // 
            // ContentLayoutPanel
            // 
            this.ContentLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.ContentLayoutPanel.ColumnCount = 2;
            this.ContentLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ContentLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ContentLayoutPanel.Controls.Add(this.IconCharLabel, 0, 0);
            this.ContentLayoutPanel.Controls.Add(this.HeadingLabel, 1, 0);
            this.ContentLayoutPanel.Controls.Add(this.MessageLabel, 1, 1);
            this.ContentLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContentLayoutPanel.Location = new System.Drawing.Point(0, 30);
            this.ContentLayoutPanel.Name = "ContentLayoutPanel";
            this.ContentLayoutPanel.Padding = new System.Windows.Forms.Padding(3, 8, 3, 25);
            this.ContentLayoutPanel.RowCount = 2;
            this.ContentLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ContentLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ContentLayoutPanel.Size = new System.Drawing.Size(517, 79);
            this.ContentLayoutPanel.TabIndex = 1;
            // 
            // FlatMessageBoxForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(517, 140);
            this.Controls.Add(this.ContentLayoutPanel);
            this.Controls.Add(this.DialogLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FlatMessageBoxForm";
            this.Padding = new System.Windows.Forms.Padding(0, 30, 0, 0);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FlatMessageBoxForm";
            this.TitlebarHeight = 30;
            this.Load += new System.EventHandler(this.FlatMessageBoxForm_Load);
            this.Controls.SetChildIndex(this.DialogLayoutPanel, 0);
            this.Controls.SetChildIndex(this.ContentLayoutPanel, 0);
            this.Controls.SetChildIndex(this.closeBtn, 0);
            this.DialogLayoutPanel.ResumeLayout(false);
            this.ContentLayoutPanel.ResumeLayout(false);
            this.ContentLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private VeldaRix.FlatUI.Controls.FlatTableLayoutPanel DialogLayoutPanel;
        private VeldaRix.FlatUI.Controls.FlatButton Button1;
        private VeldaRix.FlatUI.Controls.FlatButton Button2;
        private VeldaRix.FlatUI.Controls.FlatButton Button3;
        private VeldaRix.FlatUI.Controls.FlatCheckBox CheckBox;
        private VeldaRix.FlatUI.Controls.FlatLabel MessageLabel;
        private VeldaRix.FlatUI.Controls.FlatLabel HeadingLabel;
        private VeldaRix.FlatUI.Controls.FlatLabel IconCharLabel;
        private VeldaRix.FlatUI.Controls.FlatTableLayoutPanel ContentLayoutPanel;
    }
}
