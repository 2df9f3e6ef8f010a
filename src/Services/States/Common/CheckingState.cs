/*
 * Decides, right after initialization, whether the launcher should offer install or play. It
 * checks that the cached build id still exists in the system repository, then loads that build
 * through AssembliesService and refreshes the view model's versions. It moves to WaitingPlay only
 * if the cached folder exists, is not empty and contains info.json. Any failed check moves to
 * WaitingInstall instead.
 */
using CSSourceLauncher.Services.Assemblies;
using CSSourceLauncher.Services.Configs;
using CSSourceLauncher.ViewModels;
using CSSourceLauncher.Windows;
using CSSourceLauncherShared.Models;
using CSSourceLauncherShared.Services.Repositories;
using System.IO;
using System.Linq;
using System.Windows;

namespace CSSourceLauncher.Services.States.Common
{
    public class CheckingState : IState
    {
        private MainViewModel _mainViewModel;
        private readonly CacheConfig _cacheConfig;
        private readonly SystemRepository _systemRepository;
        private readonly AssembliesService _assembliesService;
        private readonly MainWindow _mainWindow;

        public StatesType Type => StatesType.Checking;

        public CheckingState(
            CacheConfig cacheConfig, 
            SystemRepository systemRepository, 
            AssembliesService assembliesService,
            MainWindow mainWindow)
        {
            _cacheConfig = cacheConfig;
            _systemRepository = systemRepository;
            _assembliesService = assembliesService;
            _mainWindow = mainWindow;
            // The window's DataContext must already be a MainViewModel when this state is
            // constructed, or the cast throws.
            _mainViewModel = (MainViewModel)_mainWindow.DataContext;
        }

        public void OnEnter(StatesService statesService)
        {
            bool inRepository = string.IsNullOrEmpty(_cacheConfig.Model.AssemblingId) == false &&
                _systemRepository.Assemblies.Any(a => a.Key == _cacheConfig.Model.AssemblingId);
            if (inRepository == false)
            {
                // Clears a stale or empty id together with its path, in memory only; nothing here
                // saves the cache file.
                _cacheConfig.Model.AssemblingId = "";
                _cacheConfig.Model.AssemblingPath = "";
                statesService.ChangeState(StatesType.WaitingInstall);
                return;
            }

            // Runs before the folder checks, so a known id is loaded even when its files are gone.
            _assembliesService.LoadNewAssembling(_cacheConfig.Model.AssemblingId);

            _mainViewModel.UpdateVersions();

            bool dirExist = string.IsNullOrEmpty(_cacheConfig.Model.AssemblingPath) == false &&
                Directory.Exists(_cacheConfig.Model.AssemblingPath) == true &&
                Directory.EnumerateFileSystemEntries(_cacheConfig.Model.AssemblingPath).Any();
            // dirExist short-circuits this check, so an empty path never reaches Path.Combine.
            bool infoExist = dirExist && File.Exists(Path.Combine(_cacheConfig.Model.AssemblingPath, "info.json"));

            if (dirExist == false || infoExist == false)
            {
                statesService.ChangeState(StatesType.WaitingInstall);
            }
            else
            {
                statesService.ChangeState(StatesType.WaitingPlay);
            }
        }

        public void OnExit(StatesService statesService)
        {
        }
    }
}
