/*
 * Keeps a local boot package archive in the boot package resource folder in step with the copy on
 * the server. Verify is the entry point. It downloads the archive when it is absent. Otherwise it
 * asks IsRemoteHashChanged, which compares the MD5 text served by the server with the MD5 of the
 * local zip, and on a difference it clears the folder and downloads again. Download saves the zip
 * into the same folder it extracts into, so afterwards that folder holds both the archive and its
 * contents.
 */
using System;
using System.Threading.Tasks;
using System.Net;
using System.IO;
using System.IO.Compression;
using NLog;
using VeldaRix.Utils;
using VeldaRix.Exceptions;

namespace VeldaRix
{
    class BootPackage
    {
        /// <summary>
        /// Base URL of the server folder, combined with "md5.php" for the remote hash and with
        /// "rpiutils.zip" for the archive itself.
        /// </summary>
        public static readonly string BootPkgAddress = Constants.SiteAddress + "dldserv/bootpkg/";
        
        private static Logger Log = LogManager.GetCurrentClassLogger();

        public static async Task<bool> IsRemoteHashChanged()
        {
            // Both results are set inside the Task.Run lambda and read after the await, because
            // the lambda itself returns nothing.
            var IsRemoteHashChanged = true;
            var IsWebServerError = false;

            await Task.Run(() =>
            {
                var md5_web_string = String.Empty;

                Log.Info("Verifying the boot package...");

                // get the remote package's hash code
                try
                {
                    using (WebClient wc = new WebClient())
                        md5_web_string = wc.DownloadString(Path.Combine(BootPkgAddress, "md5.php"));
                }
                catch (Exception)
                {
                    // A failed request is tolerated only when a local zip exists. The flag then
                    // steers the comparison below toward keeping the local package instead of
                    // forcing a download, and the remote string stays empty.
                    if (!File.Exists(Path.Combine(Constants.ResBootPackagePath, "rpiutils.zip")))
                        throw new WebException("The server returned an error!");
                    else
                        IsWebServerError = true;
                }

                // get the local package's hash code
                string md5_local_string;
                try
                {
                    // Any failure while hashing, a missing local zip included, surfaces as the
                    // FileException below.
                    md5_local_string = FileUtils.CalculateMD5(Path.Combine(Constants.ResBootPackagePath, "rpiutils.zip"));
                }
                catch
                {
                    throw new FileException("The MD5 hash of the local file couldn't be obtained!");
                }

                // compare md5 strings
                if (md5_local_string == md5_web_string)
                {
                    IsRemoteHashChanged = false;
                    Log.Info("The local boot package is up to date!");
                }
                else
                {
                    // An empty remote string never equals a real hash, so a failed request always
                    // lands in this branch. A reply containing "Warning" or an earlier request
                    // failure yields false and keeps the local package. Only a clean reply that
                    // differs from the local hash yields true.
                    if (md5_web_string.Contains("Warning") | IsWebServerError)
                    {
                        IsRemoteHashChanged = false;
                        Log.Warn("The server returned an error while checking the MD5 hash of the remote boot package.");
                        Log.Info("The setup will continue with the local boot package.");
                    }
                    else
                    {
                        IsRemoteHashChanged = true;
                        Log.Info("The local boot package is outdated!");
                    }
                }
            });
            return IsRemoteHashChanged;
        }
        public static async Task Download()
        {
            await Task.Run(() =>
            {
                Log.Info("Downloading the boot package from server...");
                try
                {
                    using (WebClient webClient = new WebClient())
                        webClient.DownloadFile(Path.Combine(BootPkgAddress, "rpiutils.zip"), Path.Combine(Constants.ResBootPackagePath, "rpiutils.zip"));
                    // Extraction goes into the folder that also holds the zip.
                    // ZipFile.ExtractToDirectory fails when a target file already exists, so
                    // Verify empties the folder before each call.
                    ZipFile.ExtractToDirectory(Path.Combine(Constants.ResBootPackagePath, "rpiutils.zip"), Constants.ResBootPackagePath);
                    Log.Info("The boot package has been downloaded!");
                }
                catch
                {
                    // Any failure in either the download or the extraction is rethrown as a
                    // WebException carrying this message.
                    throw new WebException("The boot package couldn't be downloaded!");
                }
            });
        }
        public static async Task Verify()
        {
            await Task.Run(async () =>
            {
                if (!File.Exists(Path.Combine(Constants.ResBootPackagePath, "rpiutils.zip")))
                {
                    // With no zip present, leftover extracted files are removed first so the
                    // extraction inside Download does not collide with them.
                    if (!FileUtils.IsDirectoryEmpty(Constants.ResBootPackagePath))
                        await FileUtils.RecursiveDeleteAsync(new DirectoryInfo(Constants.ResBootPackagePath));
                    await Download();
                }
                else if (await BootPackage.IsRemoteHashChanged() == true)
                {
                    // Reached only when the zip exists and the server reports a different hash. A
                    // server error returns false above and leaves the package untouched.
                    await FileUtils.RecursiveDeleteAsync(new DirectoryInfo(Constants.ResBootPackagePath));
                    await Download();
                }
            });
        }
    }
}
