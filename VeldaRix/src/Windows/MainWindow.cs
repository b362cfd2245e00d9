using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NLog;
using VeldaRix.Pages;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Wrappers;

namespace VeldaRix.Windows
{
    /// <summary>
    /// The wizard: hosts the pages in order, moves between them with Back and Next, and owns the
    /// start and the end of the program (settings, languages, DISM, update check).
    /// </summary>
    public partial class MainWindow : VeldaRix.FlatUI.Forms.FlatForm
    {
        private static Logger Log = LogManager.GetCurrentClassLogger();

        private readonly Installation CurrentInstallation = new Installation();
        private readonly List<UIPage> Pages;

        /// <summary>
        /// The pages shown before the current one, so Back returns to them and not to the pages
        /// that chose by themselves without being shown.
        /// </summary>
        private readonly Stack<UIPage> ShownPages = new Stack<UIPage>();
        private UIPage CurrentPage;

        /// <summary>
        /// True while the current page was entered to choose by itself, until it moves on.
        /// </summary>
        private bool CurrentPageAutoSelection;
        private bool PagesClosed;

        public MainWindow()
        {
            InitializeComponent();

            Log.Info("{0} {1} is starting...", Constants.ShortAppName, VersionManager.GetLocalRawVersionString());
            Config.Load();
            // A settings file created from scratch lacks the key that the pages read.
            if (Config.Read("WizardBasicMode") == null)
                Config.WriteBool("WizardBasicMode", false);

            Locale.LoadLanguages();
            Locale.SetLanguageAuto();
            VersionManager.LoadLocalVersion();
            DISMWrapper.Initialize();

            Pages = new List<UIPage>
            {
                new SelectDevicePage(),
                new SelectImagePage(),
                new SelectDiskPage(),
                new SelectDriversPage(),
                new SelectUEFIPage(),
                new SetupConfigurationPage(),
                new InstallPage(),
            };
            foreach (UIPage page in Pages)
            {
                page.CurrentInstallation = CurrentInstallation;
                page.Visible = false;
                page.StatusChangedEvent += Page_StatusChangedEvent;
                PagesPanel.Controls.Add(page);
            }

            foreach (Language language in Locale.Languages)
                LanguageCombo.Items.Add(language.Name);
            LanguageCombo.SelectedIndex = Locale.Languages.IndexOf(Locale.CurrentLanguage);

            Locale.LanguageChanged += OnLanguageChanged;
            OnLanguageChanged();
        }

        private async void MainWindow_Load(object sender, EventArgs e)
        {
            EnterPage(Pages[0], true);

            if (await VersionManager.CheckUpdateAvailable())
            {
                using (var updateNotifyWindow = new UpdateNotifyWindow())
                    updateNotifyWindow.ShowDialog(this);
            }
        }

        private void OnLanguageChanged()
        {
            Text = Locale.GetText(this, "WindowTitle");
            // The title bar is painted by the window itself.
            Invalidate();
            BackBtn.Text = Locale.GetText(this, nameof(BackBtn));
            UpdateNavigation();
        }

        private void LanguageCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (LanguageCombo.SelectedIndex >= 0)
                Locale.SetLanguage(Locale.Languages[LanguageCombo.SelectedIndex]);
        }

        #region Page Navigation
        /// <summary>
        /// Going forward, a page that can choose by itself (AutoSelection) does so and the wizard
        /// moves on once it reports success; it is not shown at all when ShowOnAutoSelection is
        /// false. Both are read before NavEnter, which may change what they answer.
        /// </summary>
        private void EnterPage(UIPage page, bool forward)
        {
            if (CurrentPage != null)
            {
                CurrentPage.NavLeave();
                if (forward && CurrentPage.Visible)
                    ShownPages.Push(CurrentPage);
                CurrentPage.Visible = false;
            }

            CurrentPage = page;
            // Pages initialize on their first load, but a page that is not shown never loads.
            if (!page.IsInitialized)
                page.Initialize();

            bool autoSelection = forward && page.AutoSelection;
            bool show = !autoSelection || page.ShowOnAutoSelection;
            CurrentPageAutoSelection = autoSelection;
            Log.Debug("Entering {0} (auto selection: {1}, shown: {2})", page.GetType().Name, autoSelection, show);

            if (show)
            {
                page.Visible = true;
                page.BringToFront();
            }

            page.NavEnter();
            UpdateNavigation();

            if (autoSelection && (!show || page.Status == UIStatus.Success))
                MoveOnAutomatically();
        }

        private void MoveOnAutomatically()
        {
            if (!CurrentPageAutoSelection || NextPage == null)
                return;

            CurrentPageAutoSelection = false;
            UIPage nextPage = NextPage;
            BeginInvoke(new MethodInvoker(() => EnterPage(nextPage, true)));
        }

        private UIPage NextPage => Pages.ElementAtOrDefault(Pages.IndexOf(CurrentPage) + 1);

        private bool PageIsBusy => CurrentPage != null &&
            (CurrentPage.Status == UIStatus.TaskInProgress || CurrentPage.Status == UIStatus.CriticalTaskInProgress);

        /// <summary>
        /// Next needs a page whose selection is done; nothing moves while the page is busy.
        /// </summary>
        private void UpdateNavigation()
        {
            if (CurrentPage == null)
                return;

            NextBtn.Text = Locale.GetText(this, NextPage is InstallPage ? "InstallBtn" : nameof(NextBtn));
            BackBtn.Enabled = ShownPages.Count > 0 && !PageIsBusy;
            NextBtn.Enabled = NextPage != null && CurrentPage.SelectionOk && !PageIsBusy;
            LanguageCombo.Enabled = !PageIsBusy;
        }

        private void Page_StatusChangedEvent(object sender, UIStatusChangedEventArgs e)
        {
            if (sender != CurrentPage)
                return;

            UpdateNavigation();
            if (e.Status == UIStatus.Success)
                MoveOnAutomatically();
        }

        private void NextBtn_Click(object sender, EventArgs e)
        {
            if (NextBtn.Enabled)
                EnterPage(NextPage, true);
        }

        private void BackBtn_Click(object sender, EventArgs e)
        {
            if (BackBtn.Enabled)
                EnterPage(ShownPages.Pop(), false);
        }
        #endregion Page Navigation

        /// <summary>
        /// Closing waits for every opened page to close (which aborts a running installation and
        /// writes the page settings), then shuts DISM down and saves the settings.
        /// </summary>
        protected override async void OnFormClosing(FormClosingEventArgs e)
        {
            if (PagesClosed)
            {
                base.OnFormClosing(e);
                return;
            }

            e.Cancel = true;
            try
            {
                foreach (UIPage page in Pages.Where(page => page.IsInitialized))
                    await page.Close();

                DISMWrapper.Shutdown();
                Config.Save();
                Log.Info("Bye!");
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            PagesClosed = true;
            Close();
        }
    }
}
