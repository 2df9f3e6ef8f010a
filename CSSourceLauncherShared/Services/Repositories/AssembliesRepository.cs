using Microsoft.Extensions.Configuration;
using Octokit;

namespace CSSourceLauncherShared.Services.Repositories
{
    /// <summary>
    /// The GitHub repository whose releases hold the build archives.
    /// </summary>
    public class AssembliesRepository
    {
        private readonly IAccountInfoService _accountInfoService;
        private readonly IConfiguration _configuration;

        public AssembliesRepository(IAccountInfoService accountInfoService, IConfiguration configuration)
        {
            _accountInfoService = accountInfoService;
            _configuration = configuration;
        }

        /// <summary>
        /// The download URLs of every asset of the given release tags, in the order of the tags.
        /// </summary>
        public async Task<List<string>> GetAssetsFromReleases(List<string> releases)
        {
            string[] repository = _configuration["AssembliesRepository"]!.Split('/');
            var client = new GitHubClient(new ProductHeaderValue(_accountInfoService.Login), new Uri(_configuration["GitHubApiUrl"]!))
            {
                Credentials = new Credentials(_accountInfoService.Token),
            };

            List<string> assets = new List<string>();
            foreach (var tag in releases)
            {
                Release release = await client.Repository.Release.Get(repository[0], repository[1], tag);
                assets.AddRange(release.Assets.Select(a => a.BrowserDownloadUrl));
            }

            return assets;
        }
    }
}
