using System;
using System.Drawing;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Owner-drawn combo box: a BaseColor field with the selected item (or TextEmptyList /
    /// TextNoItemSelected) and a ButtonColor button with an arrow; the list items are drawn on
    /// DropDownColor, the highlighted one on HoverColor.
    /// </summary>
    public class FlatComboBox : ComboBox
    {
        private const int WM_PAINT = 0x000F;

        private Color _BaseColor = Color.FromArgb(45, 47, 49);
        private Color _ButtonColor = Color.FromArgb(25, 27, 29);
        private Color _ButtonSymbolColor = Color.LightGray;
        private Color _TextColor = Color.White;
        private string _TextEmptyList = string.Empty, _TextNoItemSelected = string.Empty;
        private Color _TextEmptyListColor = Color.Silver, _TextNoItemSelectedColor = Color.Silver;

        public Color BaseColor { get { return _BaseColor; } set { _BaseColor = value; Invalidate(); } }
        public Color ButtonColor { get { return _ButtonColor; } set { _ButtonColor = value; Invalidate(); } }
        public Color ButtonSymbolColor { get { return _ButtonSymbolColor; } set { _ButtonSymbolColor = value; Invalidate(); } }
        public Color DropDownColor { get; set; } = Color.FromArgb(25, 27, 29);
        public Color HoverColor { get; set; } = Color.FromArgb(35, 168, 109);
        public Color TextColor { get { return _TextColor; } set { _TextColor = value; Invalidate(); } }
        public string TextEmptyList { get { return _TextEmptyList; } set { _TextEmptyList = value; Invalidate(); } }
        public Color TextEmptyListColor { get { return _TextEmptyListColor; } set { _TextEmptyListColor = value; Invalidate(); } }
        public string TextNoItemSelected { get { return _TextNoItemSelected; } set { _TextNoItemSelected = value; Invalidate(); } }
        public Color TextNoItemSelectedColor { get { return _TextNoItemSelectedColor; } set { _TextNoItemSelectedColor = value; Invalidate(); } }

        public FlatComboBox() : base()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // The field (ComboBoxEdit) is painted in WndProc; this draws the list items.
            if (e.Index < 0 || (e.State & DrawItemState.ComboBoxEdit) != 0)
                return;
            bool hot = (e.State & DrawItemState.Selected) != 0;
            using (SolidBrush brush = new SolidBrush(hot ? HoverColor : DropDownColor))
                e.Graphics.FillRectangle(brush, e.Bounds);
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, e.Bounds, TextColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            base.OnDrawItem(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT)
            {
                using (Graphics g = CreateGraphics())
                    PaintField(g);
            }
        }

        /// <summary>
        /// Paints the whole closed field over the native look.
        /// </summary>
        private void PaintField(Graphics g)
        {
            Rectangle rect = ClientRectangle;
            int buttonWidth = Math.Min(rect.Height, rect.Width / 2);
            Rectangle button = new Rectangle(rect.Right - buttonWidth, rect.Y, buttonWidth, rect.Height);
            Rectangle text = new Rectangle(rect.X + 4, rect.Y, rect.Width - buttonWidth - 4, rect.Height);

            using (SolidBrush brush = new SolidBrush(BaseColor))
                g.FillRectangle(brush, rect);
            using (SolidBrush brush = new SolidBrush(ButtonColor))
                g.FillRectangle(brush, button);

            int cx = button.X + button.Width / 2, cy = button.Y + button.Height / 2, a = Math.Max(3, buttonWidth / 6);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(ButtonSymbolColor))
                g.FillPolygon(brush, new[] { new Point(cx - a, cy - a / 2), new Point(cx + a, cy - a / 2), new Point(cx, cy + a / 2 + 1) });

            string shownText;
            Color color;
            if (Items.Count == 0)
            {
                shownText = TextEmptyList;
                color = TextEmptyListColor;
            }
            else if (SelectedIndex < 0)
            {
                shownText = TextNoItemSelected;
                color = TextNoItemSelectedColor;
            }
            else
            {
                shownText = GetItemText(SelectedItem);
                color = Enabled ? TextColor : Color.Gray;
            }
            TextRenderer.DrawText(g, shownText, Font, text, color,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }
    }
}
