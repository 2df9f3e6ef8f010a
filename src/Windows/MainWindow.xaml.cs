/*
 * Main window code-behind: the container injects the repository, assemblies service and settings
 * objects, which are handed with the window to a MainViewModel used as its DataContext.
 */
using CSSourceLauncher.Services.Assemblies;
using CSSourceLauncher.Services.Configs;
using CSSourceLauncher.ViewModels;

using CSSourceLauncherShared.Services.Repositories;

using System.Windows;
using System.Windows.Input;

namespace CSSourceLauncher.Windows;

public partial class MainWindow : Window
{
    public MainWindow(
        SystemRepository systemRepository,
        AssembliesService assembliesService,
        CacheConfig cacheConfig,
        RevSettings revSettings,
        ConfigSettings configSettings)
    {
        InitializeComponent();

        // MainWindow is a singleton, so this view model is created once and works on the same
        // shared service instances.
        DataContext = new MainViewModel(this, systemRepository, assembliesService, cacheConfig, revSettings, configSettings);
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        // Pressing the left button anywhere on the window drags it.
        DragMove();
    }
}
