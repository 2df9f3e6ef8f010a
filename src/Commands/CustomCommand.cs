/*
 * Wraps a caller-supplied Action as an always-executable command; the parameter is ignored and the
 * action runs synchronously on each Execute.
 */
using System;
using System.Windows.Input;

namespace CSSourceLauncher.Commands
{
    public class CustomCommand : ICommand
    {
        public event EventHandler? CanExecuteChanged;

        private Action _executeAction;

        public bool CanExecute(object? parameter)
            => true;

        public CustomCommand(Action executeAction)
            => _executeAction = executeAction;

        public void Execute(object? parameter)
            => _executeAction();
    }
}
