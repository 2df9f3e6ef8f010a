/*
 * Settings window code-behind that binds a SettingsViewModel built from the window and the two
 * settings objects, and drags the window on a left-button press.
 */
using CSSourceLauncher.ViewModels;

using CSSourceLauncherShared.Services.Repositories;

using System.Windows;
using System.Windows.Input;

namespace CSSourceLauncher.Windows;

public partial class SettingsWindow : Window
{
    public SettingsWindow(RevSettings revSettings, ConfigSettings configSettings)
    {
        InitializeComponent();

        DataContext = new SettingsViewModel(this, revSettings, configSettings);
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        DragMove();
    }
}
