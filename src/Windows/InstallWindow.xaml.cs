/*
 * Window code-behind that binds an InstallViewModel built from the window and the system
 * repository, and lets the user drag the window with the left mouse button.
 */
using CSSourceLauncher.ViewModels;

using CSSourceLauncherShared.Services.Repositories;

using System.Windows;
using System.Windows.Input;

using Button = System.Windows.Controls.Button;

namespace CSSourceLauncher.Windows;

public partial class InstallWindow : Window
{
    public InstallWindow(SystemRepository systemRepository)
    {
        InitializeComponent();

        DataContext = new InstallViewModel(this, systemRepository);
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        // DragMove needs the left button held down, which is true inside this handler.
        DragMove();
    }
}
