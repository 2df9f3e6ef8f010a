namespace CSSourceLauncherShared.Services.Repositories
{
    /// <summary>
    /// The GitHub account the launcher works under: Login names it, Token is its password.
    /// </summary>
    public interface IAccountInfoService
    {
        string Login { get; }

        string Token { get; }
    }
}
