using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Windows;
using VeldaRix.Wrappers;
using Xunit;

namespace VeldaRix.Tests.App
{
    public class MainWindowTests
    {
        /// <summary>
        /// Lets the window handle what is queued for it, as its message loop would.
        /// </summary>
        private static void Pump(int milliseconds = 300)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
                Application.DoEvents();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void StartsOnTheBoardPageAndTranslatesItAtOnce()
        {
            // A second language whose texts are the English ones marked, so every text can be told.
            string englishPath = Path.Combine(Constants.LanguagePath, "en-US.lng");
            string testPath = Path.Combine(Constants.LanguagePath, "xx-XX.lng");
            File.WriteAllLines(testPath, File.ReadAllLines(englishPath)
                .Select(line => line.Contains(" = ") && !line.StartsWith("Name") ? line.Replace(" = ", " = [xx] ") : line)
                .Select(line => line.StartsWith("Name") ? "Name = Test" : line));
            Locale.Languages.Clear();
            var window = new MainWindow();
            var context = new WindowContext(window);
            try
            {
                window.Show();
                Pump();

                var boardPage = Find<UIPage>(window, "SelectDevicePage");
                Assert.True(boardPage.Visible);
                var nextButton = Find<FlatButton>(window, "NextBtn");
                Assert.False(nextButton.Enabled);
                Find<FlatAdvancedListBox>(boardPage, "DevicesListBox").SelectedIndex = 1;
                Assert.True(nextButton.Enabled);

                var languages = Find<FlatComboBox>(window, "LanguageCombo");
                languages.SelectedIndex = Locale.Languages.FindIndex(language => language.Code == "xx-XX");
                var texts = boardPage.Controls.OfType<Label>().Select(label => label.Text)
                    .Concat(window.Controls.OfType<FlatButton>().Select(button => button.Text))
                    .Concat(Find<FlatAdvancedListBox>(boardPage, "DevicesListBox").Items.Cast<FlatAdvancedListBoxItem>().Select(item => item.Description.Text))
                    .Append(window.Text);
                Assert.All(texts, text => Assert.StartsWith("[xx]", text));
            }
            finally
            {
                window.Close();
                Pump();
                context.Dispose();
                DISMWrapper.Initialize();
                File.Delete(testPath);
                Locale.Languages.Clear();
                Locale.LoadLanguages();
                Locale.SetLanguage(Locale.Languages.Find(language => language.Code == Constants.DefaultLang));
            }
        }
    }
}
