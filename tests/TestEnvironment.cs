/*
 * Builds an isolated world for each test: a temporary Root that also serves as HOME and config
 * home, a bare git repository seeded with assemblies.json, games.json and news.json, and a
 * GitHubReleasesServer on a free loopback port serving zip archives from Root/releases.
 * StartLauncher wires the real services the way start-up does; PushAssemblies and Push change the
 * remote as another user would, ReadRemoteAssemblies reads what was pushed, and Dispose stops the
 * server before deleting Root.
 */
using CSSourceLauncher.Services.Assemblies;
using CSSourceLauncher.Services.Configs;
using CSSourceLauncher.Services.Repositories;
using CSSourceLauncherShared.Models;
using CSSourceLauncherShared.Services.Repositories;
using GitHubStub;
using LibGit2Sharp;
using Microsoft.Extensions.Configuration;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

// Every test moves ApplicationData and the desktop into a folder of its own, so none runs in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CSSourceLauncher.Tests
{
    /// <summary>
    /// A temporary home for one test: ApplicationData (XDG_CONFIG_HOME) and the desktop (HOME)
    /// inside it, a bare system repository, and the GitHub stand-in serving release archives.
    /// </summary>
    public sealed class TestEnvironment : IDisposable
    {
        /// <summary>
        /// The single build id that every assemblies.json written here uses.
        /// </summary>
        public const string BuildId = "build";

        private readonly GitHubReleasesServer _gitHub;

        /// <summary>
        /// A fresh temp folder per instance, so tests never share files.
        /// </summary>
        public string Root { get; } = Directory.CreateTempSubdirectory("launcher-tests").FullName;
        public string Remote => Path.Combine(Root, "system.git");
        public IConfiguration Configuration { get; }

        public TestEnvironment()
        {
            // On Linux ApplicationData is empty unless the folder is there, as it always is on Windows.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", CreateFolder("config"));
            // With HOME at Root, the desktop folder resolves to Root/Desktop.
            Environment.SetEnvironmentVariable("HOME", Root);

            // Port 0 lets the system choose a free port, which is read and released for the server
            // to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The server reads Root/releases on each request, so archives created below still get
            // served.
            _gitHub = new GitHubReleasesServer(Path.Combine(Root, "releases"), port);

            // SystemRepositoryUrl is the local bare path; GitHubApiUrl sends Octokit to the local
            // server, and the owner/builds pair only fills path segments the server does not
            // check.
            Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["SystemRepositoryUrl"] = Remote,
                ["GitHubApiUrl"] = $"http://127.0.0.1:{port}/",
                ["AssembliesRepository"] = "owner/builds",
            }).Build();

            Repository.Init(Remote, isBare: true);
            // Only v1 at first; tests push v2 later to model a new release.
            PushAssemblies(("v1", "1.0"));
            Push("games.json", """{ "cstrike": { "ExecutableFile": "game.sh" } }""");
            Push("news.json", """{ "News": [ { "Title": "Открытие", "Text": "Сервер открыт", "Date": "2026-12-01" } ] }""");

            // Release v1 has two archives, v2 one that overwrites game.txt and info.json.
            Release("v1", "a.zip", ("info.json", Info("1.0")), ("game.txt", "v1"));
            // Same tag folder as a.zip, so release v1 lists two assets.
            Release("v1", "b.zip", ("maps.txt", "de_dust2"));
            Release("v2", "c.zip", ("info.json", Info("2.0")), ("game.txt", "v2"));
        }

        /// <summary>
        /// The launcher's services as ServicesInstaller registers them, after start-up's
        /// CloneOrUpdate and CacheConfig.CreateOrLoad.
        /// </summary>
        public (SystemRepository, AssembliesService, CacheConfig) StartLauncher()
        {
            // The repository is cloned before the service is built, matching start-up's order.
            var systemRepository = new SystemRepository(new AccountInfoService(), Configuration);
            systemRepository.CloneOrUpdate();
            var cacheConfig = new CacheConfig();
            cacheConfig.CreateOrLoad();
            var assembliesRepository = new AssembliesRepository(new AccountInfoService(), Configuration);
            return (systemRepository, new AssembliesService(systemRepository, assembliesRepository, cacheConfig), cacheConfig);
        }

        public void PushAssemblies(params (string Release, string Version)[] releases)
        {
            // Installations is left at 0, so every push resets the remote counter.
            var assemblies = new Dictionary<string, AssemblingModel>
            {
                [BuildId] = new AssemblingModel
                {
                    Name = "Сборка",
                    GameType = "cstrike",
                    Releases = releases.Select(r => new ReleaseModel { Release = r.Release, Version = r.Version }).ToList(),
                },
            };
            Push("assemblies.json", JsonSerializer.Serialize(assemblies));
        }

        /// <summary>
        /// Commits one file to the bare repository from a clone of its own, as another user would.
        /// </summary>
        public void Push(string fileName, string text)
        {
            // A Guid-named folder keeps repeated pushes from reusing a clone.
            string work = Path.Combine(Root, "push-" + Guid.NewGuid());
            using var repository = new Repository(Repository.Clone(Remote, work));
            File.WriteAllText(Path.Combine(work, fileName), text);
            LibGit2Sharp.Commands.Stage(repository, fileName);
            var signature = new Signature("test", "test@localhost", DateTimeOffset.Now);
            repository.Commit("Change " + fileName, signature, signature);
            // Pushes the current branch to the same branch name on the bare remote.
            repository.Network.Push(repository.Network.Remotes["origin"], repository.Head.CanonicalName);
        }

        public Dictionary<string, AssemblingModel> ReadRemoteAssemblies()
        {
            using var repository = new Repository(Remote);
            // A bare repository has no working tree, so the file is read from the head commit's
            // tree.
            var blob = (Blob)repository.Head.Tip["assemblies.json"].Target;
            return JsonSerializer.Deserialize<Dictionary<string, AssemblingModel>>(blob.GetContentText())!;
        }

        public string CreateFolder(string name)
        {
            return Directory.CreateDirectory(Path.Combine(Root, name)).FullName;
        }

        public void Dispose()
        {
            _gitHub.Dispose();
            Directory.Delete(Root, true);
        }

        private static string Info(string version)
        {
            // The info.json placed inside an archive, carrying BuildId and the given version.
            return JsonSerializer.Serialize(new AssemblingInfoModel { Id = BuildId, Version = version });
        }

        private void Release(string tag, string archive, params (string Name, string Text)[] files)
        {
            string folder = CreateFolder(Path.Combine("releases", tag));
            using ZipArchive zip = ZipFile.Open(Path.Combine(folder, archive), ZipArchiveMode.Create);
            foreach (var (name, text) in files)
            {
                // Each entry's writer is disposed before the next entry is created, as a
                // ZipArchive in Create mode writes one entry at a time.
                using var writer = new StreamWriter(zip.CreateEntry(name).Open());
                writer.Write(text);
            }
        }
    }
}
