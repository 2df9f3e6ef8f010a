namespace CSSourceLauncher.Services.States
{
    /// <summary>
    /// One state of the launcher. StatesService calls OnExit on the old state, then OnEnter on the
    /// new one.
    /// </summary>
    public interface IState
    {
        StatesType Type { get; }

        void OnEnter(StatesService statesService);

        void OnExit(StatesService statesService);
    }
}
