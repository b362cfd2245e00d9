using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Represents a text for an item inside a <see cref="FlatAdvancedListBox"/>.
    /// </summary>
    public class FlatAdvancedListBoxItemText
    {
        /// <summary>
        /// Gets or sets the text displayed in the item.
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Gets or sets the color displayed in the item. If the color is not specified the value from default variable will be used, supply an empty color (or <c>Color.Empty</c>) to use it.
        /// </summary>
        public Color Color { get; set; }

        public FlatAdvancedListBoxItemText(string text, Color color)
        {
            Text = text;
            Color = color;
        }
        public FlatAdvancedListBoxItemText(string text) : this(text, Color.Empty) { }
    }

    /// <summary>
    /// Represents an item inside a <see cref="FlatAdvancedListBox"/>.
    /// </summary>
    public class FlatAdvancedListBoxItem
    {
        /// <summary>
        /// Gets or sets the item icon, set this value to <c>null</c> to erase it from the item.
        /// </summary>
        public Image Icon { get; set; }
        /// <summary>
        /// Gets or sets the item text to display (or name).
        /// </summary>
        public FlatAdvancedListBoxItemText Name { get; set; }
        /// <summary>
        /// Gets or sets the item description text to display.
        /// </summary>
        public FlatAdvancedListBoxItemText Description { get; set; }

        public FlatAdvancedListBoxItem(Image icon, FlatAdvancedListBoxItemText name, FlatAdvancedListBoxItemText description)
        {
            Icon = icon;
            Name = name;
            Description = description;
        }
        public FlatAdvancedListBoxItem(Image icon, FlatAdvancedListBoxItemText name) : this(icon, name, null) { }
        public FlatAdvancedListBoxItem(FlatAdvancedListBoxItemText name, FlatAdvancedListBoxItemText description) : this(null, name, description) { }
        public FlatAdvancedListBoxItem(FlatAdvancedListBoxItemText name) : this(name, null) { }
    }

    /// <summary>
    /// Represents a custom ListBox that provides additional design and drawing options.
    /// </summary>
    public class FlatAdvancedListBox : ListBox
    {
        #region Variables & Properties

        /// <summary>
        /// The background always follows BaseColor, and this override has no setter.
        /// </summary>
        public override Color BackColor { get { return BaseColor; } }

        private bool _ScalingPerformed = false;
        private int _UnscaledItemHeight;

        /// <summary>
        /// Gets or sets the height of an item in the <see cref="FlatAdvancedListBox"/>. The default value depends on the DPI settings of the system where the application is running.
        /// </summary>
        public override int ItemHeight
        {
            get { return base.ItemHeight; }
            // Remembers the item height a caller asked for, but not the value written during
            // scaling.
            set { if (!_ScalingPerformed) _UnscaledItemHeight = value; base.ItemHeight = value; }
        }

        #region - Text/Colors -

        [Category("Appearance")]
        public Font ItemNameFont { get; set; } = new Font("Segoe UI", 12);
        [Category("Appearance")]
        public Font ItemDescFont { get; set; } = new Font("Segoe UI", 10);

        /// <summary>
        /// Gets or sets the item's base color.
        /// </summary>
        [Category("Colors")]
        public Color BaseColor { get; set; } = Color.FromArgb(45, 47, 49);
        /// <summary>
        /// Gets or sets the selected item's color.
        /// </summary>
        [Category("Colors")]
        public Color SelectedColor { get; set; } = Color.FromArgb(35, 168, 109);
        /// <summary>
        /// Gets or sets the default item name color.
        /// </summary>
        [Category("Colors")]
        public Color ItemNameColor { get; set; } = Color.White;
        /// <summary>
        /// Gets or sets the default item description color.
        /// </summary>
        [Category("Colors")]
        public Color ItemDescColor { get; set; } = Color.WhiteSmoke;

        #endregion
        #endregion

        public FlatAdvancedListBox() : base()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);

            DrawMode = DrawMode.OwnerDrawFixed;
            ScrollAlwaysVisible = false;
            HorizontalScrollbar = false;
            BorderStyle = BorderStyle.None;
            ForeColor = Color.White;
            Location = new Point(3, 3);
            Font = new Font("Segoe UI", 9);

            // 42 is the unscaled default item height; ScaleControl multiplies it for the current
            // DPI.
            ItemHeight = 42;
            Items.Clear();
            IntegralHeight = false;			

            Size = new Size(131, 101);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Check.
            if (Items.Count <= 0 || e.Index < 0)
                return;

            // UI Moderization.
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // Draw.
            FlatAdvancedListBoxItem item = (FlatAdvancedListBoxItem)Items[e.Index];

            e.DrawBackground();
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                using (SolidBrush brush = new SolidBrush(SelectedColor))
                    e.Graphics.FillRectangle(brush, e.Bounds);

            // Measures.
            int leftPadding = (int)(e.Bounds.Height * 0.1);
            int paddedHeight = e.Bounds.Height - (2 * leftPadding);
            int left = leftPadding;

            if (item.Icon != null)
            {
                Rectangle iconBounds = new Rectangle(e.Bounds.Left + leftPadding, e.Bounds.Top + leftPadding, paddedHeight, paddedHeight);
                // iconBounds.Right already includes the padding, so the text starts one more
                // padding to the right of the icon.
                left += iconBounds.Right;

                e.Graphics.DrawImage(item.Icon, iconBounds);
            }

            int width = e.Bounds.Width - left;
            Rectangle nameBounds = new Rectangle(left, e.Bounds.Top, width, e.Bounds.Height);
            var nameFormat = TextFormatFlags.EndEllipsis;

            if (item.Description != null)
            {
                // Draw the name & accommodate the bounds to draw the description.
                nameBounds.Height = ItemNameFont.Height;
                Rectangle descriptionBounds = new Rectangle(left, nameBounds.Bottom - 1, width, e.Bounds.Height - ItemDescFont.Height);

                // Obtain description color. The default value is <c>Color.Empty</c> so verification is required.
                Color desFinalColor = item.Description.Color;
                if (desFinalColor == Color.Empty)
                {
                    desFinalColor = ItemDescColor;
                }

                // Draw the description.
                TextRenderer.DrawText(e.Graphics, item.Description.Text, ItemDescFont, descriptionBounds, desFinalColor, TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
            }
            else
            {
                // Vertical-align the name.
                nameFormat |= TextFormatFlags.VerticalCenter;
            }

            // Obtain name color. The default value is <c>Color.Empty</c> so verification is required.
            Color nameFinalColor = item.Name.Color;
            // Color.Empty stands for "use the list's default colour".
            if (nameFinalColor == Color.Empty)
                nameFinalColor = ItemNameColor;

            // Draw the name.
            TextRenderer.DrawText(e.Graphics, item.Name.Text, ItemNameFont, nameBounds, nameFinalColor, nameFormat);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // No clearing here: Mono's list box calls OnPaint after it has drawn the items (and the
            // BackColor background), where the Windows one never calls it.
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            _ScalingPerformed = true;
            base.ScaleControl(factor, specified);
            // Floor rounds the item height down; for example, 42 at a factor of 1.25 becomes 52.
            // The flag stops this scaled value from replacing the unscaled height.
            ItemHeight = (int)Math.Floor(ItemHeight * factor.Height);
            _ScalingPerformed = false;
        }
    }
}
