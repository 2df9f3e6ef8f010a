/*
 * Shows the install button and waits for the user to start installing the game. While this state
 * is active it listens to the install command. Started disables the button and shows a download
 * message. A successful Ended refreshes versions and switches to WaitingPlay, while any other
 * result re-enables the button so the user can try again. OnExit hides the button and detaches
 * both handlers.
 */
using CSSourceLauncher.Commands;
using CSSourceLauncher.ViewModels;
using CSSourceLauncher.Windows;
using System;
using System.Text.Json;
using System.Windows;

namespace CSSourceLauncher.Services.States.Common
{
    public class WaitingInstallState : IState
    {
        private readonly MainWindow _mainWindow;
        private MainViewModel _mainViewModel;

        public StatesType Type => StatesType.WaitingInstall;

        private StatesService _statesService = null;

        public WaitingInstallState(MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
            _mainViewModel = (MainViewModel)_mainWindow.DataContext;

        }

        public void OnEnter(StatesService statesService)
        {
            // The service is stored because the install finishes asynchronously, after OnEnter has
            // already returned.
            _statesService = statesService;
            _mainViewModel.InstallButtonDisplay.Visibility = Visibility.Visible;
            _mainViewModel.InstallButtonDisplay.Enabled = true;

            // Handlers are attached on every entry and detached in OnExit. Each entry must
            // therefore be paired with an exit, or the handlers would run more than once.
            _mainViewModel.GameInstallCommand.Started += OnGameInstallStarted;
            _mainViewModel.GameInstallCommand.Ended += OnGameInstallEnded;

            _mainViewModel.Status.ObjectsString = "Для установки игры вам необходимо нажать \"Скачать\"!";
        }

        public void OnExit(StatesService statesService)
        {
            _mainViewModel.InstallButtonDisplay.Visibility = Visibility.Collapsed;

            _mainViewModel.GameInstallCommand.Started -= OnGameInstallStarted;
            _mainViewModel.GameInstallCommand.Ended -= OnGameInstallEnded;

        }

        private void OnGameInstallStarted()
        {
            _mainViewModel.InstallButtonDisplay.Enabled = false;
            _mainViewModel.Status.ObjectsString = "Началось скачивание!";
        }

        private void OnGameInstallEnded(GameInstallCommand.EndStatus endStatus)
        {
            if (endStatus == GameInstallCommand.EndStatus.Success)
            {
                _mainViewModel.UpdateVersions();
                _statesService.ChangeState(StatesType.WaitingPlay);
            }
            else
            {
                _mainViewModel.InstallButtonDisplay.Enabled = true;
            }
        }
    }
}
