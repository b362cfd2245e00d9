using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using NLog;

namespace VeldaRix.Utils
{
    /// <summary>
    /// Keeps a folder filled with the extracted zip asset of a GitHub repository's latest release.
    /// The release's tag is recorded in a file beside the folder ("folder.tag"), never inside it,
    /// because the folder's files are used as they are.
    /// </summary>
    public class GithubReleasesManager
    {
        private static Logger Log = LogManager.GetCurrentClassLogger();

        private static readonly string ApiAddress = Environment.GetEnvironmentVariable("VELDARIX_GITHUB_API_ADDRESS") ?? "https://api.github.com/";

        private readonly string localPath;
        private readonly string repository;
        private readonly string tagFilePath;

        /// <param name="repository">"owner/name"</param>
        public GithubReleasesManager(string localPath, string repository)
        {
            this.localPath = localPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            this.repository = repository;
            tagFilePath = this.localPath + ".tag";
        }

        /// <summary>
        /// Downloads only when the latest release's tag differs from the one recorded by the last
        /// download.
        /// </summary>
        public async Task UpdateLocalAssetAsync(string assetNameFilter)
        {
            var release = await GetLatestReleaseAsync();
            string localTag = File.Exists(tagFilePath) ? File.ReadAllText(tagFilePath) : null;

            if (localTag == (string)release["tag_name"])
            {
                Log.Info($"{repository}: the local asset of release {localTag} is up to date");
                return;
            }
            await DownloadAssetAsync(release, assetNameFilter);
        }

        public async Task DownloadLatestAssetAsync(string assetNameFilter)
        {
            await DownloadAssetAsync(await GetLatestReleaseAsync(), assetNameFilter);
        }

        private async Task<Dictionary<string, object>> GetLatestReleaseAsync()
        {
            using (var client = CreateWebClient())
            {
                string json = await client.DownloadStringTaskAsync(ApiAddress + "repos/" + repository + "/releases/latest");
                return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
            }
        }

        /// <summary>
        /// Takes the first .zip asset whose name contains the filter (an empty filter: the first
        /// .zip asset) and extracts it into the emptied folder.
        /// </summary>
        private async Task DownloadAssetAsync(Dictionary<string, object> release, string assetNameFilter)
        {
            string tag = (string)release["tag_name"];
            var asset = ((ArrayList)release["assets"]).Cast<Dictionary<string, object>>().FirstOrDefault(a =>
                ((string)a["name"]).EndsWith(".zip", StringComparison.OrdinalIgnoreCase) &&
                ((string)a["name"]).Contains(assetNameFilter));

            if (asset == null)
                throw new Exception($"The release {tag} of {repository} has no .zip asset matching \"{assetNameFilter}\"");

            string url = (string)asset["browser_download_url"];
            string zipPath = localPath + ".zip";
            Log.Info($"{repository}: downloading {url}");

            Directory.CreateDirectory(Path.GetDirectoryName(localPath));
            using (var client = CreateWebClient())
                await client.DownloadFileTaskAsync(url, zipPath);

            await Task.Run(() =>
            {
                // The release is extracted beside the folder and takes its place only once it is
                // complete, so a broken download leaves the copy that was there usable.
                string newPath = localPath + ".new";
                if (Directory.Exists(newPath))
                    Directory.Delete(newPath, true);
                try
                {
                    ZipFile.ExtractToDirectory(zipPath, newPath);
                }
                finally
                {
                    File.Delete(zipPath);
                }
                if (Directory.Exists(localPath))
                    Directory.Delete(localPath, true);
                Directory.Move(newPath, localPath);
                File.WriteAllText(tagFilePath, tag);
            });
            Log.Info($"{repository}: release {tag} extracted to {localPath}");
        }

        private static WebClient CreateWebClient()
        {
            var client = new WebClient();
            // The GitHub API refuses requests without a User-Agent.
            client.Headers[HttpRequestHeader.UserAgent] = Constants.ShortAppName;
            return client;
        }
    }
}
