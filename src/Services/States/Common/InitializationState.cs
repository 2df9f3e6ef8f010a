/*
 * First state of the launcher. It applies the default theme, shows the update and settings buttons
 * disabled, and updates the system repository packages. It then creates or loads the cache config,
 * runs the shortcut command, refreshes news and hands over to Checking.
 */
using CSSourceLauncher.Commands;
using CSSourceLauncher.Services.Configs;
using CSSourceLauncher.ViewModels;
using CSSourceLauncher.Windows;
using CSSourceLauncherShared.Services.Repositories;
using System;
using System.Text.Json;
using System.Windows;

namespace CSSourceLauncher.Services.States.Common
{
    public class InitializationState : IState
    {
        private readonly MainWindow _mainWindow;
        private readonly SystemRepository _systemRepository;
        private readonly CacheConfig _cacheConfig;

        public StatesType Type => StatesType.Initialization;

        public InitializationState(MainWindow mainWindow, SystemRepository systemRepository, CacheConfig cacheConfig)
        {
            _mainWindow = mainWindow;
            _systemRepository = systemRepository;
            _cacheConfig = cacheConfig;
        }

        public void OnEnter(StatesService statesService)
        {
            //Обьявление дефолтных данных 
            MainViewModel mainViewModel = (MainViewModel)_mainWindow.DataContext;
            mainViewModel.Theme = "DarkTheme";

            mainViewModel.UpdateButtonDisplay.Visibility = Visibility.Visible;
            mainViewModel.UpdateButtonDisplay.Enabled = false;

            mainViewModel.SettingsButtonDisplay.Visibility = Visibility.Visible;
            mainViewModel.SettingsButtonDisplay.Enabled = false;

            //Обновление пакетов
            _systemRepository.CloneOrUpdate();

            // Must run before the switch to Checking, because Checking reads the cache model
            // without a null check.
            _cacheConfig.CreateOrLoad();

            // The shortcut command runs with a null parameter on every start.
            CreateShortcutCommand createShortcutCommand = new CreateShortcutCommand();
            createShortcutCommand.Execute(null);

            mainViewModel.UpdateNews();

            // The state changes only after every setup call above has returned.
            statesService.ChangeState(StatesType.Checking);
        }

        public void OnExit(StatesService statesService)
        {
        }
    }
}
