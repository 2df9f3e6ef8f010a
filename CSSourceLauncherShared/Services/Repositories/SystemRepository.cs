using CSSourceLauncherShared.Models;
using LibGit2Sharp;
using Microsoft.Extensions.Configuration;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace CSSourceLauncherShared.Services.Repositories
{
    /// <summary>
    /// Local clone of the system repository, the git repository that lists the builds, the games
    /// and the news. It lives beside the launcher's cache, in ApplicationData\CSLauncher\System.
    /// </summary>
    public class SystemRepository
    {
        private readonly IAccountInfoService _accountInfoService;
        private readonly string _url;
        private readonly string _path;

        public Dictionary<string, AssemblingModel> Assemblies { get; private set; } = new Dictionary<string, AssemblingModel>();
        public Dictionary<string, GameModel> Games { get; private set; } = new Dictionary<string, GameModel>();
        public NewsModel News { get; private set; } = new NewsModel();

        public SystemRepository(IAccountInfoService accountInfoService, IConfiguration configuration)
        {
            _accountInfoService = accountInfoService;
            _url = configuration["SystemRepositoryUrl"]!;

            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            _path = Path.Combine(appData, "CSLauncher", "System");
        }

        /// <summary>
        /// Clones the repository on the first run; later runs fetch and move the clone to the
        /// remote branch's head. Then the three lists are read from the clone.
        /// </summary>
        public void CloneOrUpdate()
        {
            if (Repository.IsValid(_path) == false)
            {
                Repository.Clone(_url, _path, new CloneOptions(new FetchOptions { CredentialsProvider = GetCredentials }));
            }
            else
            {
                using var repository = new Repository(_path);
                Remote remote = repository.Network.Remotes["origin"];
                var refSpecs = remote.FetchRefSpecs.Select(r => r.Specification);
                Commands.Fetch(repository, remote.Name, refSpecs, new FetchOptions { CredentialsProvider = GetCredentials }, null);
                repository.Reset(ResetMode.Hard, repository.Head.TrackedBranch.Tip);
            }

            Assemblies = Read<Dictionary<string, AssemblingModel>>("assemblies.json");
            Games = Read<Dictionary<string, GameModel>>("games.json");
            News = Read<NewsModel>("news.json");
        }

        public void SaveAssemblies()
        {
            string data = JsonSerializer.Serialize(Assemblies, new JsonSerializerOptions
            {
                // Keeps the build names readable in the repository, as people edit it by hand.
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                WriteIndented = true,
            });
            File.WriteAllText(Path.Combine(_path, "assemblies.json"), data);
        }

        /// <summary>
        /// Commits every change of the clone and pushes it to the remote.
        /// </summary>
        public void SaveRepository()
        {
            using var repository = new Repository(_path);
            Commands.Stage(repository, "*");
            if (repository.RetrieveStatus().IsDirty == false)
            {
                return;
            }

            var signature = new Signature(_accountInfoService.Login, _accountInfoService.Login, DateTimeOffset.Now);
            repository.Commit("Update assemblies", signature, signature);
            repository.Network.Push(repository.Head, new PushOptions { CredentialsProvider = GetCredentials });
        }

        private T Read<T>(string fileName) where T : new()
        {
            string data = File.ReadAllText(Path.Combine(_path, fileName));
            return JsonSerializer.Deserialize<T>(data) ?? new T();
        }

        private Credentials GetCredentials(string url, string usernameFromUrl, SupportedCredentialTypes types)
        {
            return new UsernamePasswordCredentials
            {
                Username = _accountInfoService.Login,
                Password = _accountInfoService.Token,
            };
        }
    }
}
