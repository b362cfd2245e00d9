/*
 * Keeps the application's settings in memory as one INI section, read from and written back to the
 * file at Constants.ConfigFile. Load must run before Read, ReadBool, Write or WriteBool, because
 * they all index the shared Data. Writes stay in memory until Save rewrites the whole file, and
 * booleans are stored as the text "0" or "1".
 */
using System;
using IniParser;
using IniParser.Model;
using NLog;

namespace VeldaRix {
    class Config {
        private static Logger Log                                 = LogManager.GetCurrentClassLogger();
        private static IniData Data;
        private static readonly string HeaderSection             = "VeldaRix Configuration File";
        
        public static void Load() {
            // When the file is missing, a file holding only the header section is created, so the
            // parse below yields the section that Read and the debug loop index.
            if (!System.IO.File.Exists(Constants.ConfigFile)) {
                System.IO.File.WriteAllText(Constants.ConfigFile, "[" + HeaderSection + "]");
            }

            Data = new FileIniDataParser().ReadFile(Constants.ConfigFile);

            Log.Debug("Loaded configuration file:");
            foreach (var key in Data[HeaderSection]) {
                Log.Debug("  {0}: {1}", key.KeyName, key.Value);
            }
        }

        public static void Save() {
            new FileIniDataParser().WriteFile(Constants.ConfigFile, Data);
        }

        /// <summary>
        /// Returns the property value, or null if the property is not found
        /// </summary>
        /// <param name="property"></param>
        public static string Read(string property) {
            return Data[HeaderSection][property];
        }

        public static bool ReadBool(string property) {
            var value       = Read(property);
            if (String.IsNullOrEmpty(value)) {
                throw new FormatException("The property value is null or empty!");
            }
            // The value goes through Int16 first, so "1" gives true and "0" gives false, any other
            // integer such as "2" also gives true, and text such as "true" makes ToInt16 throw
            // FormatException.
            return Convert.ToBoolean(Convert.ToInt16(value));
        }

        public static void Write(string property, string value) {
            Data[HeaderSection][property] = value;
        }
        
        public static void WriteBool(string property, bool value) {
            // true becomes 1 and then "1", the form ReadBool parses back.
            Write(property, Convert.ToInt16(value).ToString());
        }
    }
}
