/*
 * Names the launcher states that each IState reports through Type.
 */
namespace CSSourceLauncher.Services.States
{
    public enum StatesType
    {
        Initialization,
        Checking,
        WaitingInstall,
        WaitingPlay,
    }
}
