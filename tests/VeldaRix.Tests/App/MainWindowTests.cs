/*
 * Runs the program's main window on the UI thread next to a PageHost whose timer answers any
 * dialog the window opens. WithMainWindow sets up and tears down each run and is also called from
 * UpdateCheckTests and BasicModeTests. The first test writes a marked copy of the English language
 * file and checks that choosing it retranslates the board page, the window's buttons and its title
 * at once. The second test edits the configuration page, lets the window close, and reads back the
 * settings that closing stored. Teardown reloads the languages and selects the default one, so the
 * next test starts in English.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Pages;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Tests.FlatUI;
using VeldaRix.Tests.Pages;
using VeldaRix.Windows;
using VeldaRix.Wrappers;
using Xunit;

namespace VeldaRix.Tests.App
{
    public class MainWindowTests
    {
        /// <summary>
        /// Starts the program's window beside a host that answers its dialogs, and closes it after
        /// the test, before the next one.
        /// </summary>
        internal static void WithMainWindow(Action<MainWindow, PageHost> test)
        {
            UiThread.Run(() =>
            {
                Locale.Languages.Clear();
                // The host exists before the window, so a dialog the window opens while starting
                // is caught by the host's timer. With no answer queued, the host closes the dialog
                // and records it as its type name followed by a colon.
                var host = new PageHost();
                var window = new MainWindow();
                try
                {
                    window.Show();
                    // Gives the shown window 300 ms of message handling before the test reads its
                    // controls.
                    Pointer.Pump(300);
                    test(window, host);
                }
                finally
                {
                    // Closing closes the pages first: it ends here, before the next test.
                    window.Close();
                    // Pumps messages in 100 ms steps until the window is disposed, for up to 30
                    // seconds; no answers are queued, so disposal alone ends the wait.
                    host.WaitUntil(() => window.IsDisposed);
                    host.Dispose();
                    // After the window is gone, shared state is rebuilt for the next test: the
                    // DISM wrapper is initialized again and the language list is emptied, reloaded
                    // and set to the default language.
                    DISMWrapper.Initialize();
                    Locale.Languages.Clear();
                    Locale.LoadLanguages();
                    Locale.SetLanguage(Locale.Languages.Find(language => language.Code == Constants.DefaultLang));
                }
            });
        }

        [Fact]
        public void StartsOnTheBoardPageAndTranslatesItAtOnce()
        {
            // A second language whose texts are the English ones marked, so every text can be told.
            string englishPath = Path.Combine(Constants.LanguagePath, "en-US.lng");
            string testPath = Path.Combine(Constants.LanguagePath, "xx-XX.lng");
            // Marks every text line except the Name line, so "NextBtn = Next" becomes "NextBtn =
            // [xx] Next", and renames the language to Test. Lines without " = ", such as section
            // headers, are copied unchanged.
            File.WriteAllLines(testPath, File.ReadAllLines(englishPath)
                .Select(line => line.Contains(" = ") && !line.StartsWith("Name") ? line.Replace(" = ", " = [xx] ") : line)
                .Select(line => line.StartsWith("Name") ? "Name = Test" : line));
            // The file is written before the window starts, because the test only looks the
            // language up in Locale.Languages and never loads it itself.
            WithMainWindow((window, host) =>
            {
                try
                {
                    var boardPage = PageHost.Find<UIPage>(window, "SelectDevicePage");
                    Assert.True(boardPage.Visible);
                    var nextButton = PageHost.Find<FlatButton>(window, "NextBtn");
                    // Next stays disabled until a device is chosen in the list; choosing one
                    // enables it.
                    Assert.False(nextButton.Enabled);
                    PageHost.Find<FlatAdvancedListBox>(boardPage, "DevicesListBox").SelectedIndex = 1;
                    Assert.True(nextButton.Enabled);

                    var languages = PageHost.Find<FlatComboBox>(window, "LanguageCombo");
                    // The texts are read with no pump after the selection, so the translation must
                    // happen inside the selection change itself.
                    languages.SelectedIndex = Locale.Languages.FindIndex(language => language.Code == "xx-XX");
                    // Collects the board page's labels, the window's own flat buttons, the
                    // descriptions of the device list's items, and the window title; each must
                    // start with the marker.
                    var texts = boardPage.Controls.OfType<Label>().Select(label => label.Text)
                        .Concat(window.Controls.OfType<FlatButton>().Select(button => button.Text))
                        .Concat(PageHost.Find<FlatAdvancedListBox>(boardPage, "DevicesListBox").Items.Cast<FlatAdvancedListBoxItem>().Select(item => item.Description.Text))
                        .Append(window.Text);
                    Assert.All(texts, text => Assert.StartsWith("[xx]", text));
                }
                finally
                {
                    // This finally block runs before WithMainWindow's teardown, so the reload
                    // there no longer finds the test language.
                    File.Delete(testPath);
                }
            });
        }

        [Fact]
        public void ClosingClosesThePagesAndSavesTheSettings()
        {
            // The page is held outside the lambda so that it can still be inspected after the
            // window has closed.
            SetupConfigurationPage page = null;
            try
            {
                WithMainWindow((window, host) =>
                {
                    page = PageHost.Find<SetupConfigurationPage>(window, "SetupConfigurationPage");
                    page.CurrentInstallation.Device = PageHost.Board;
                    page.CurrentInstallation.Image = new Image("install.wim", Image.ImageType.WIM);
                    page.CurrentInstallation.UEFIPackage = SetupConfigurationPageTests.NewUefiPackage();
                    page.Initialize();
                    page.NavEnter();
                    // The settings are only changed through the controls here; nothing saves them
                    // in the test before the window closes.
                    PageHost.Find<FlatCheckBox>(page, "SaveConfigOnExitCheck").Checked = true;
                    PageHost.Find<FlatNumeric>(page, "MemoryLimitEditor").Value = 1536;
                });
                Config.Load();

                // Closing the window must have closed the page as well, leaving it uninitialized.
                Assert.False(page.IsInitialized);
                Assert.Equal("1", Config.Read("SaveConfigOnExit"));
                Assert.Equal("1536", Config.Read("MemoryLimit"));
            }
            finally
            {
                // Turns the setting back off and saves it, so the tick made in this test does not
                // carry into later tests.
                Config.WriteBool("SaveConfigOnExit", false);
                Config.Save();
            }
        }
    }
}
