/*
 * Shows the play button, enables settings and compares the installed version with the current one.
 * When they match, play stays usable and the build's rev.ini and config.cfg are loaded from its
 * output folder. Otherwise play is disabled and update is enabled. While active it listens to the
 * update command; when an update ends it restores the ready status, swaps the button states,
 * refreshes versions and reloads the configs.
 */
using CSSourceLauncher.Services.Assemblies;
using CSSourceLauncher.ViewModels;
using CSSourceLauncher.Windows;
using CSSourceLauncherShared.Services.Repositories;
using System.IO;
using System.Windows;

namespace CSSourceLauncher.Services.States.Common
{
    public class WaitingPlayState : IState
    {
        private readonly MainWindow _mainWindow;
        private readonly RevSettings _revSettings;
        private readonly ConfigSettings _configSettings;
        private readonly AssembliesService _assembliesService;


        private MainViewModel _mainViewModel;

        public StatesType Type => StatesType.WaitingPlay;

        public WaitingPlayState(
            MainWindow mainWindow, 
            RevSettings revSettings,
            ConfigSettings configSettings,
            AssembliesService assembliesService)
        {
            _mainWindow = mainWindow;
            _mainViewModel = (MainViewModel)_mainWindow.DataContext;
            _revSettings = revSettings;
            _configSettings = configSettings;
            _assembliesService = assembliesService;
        }

        public void OnEnter(StatesService statesService)
        {
            _mainViewModel.PlayButtonDisplay.Visibility = Visibility.Visible;
            _mainViewModel.SettingsButtonDisplay.Enabled = true;
            // The matching branch does not set PlayButtonDisplay.Enabled, so the button keeps
            // whatever value it had before.
            if (_mainViewModel.OwnVersion == _mainViewModel.CurrentVersion)
            {
                _mainViewModel.Status.ObjectsString = "Вы готовы к игре!";
                _mainViewModel.UpdateButtonDisplay.Enabled = false;
                ReloadConfigs();
            }
            else
            {
                _mainViewModel.Status.ObjectsString = "Для игры вам нужно обновится!";
                _mainViewModel.PlayButtonDisplay.Enabled = false;
                _mainViewModel.UpdateButtonDisplay.Enabled = true;
            }

            // Subscribed on every entry and removed in OnExit; if an exit were skipped,
            // OnUpdateEnded would run twice.
            _mainViewModel.GameUpdateCommand.Started += OnUpdateStarted;
            _mainViewModel.GameUpdateCommand.Ended += OnUpdateEnded;
        }

        public void OnExit(StatesService statesService)
        {
            _mainViewModel.PlayButtonDisplay.Visibility = Visibility.Collapsed;

            _mainViewModel.GameUpdateCommand.Started -= OnUpdateStarted;
            _mainViewModel.GameUpdateCommand.Ended -= OnUpdateEnded;

        }

        private void OnUpdateStarted()
        {
        }

        /// <summary>
        /// The Ended event here carries no status, so any end of an update marks the build as
        /// ready.
        /// </summary>
        private void OnUpdateEnded()
        {
            _mainViewModel.Status.ObjectsString = "Вы готовы к игре!";
            _mainViewModel.PlayButtonDisplay.Enabled = true;
            _mainViewModel.UpdateButtonDisplay.Enabled = false;
            _mainViewModel.UpdateVersions();
            ReloadConfigs();
        }

        private void ReloadConfigs()
        {
            Assembling assembling = _assembliesService.CurrentAssembling;

            // Nothing is loaded when no build has been loaded yet or it has no output folder.
            if (assembling == null || assembling.OutputDir == null)
            {
                return;
            }

            _revSettings.Load(assembling.OutputDir, "rev.ini");

            // The game config path is built inside the build folder as cstrike, cfg, config.cfg.
            _configSettings.FilePath = Path.Combine(assembling.OutputDir, "cstrike", "cfg", "config.cfg");

            _configSettings.Load();
        }
    }
}
