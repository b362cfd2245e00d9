/*
 * Forwards the mouse events of the panel and everything inside it to one check box or radio button
 * child, so pressing anywhere in the panel acts on that control. OnControlAdded takes the first
 * FlatOptionControlBase as the target and rejects any later one. SubscribeControlToMouseEvents
 * then walks the child tree and wires each control's events to the target's Perform methods. Each
 * walk first unhooks the same handlers, so it can rerun whenever the tree changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    public class FlatOptionPanel : FlatPanel
    {
        /// <summary>
        /// Setting it reruns the walk; when false, that walk unhooks ControlAdded from each control
        /// without hooking it again, so controls later added inside nested containers are not wired
        /// by that route.
        /// </summary>
        public bool ReceiveEventsFromChildContainers
        {
            get
            {
                return _ReceiveEventsFromChildContainers;
            }
            set
            {
                _ReceiveEventsFromChildContainers = value;
                SetupMouseEventsHandling();
            }
        }

        private FlatOptionControlBase _OptionControl = null;
        private bool _ReceiveEventsFromChildContainers = true;

        public FlatOptionPanel() : base()
        { }

        #region - Overriden OnPaint Override and Child Controls Added/Removed Events -

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (_OptionControl == null)
            {
                string txtEmptyControl = "This panel will forward all mouse events to a check box or a radio button.";
                TextRenderer.DrawText(e.Graphics, txtEmptyControl, Font, ClientRectangle, ForeColor, BackColor,TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            bool isOption = (e.Control is FlatOptionControlBase);

            // Removing a second option control here raises OnControlRemoved, which leaves the
            // target alone because the removed control is not it; the early return skips rewiring.
            if (_OptionControl != null)
            {
                // Only one option control allowed.
                if (isOption)
                {
                    Controls.Remove(e.Control);
                    e.Control.Dispose();

                    MessageBox.Show("Only one option control can be added!");
                    return;
                }
            }
            else
            {
                // A non-option control added first leaves the target null and nothing is wired;
                // once an option control arrives, the walk from the panel also reaches the
                // controls added before it.
                _OptionControl = (isOption) ? (e.Control as FlatOptionControlBase) : null;
            }

            SetupMouseEventsHandling();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            // The subscriptions pointing at the removed control are taken off before the target is
            // cleared.
            if (e.Control == _OptionControl)
            {
                // SubscribeControlToMouseEvents returns at once while the target is null, so
                // clearing it first would leave every forwarding handler attached.
                SubscribeControlToMouseEvents(this, false);
                _OptionControl = null;
            }
        }
        #endregion

        #region - Private Mouse Event Handling Helpers -

        private void SetupMouseEventsHandling()
        {
            SubscribeControlToMouseEvents(this);
        }

        /// <summary>
        /// Forwards the mouse events of the control and its children to the option control, or only
        /// stops forwarding them when subscribe is false.
        /// </summary>
        private void SubscribeControlToMouseEvents(Control ctl, bool subscribe = true)
        {
            // No options radio button or checkbox?
            if (_OptionControl == null || ctl == _OptionControl)
            {
                // The target and its children are skipped: wiring its own Click to its
                // PerformClick would make OnClick raise Click, which calls OnClick again without
                // end.
                return;
            }

            // Modify only events you need to intercept, for a completely transparent panel add all the events you want to forward to a check box/radio button.
            ctl.MouseUp -= _OptionControl.PerformMouseUp;
            // Removing a delegate that is not attached does nothing, so unhooking before hooking
            // leaves exactly one handler per event after each pass.
            ctl.MouseDown -= _OptionControl.PerformMouseDown;
            ctl.MouseEnter -= _OptionControl.PerformMouseEnter;
            ctl.MouseLeave -= _OptionControl.PerformMouseLeave;
            ctl.Click -= _OptionControl.PerformClick;
            ctl.ControlAdded -= OnChildContainerChanged;

            if (!subscribe)
            {
                foreach (Control child in ctl.Controls)
                    SubscribeControlToMouseEvents(child, false);
                return;
            }

            ctl.MouseUp += _OptionControl.PerformMouseUp;
            ctl.MouseDown += _OptionControl.PerformMouseDown;
            ctl.MouseEnter += _OptionControl.PerformMouseEnter;
            ctl.MouseLeave += _OptionControl.PerformMouseLeave;
            ctl.Click += _OptionControl.PerformClick;

            if (ReceiveEventsFromChildContainers)
            {
                ctl.ControlAdded += OnChildContainerChanged;
            }

            foreach (Control child in ctl.Controls)
            {
                SubscribeControlToMouseEvents(child);
            }
        }

        /// <summary>
        /// A control added anywhere in the hooked tree reruns the whole walk from the panel, which
        /// wires the new control and its children.
        /// </summary>
        private void OnChildContainerChanged(object sender, EventArgs e)
        {
            SetupMouseEventsHandling();
        }

        #endregion
    }
}
