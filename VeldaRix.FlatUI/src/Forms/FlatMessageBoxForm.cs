/*
 * Implements a custom-drawn message box on FlatForm. Callers set the type, heading, message,
 * button set and check box through properties, and the form turns these into visible labels, an
 * icon glyph and up to three buttons in the bottom bar. The MessageBoxButtons setter copies button
 * texts and colors from MessageBoxTranslation and MessageBoxStyle. Load applies the rest of
 * MessageBoxStyle through LoadTheme and may play a system sound. OnCreateControl then fits the
 * window to its content within width and height limits and recenters it, and each button click
 * maps the button's position in the current layout to a DialogResult.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;

namespace VeldaRix.FlatUI.Forms
{
    internal partial class FlatMessageBoxForm : FlatForm
    {
        public FlatMessageBoxForm()
        {
            InitializeComponent();

            // Only the font family matters here. LoadTheme later sets the real size through
            // MessageBoxIconSize, whose setter keeps this family and applies IconSizeInPoints (36
            // by default).
            IconCharLabel.Font = new Font("Segoe MDL2 Assets", 1);
        }

        #region Public properties

        /// <summary>
        /// Setting the type refreshes the icon glyph. None yields an empty glyph and also hides the
        /// label. The stored type also picks the sound played on Load.
        /// </summary>
        public FlatMessageBoxType MessageBoxType
        {
            get => _MessageBoxType;
            set
            {
                _MessageBoxType = value;
                IconCharLabel.Text = GetSegoeMdlIconString(value);
                IconCharLabel.Visible = value != FlatMessageBoxType.None;
            }
        }

        /// <summary>
        /// A null or empty heading hides the label, and Load then moves the icon down to the
        /// message row.
        /// </summary>
        public string HeadingText
        {
            get => HeadingLabel.Text;
            set
            {
                HeadingLabel.Text = value;
                HeadingLabel.Visible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// Works like HeadingText: a null or empty message hides the message label.
        /// </summary>
        public string MessageText
        {
            get => MessageLabel.Text;
            set
            {
                MessageLabel.Text = value;
                MessageLabel.Visible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// The setter rebuilds the buttons immediately from the current MessageBoxTranslation and
        /// MessageBoxStyle. Replace or edit those first, because later edits do not reach the
        /// buttons.
        /// </summary>
        public MessageBoxButtons MessageBoxButtons
        {
            get => _MessageBoxButtons;
            set
            {
                _MessageBoxButtons = value;
                SetupDialogButtons();
            }
        }

        /// <summary>
        /// Any assignment, true or false, copies the current CheckBoxText, so set the translation
        /// before this.
        /// </summary>
        public bool ShowCheckBox
        {
            get => CheckBox.Visible;
            set
            {
                CheckBox.Visible = value;
                CheckBox.Text = MessageBoxTranslation.CheckBoxText;
            }
        }

        public bool CheckBoxValue
        {
            get => CheckBox.Checked;
            set => CheckBox.Checked = value;
        }

        /// <summary>
        /// Read only once, in Load, so a change made after loading has no effect.
        /// </summary>
        public bool PlaySystemSounds { get; set; } = true;

        #endregion

        #region Public fields

        /// <summary>
        /// Property that contains texts for the dialog buttons, check box
        /// </summary>
        public FlatMessageBoxTranslation MessageBoxTranslation =
            new FlatMessageBoxTranslation();

        /// <summary>
        /// Property that contains styling properties such as colors, font,
        /// icon for messagebox and buttons
        /// </summary>
        public FlatMessageBoxStyle MessageBoxStyle =
            new FlatMessageBoxStyle();

        #endregion

        #region Private properties

        /// <summary>
        /// The getter truncates the point size to an int, so 36.5 reads as 36. The setter builds a
        /// new Font with the same family, which keeps the icon font chosen in the constructor.
        /// </summary>
        private int MessageBoxIconSize
        {
            get => (int)IconCharLabel.Font.Size;
            set => IconCharLabel.Font = new Font(IconCharLabel.Font.Name, value);
        }

        #endregion

        #region Private fields

        private FlatMessageBoxType _MessageBoxType;
        private MessageBoxButtons _MessageBoxButtons;

        #endregion

        /// <summary>
        /// The base call comes first because in WinForms it raises Load. That way LoadTheme's fonts
        /// are in place before the panels are measured below.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            var screen = Screen.FromControl(this);
            // Zero means an automatic width of 40% of the working area, using integer division.
            // For example, 1366 * 4 / 10 = 546. The working area is already in device units.
            var maxWindowWidthInDevice = screen.WorkingArea.Width * 4 / 10;
            // The automatic height is the full working-area height, which is not scaled either.
            // Explicit style values are treated as logical units and scaled.
            var maxWindowHeightInDevice = screen.WorkingArea.Height;

            // Zero in the style selects the automatic limit. Any other value is treated as logical
            // pixels and scaled to the current DPI, so 600 at 144 DPI becomes 600 * 144 / 96 =
            // 900.
            var maxWidth = MessageBoxStyle.MaxWindowWidth == 0 
                ? maxWindowWidthInDevice 
                : LogicalToDeviceUnits(MessageBoxStyle.MaxWindowWidth);

            var maxHeight = MessageBoxStyle.MaxWindowHeight == 0 
                ? maxWindowHeightInDevice 
                : LogicalToDeviceUnits(MessageBoxStyle.MaxWindowHeight);

            MaximumSize = new Size(maxWidth, maxHeight);

            // This is the narrowest client width that still fits the button bar: its preferred
            // width plus the client width outside the panel. With the designer sizes both are 517
            // wide, so the extra term is 0.
            var dialogLayoutWidth = DialogLayoutPanel.GetPreferredSize(Size.Empty).Width +
                                    (ClientSize.Width - DialogLayoutPanel.Width);
            
            // Capping at MaximumSize.Width keeps the minimum from exceeding the maximum. A height
            // of 0 sets no minimum height.
            MinimumSize = new Size(dialogLayoutWidth < MaximumSize.Width ? dialogLayoutWidth : MaximumSize.Width, 0);

            // This sizes the form to the content's unwrapped preferred width. The form clamps the
            // resulting window between MinimumSize and MaximumSize, which is how a long message is
            // held to the width limit.
            ClientSize = new Size(
                ContentLayoutPanel.GetPreferredSize(Size.Empty).Width +
                (ClientSize.Width - ContentLayoutPanel.Width),
                ClientSize.Height);

            // Each label's width is pinned to what it received after the clamp, with height left
            // unbounded (0). AutoSize labels then wrap long text onto more lines instead of
            // growing wider. This step must follow the width step and precede the height step.
            HeadingLabel.MaximumSize = new Size(HeadingLabel.Width, 0);
            MessageLabel.MaximumSize = new Size(MessageLabel.Width, 0);

            // Height now comes from the wrapped content: its preferred height plus the rest of the
            // client area. With the designer values that rest is 140 - 79 = 61, made of the
            // 30-pixel top padding and the 31-pixel button bar.
            ClientSize = new Size(ClientSize.Width,
                ContentLayoutPanel.GetPreferredSize(Size.Empty).Height +
                (ClientSize.Height - ContentLayoutPanel.Height));

            // The size changed after the start position was applied, so the form is centered
            // again.
            CenterToScreen();
        }

        private void FlatMessageBoxForm_Load(object sender, EventArgs e)
        {
            // A hidden heading leaves the first row empty, so the icon is moved to row 1, beside
            // the message.
            if (!HeadingLabel.Visible)
            {
                ContentLayoutPanel.SetRow(IconCharLabel, 1);
            }

            LoadTheme();

            // Types without a sound case, such as None, play nothing.
            if (PlaySystemSounds)
            {
                PlaySystemSound(MessageBoxType);
            }
        }

        /// <summary>
        /// Copies MessageBoxStyle onto the form and its controls once, at load time. Button colors
        /// are not set here; they come from SetupDialogButtons.
        /// </summary>
        private void LoadTheme()
        {
            TitlebarColor = MessageBoxStyle.TitlebarColor;
            TextColor = MessageBoxStyle.TitlebarTextColor;
            Font = MessageBoxStyle.TitlebarTextFont;

            closeBtn.BaseColor = MessageBoxStyle.CloseButtonColor;
            closeBtn.TextColor = MessageBoxStyle.CloseButtonTextColor;
            closeBtn.AlphaValue = MessageBoxStyle.CloseButtonAlphaValue;

            BaseColor = MessageBoxStyle.BaseColor;
            BorderColor = MessageBoxStyle.BorderColor;
            ShadowColor = MessageBoxStyle.ShadowColor;

            IconCharLabel.ForeColor = MessageBoxStyle.IconColor;
            MessageBoxIconSize = MessageBoxStyle.IconSizeInPoints;

            HeadingLabel.ForeColor = MessageBoxStyle.HeadingColor;
            HeadingLabel.Font = MessageBoxStyle.HeadingFont;

            MessageLabel.ForeColor = MessageBoxStyle.MessageColor;
            MessageLabel.Font = MessageBoxStyle.MessageFont;

            CheckBox.BaseColor = MessageBoxStyle.CheckBoxBaseColor;
            CheckBox.CheckColor = MessageBoxStyle.CheckBoxCheckColor;
            CheckBox.TextColor = MessageBoxStyle.CheckBoxTextColor;
            CheckBox.Font = MessageBoxStyle.CheckBoxFont;

            // Only alpha and font are shared by all buttons. Each button's colors depend on its
            // role and were set by SetupDialogButtons.
            foreach (var button in DialogLayoutPanel.Controls.OfType<FlatButtonBase>())
            {
                button.AlphaValue = MessageBoxStyle.ButtonsAlphaValue;
                button.Font = MessageBoxStyle.ButtonsFont;
            }

            DialogLayoutPanel.BackColor = MessageBoxStyle.DialogBarColor;
        }

        /// <summary>
        /// Maps each listed type to one glyph character of the icon font set in the constructor.
        /// None and any unlisted value return an empty string.
        /// </summary>
        private string GetSegoeMdlIconString(FlatMessageBoxType type)
        {
            switch (type)
            {
                case FlatMessageBoxType.Info:
                    return "\uE946";
                case FlatMessageBoxType.Success:
                    return "\uE930";
                case FlatMessageBoxType.Question:
                    return "\uE9CE";
                case FlatMessageBoxType.Warning:
                    return "\uE814";
                case FlatMessageBoxType.Error:
                    return "\uEA39";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Info, Success and Question all use Asterisk. Warning uses Exclamation and Error uses
        /// Hand.
        /// </summary>
        private void PlaySystemSound(FlatMessageBoxType type)
        {
            switch (type)
            {
                case FlatMessageBoxType.Info:
                    SystemSounds.Asterisk.Play();
                    break;
                case FlatMessageBoxType.Success:
                    SystemSounds.Asterisk.Play();
                    break;
                case FlatMessageBoxType.Question:
                    SystemSounds.Asterisk.Play();
                    break;
                case FlatMessageBoxType.Warning:
                    SystemSounds.Exclamation.Play();
                    break;
                case FlatMessageBoxType.Error:
                    SystemSounds.Hand.Play();
                    break;
            }
        }

        /// <summary>
        /// Fills the bar from the right. For every listed set Button3 is shown, Button2 is shown
        /// for all but OK, and Button1 only for AbortRetryIgnore and YesNoCancel. Unlisted values
        /// leave the buttons as they were, and the click handlers below assume these positions.
        /// </summary>
        private void SetupDialogButtons()
        {
            switch (MessageBoxButtons)
            {
                case MessageBoxButtons.OK:
                    Button1.Visible = false;
                    Button2.Visible = false;

                    Button3.Text = MessageBoxTranslation.OK;
                    Button3.BaseColor = MessageBoxStyle.OKButtonColor;
                    Button3.TextColor = MessageBoxStyle.OKButtonTextColor;
                    Button3.Visible = true;

                    break;
                case MessageBoxButtons.OKCancel:
                    Button1.Visible = false;

                    Button2.Text = MessageBoxTranslation.OK;
                    Button2.BaseColor = MessageBoxStyle.OKButtonColor;
                    Button2.TextColor = MessageBoxStyle.OKButtonTextColor;
                    Button2.Visible = true;

                    Button3.Text = MessageBoxTranslation.Cancel;
                    Button3.BaseColor = MessageBoxStyle.CancelButtonColor;
                    Button3.TextColor = MessageBoxStyle.CancelButtonTextColor;
                    Button3.Visible = true;

                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    Button1.Text = MessageBoxTranslation.Abort;
                    Button1.BaseColor = MessageBoxStyle.AbortButtonColor;
                    Button1.TextColor = MessageBoxStyle.AbortButtonTextColor;
                    Button1.Visible = true;

                    Button2.Text = MessageBoxTranslation.Retry;
                    Button2.BaseColor = MessageBoxStyle.RetryButtonColor;
                    Button2.TextColor = MessageBoxStyle.RetryButtonTextColor;
                    Button2.Visible = true;

                    Button3.Text = MessageBoxTranslation.Ignore;
                    Button3.BaseColor = MessageBoxStyle.IgnoreButtonColor;
                    Button3.TextColor = MessageBoxStyle.IgnoreButtonTextColor;
                    Button3.Visible = true;

                    break;
                case MessageBoxButtons.YesNoCancel:
                    Button1.Text = MessageBoxTranslation.Yes;
                    Button1.BaseColor = MessageBoxStyle.YesButtonColor;
                    Button1.TextColor = MessageBoxStyle.YesButtonTextColor;
                    Button1.Visible = true;

                    Button2.Text = MessageBoxTranslation.No;
                    Button2.BaseColor = MessageBoxStyle.NoButtonColor;
                    Button2.TextColor = MessageBoxStyle.NoButtonTextColor;
                    Button2.Visible = true;

                    Button3.Text = MessageBoxTranslation.Cancel;
                    Button3.BaseColor = MessageBoxStyle.CancelButtonColor;
                    Button3.TextColor = MessageBoxStyle.CancelButtonTextColor;
                    Button3.Visible = true;

                    break;
                case MessageBoxButtons.YesNo:
                    Button1.Visible = false;

                    Button2.Text = MessageBoxTranslation.Yes;
                    Button2.BaseColor = MessageBoxStyle.YesButtonColor;
                    Button2.TextColor = MessageBoxStyle.YesButtonTextColor;
                    Button2.Visible = true;

                    Button3.Text = MessageBoxTranslation.No;
                    Button3.BaseColor = MessageBoxStyle.NoButtonColor;
                    Button3.TextColor = MessageBoxStyle.NoButtonTextColor;
                    Button3.Visible = true;

                    break;
                case MessageBoxButtons.RetryCancel:
                    Button1.Visible = false;

                    Button2.Text = MessageBoxTranslation.Retry;
                    Button2.BaseColor = MessageBoxStyle.RetryButtonColor;
                    Button2.TextColor = MessageBoxStyle.RetryButtonTextColor;
                    Button2.Visible = true;

                    Button3.Text = MessageBoxTranslation.Cancel;
                    Button3.BaseColor = MessageBoxStyle.CancelButtonColor;
                    Button3.TextColor = MessageBoxStyle.CancelButtonTextColor;
                    Button3.Visible = true;

                    break;
            }
        }

        /// <summary>
        /// Button1 is visible only in the two three-button layouts, so only those assign a result.
        /// In other layouts nothing is assigned before Close.
        /// </summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            switch (MessageBoxButtons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    DialogResult = DialogResult.Abort;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    DialogResult = DialogResult.Yes;
                    break;
            }
            Close();
        }

        /// <summary>
        /// Button2 is the left of two buttons or the middle of three, so its result depends on the
        /// layout. In OK it is hidden and has no mapping.
        /// </summary>
        private void Button2_Click(object sender, EventArgs e)
        {
            switch (MessageBoxButtons)
            {
                case MessageBoxButtons.OKCancel:
                    DialogResult = DialogResult.OK;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    DialogResult = DialogResult.Retry;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    DialogResult = DialogResult.No;
                    break;
                case MessageBoxButtons.YesNo:
                    DialogResult = DialogResult.Yes;
                    break;
                case MessageBoxButtons.RetryCancel:
                    DialogResult = DialogResult.Retry;
                    break;
            }
            Close();
        }

        /// <summary>
        /// The rightmost button appears in every listed layout, so each layout has a result here;
        /// for example, YesNo gives No.
        /// </summary>
        private void Button3_Click(object sender, EventArgs e)
        {
            switch (MessageBoxButtons)
            {
                case MessageBoxButtons.OK:
                    DialogResult = DialogResult.OK;
                    break;
                case MessageBoxButtons.OKCancel:
                    DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    DialogResult = DialogResult.Ignore;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.YesNo:
                    DialogResult = DialogResult.No;
                    break;
                case MessageBoxButtons.RetryCancel:
                    DialogResult = DialogResult.Cancel;
                    break;
            }
            Close();
        }
    }
}
