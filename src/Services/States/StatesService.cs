/*
 * Holds the launcher's current state and switches among the four injected state objects by their
 * Type, calling OnExit on the old state and OnEnter on the new one.
 */
namespace CSSourceLauncher.Services.States
{
    public class StatesService
    {
        public IState CurrentState { get; private set; }

        private List<IState> _states;

        public StatesService(
            Common.InitializationState initializationState,
            Common.CheckingState checkingState,
            Common.WaitingInstallState waitingInstallState,
            Common.WaitingPlayState waitingPlayState)
        {
            _states = new List<IState>
            {
                initializationState,
                checkingState,
                waitingInstallState,
                waitingPlayState
            };

            // The first change finds CurrentState null, so only OnEnter runs, during construction.
            ChangeState(StatesType.Initialization);
        }

        public void ChangeState(StatesType type)
        {
            // The first state with a matching Type is used; an unmatched type leaves the current
            // state untouched.
            var state = _states.FirstOrDefault(s => s.Type == type);

            if (state != null)
            {
                CurrentState?.OnExit(this);
                // CurrentState is set before OnEnter, so a state that calls ChangeState from
                // OnEnter gets its own OnExit called correctly.
                CurrentState = state;
                CurrentState.OnEnter(this);
            }
        }
    }
}
