using System;
using System.Drawing;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Tab control drawn flat: BaseColor behind the tabs, the selected tab in ActiveColor, the pages
    /// in TabPageColor. EnableNavigation lets the keyboard switch tabs.
    /// </summary>
    public class FlatTabControl : TabControl
    {
        private Color _ActiveColor = Color.FromArgb(35, 168, 109);
        private Color _BaseColor = Color.FromArgb(45, 47, 49);
        private Color _TabPageColor = Color.FromArgb(60, 70, 73);
        private Color _TextColor = Color.White;

        public Color ActiveColor { get { return _ActiveColor; } set { _ActiveColor = value; Invalidate(); } }
        public Color BaseColor { get { return _BaseColor; } set { _BaseColor = value; Invalidate(); } }
        public Color TextColor { get { return _TextColor; } set { _TextColor = value; Invalidate(); } }
        public bool EnableNavigation { get; set; } = true;

        public Color TabPageColor
        {
            get { return _TabPageColor; }
            set
            {
                _TabPageColor = value;
                foreach (TabPage page in TabPages)
                    page.BackColor = value;
                Invalidate();
            }
        }

        public FlatTabControl() : base()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.BackColor = TabPageColor;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(BaseColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            for (int i = 0; i < TabCount; i++)
            {
                Rectangle tab = GetTabRect(i);
                using (SolidBrush brush = new SolidBrush(i == SelectedIndex ? ActiveColor : BaseColor))
                    e.Graphics.FillRectangle(brush, tab);
                TextRenderer.DrawText(e.Graphics, TabPages[i].Text, Font, tab, TextColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }

        /// <summary>
        /// Mono has already moved the selection when a handler cancels it, and moves it back without
        /// painting the tabs again.
        /// </summary>
        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            base.OnSelecting(e);
            if (e.Cancel)
                Invalidate();
        }

        protected override void OnKeyDown(KeyEventArgs ke)
        {
            if (!EnableNavigation)
            {
                ke.Handled = true;
                return;
            }
            base.OnKeyDown(ke);
        }
    }
}
