// Stands in for two servers on the internet, on one HttpListener at 127.0.0.1:
//  - the project's web site: the files of a site folder, served as they are (the update check reads
//    dldserv/veldarix/latestver and latestver_prerelease, then the changelog and download pages they name);
//  - the GitHub REST API's latest release of a repository, GET /repos/{owner}/{repo}/releases/latest,
//    computed from a releases folder laid out <owner>/<repo>/<tag>/<asset files>. The latest release is the
//    tag folder with the newest last-write time (equal times: the greater name, ordinal); its assets are
//    the files of that folder by name, each downloaded from /releases/<owner>/<repo>/<tag>/<name>.
//    A repository without a tag folder answers 404.
// Run: mono StandInServer.exe [port] <site folder> <releases folder>   (port 0 or none: a free one)
// It prints its base address, the value for VELDARIX_SITE_ADDRESS and VELDARIX_GITHUB_API_ADDRESS.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace StandInServer
{
    public class Server
    {
        private readonly string sitePath;
        private readonly string releasesPath;
        private readonly HttpListener listener = new HttpListener();

        public string BaseAddress { get; }

        public Server(string sitePath, string releasesPath, int port = 0)
        {
            this.sitePath = sitePath;
            this.releasesPath = releasesPath;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseAddress = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(BaseAddress);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Answer(context));
                    }
                }
                catch (Exception) { } // the listener was stopped
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string[] parts = context.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(Uri.UnescapeDataString).ToArray();
                if (parts.Length == 5 && parts[0] == "repos" && parts[3] == "releases" && parts[4] == "latest")
                    AnswerLatestRelease(response, parts[1], parts[2]);
                else if (parts.Length > 0 && parts[0] == "releases")
                    AnswerFile(response, Path.Combine(releasesPath, Path.Combine(parts.Skip(1).ToArray())));
                else
                    AnswerFile(response, Path.Combine(sitePath, Path.Combine(parts)));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                response.StatusCode = 500;
            }
            response.Close();
        }

        private void AnswerLatestRelease(HttpListenerResponse response, string owner, string repo)
        {
            var repoDir = new DirectoryInfo(Path.Combine(releasesPath, owner, repo));
            var tagDir = repoDir.Exists
                ? repoDir.GetDirectories().OrderByDescending(d => d.LastWriteTimeUtc).ThenByDescending(d => d.Name, StringComparer.Ordinal).FirstOrDefault()
                : null;
            if (tagDir == null)
            {
                Write(response, 404, "application/json", "{\"message\":\"Not Found\"}");
                return;
            }
            var release = new
            {
                tag_name = tagDir.Name,
                assets = tagDir.GetFiles().OrderBy(f => f.Name, StringComparer.Ordinal).Select(f => new
                {
                    name = f.Name,
                    size = f.Length,
                    browser_download_url = BaseAddress + "releases/" + string.Join("/", new[] { owner, repo, tagDir.Name, f.Name }.Select(Uri.EscapeDataString))
                })
            };
            Write(response, 200, "application/json", new JavaScriptSerializer().Serialize(release));
        }

        private static void AnswerFile(HttpListenerResponse response, string path)
        {
            if (!File.Exists(path))
            {
                Write(response, 404, "text/plain", "Not Found");
                return;
            }
            string extension = Path.GetExtension(path).ToLowerInvariant();
            response.ContentType = extension == ".htm" || extension == ".html" ? "text/html; charset=utf-8"
                : extension == "" || extension == ".txt" ? "text/plain; charset=utf-8" : "application/octet-stream";
            using (var file = File.OpenRead(path))
            {
                response.ContentLength64 = file.Length;
                file.CopyTo(response.OutputStream);
            }
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public static void Main(string[] args)
        {
            int port = args.Length == 3 ? int.Parse(args[0]) : 0;
            var server = new Server(args[args.Length - 2], args[args.Length - 1], port);
            server.Start();
            Console.WriteLine(server.BaseAddress);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
