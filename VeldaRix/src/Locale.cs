/*
 * Finds the language files in Constants.LanguagePath, keeps the data of the chosen language and of
 * the default language loaded, and looks up UI strings. LoadLanguages must run first: it fills
 * Languages and loads the default through LoadFallbackLanguage. SetLanguage or SetLanguageAuto
 * then loads the current data and raises LanguageChanged so listeners can re-read their texts.
 * GetText tries the current language, then the default, then returns MissingString, and expands
 * placeholders. The overloads taking an object use that object's runtime type name as the section.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using IniParser;
using IniParser.Model;

namespace VeldaRix {
    class Locale {
        public delegate void LanguageChangedHandler();
        /// <summary>
        /// Raised by SetLanguage after CurrentLanguage has been updated, so handlers already see
        /// the new language.
        /// </summary>
        public static event LanguageChangedHandler LanguageChanged;

        /// <summary>
        /// Filled by LoadLanguages and replaced there by a copy sorted by display name.
        /// </summary>
        public  static  List<Language>  Languages       = new List<Language>();
        public  static  Language        CurrentLanguage;

        public  static  readonly string MissingString   = "MISSING_STRING";

        private static IniData          CurrentLangData;

        private static Language         DefaultLang;
        private static IniData          DefaultLangData;

        private static readonly string  HeaderSection   = "VeldaRix lang file";
        private static readonly string  NewlineSeq      = "{n}";
        private static readonly string  AppNameSeq      = "{appname}";
        private static readonly string  ShortAppNameSeq = "{shortappname}";

        public static void LoadLanguages() {
            DirectoryInfo languagesDir  = new DirectoryInfo(Constants.LanguagePath);
            foreach (var file in languagesDir.GetFiles("*.lng")) {
                IniData fileData        = new FileIniDataParser().ReadFile(file.FullName, Encoding.UTF8);
                var langSectionData     = fileData[HeaderSection];
                // Only files whose header section has a Name key are listed, and others are
                // skipped without error; the code is the file name without extension, so
                // "it-IT.lng" gives "it-IT", and IsComplete is true only for the exact text "1".
                if (langSectionData["Name"] != null) {
                    string langCode     = Path.GetFileNameWithoutExtension(file.Name);
                    string langName     = fileData[HeaderSection]["Name"];
                    bool langIsComplete = fileData[HeaderSection]["IsComplete"] == "1";
                    Languages.Add(new Language(langCode, langName, langIsComplete));
                }
            }
            Languages       = Languages.OrderBy(lng => lng.Name).ToList();

            // An empty list throws here; a non-empty list still throws in LoadFallbackLanguage if
            // it lacks the default code.
            if (Languages.Count > 0) {
                LoadFallbackLanguage();
            } else {
                throw new Exception("No languages have been found!");
            }
        }

        public static void SetLanguage(Language lang) {
            // Language does not override Equals, so Contains compares references: only an instance
            // taken from Languages is accepted, and null or any other instance is ignored without
            // raising the event.
            if (Languages.Contains(lang)) {
                // The file is read again from disk on every call.
                CurrentLangData     = new FileIniDataParser().ReadFile(Path.Combine(Constants.LanguagePath, lang.Code + ".lng"), Encoding.UTF8);
                CurrentLanguage     = lang;
                LanguageChanged?.Invoke();
            }
        }

        public static void SetLanguageAuto() {
            // Tries three matches in order, e.g. culture "de-DE" against a file "de.lng": the
            // full-name test fails ("de" vs "de-DE"), the second test fails ("de" vs "de-DE"), and
            // the third matches ("de" vs "de"). Each language code must be at least two characters
            // long, because Substring(0, 2) throws on shorter ones.
            CultureInfo culture     = Thread.CurrentThread.CurrentUICulture;
            Language lang           = null;
            // Match with the full name (e.g. "it-IT", "de-DE")
            lang                    = Languages.FirstOrDefault(it => it.Code == culture.Name);
            if (lang == null) {
                // Match with the language name (e.g. "it", "de")
                lang                = Languages.FirstOrDefault(it => it.Code.Substring(0, 2) == culture.Name);
            }
            if (lang == null) {
                // Match with the partial language name (e.g. "zh" for "zh-Hans" and "zh-Hant")
                lang                = Languages.FirstOrDefault(it => it.Code.Substring(0, 2) == culture.Name.Substring(0, 2));
            }
            // With no match the default language is used, which LoadLanguages has already
            // confirmed exists.
            SetLanguage(lang == null ? DefaultLang : lang);
        }

        public static void LoadFallbackLanguage() {
            // Constants.DefaultLang must equal one of the codes found; otherwise the exception
            // below stops loading.
            DefaultLang             = Languages.FirstOrDefault(lng => lng.Code == Constants.DefaultLang);
            if (DefaultLang != null) {
                DefaultLangData     = new FileIniDataParser().ReadFile(Path.Combine(Constants.LanguagePath, DefaultLang.Code + ".lng"), Encoding.UTF8);
            } else {
                throw new Exception(Constants.DefaultLang + " language not found!");
            }
        }
        
        public static string GetText(string section, string text) {
            // Needs both SetLanguage and LoadFallbackLanguage to have run, since CurrentLangData
            // and DefaultLangData are null until then.
            string sectionValue     = CurrentLangData[section][text];
            string sectionValueBack = DefaultLangData[section][text];

            // A key present in the current file wins; e.g. a key only in the default file returns
            // the default text, and a key in neither returns "MISSING_STRING".
            string ret              = sectionValue != null
                                        ? sectionValue
                                        : sectionValueBack != null
                                          ? sectionValueBack
                                          : MissingString;

            // The app-name and newline tokens are replaced before the String.Format overloads run,
            // so their braces never reach Format as format items.
            ret                     = ret.Replace(AppNameSeq, Constants.AppName);
            ret                     = ret.Replace(ShortAppNameSeq, Constants.ShortAppName);
            ret                     = ret.Replace(NewlineSeq, Environment.NewLine);
            return ret;
        }

        public static string GetText(string section, string text, object substitute) {
            // The text from the lookup serves as the format string, so "{0}" in a language string
            // receives the substitute.
            return String.Format(GetText(section, text), substitute);
        }

        public static string GetText(string section, string text, params object[] substitutes) {
            return String.Format(GetText(section, text), substitutes);
        }

        public static string GetText(object obj, string text) {
            // The section is the runtime type name, so a page subclass reads from a section named
            // after itself, not after UIPage.
            return GetText(obj.GetType().Name, text);
        }

        public static string GetText(object obj, string text, object substitute) {
            return String.Format(GetText(obj, text), substitute);
        }

        public static string GetText(object obj, string text, params object[] substitutes) {
            return String.Format(GetText(obj, text), substitutes);
        }
    }

    /// <summary>
    /// Describes one language file: Code is the file name without extension, Name the display name,
    /// and IsComplete the header flag.
    /// </summary>
    class Language {
        public string Code       { get; set; }
        public string Name       { get; set; }
        public bool   IsComplete { get; set; }

        public Language(string code, string name, bool iscomplete) {
            Code         = code;
            Name         = name;
            IsComplete   = iscomplete;
        }
    }
}
