/*
 * Turns each execution into a raising of the Applied event, ignoring the parameter; it is always
 * executable and never raises CanExecuteChanged.
 */
using System;
using System.Windows.Input;

namespace CSSourceLauncher.Commands
{
    public class ApplyNewSettingsCommand : ICommand
    {
        public event EventHandler? CanExecuteChanged;
        public event Action? Applied;

        public bool CanExecute(object? parameter)
        {
            return true;
        }

        public void Execute(object? parameter)
        {
            Applied?.Invoke();
        }
    }
}
