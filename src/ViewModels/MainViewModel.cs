/*
 * Drives the main launcher window: it holds the shared repository, assembly service and settings,
 * builds the window's commands, and turns assembling events into status, version and news values
 * for the bindings. The constructor subscribes to AssemblingLoaded, and each loaded assembling
 * then has its download and unzip events routed to handlers that write into Status. UpdateVersions
 * and UpdateNews are called from outside to refresh the displayed data from the current assembling
 * and the repository. Setting Theme swaps the window's resource dictionaries.
 */
using CSSourceLauncher.Commands;
using CSSourceLauncher.Models;
using CSSourceLauncher.Services.Assemblies;
using CSSourceLauncher.Services.Configs;
using CSSourceLauncher.Windows;
using CSSourceLauncherShared.Models;
using CSSourceLauncherShared.Services.Repositories;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;

namespace CSSourceLauncher.ViewModels
{
    public class MainViewModel : INotifyPropertyChanged
    {
        private readonly Window _window;
        private readonly SystemRepository _systemRepository;
        private readonly AssembliesService _assembliesService;
        private readonly CacheConfig _cacheConfig;

        private readonly RevSettings _revSettings;
        private readonly ConfigSettings _configSettings;

        public event PropertyChangedEventHandler PropertyChanged;

        public HideWindowCommand HideWindowCommand { get; }
        public CloseWindowCommand CloseWindowCommand { get; }
        public GameInstallCommand GameInstallCommand { get; }
        public GameUpdateCommand GameUpdateCommand { get; }
        public PlayGameCommand PlayGameCommand { get; }
        public ChangeSettingsCommand ChangeSettingsCommand { get; }
        public OpenUrlCommand OpenLauncherUrlCommand { get; }
        public OpenUrlCommand OpenHelpUrlCommand { get; }
        public CreateShortcutCommand CreateShortcutCommand { get; }

        private string _theme = "";
        /// <summary>
        /// The getters return the literal text "null" until UpdateVersions assigns real values.
        /// </summary>
        private string _ownVersion = "null";
        private string _currentVersion = "null";

        public string Theme
        {
            get { return _theme; }
            set
            {
                _theme = value;
                OnThemeChanged();
            }
        }
        public string OwnVersion
        {
            get { return _ownVersion; }
            set
            {
                // The setter adds a prefix, so assigning 1.4 makes the getter return "Version
                // 1.4". Assign only the bare version, because writing the getter's value back
                // would add the prefix a second time.
                _ownVersion = "Version " + value;
                OnPropertyChanged();
            }
        }
        public string CurrentVersion
        {
            get { return _currentVersion; }
            set
            {
                _currentVersion = "Version " + value;
                OnPropertyChanged();
            }
        }
        public ButtonDisplayModel InstallButtonDisplay { get; set; } = new ButtonDisplayModel();
        public ButtonDisplayModel UpdateButtonDisplay { get; set; } = new ButtonDisplayModel();
        public ButtonDisplayModel PlayButtonDisplay { get; set; } = new ButtonDisplayModel();
        public ButtonDisplayModel SettingsButtonDisplay { get; set; } = new ButtonDisplayModel();
        public StatusModel Status { get; set; } = new StatusModel();
        public List<NewsModel.ViewData>? News { get; set; } = null;

        public MainViewModel(Window window, SystemRepository systemRepository, AssembliesService assembliesService, CacheConfig cacheConfig, 
            RevSettings revSettings, ConfigSettings configSettings)
        {
            _window = window;
            _systemRepository = systemRepository;
            _assembliesService = assembliesService;
            _cacheConfig = cacheConfig;
            _revSettings = revSettings;
            _configSettings = configSettings;

            HideWindowCommand = new HideWindowCommand(_window);
            CloseWindowCommand = new CloseWindowCommand(_window, isExitApp: true);
            // Both the install and settings commands need the concrete MainWindow, so this view
            // model must be constructed with a MainWindow; any other Window makes these casts
            // throw InvalidCastException.
            GameInstallCommand = new GameInstallCommand((MainWindow)_window, _assembliesService, _cacheConfig, _systemRepository);
            GameUpdateCommand = new GameUpdateCommand(_assembliesService);
            PlayGameCommand = new PlayGameCommand(_systemRepository, _assembliesService);
            ChangeSettingsCommand = new ChangeSettingsCommand((MainWindow)_window, _revSettings, _configSettings);
            OpenLauncherUrlCommand = new OpenUrlCommand("https://site.example/");
            OpenHelpUrlCommand = new OpenUrlCommand("https://site.example/forums/podderzhka.3/");
            CreateShortcutCommand = new CreateShortcutCommand();

            // Only assemblings loaded after this subscription get progress handlers attached.
            _assembliesService.AssemblingLoaded += OnAssemblingLoaded;
        }

        private void OnAssemblingLoaded(Assembling assembling)
        {
            // Each assembling gets its own handlers, but they all write into the same Status
            // object. Because each phase resets the counters when it starts, download and unzip
            // progress share one display.
            assembling.DownloadingStarted += OnAssemblingDownloadingStarted;
            assembling.DownloadingProgressed += OnAssemblingDownloadingProgressed;
            assembling.DownloadingFileStarted += OnAssemblingDownloadingFileStarted;
            assembling.DownloadingFileEnded += OnAssemblingDownloadingFileEnded;
            assembling.DownloadingEnded += OnAssemblingDownloadingEnded;

            assembling.UnzippingStarted += OnAssemblingUnzippingStarted;
            assembling.UnzippingProgressed += OnAssemblingUnzippingProgressed;
            assembling.UnzippingEnded += OnAssemblingUnzippingEnded;
        }

        public void UpdateVersions()
        {
            // Nothing changes when no assembling is current or it has no info. OwnVersion comes
            // from the current assembling's info, and CurrentVersion from the last release the
            // repository lists for the same id. If that id is unknown or has no release,
            // CurrentVersion keeps its previous text.
            var info = _assembliesService.CurrentAssembling?.InfoModel;
            if (info == null)
                return;

            OwnVersion = info.Version;

            if (_systemRepository.Assemblies.TryGetValue(info.Id, out AssemblingModel? assemblingModel))
            {
                ReleaseModel? release = assemblingModel.GetLastRelease();
                if (release != null)
                {
                    CurrentVersion = release.Version;
                }
            }
        }
        public void UpdateNews()
        {
            // Replaces the whole list with fresh view data from the repository; the news list
            // control is bound before start-up fills it, so it is told of the change.
            News = _systemRepository.News.GetViewData();
            OnPropertyChanged(nameof(News));
        }

        private void OnThemeChanged()
        {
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

        // Распаковка архивов.
        private void OnAssemblingUnzippingStarted(int count)
        {
            // Unzipping reuses the object counters: the received count restarts at zero and the
            // total becomes the reported count, for example 3, so progress reads 0 of 3 and rises
            // as indexes arrive.
            Status.ReceivedObjects = 0;
            Status.TotalObjects = count;
            Status.ObjectsString = "Разархивируем архивы";
        }
        private void OnAssemblingUnzippingProgressed(int index)
        {
            // The index from the assembling is stored unchanged as the received-object count.
            Status.ReceivedObjects = index;
        }
        private void OnAssemblingUnzippingEnded()
        {
        }

        // Скачивание архивов.
        private void OnAssemblingDownloadingStarted(int count)
        {
            // Resets the object counters for a new download. The byte fields are not reset here;
            // the first progress event overwrites them.
            Status.ReceivedObjects = 0;
            Status.TotalObjects = count;
        }
        private void OnAssemblingDownloadingProgressed(long receivedBytes, long totalBytes)
        {
            Status.ReceivedBytes = receivedBytes;
            Status.TotalBytes = totalBytes;
            // For 512 of 2048 bytes received, the text reads 512/2048 bytes.
            Status.BytesString = $"{receivedBytes}/{totalBytes} bytes";
        }
        private void OnAssemblingDownloadingFileStarted(string archiveName)
        {
            // The object label names the archive now downloading, while the count advances only
            // when DownloadingFileEnded reports an index.
            Status.ObjectsString = $"Загружаем архив: " + archiveName;
        }
        private void OnAssemblingDownloadingFileEnded(int index)
        {
            Status.ReceivedObjects = index;
        }
        private void OnAssemblingDownloadingEnded()
        {
        }

        private void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }
}
