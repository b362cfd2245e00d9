/*
 * Base user control for the wizard pages, providing a shared status model, a blurred busy overlay
 * with a message and a marquee progress bar, and hooks for language changes and navigation. A
 * derived page calls SetStatusBusy before long work and SetStatusIdle, SetStatusSuccess or
 * SetStatusError afterwards; each raises StatusChangedEvent and toggles input through the
 * EnableInput override. Initialize runs on the first load and subscribes to
 * Locale.LanguageChanged. Close unsubscribes and clears IsInitialized, so the next load
 * initializes the page again.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using NLog;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Utils.Drawing;

namespace VeldaRix {
    public class UIPage : UserControl {
        public Installation    CurrentInstallation;

        protected      Logger  Log    { get; private set; }

        /// <summary>
        /// Set at the end of Initialize and cleared by Close; OnLoad reads it to decide whether to
        /// initialize.
        /// </summary>
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// True only while the latest status is Success; every other status clears it.
        /// </summary>
        public bool SelectionOk   { get; private set; }

        /// <summary>
        /// Automatically selects the right choice of this page and moves to the next page.
        /// You MUST ensure that ShowOnAutoSelection is false in case this property is also false!
        /// </summary>
        public virtual bool AutoSelection       => false;

        /// <summary>
        /// True if this page can be shown even if AutoSelection mode is active
        /// </summary>
        public virtual bool ShowOnAutoSelection => true;

        /*--------------- Task overlay ---------------*/
        protected       bool    EnableTaskOverlay           { get; set; } = true;

        /// <summary>
        /// Used only when the overlay is drawn; a derived page can assign other values in its
        /// constructor.
        /// </summary>
        protected       Font    TaskOverlayFont             { get; set; } = new Font   ("Segoe UI",     16f);
        protected       Color   TaskOverlayProgressColor    { get; set; } = Color.FromArgb(38, 173, 242);

        /// <summary>
        /// A single PictureBox is reused: it is attached on show and detached on hide.
        /// </summary>
        private         PictureBox taskOverlay            = new PictureBox();
        private         FlatProgressBar taskOverlayProgressBar
                                                          = new FlatProgressBar();

        /// <summary>
        /// Text drawn by OnPaintTaskOverlay, cleared when the overlay hides.
        /// </summary>
        private         string  currentMessage            = String.Empty;
        /*--------------------------------------------*/

        public UIPage() {
            // The fixed size and AutoScaleMode.None go with the LogicalToDeviceUnits override
            // below, which returns its value unchanged.
            Size            = new Size(842, 362);
            AutoScaleMode   = AutoScaleMode.None;
            BackColor       = Color.FromArgb(51, 56, 59);
            ForeColor       = Color.White;

            // Named after the runtime type, so each derived page logs under its own class name.
            Log             = LogManager.GetLogger(GetType().ToString());

            taskOverlay.Visible = false;
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            if (!IsInitialized) {
                Initialize();
            }
        }

        public virtual void Initialize() {
            // Subscribes first and then calls the handler once, so the page gets its texts right
            // away rather than only on the next language change.
            Locale.LanguageChanged += OnLanguageChanged;
            OnLanguageChanged();
            EnableInput(true);

            IsInitialized = true;
        }

        #region Events
        public event EventHandler<UIStatusChangedEventArgs> StatusChangedEvent;
        #endregion

        #region Status Management
        public UIStatus Status { get; private set; }

        protected void SetStatus(UIStatus status, string msg) {
            Status          = status;

            var eventArgs   = new UIStatusChangedEventArgs {
                                Status  = status,
                                Text    = msg
                              };
            // Updated before the event is raised, so handlers already see the new value.
            SelectionOk     = status == UIStatus.Success;

            StatusChangedEvent?.Invoke(this, eventArgs);
        }

        protected void SetStatusIdle() {
            EnableInput(true);
            SetStatus(UIStatus.Idle, String.Empty);
            HideTaskOverlay();
        }

        /// <summary>
        /// isCriticalTask only picks between CriticalTaskInProgress and TaskInProgress; input and
        /// overlay are handled the same way in both cases.
        /// </summary>
        protected void SetStatusBusy(string msg, bool isCriticalTask = false) {
            EnableInput(false);
            ShowTaskOverlay(msg);

            if (isCriticalTask) {
                SetStatus(UIStatus.CriticalTaskInProgress, msg);
            } else {
                SetStatus(UIStatus.TaskInProgress, msg);
            }
        }
        protected void SetStatusSuccess() {
            EnableInput(true);
            SetStatus(UIStatus.Success, String.Empty);
            HideTaskOverlay();
        }
        protected void SetStatusError() {
            EnableInput(true);
            SetStatus(UIStatus.Error, String.Empty);
            HideTaskOverlay();
        }
        #endregion

        #region Task overlay
        /// <summary>
        /// If the overlay is already visible, only the message changes and a repaint is requested,
        /// with no new snapshot. Otherwise the page is drawn into a bitmap, blurred with radius 10,
        /// tinted with BackColor at alpha 50 of 255 (about 20%), and used as the overlay
        /// background.
        /// </summary>
        private void ShowTaskOverlay(string msg) {
            if (!EnableTaskOverlay) {
                return;
            }

            currentMessage = msg;
            if (taskOverlay.Visible) {
                taskOverlay.Invalidate();
                return;
            }

            Bitmap taskOverlayImg   = null;
            try {
                // A zero-sized page makes the Bitmap constructor throw; the catch below then
                // leaves the overlay without a background image.
                taskOverlayImg = new Bitmap(Bounds.Width, Bounds.Height);
                var containerRect = new Rectangle(0, 0, taskOverlayImg.Width, taskOverlayImg.Height);
                DrawToBitmap(taskOverlayImg, containerRect);

                var blur    = new GaussianBlur(taskOverlayImg);
                // The result of Process is kept as the background, and the unblurred snapshot is
                // disposed after it.
                var snapshot = taskOverlayImg;
                taskOverlayImg  = blur.Process(LogicalToDeviceUnits(10));
                snapshot.Dispose();
                using (var gfx = Graphics.FromImage(taskOverlayImg)) {
                    using (var tint = new SolidBrush(Color.FromArgb(50, BackColor))) {
                        gfx.FillRectangle(tint, containerRect);
                    }
                }
            } catch {
                taskOverlayImg  = null;
            }

            // The parent and the Paint handler are set on every show because HideTaskOverlay
            // removes both; the += here paired with the -= there keeps one handler attached.
            taskOverlay.Parent      = this;
            taskOverlay.Paint      += OnPaintTaskOverlay;
            taskOverlay.Dock        = DockStyle.Fill;
            // The previous background is disposed before it is replaced.
            taskOverlay.BackgroundImage?.Dispose();
            taskOverlay.BackgroundImage = taskOverlayImg;

            taskOverlayProgressBar.Parent               = taskOverlay;
            taskOverlayProgressBar.BaseColor            = Color.FromArgb(37, 37, 38);
            taskOverlayProgressBar.ShowBalloon          = false;
            taskOverlayProgressBar.ShowPattern          = false;
            taskOverlayProgressBar.Style                = FlatProgressBar.ProgressStyle.Marquee;
            taskOverlayProgressBar.MarqueeAnimationSpeed= 10;
            taskOverlayProgressBar.MarqueeBarWidth      = 100;
            taskOverlayProgressBar.ProgressColor        = TaskOverlayProgressColor;
            taskOverlayProgressBar.Size                 = new Size(LogicalToDeviceUnits(300), LogicalToDeviceUnits(10));

            // Brought to the front so it covers the page's own child controls.
            taskOverlay.BringToFront();
            taskOverlay.Visible     = true;
        }

        /// <summary>
        /// The message is centred horizontally in a region a quarter of the height tall, with its
        /// bottom edge at the vertical middle, and the bar goes 10 units below it. E.g. 842x362:
        /// margin 20, width 802, region 802x90; text 30 high gives a rectangle from y 151 to 181,
        /// and the bar goes to x (842-300)/2 = 271, y 191.
        /// </summary>
        protected virtual void OnPaintTaskOverlay(object sender, PaintEventArgs e) {
            e.Graphics.SmoothingMode      = SmoothingMode.HighQuality;
            e.Graphics.PixelOffsetMode    = PixelOffsetMode.HighQuality;
            e.Graphics.TextRenderingHint  = TextRenderingHint.ClearTypeGridFit;

            var containerRect   = taskOverlay.ClientRectangle;
            int margin          = LogicalToDeviceUnits(20);
            int width           = containerRect.Width - margin * 2;

            var msgRegionSize   = new Size(width, containerRect.Height / 4);
            var msgTextFormat   = TextFormatFlags.EndEllipsis
                                | TextFormatFlags.HorizontalCenter
                                | TextFormatFlags.TextBoxControl
                                | TextFormatFlags.VerticalCenter
                                | TextFormatFlags.WordBreak;
            var msgTextSize     = TextRenderer.MeasureText(e.Graphics, currentMessage, TaskOverlayFont, msgRegionSize, msgTextFormat);
            var msgStringRect   = new Rectangle(containerRect.X + margin,
                                                containerRect.Height / 2 - msgTextSize.Height, width,
                                                msgTextSize.Height);

            TextRenderer.DrawText(e.Graphics, currentMessage, TaskOverlayFont, msgStringRect, ForeColor, msgTextFormat);

            int vSpacing        = LogicalToDeviceUnits(10);
            // The bar is moved during paint so its position follows the measured text height.
            taskOverlayProgressBar.Location = new Point((containerRect.Width - taskOverlayProgressBar.Width) / 2,
                                                         msgStringRect.Bottom + vSpacing);
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing, so this also runs without error
        /// when the overlay was never shown.
        /// </summary>
        private void HideTaskOverlay() {
            taskOverlay.Parent = null;
            taskOverlay.Paint -= OnPaintTaskOverlay;
            taskOverlay.Visible = false;
            currentMessage      = String.Empty;
        }
        #endregion Task overlay

        /// <summary>
        /// Mono has no Control.LogicalToDeviceUnits. Pages are laid out with AutoScaleMode.None, so
        /// logical units are device units.
        /// </summary>
        protected new int LogicalToDeviceUnits(int value) => value;

        /// <summary>
        /// Does nothing here; pages override it to toggle their controls. It is called with false
        /// when busy and with true by Initialize and the other status setters.
        /// </summary>
        protected virtual void EnableInput(bool enable) {
        }

        #region Events handlers
        /// <summary>
        /// Pages override this to reload their texts through Locale.GetText.
        /// </summary>
        protected virtual void OnLanguageChanged() {
        }
        #endregion

        #region Page Navigation
        public virtual void NavEnter() {
        }
        
        public virtual void NavLeave() {
        }
        
        /// <summary>
        /// Awaits a completed task so the method can be async for overrides; unsubscribing here
        /// pairs with the subscription in Initialize.
        /// </summary>
        public virtual async Task Close() {
            Locale.LanguageChanged -= OnLanguageChanged;
            await Task.CompletedTask;

            IsInitialized       = false;
        }
        #endregion Page Navigation
    }
}
