/*
 * Supplies a fixed login and access token to consumers of IAccountInfoService.
 */
using CSSourceLauncherShared.Services.Repositories;

namespace CSSourceLauncher.Services.Repositories
{
    internal class AccountInfoService : IAccountInfoService
    {
        public string Login => "CSSourceLauncher";

        public string Token => "<GITHUB_TOKEN>";
    }
}
