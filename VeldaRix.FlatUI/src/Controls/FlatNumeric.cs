using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// NumericUpDown-like control: a decimal Value kept within Minimum..Maximum, typed into an inner
    /// borderless TextBox or stepped by Increment with the up/down buttons on the right (held down
    /// they repeat) and, when InterceptArrowKeys is set, with the arrow keys. UnitText is drawn
    /// beside the number.
    /// </summary>
    public class FlatNumeric : Control
    {
        public enum NumericUnitPosition
        {
            Left,
            Right
        }

        private readonly TextBox box = new TextBox();
        private readonly Timer spinTimer = new Timer();
        private decimal _Value, _Minimum, _Maximum = 100, _Increment = 1;
        private int _DecimalPlaces, _ButtonsWidth = 20;
        private bool _Hexadecimal, _ThousandsSeparator;
        private string _UnitText = string.Empty;
        private NumericUnitPosition _UnitPosition = NumericUnitPosition.Right;
        private Color _BaseColor = Color.FromArgb(45, 47, 49);
        private Color _UpButtonColor = Color.FromArgb(35, 168, 109), _DownButtonColor = Color.FromArgb(35, 168, 109);
        private int spinDirection;

        public decimal Value
        {
            get { return _Value; }
            set
            {
                _Value = Math.Max(Minimum, Math.Min(Maximum, value));
                box.Text = Format(_Value);
            }
        }

        public decimal Minimum
        {
            get { return _Minimum; }
            set { _Minimum = value; if (_Maximum < value) _Maximum = value; Value = _Value; }
        }

        public decimal Maximum
        {
            get { return _Maximum; }
            set { _Maximum = value; if (_Minimum > value) _Minimum = value; Value = _Value; }
        }

        public decimal Increment { get { return _Increment; } set { _Increment = value; } }
        public int DecimalPlaces { get { return _DecimalPlaces; } set { _DecimalPlaces = value; Value = _Value; } }
        public bool Hexadecimal { get { return _Hexadecimal; } set { _Hexadecimal = value; Value = _Value; } }
        public bool ThousandsSeparator { get { return _ThousandsSeparator; } set { _ThousandsSeparator = value; Value = _Value; } }
        public bool InterceptArrowKeys { get; set; } = true;

        /// <summary>
        /// Milliseconds a button is held before it repeats.
        /// </summary>
        public int SpinDelay { get; set; } = 500;
        /// <summary>
        /// Milliseconds between repeats; with SpinSmoothAcceleration the repeats start slower and
        /// speed up to this.
        /// </summary>
        public int SpinInterval { get; set; } = 50;
        public bool SpinSmoothAcceleration { get; set; }

        public string UnitText { get { return _UnitText; } set { _UnitText = value ?? string.Empty; PerformLayout(); Invalidate(); } }
        public NumericUnitPosition UnitPosition { get { return _UnitPosition; } set { _UnitPosition = value; PerformLayout(); Invalidate(); } }
        public int ButtonsWidth { get { return _ButtonsWidth; } set { _ButtonsWidth = value; PerformLayout(); Invalidate(); } }

        public Color BaseColor { get { return _BaseColor; } set { _BaseColor = value; box.BackColor = value; Invalidate(); } }
        public Color TextColor { get { return box.ForeColor; } set { box.ForeColor = value; Invalidate(); } }
        public Color UpButtonColor { get { return _UpButtonColor; } set { _UpButtonColor = value; Invalidate(); } }
        public Color DownButtonColor { get { return _DownButtonColor; } set { _DownButtonColor = value; Invalidate(); } }

        /// <summary>
        /// The text shown; setting it sets Value when it reads as a number.
        /// </summary>
        public override string Text
        {
            get { return box.Text; }
            set { box.Text = value; ParseText(); }
        }

        public FlatNumeric() : base()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            box.BorderStyle = BorderStyle.None;
            box.BackColor = BaseColor;
            box.ForeColor = Color.White;
            box.Text = Format(_Value);
            box.KeyDown += Box_KeyDown;
            box.Leave += (s, e) => ParseText();
            Controls.Add(box);
            spinTimer.Tick += SpinTimer_Tick;
            Size = new Size(120, 28);
        }

        private string Format(decimal value)
        {
            if (Hexadecimal)
                return ((long)value).ToString("X", CultureInfo.CurrentCulture);
            return value.ToString((ThousandsSeparator ? "N" : "F") + DecimalPlaces, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Reads the typed text into Value; text that is not a number brings back the old value.
        /// </summary>
        private void ParseText()
        {
            decimal parsed;
            long hex;
            if (Hexadecimal && long.TryParse(box.Text.Trim(), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out hex))
                Value = hex;
            else if (!Hexadecimal && decimal.TryParse(box.Text.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out parsed))
                Value = parsed;
            else
                Value = _Value;
        }

        private void Step(int direction)
        {
            ParseText();
            Value = _Value + direction * Increment;
        }

        private void Box_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ParseText();
                e.Handled = e.SuppressKeyPress = true;
            }
            else if (InterceptArrowKeys && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
            {
                Step(e.KeyCode == Keys.Up ? 1 : -1);
                e.Handled = true;
            }
        }

        private Rectangle UpButton { get { return new Rectangle(Width - ButtonsWidth, 0, ButtonsWidth, Height / 2); } }
        private Rectangle DownButton { get { return new Rectangle(Width - ButtonsWidth, Height / 2, ButtonsWidth, Height - Height / 2); } }

        private int UnitWidth
        {
            get { return UnitText.Length == 0 ? 0 : TextRenderer.MeasureText(UnitText, Font).Width + 4; }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int left = UnitPosition == NumericUnitPosition.Left ? 4 + UnitWidth : 4;
            int width = Width - ButtonsWidth - UnitWidth - 8;
            box.Bounds = new Rectangle(left, (Height - box.PreferredHeight) / 2, Math.Max(1, width), box.PreferredHeight);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (SolidBrush brush = new SolidBrush(BaseColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);

            if (UnitText.Length > 0)
            {
                Rectangle unit = UnitPosition == NumericUnitPosition.Left
                    ? new Rectangle(2, 0, UnitWidth, Height)
                    : new Rectangle(Width - ButtonsWidth - UnitWidth - 2, 0, UnitWidth, Height);
                TextRenderer.DrawText(e.Graphics, UnitText, Font, unit, TextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix);
            }

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            DrawButton(e.Graphics, UpButton, UpButtonColor, -1);
            DrawButton(e.Graphics, DownButton, DownButtonColor, 1);
        }

        /// <summary>
        /// Fills a button and draws its arrow, pointing up for -1 and down for 1.
        /// </summary>
        private void DrawButton(Graphics g, Rectangle r, Color color, int pointing)
        {
            using (SolidBrush brush = new SolidBrush(color))
                g.FillRectangle(brush, r);
            int cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2, a = Math.Max(2, Math.Min(r.Width, r.Height) / 4);
            using (SolidBrush brush = new SolidBrush(TextColor))
                g.FillPolygon(brush, new[] { new Point(cx - a, cy - pointing * a / 2), new Point(cx + a, cy - pointing * a / 2), new Point(cx, cy + pointing * (a / 2 + 1)) });
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            spinDirection = UpButton.Contains(e.Location) ? 1 : DownButton.Contains(e.Location) ? -1 : 0;
            if (spinDirection == 0)
                return;
            Step(spinDirection);
            spinTimer.Interval = Math.Max(1, SpinDelay);
            spinTimer.Start();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            spinTimer.Stop();
        }

        private void SpinTimer_Tick(object sender, EventArgs e)
        {
            if ((MouseButtons & MouseButtons.Left) == 0)
            {
                spinTimer.Stop();
                return;
            }
            Step(spinDirection);
            // Smooth acceleration shortens the pause step by step down to SpinInterval.
            int next = SpinSmoothAcceleration ? spinTimer.Interval * 3 / 4 : 0;
            spinTimer.Interval = Math.Max(Math.Max(1, SpinInterval), next);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                spinTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
