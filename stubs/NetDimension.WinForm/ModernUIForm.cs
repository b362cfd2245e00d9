// Stand-in for NetDimension.WinForm's ModernUIForm (not served by any registry here): a borderless
// Form without system caption or frame, with the members FlatForm uses. The drop shadow is cosmetic
// and is not drawn: ShadowDecorator only records whether it is enabled and focused; BorderColor
// and ShadowColor are only kept.
using System.Drawing;
using System.Windows.Forms;

namespace NetDimension.WinForm
{
    public class ModernUIForm : Form
    {
        private const int WS_CAPTION = 0x00C00000, WS_THICKFRAME = 0x00040000, WS_SYSMENU = 0x00080000;
        private const int WS_EX_DLGMODALFRAME = 0x1, WS_EX_WINDOWEDGE = 0x100, WS_EX_CLIENTEDGE = 0x200;

        public class ShadowDecorator
        {
            public bool Enabled { get; private set; }
            public bool Focused { get; private set; }
            public void Enable(bool enable) { Enabled = enable; if (!enable) Focused = false; }
            public void SetFocus() { Focused = true; }
        }

        protected ShadowDecorator shadowDecorator = new ShadowDecorator();

        public virtual Color BorderColor { get; set; } = Color.Gray;
        public virtual Color ShadowColor { get; set; } = Color.Black;

        protected bool IsActive { get { return ActiveForm == this; } }

        public ModernUIForm()
        {
            FormBorderStyle = FormBorderStyle.None;
        }

        public virtual void DpiScaleChanged(SizeF scaleFactor) { }

        protected override CreateParams CreateParams
        {
            get
            {
                // Designers may set a bordered style; the window keeps no system caption or frame.
                CreateParams cp = base.CreateParams;
                cp.Style &= ~(WS_CAPTION | WS_THICKFRAME | WS_SYSMENU);
                cp.ExStyle &= ~(WS_EX_DLGMODALFRAME | WS_EX_WINDOWEDGE | WS_EX_CLIENTEDGE);
                return cp;
            }
        }
    }
}
