/*
 * Base for zip packages: it records the archive path, extracts the archive to a directory, and
 * checks the result through each subclass's CheckIfValid. ExtractedPath is set either by the
 * two-argument constructor or by a successful ExtractToDir, and Verify relies on it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.IO.Compression;
using NLog;
using VeldaRix.Utils.Filesystem;
using VeldaRix.Exceptions;

namespace VeldaRix.Setup.Prerequisites
{
    public abstract class Package
    {
        private static Logger Log = LogManager.GetCurrentClassLogger();

        public static readonly string FileExtension = ".zip";

        public string FilePath { get; private set; }
        public string ExtractedPath { get; private set; }

        public Package(string path)
        {
            FilePath = path;
        }

        public Package(string path, string extractedPath)
        {
            FilePath = path;
            ExtractedPath = extractedPath;
        }

        /// <summary>
        /// Empties a non-empty target directory first, so extraction does not collide with existing
        /// files. Any failure is rethrown as a plain Exception naming the path, and ExtractedPath
        /// changes only on success.
        /// </summary>
        public async Task ExtractToDir(string path)
        {
            await Task.Run(() =>
            {
                try
                {
                    Log.Debug($"Extracting the package to: {path}");

                    if (!FileUtils.IsDirectoryEmpty(path))
                        FileUtils.RecursiveDelete(new DirectoryInfo(path));

                    ZipFile.ExtractToDirectory(FilePath, path);
                    Log.Debug($"The package has been extracted to: {path}");
                    ExtractedPath = path;
                }
                catch
                {
                    throw new Exception($"The package couldn't be extracted to: {path}");
                }
            });
        }

        /// <summary>
        /// Turns a false CheckIfValid result into a FileException, which PackageExceptionDialog
        /// reports with its invalid-package message.
        /// </summary>
        public async Task Verify()
        {
            if (!await CheckIfValid())
                throw new FileException("The package is invalid/unsupported!");
        }

        public abstract Task<bool> CheckIfValid();
    }
}
