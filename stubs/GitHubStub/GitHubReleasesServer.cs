// STAND-IN for GitHub (its releases API and the downloads of release assets), which these
// machines cannot reach. It is not part of the launcher. It serves a folder on 127.0.0.1 only:
// every subfolder is a release whose tag is the subfolder's name, every file in it one asset.
//   GET /api/v3/repos/{owner}/{name}/releases/tags/{tag}  the release (404 for an unknown tag);
//                                                         Octokit asks this path when its address
//                                                         is not github.com
//   GET /download/{tag}/{file}                            the asset's bytes
// Start: dotnet run --project stubs/GitHubStub -- <folder> <port>

using System.Net;
using System.Text.Json;

namespace GitHubStub
{
    public class GitHubReleasesServer : IDisposable
    {
        private readonly string _folder;
        private readonly string _address;
        private readonly HttpListener _listener = new HttpListener();

        public GitHubReleasesServer(string folder, int port)
        {
            _folder = folder;
            _address = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(_address);
            _listener.Start();
            _ = Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            using var server = new GitHubReleasesServer(args[0], int.Parse(args[1]));
            Console.WriteLine($"Serving the releases of {args[0]} on http://127.0.0.1:{args[1]}/; Ctrl+C stops.");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // The listener was closed.
                    return;
                }

                using HttpListenerResponse response = context.Response;
                string[] parts = context.Request.Url!.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
                byte[]? body = null;

                if (parts.Length == 8 && string.Join('/', parts.Take(3)) == "api/v3/repos" && parts[5] == "releases" && parts[6] == "tags")
                {
                    body = GetRelease(parts[7]);
                    response.ContentType = "application/json";
                }
                else if (parts.Length == 3 && parts[0] == "download" && File.Exists(Path.Combine(_folder, parts[1], parts[2])))
                {
                    body = File.ReadAllBytes(Path.Combine(_folder, parts[1], parts[2]));
                    response.ContentType = "application/octet-stream";
                }

                response.StatusCode = body == null ? 404 : 200;
                body ??= "{\"message\":\"Not Found\"}"u8.ToArray();
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body);
            }
        }

        private byte[]? GetRelease(string tag)
        {
            string releaseFolder = Path.Combine(_folder, tag);
            if (Directory.Exists(releaseFolder) == false)
            {
                return null;
            }

            var assets = Directory.GetFiles(releaseFolder).Order(StringComparer.Ordinal).Select(file => new
            {
                name = Path.GetFileName(file),
                size = new FileInfo(file).Length,
                browser_download_url = $"{_address}download/{Uri.EscapeDataString(tag)}/{Uri.EscapeDataString(Path.GetFileName(file))}",
            });

            return JsonSerializer.SerializeToUtf8Bytes(new { tag_name = tag, name = tag, assets });
        }
    }
}
