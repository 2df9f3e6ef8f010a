/*
 * Backs the settings dialog: it copies the player name from ConfigSettings and the clan tag and
 * launch line from RevSettings into editable models, then closes the window once
 * ApplyNewSettingsCommand raises Applied. IsApplied then tells the opener to read the edited
 * PlayerInfo and Startup values back; closing any other way leaves it false. Theme loads a
 * resource dictionary into this window in the same way as the other view models.
 */
using CSSourceLauncher.Commands;
using CSSourceLauncher.Models;
using CSSourceLauncherShared.Services.Repositories;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;

namespace CSSourceLauncher.ViewModels
{
    public class SettingsViewModel : INotifyPropertyChanged
    {
        private readonly Window _window;
        private readonly RevSettings _revSettings;
        private readonly ConfigSettings _configSettings;

        public event PropertyChangedEventHandler PropertyChanged;

        private string _theme = "";

        public string Theme
        {
            get { return _theme; }
            set
            {
                _theme = value;
                OnThemeChanged();
            }
        }

        public CloseWindowCommand CloseWindowCommand { get; }
        public ApplyNewSettingsCommand ApplyNewSettingsCommand { get; }

        public bool IsApplied { get; private set; } = false;
        public PlayerInfoModel PlayerInfo { get; set; } = new PlayerInfoModel();
        public StartupModel Startup { get; set; } = new StartupModel();

        public SettingsViewModel(Window window, RevSettings revSettings, ConfigSettings configSettings)
        {
            _window = window;
            _revSettings = revSettings;
            _configSettings = configSettings;

            CloseWindowCommand = new CloseWindowCommand(_window, isExitApp: false);
            ApplyNewSettingsCommand = new ApplyNewSettingsCommand();

            // The models are filled at construction, so the window shows the stored values before
            // any edit.
            PlayerInfo.Name = _configSettings.PlayerName;
            PlayerInfo.ClanTag = _revSettings.PlayerClan;
            Startup.LaunchLine = _revSettings.LaunchLine;

            ApplyNewSettingsCommand.Applied += OnApplied;
        }

        private void OnApplied()
        {
            // IsApplied is set before Close so the opener can tell applied settings from a
            // dismissed dialog.
            IsApplied = true;
            _window.Close();
        }
        private void OnThemeChanged()
        {
            // A theme file that fails to load is ignored, and the window keeps its current
            // resources.
            var uri = new Uri(Path.Combine("Resources", "Themes", Theme + ".xaml"), UriKind.Relative);
            try
            {
                var resourceDictionary = Application.LoadComponent(uri) as ResourceDictionary;
                if (resourceDictionary == null)
                    return;

                _window.Resources.Clear();
                _window.Resources.MergedDictionaries.Add(resourceDictionary);
            }
            catch (Exception) { }
        }
        private void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }
}
