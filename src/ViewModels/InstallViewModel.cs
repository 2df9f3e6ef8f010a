/*
 * Backs the install dialog, where the user picks an assembling from the system repository and a
 * target folder, and the view model records whether the install button closed the window. At
 * construction the name list is built from the repository's assemblies, the commands are wired and
 * a default folder is created on the first drive. After the window closes, the caller reads
 * IsInstallButtonClicked, SelectedAssembling and Install.Folder. SelectedAssembling turns the
 * bound list index back into a repository key by matching on the display name.
 */
using CSSourceLauncher.Commands;
using CSSourceLauncher.Models;
using CSSourceLauncherShared.Services.Repositories;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace CSSourceLauncher.ViewModels
{
    public class InstallViewModel : INotifyPropertyChanged
    {
        private readonly Window _window;
        private readonly SystemRepository _systemRepository;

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
        public CustomCommand SelectAssemblingCommand { get; }
        public CustomCommand SelectFolderCommand { get; }
        public CustomCommand InstallCommand { get; }

        public bool IsInstallButtonClicked { get; private set; } = false;

        public List<string> Assemblings { get; set; }
        /// <summary>
        /// Maps the selected index to a name in Assemblings, then to the first repository key whose
        /// assembling has that name. For example, with assemblies a1→X and b2→Y listed in that
        /// order, index 1 gives Y and then a1's neighbour b2. The result is null while nothing is
        /// selected, and also null when no name matches.
        /// </summary>
        public string? SelectedAssembling
        {
            get
            {
                if (_selectedIndex < 0)
                    return null;

                string assemblingName = Assemblings[_selectedIndex];
                return _systemRepository.Assemblies.FirstOrDefault(kv => kv.Value.Name == assemblingName).Key;
            }
        }

        /// <summary>
        /// -1 is the selector's usual value for no selection, and the SelectedAssembling getter
        /// relies on it.
        /// </summary>
        private int _selectedIndex = -1;
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                OnPropertyChanged();
            }
        }

        public InstallModel Install { get; private set; } = new InstallModel();

        public InstallViewModel(Window window, SystemRepository systemRepository)
        {
            _window = window;
            _systemRepository = systemRepository;

            Assemblings = _systemRepository.Assemblies.Select(a => a.Value.Name).ToList();

            CloseWindowCommand = new CloseWindowCommand(_window, isExitApp: false);
            SelectAssemblingCommand = new CustomCommand(() => { Install.SelectAssembling = true; });
            SelectFolderCommand = new CustomCommand(() =>
            {
                var dialog = new OpenFolderDialog();
                dialog.InitialDirectory = Install.Folder;
                dialog.ShowDialog();
                // The dialog result is not checked; an empty FolderName leaves the current folder
                // in place.
                if (!string.IsNullOrEmpty(dialog.FolderName))
                {
                    Install.Folder = dialog.FolderName;
                }
            });
            InstallCommand = new CustomCommand(() =>
            {
                // The flag is set before Close so the code that opened this window can tell an
                // install request from any other way of closing it.
                IsInstallButtonClicked = true;
                _window.Close();
            });

            InitInstallFolder();
        }

        private void OnThemeChanged()
        {
            // Theme "Dark", for example, resolves to the relative resource
            // Resources\Themes\Dark.xaml. A load that fails or yields no ResourceDictionary leaves
            // the window's resources untouched, because Clear runs only after a successful load.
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
        private void InitInstallFolder()
        {
            DriveInfo[] drives = DriveInfo.GetDrives();
            if (drives == null || drives.Length == 0)
                return;

            // With C:\ as the first drive this yields C:\Games and then C:\Games\CSS Launcher,
            // each created if missing, and that path becomes the default install folder.
            string rootFolder = drives[0].Name;
            string programFolder = Path.Combine(rootFolder, "Games");
            if (!Directory.Exists(programFolder))
            {
                Directory.CreateDirectory(programFolder);
            }

            programFolder = Path.Combine(programFolder, "CSS Launcher");
            if (!Directory.Exists(programFolder))
            {
                Directory.CreateDirectory(programFolder);
            }

            Install.Folder = programFolder;
        }
    }
}
