/*
 * Minimizes the window given at construction rather than hiding or closing it; the command is
 * always executable and ignores its parameter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;

namespace CSSourceLauncher.Commands
{
    public class HideWindowCommand : ICommand
    {
        private readonly Window _window;

        public event EventHandler? CanExecuteChanged;

        public HideWindowCommand([DisallowNull] Window window)
        {
            _window = window;
        }

        public bool CanExecute(object? parameter) => true;

        public void Execute(object? parameter) => _window.WindowState = WindowState.Minimized;
    }
}
