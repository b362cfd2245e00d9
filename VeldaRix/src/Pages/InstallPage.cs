using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Setup;
using VeldaRix.Wrappers;

namespace VeldaRix.Pages
{
    /// <summary>
    /// Last wizard page: entering it runs the installation, whose phase, progress and outcome it
    /// shows.
    /// </summary>
    public class InstallPage : UIPage
    {
        /// <summary>
        /// The running installation; null when none runs.
        /// </summary>
        private SetupProcess setupProcess;

        /// <summary>
        /// The phase of the last status update, kept for language changes; null before the first.
        /// </summary>
        private string phaseName;

        public InstallPage()
        {
            InitializeComponent();

            // The page shows the progress itself, so the blurred overlay must not hide it.
            EnableTaskOverlay = false;
        }

        /// <summary>
        /// Every entry starts a new installation, also after one has ended.
        /// </summary>
        public override void NavEnter()
        {
            base.NavEnter();

            // Shut down at the end of the previous installation.
            DISMWrapper.Initialize();

            phaseName = null;
            TotalProgressBar.Value = 0;
            CurrentProgressBar.Value = 0;
            ResultAlertBox.Visible = false;

            setupProcess = new SetupProcess(CurrentInstallation);
            setupProcess.SetupStatusUpdateEvent += SetupProcess_SetupStatusUpdateEvent;
            SetStatusBusy(Locale.GetText(this, nameof(InstallLabel)), true);
            OnLanguageChanged();

            setupProcess.Run(this);
        }

        /// <summary>
        /// Going back leads to pages that read images through DISM, which the end of the
        /// installation shut down.
        /// </summary>
        public override void NavLeave()
        {
            base.NavLeave();
            DISMWrapper.Initialize();
        }

        protected override void OnLanguageChanged()
        {
            InstallLabel.Text = Locale.GetText(this, nameof(InstallLabel));
            PhaseLabel.Text = phaseName == null ? string.Empty : Locale.GetText(this, phaseName);
            TotalProgressLabel.Text = Locale.GetText(this, nameof(TotalProgressLabel), TotalProgressBar.Value);
            CurrentProgressLabel.Text = Locale.GetText(this, nameof(CurrentProgressLabel), CurrentProgressBar.Value);
            ResultAlertBox.Text = Locale.GetText(this, ResultAlertBox.Type == FlatAlertBox.AlertType.Success ? "Alert.Success" : "Alert.Failure");
        }

        /// <summary>
        /// Progress also comes from the deployers' worker threads. The values are copied at once,
        /// because the setup goes on changing the progress object it last sent.
        /// </summary>
        private void SetupProcess_SetupStatusUpdateEvent(object sender, SetupStatusUpdateEventArgs e)
        {
            var process = (SetupProcess)sender;
            SetupStatus status = e.Status;
            string phase = e.Phase.Name;
            int total = (int)e.Progress.Total;
            int currentOperation = (int)e.Progress.CurrentOperation;

            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => ShowSetupStatus(process, status, phase, total, currentOperation)));
            else
                ShowSetupStatus(process, status, phase, total, currentOperation);
        }

        private void ShowSetupStatus(SetupProcess process, SetupStatus status, string phase, int total, int currentOperation)
        {
            // Updates queued before the page was closed are dropped.
            if (process != setupProcess)
                return;

            phaseName = phase;
            // A failed installation leaves the bars where it stopped.
            if (status != SetupStatus.Failure)
            {
                TotalProgressBar.Value = total;
                CurrentProgressBar.Value = currentOperation;
            }

            if (status == SetupStatus.Success || status == SetupStatus.Failure)
            {
                setupProcess = null;
                process.SetupStatusUpdateEvent -= SetupProcess_SetupStatusUpdateEvent;

                // As DISMWrapper.Shutdown asks, DISM goes back to its own path when the setup ends.
                DISMWrapper.Shutdown();

                ResultAlertBox.Type = status == SetupStatus.Success ? FlatAlertBox.AlertType.Success : FlatAlertBox.AlertType.Error;
                ResultAlertBox.Visible = true;
            }

            OnLanguageChanged();
            if (status == SetupStatus.Success)
                SetStatusSuccess();
            else if (status == SetupStatus.Failure)
                SetStatusError();
        }

        /// <summary>
        /// Closing the program during an installation aborts it, which puts autorun back.
        /// </summary>
        public override async Task Close()
        {
            SetupProcess process = setupProcess;
            setupProcess = null;
            if (process != null)
            {
                process.SetupStatusUpdateEvent -= SetupProcess_SetupStatusUpdateEvent;
                Log.Warn("Aborting the installation...");
                await process.Abort();
            }

            await base.Close();
        }

        private FlatLabel InstallLabel;
        private FlatLabel PhaseLabel;
        private FlatLabel TotalProgressLabel;
        private FlatProgressBar TotalProgressBar;
        private FlatLabel CurrentProgressLabel;
        private FlatProgressBar CurrentProgressBar;
        private FlatAlertBox ResultAlertBox;

        private void InitializeComponent()
        {
            InstallLabel = new FlatLabel();
            PhaseLabel = new FlatLabel();
            TotalProgressLabel = new FlatLabel();
            TotalProgressBar = new FlatProgressBar();
            CurrentProgressLabel = new FlatLabel();
            CurrentProgressBar = new FlatProgressBar();
            ResultAlertBox = new FlatAlertBox();
            SuspendLayout();

            // InstallLabel
            InstallLabel.BackColor = Color.Transparent;
            InstallLabel.Font = new Font("Segoe UI", 24F, FontStyle.Regular, GraphicsUnit.Point, 238);
            InstallLabel.ForeColor = Color.White;
            InstallLabel.Location = new Point(0, 14);
            InstallLabel.Name = "InstallLabel";
            InstallLabel.Size = new Size(842, 45);
            InstallLabel.TabIndex = 0;
            InstallLabel.Text = "InstallLabel";
            InstallLabel.TextAlign = ContentAlignment.MiddleCenter;

            // PhaseLabel
            PhaseLabel.BackColor = Color.Transparent;
            PhaseLabel.Font = new Font("Segoe UI Semilight", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            PhaseLabel.ForeColor = Color.FromArgb(38, 173, 242);
            PhaseLabel.Location = new Point(121, 85);
            PhaseLabel.Name = "PhaseLabel";
            PhaseLabel.Size = new Size(600, 30);
            PhaseLabel.TabIndex = 1;

            // TotalProgressLabel
            TotalProgressLabel.BackColor = Color.Transparent;
            TotalProgressLabel.Font = new Font("Segoe UI Semilight", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            TotalProgressLabel.ForeColor = Color.White;
            TotalProgressLabel.Location = new Point(121, 135);
            TotalProgressLabel.Name = "TotalProgressLabel";
            TotalProgressLabel.Size = new Size(600, 22);
            TotalProgressLabel.TabIndex = 2;

            // TotalProgressBar
            TotalProgressBar.BaseColor = Color.FromArgb(37, 37, 38);
            TotalProgressBar.Location = new Point(121, 160);
            TotalProgressBar.Name = "TotalProgressBar";
            TotalProgressBar.ProgressColor = Color.FromArgb(38, 173, 242);
            TotalProgressBar.Size = new Size(600, 10);
            TotalProgressBar.TabIndex = 3;

            // CurrentProgressLabel
            CurrentProgressLabel.BackColor = Color.Transparent;
            CurrentProgressLabel.Font = new Font("Segoe UI Semilight", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 238);
            CurrentProgressLabel.ForeColor = Color.White;
            CurrentProgressLabel.Location = new Point(121, 190);
            CurrentProgressLabel.Name = "CurrentProgressLabel";
            CurrentProgressLabel.Size = new Size(600, 22);
            CurrentProgressLabel.TabIndex = 4;

            // CurrentProgressBar
            CurrentProgressBar.BaseColor = Color.FromArgb(37, 37, 38);
            CurrentProgressBar.Location = new Point(121, 215);
            CurrentProgressBar.Name = "CurrentProgressBar";
            CurrentProgressBar.ProgressColor = Color.FromArgb(38, 173, 242);
            CurrentProgressBar.Size = new Size(600, 10);
            CurrentProgressBar.TabIndex = 5;

            // ResultAlertBox
            ResultAlertBox.Location = new Point(121, 260);
            ResultAlertBox.Name = "ResultAlertBox";
            ResultAlertBox.Size = new Size(600, 60);
            ResultAlertBox.TabIndex = 6;
            ResultAlertBox.Visible = false;

            // InstallPage
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(ResultAlertBox);
            Controls.Add(CurrentProgressBar);
            Controls.Add(CurrentProgressLabel);
            Controls.Add(TotalProgressBar);
            Controls.Add(TotalProgressLabel);
            Controls.Add(PhaseLabel);
            Controls.Add(InstallLabel);
            Name = "InstallPage";
            ResumeLayout(false);
        }
    }
}
