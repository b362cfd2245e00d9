using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using StandInServer;
using VeldaRix.Wrappers;

namespace VeldaRix.Tests
{
    /// <summary>
    /// What the program finds when it starts, made once for the whole run: a stand-in machine
    /// folder as the working directory, the stand-in server and its folders, a registry of its own,
    /// fresh settings, the languages, and DISM initialized.
    /// </summary>
    static class TestEnvironment
    {
        public static string RepositoryPath { get; private set; }
        public static string RootPath { get; private set; }
        public static string MachinePath { get; private set; }
        public static string SitePath { get; private set; }
        public static string ReleasesPath { get; private set; }
        public static Server Server { get; private set; }

        /// <summary>
        /// Runs before any test touches the program, since its addresses are read once.
        /// </summary>
        public static void SetUp()
        {
            UiThread.Start();
            RepositoryPath = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(RepositoryPath, "VeldaRix.slnx")))
                RepositoryPath = Path.GetDirectoryName(RepositoryPath.TrimEnd('/'));

            RootPath = Path.Combine(Path.GetTempPath(), "veldarix-tests-" + Process.GetCurrentProcess().Id);
            SitePath = Path.Combine(RootPath, "site");
            ReleasesPath = Path.Combine(RootPath, "releases");
            Directory.CreateDirectory(SitePath);
            Directory.CreateDirectory(ReleasesPath);
            // xunit runs the tests in the test build folder, so that folder is the machine.
            MachinePath = AppDomain.CurrentDomain.BaseDirectory;
            ClearMachine();
            Run("bash", Path.Combine(RepositoryPath, "stubs", "machine.sh") + " " + MachinePath);
            Directory.SetCurrentDirectory(MachinePath);

            Server = new Server(SitePath, ReleasesPath);
            Server.Start();
            Environment.SetEnvironmentVariable("VELDARIX_SITE_ADDRESS", Server.BaseAddress);
            Environment.SetEnvironmentVariable("VELDARIX_GITHUB_API_ADDRESS", Server.BaseAddress);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(RootPath, "registry"));
            SetUpProgram();
        }

        /// <summary>
        /// Apart from SetUp, because the runtime may initialize the classes a method uses as soon as
        /// it compiles the method, before the addresses above are set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetUpProgram()
        {
            File.WriteAllText(Constants.ConfigFile, "[VeldaRix Configuration File]\nWizardBasicMode = 0\n");
            Config.Load();
            Locale.LoadLanguages();
            Locale.SetLanguage(Locale.Languages.First(language => language.Code == Constants.DefaultLang));
            DISMWrapper.Initialize();
        }

        public static void TearDown()
        {
            Server.Stop();
            ClearMachine();
            Directory.Delete(RootPath, true);
        }

        /// <summary>
        /// Removes the disks, their partitions and the drive letters of an earlier run.
        /// </summary>
        private static void ClearMachine()
        {
            foreach (string entry in Directory.GetFileSystemEntries(MachinePath))
            {
                string name = Path.GetFileName(entry);
                if (!name.StartsWith(@"\\.\PhysicalDrive") && !(name.Length > 2 && name[1] == ':' && name[2] == '\\'))
                    continue;
                if (Directory.Exists(entry) && !File.GetAttributes(entry).HasFlag(FileAttributes.ReparsePoint))
                    Directory.Delete(entry, true);
                else
                    File.Delete(entry);
            }
        }

        /// <summary>
        /// Runs a command line tool and returns its output; fails when it fails.
        /// </summary>
        public static string Run(string fileName, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new Exception($"{fileName} {arguments} has returned {process.ExitCode}");
                return output;
            }
        }

        /// <summary>
        /// Adds the folder to the WIM (made when missing) as an ARM64 Windows image of the build.
        /// </summary>
        public static void Capture(string tree, string wim, string name, string build = "22631")
        {
            Run(File.Exists(wim) ? "wimappend" : "wimcapture", $"\"{tree}\" \"{wim}\" \"{name}\" --image-property WINDOWS/ARCH=12 --image-property WINDOWS/VERSION/MAJOR=10 " +
                $"--image-property WINDOWS/VERSION/BUILD={build} --image-property WINDOWS/EDITIONID=Professional --image-property WINDOWS/LANGUAGES/LANGUAGE=en-US");
        }

        /// <summary>
        /// Makes the zip at path holding the given files, each containing the text and its own name.
        /// </summary>
        public static string MakeZip(string path, string text, params string[] files)
        {
            string source = Path.Combine(RootPath, Path.GetFileName(path) + ".files");
            foreach (string file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(source, file)));
                File.WriteAllText(Path.Combine(source, file), text + file);
            }
            ZipFile.CreateFromDirectory(source, path);
            Directory.Delete(source, true);
            return path;
        }
    }
}
