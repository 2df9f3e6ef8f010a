/*
 * Opens the settings dialog modally over the main window, seeded with the current RevSettings and
 * ConfigSettings. It copies the edited values back only when the dialog's view model reports it
 * was applied. Closing without applying leaves both settings objects untouched and unsaved.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CSSourceLauncherShared.Services.Repositories;
using CSSourceLauncher.Windows;
using CSSourceLauncher.ViewModels;

namespace CSSourceLauncher.Commands
{
    public class ChangeSettingsCommand : ICommand
    {
        public event EventHandler? CanExecuteChanged;

        private readonly MainWindow _owner;
        private readonly RevSettings _revSettings;
        private readonly ConfigSettings _configSettings;

        public bool CanExecute(object? parameter)
        {
            return true;
        }

        public ChangeSettingsCommand(MainWindow owner, RevSettings revSettings, ConfigSettings configSettings)
        {
            _owner = owner;
            _revSettings = revSettings;
            _configSettings = configSettings;
        }

        public void Execute(object? parameter)
        {
            // A fresh window and view model are built on every execution, and Owner ties the
            // dialog to the main window.
            var settingsWindow = new SettingsWindow(_revSettings, _configSettings) { Owner = _owner };
            SettingsViewModel? settingsViewModel = (SettingsViewModel?)settingsWindow.DataContext;
            settingsViewModel.Theme = "DarkTheme";
            // ShowDialog blocks until the window closes, so IsApplied below is read only after the
            // user has finished with the dialog.
            settingsWindow.ShowDialog();

            if (settingsViewModel.IsApplied)
            {
                // Only the player name goes to ConfigSettings, while RevSettings also gets the
                // clan tag and launch line. Both are saved here.
                _configSettings.PlayerName = settingsViewModel.PlayerInfo.Name;

                _revSettings.PlayerName = settingsViewModel.PlayerInfo.Name;
                _revSettings.PlayerClan = settingsViewModel.PlayerInfo.ClanTag;
                _revSettings.LaunchLine = settingsViewModel.Startup.LaunchLine;

                _configSettings.Save();
                _revSettings.Save();
            }
        }
    }
}
