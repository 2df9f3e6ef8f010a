using System;
using System.Windows;
using System.Windows.Input;

namespace CSSourceLauncher.Commands
{
    public class CloseWindowCommand : ICommand
    {
        public event EventHandler? CanExecuteChanged;

        private readonly Window _window;
        private readonly bool _isShutdown;

        public CloseWindowCommand(Window window, bool isExitApp)
        {
            _window = window;
            _isShutdown = isExitApp;
        }

        public bool CanExecute(object? parameter) => true;

        /// <summary>
        /// With isExitApp set, Shutdown ends the whole app regardless of open windows. Otherwise
        /// only this window closes.
        /// </summary>
        public void Execute(object? parameter)
        {
            if (_isShutdown)
            {
                Application.Current.Shutdown();
            }
            else
            {
                _window.Close();
            }
        }
    }
}
