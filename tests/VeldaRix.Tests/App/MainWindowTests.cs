using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Tests.FlatUI;
using VeldaRix.Tests.Pages;
using VeldaRix.Windows;
using VeldaRix.Wrappers;
using Xunit;

namespace VeldaRix.Tests.App
{
    public class MainWindowTests
    {
        [Fact]
        public void StartsOnTheBoardPageAndTranslatesItAtOnce()
        {
            UiThread.Run(() =>
            {
                // A second language whose texts are the English ones marked, so every text can be told.
                string englishPath = Path.Combine(Constants.LanguagePath, "en-US.lng");
                string testPath = Path.Combine(Constants.LanguagePath, "xx-XX.lng");
                File.WriteAllLines(testPath, File.ReadAllLines(englishPath)
                    .Select(line => line.Contains(" = ") && !line.StartsWith("Name") ? line.Replace(" = ", " = [xx] ") : line)
                    .Select(line => line.StartsWith("Name") ? "Name = Test" : line));
                Locale.Languages.Clear();
                var window = new MainWindow();
                try
                {
                    window.Show();
                    Pointer.Pump(300);

                    var boardPage = PageHost.Find<UIPage>(window, "SelectDevicePage");
                    Assert.True(boardPage.Visible);
                    var nextButton = PageHost.Find<FlatButton>(window, "NextBtn");
                    Assert.False(nextButton.Enabled);
                    PageHost.Find<FlatAdvancedListBox>(boardPage, "DevicesListBox").SelectedIndex = 1;
                    Assert.True(nextButton.Enabled);

                    var languages = PageHost.Find<FlatComboBox>(window, "LanguageCombo");
                    languages.SelectedIndex = Locale.Languages.FindIndex(language => language.Code == "xx-XX");
                    var texts = boardPage.Controls.OfType<Label>().Select(label => label.Text)
                        .Concat(window.Controls.OfType<FlatButton>().Select(button => button.Text))
                        .Concat(PageHost.Find<FlatAdvancedListBox>(boardPage, "DevicesListBox").Items.Cast<FlatAdvancedListBoxItem>().Select(item => item.Description.Text))
                        .Append(window.Text);
                    Assert.All(texts, text => Assert.StartsWith("[xx]", text));
                }
                finally
                {
                    // Closing closes the pages first: it ends here, before the next test.
                    window.Close();
                    while (!window.IsDisposed)
                        Pointer.Pump(100);
                    DISMWrapper.Initialize();
                    File.Delete(testPath);
                    Locale.Languages.Clear();
                    Locale.LoadLanguages();
                    Locale.SetLanguage(Locale.Languages.Find(language => language.Code == Constants.DefaultLang));
                }
            });
        }
    }
}
