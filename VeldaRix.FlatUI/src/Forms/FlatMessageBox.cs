using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Forms
{
    /// <summary>
    /// Public front of the message box form: fill MessageBoxStyle and MessageBoxTranslation, set the
    /// texts and buttons, then Show it modally.
    /// </summary>
    public class FlatMessageBox
    {
        public FlatMessageBoxType Type { get; set; }
        public string HeadingText { get; set; }
        public string MessageText { get; set; }
        public MessageBoxButtons Buttons { get; set; }
        public bool ShowCheckBox { get; set; }
        public FlatMessageBoxStyle MessageBoxStyle { get; } = new FlatMessageBoxStyle();
        public FlatMessageBoxTranslation MessageBoxTranslation { get; } = new FlatMessageBoxTranslation();

        /// <summary>
        /// Shows the dialog modally over the owner's window and returns the pressed button and the
        /// state of the check box.
        /// </summary>
        public virtual FlatMessageBoxResult Show(IWin32Window owner)
        {
            using (var form = new FlatMessageBoxForm())
            {
                // The form copies button texts and colours when Buttons and ShowCheckBox are set.
                form.MessageBoxTranslation = MessageBoxTranslation;
                form.MessageBoxStyle = MessageBoxStyle;
                form.MessageBoxType = Type;
                form.HeadingText = HeadingText;
                form.MessageText = MessageText;
                form.MessageBoxButtons = Buttons;
                form.ShowCheckBox = ShowCheckBox;

                var percentCells = new List<TableLayoutStyle>();
                form.Load += (s, e) => MeasurePercentCells(form, percentCells);
                form.VisibleChanged += (s, e) => RestorePercentCells(form, percentCells);

                // A page (a UserControl) is passed as owner; the dialog is owned by its form and
                // shows that window's title rather than the form's design name.
                Form ownerForm = (owner as Control)?.FindForm();
                form.Text = ownerForm?.Text ?? string.Empty;
                form.ShowDialog(ownerForm ?? owner);
                return new FlatMessageBoxResult(form.DialogResult, form.CheckBoxValue);
            }
        }

        /// <summary>
        /// The form sizes itself, after Load, from its layout panels' preferred sizes, which Mono's
        /// TableLayoutPanel computes without the Percent rows and columns (the message and the
        /// check box). Until the form is visible they are measured as AutoSize, and the labels
        /// beside the icon are held to the widest the form allows, so that they wrap as on .NET.
        /// </summary>
        private void MeasurePercentCells(Form form, List<TableLayoutStyle> percentCells)
        {
            int maxWidth = MessageBoxStyle.MaxWindowWidth != 0 ? MessageBoxStyle.MaxWindowWidth
                : Screen.FromControl(form).WorkingArea.Width * 4 / 10;
            foreach (TableLayoutPanel panel in form.Controls.OfType<TableLayoutPanel>())
            {
                percentCells.AddRange(panel.ColumnStyles.Cast<TableLayoutStyle>().Concat(panel.RowStyles.Cast<TableLayoutStyle>())
                    .Where(style => style.SizeType == SizeType.Percent));

                var labels = panel.Controls.OfType<Label>().Where(label => label.Visible).ToList();
                int free = maxWidth - (form.ClientSize.Width - panel.Width) - panel.Padding.Horizontal;
                foreach (Label icon in labels.Where(label => panel.GetColumn(label) == 0))
                    free -= icon.PreferredSize.Width + icon.Margin.Horizontal;
                foreach (Label label in labels.Where(label => panel.GetColumn(label) == 1))
                    label.MaximumSize = new Size(free - label.Margin.Horizontal, 0);
            }
            percentCells.ForEach(style => style.SizeType = SizeType.AutoSize);
        }

        /// <summary>
        /// Once the form is sized and visible, the Percent cells take the room left again, so the
        /// buttons stay on the right.
        /// </summary>
        private static void RestorePercentCells(Form form, List<TableLayoutStyle> percentCells)
        {
            if (!form.Visible || percentCells.Count == 0)
                return;
            percentCells.ForEach(style => style.SizeType = SizeType.Percent);
            percentCells.Clear();
            foreach (TableLayoutPanel panel in form.Controls.OfType<TableLayoutPanel>())
                panel.PerformLayout();
        }
    }
}
