using VeldaRix.FlatUI.Controls;
using VeldaRix.FlatUI.Forms;

namespace VeldaRix.Windows
{
    partial class MainWindow : FlatForm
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
            this.PagesPanel = new System.Windows.Forms.Panel();
            this.LanguageCombo = new VeldaRix.FlatUI.Controls.FlatComboBox();
            this.BackBtn = new VeldaRix.FlatUI.Controls.FlatButton();
            this.NextBtn = new VeldaRix.FlatUI.Controls.FlatButton();
            this.SuspendLayout();
            // 
            // closeBtn
            // 
            this.closeBtn.Location = new System.Drawing.Point(818, 6);
            // 
            // PagesPanel
            // 
            this.PagesPanel.BackColor = System.Drawing.Color.FromArgb(51, 56, 59);
            this.PagesPanel.Location = new System.Drawing.Point(0, 30);
            this.PagesPanel.Name = "PagesPanel";
            this.PagesPanel.Size = new System.Drawing.Size(842, 362);
            this.PagesPanel.TabIndex = 0;
            // 
            // LanguageCombo
            // 
            this.LanguageCombo.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.LanguageCombo.BaseColor = System.Drawing.Color.FromArgb(51, 56, 59);
            this.LanguageCombo.ButtonColor = System.Drawing.Color.FromArgb(25, 27, 29);
            this.LanguageCombo.ButtonSymbolColor = System.Drawing.Color.LightGray;
            this.LanguageCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.LanguageCombo.DropDownColor = System.Drawing.Color.FromArgb(25, 27, 29);
            this.LanguageCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LanguageCombo.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.LanguageCombo.ForeColor = System.Drawing.Color.White;
            this.LanguageCombo.HoverColor = System.Drawing.Color.FromArgb(38, 173, 242);
            this.LanguageCombo.ItemHeight = 20;
            this.LanguageCombo.Location = new System.Drawing.Point(12, 405);
            this.LanguageCombo.Name = "LanguageCombo";
            this.LanguageCombo.Size = new System.Drawing.Size(180, 26);
            this.LanguageCombo.TabIndex = 3;
            this.LanguageCombo.TextColor = System.Drawing.Color.White;
            this.LanguageCombo.TextEmptyList = "";
            this.LanguageCombo.TextEmptyListColor = System.Drawing.Color.FromArgb(192, 192, 192);
            this.LanguageCombo.TextNoItemSelected = "";
            this.LanguageCombo.TextNoItemSelectedColor = System.Drawing.Color.FromArgb(192, 192, 192);
            this.LanguageCombo.SelectedIndexChanged += new System.EventHandler(this.LanguageCombo_SelectedIndexChanged);
            // 
            // BackBtn
            // 
            this.BackBtn.AlphaValue = 20;
            this.BackBtn.BackColor = System.Drawing.Color.Transparent;
            this.BackBtn.BaseColor = System.Drawing.Color.FromArgb(38, 173, 242);
            this.BackBtn.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.BackBtn.Location = new System.Drawing.Point(612, 402);
            this.BackBtn.Name = "BackBtn";
            this.BackBtn.Rounded = false;
            this.BackBtn.Size = new System.Drawing.Size(106, 32);
            this.BackBtn.Sticky = false;
            this.BackBtn.TabIndex = 1;
            this.BackBtn.Text = "BackBtn";
            this.BackBtn.TextColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
            // 
            // NextBtn
            // 
            this.NextBtn.AlphaValue = 20;
            this.NextBtn.BackColor = System.Drawing.Color.Transparent;
            this.NextBtn.BaseColor = System.Drawing.Color.FromArgb(38, 173, 242);
            this.NextBtn.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.NextBtn.Location = new System.Drawing.Point(724, 402);
            this.NextBtn.Name = "NextBtn";
            this.NextBtn.Rounded = false;
            this.NextBtn.Size = new System.Drawing.Size(106, 32);
            this.NextBtn.Sticky = false;
            this.NextBtn.TabIndex = 2;
            this.NextBtn.Text = "NextBtn";
            this.NextBtn.TextColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.NextBtn.Click += new System.EventHandler(this.NextBtn_Click);
            // 
            // MainWindow
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BaseColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.BorderColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.ClientSize = new System.Drawing.Size(842, 446);
            this.Controls.Add(this.PagesPanel);
            this.Controls.Add(this.LanguageCombo);
            this.Controls.Add(this.BackBtn);
            this.Controls.Add(this.NextBtn);
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.Name = "MainWindow";
            this.Padding = new System.Windows.Forms.Padding(0, 30, 0, 0);
            this.ShowIconTitlebar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainWindow";
            this.TitlebarColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.TitlebarHeight = 30;
            this.Load += new System.EventHandler(this.MainWindow_Load);
            this.Controls.SetChildIndex(this.NextBtn, 0);
            this.Controls.SetChildIndex(this.BackBtn, 0);
            this.Controls.SetChildIndex(this.LanguageCombo, 0);
            this.Controls.SetChildIndex(this.PagesPanel, 0);
            this.Controls.SetChildIndex(this.closeBtn, 0);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel PagesPanel;
        private FlatComboBox LanguageCombo;
        private FlatButton BackBtn;
        private FlatButton NextBtn;
    }
}
