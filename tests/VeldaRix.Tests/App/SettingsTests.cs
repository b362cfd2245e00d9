/*
 * Writes a language file with a single translated text and checks Locale's lookup. In that text,
 * {n} is replaced with a line break and {shortappname} with the short app name. Texts absent from
 * the file fall back to English, and an unknown key gives Locale.MissingString. The finally block
 * deletes the file and reselects the default language.
 */
using System;
using System.IO;
using Xunit;

namespace VeldaRix.Tests.App
{
    public class SettingsTests
    {
        [Fact]
        public void LocaleFallsBackToEnglishAndReplacesItsPlaceholders()
        {
            string path = Path.Combine(Constants.LanguagePath, "xx-XX.lng");
            File.WriteAllText(path, "[VeldaRix lang file]\nName = Test\n\n[MainWindow]\nBackBtn = Zurück{n}{shortappname}\n");
            try
            {
                Locale.Languages.Clear();
                Locale.LoadLanguages();
                Locale.SetLanguage(Locale.Languages.Find(language => language.Code == "xx-XX"));

                Assert.Equal("Zurück" + Environment.NewLine + Constants.ShortAppName, Locale.GetText("MainWindow", "BackBtn"));
                Assert.Equal("Next", Locale.GetText("MainWindow", "NextBtn"));
                // WindowTitle is not in the test file, so the expected app name comes from the
                // English fallback.
                Assert.Equal(Constants.AppName, Locale.GetText("MainWindow", "WindowTitle"));
                Assert.Equal(Locale.MissingString, Locale.GetText("MainWindow", "NoSuchText"));
            }
            finally
            {
                File.Delete(path);
                Locale.Languages.Clear();
                Locale.LoadLanguages();
                Locale.SetLanguage(Locale.Languages.Find(language => language.Code == Constants.DefaultLang));
            }
        }
    }
}
