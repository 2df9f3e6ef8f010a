/*
 * Runs the install flow: it shows the install dialog modally and, if the user confirmed with an
 * assembling selected, raises Started. A thread-pool task then stores the choice in the cache
 * config, loads that assembling, downloads it to the chosen folder and calls TryLoad on it. The
 * outcome is reported through Ended as Success or Fail. Started is raised on the calling thread
 * but Ended is raised from background tasks, so handlers that touch the UI must go through the
 * dispatcher.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CSSourceLauncher.Services.Assemblies;
using CSSourceLauncher.Services.Configs;
using CSSourceLauncher.Windows;
using CSSourceLauncher.ViewModels;
using CSSourceLauncherShared.Services.Repositories;

namespace CSSourceLauncher.Commands
{
    public class GameInstallCommand : ICommand
    {
        /// <summary>
        /// Outcome passed to Ended handlers.
        /// </summary>
        public enum EndStatus
        {
            Success,
            Fail,
        }

        public event EventHandler? CanExecuteChanged;
        public event Action? Started;
        public event Action<EndStatus>? Ended;

        private readonly MainWindow _mainWindow;
        private readonly AssembliesService _assembliesService;
        private readonly CacheConfig _cacheConfig;
        private readonly SystemRepository _systemRepository;

        public GameInstallCommand(
            MainWindow mainWindow,
            AssembliesService assembliesService,
            CacheConfig cacheConfig,
            SystemRepository systemRepository)
        {
            _mainWindow = mainWindow;
            _assembliesService = assembliesService;
            _cacheConfig = cacheConfig;
            _systemRepository = systemRepository;
        }

        public bool CanExecute(object? parameter)
        {
            return true;
        }

        public void Execute(object? parameter)
        {
            var installWindow = new InstallWindow(_systemRepository) { Owner = _mainWindow };
            InstallViewModel? installViewModel = (InstallViewModel?)installWindow.DataContext;
            installViewModel.Theme = "DarkTheme";
            installWindow.ShowDialog();

            // Closing the dialog without clicking install, or clicking with no assembling chosen,
            // ends the command without raising any event.
            if (installViewModel.IsInstallButtonClicked && installViewModel.SelectedAssembling != null)
            {
                Started?.Invoke();

                _ = Task.Run(async () =>
                {
                    _cacheConfig.Model.AssemblingId = installViewModel.SelectedAssembling;
                    _cacheConfig.Model.AssemblingPath = installViewModel.Install.Folder;
                    // The choice is saved before loading, so the cache config records the new
                    // assembling and folder even if the download later fails.
                    _cacheConfig.Save();

                    _assembliesService.LoadNewAssembling(_cacheConfig.Model.AssemblingId);

                    // Fail is reported when LoadNewAssembling leaves no current assembling, and
                    // when loading, downloading or unpacking throws.
                    if (_assembliesService.CurrentAssembling != null)
                    {
                        await _assembliesService.CurrentAssembling.Download(installViewModel.Install.Folder);

                        _assembliesService.CurrentAssembling.TryLoad();

                        Ended?.Invoke(EndStatus.Success);
                    }
                    else
                    {
                        Ended?.Invoke(EndStatus.Fail);
                    }
                }).ContinueWith(_ => Ended?.Invoke(EndStatus.Fail), TaskContinuationOptions.OnlyOnFaulted);
            }
        }
    }
}
