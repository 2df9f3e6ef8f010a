/*
 * WPF application object that gets the main window from the dependency container and shows it at
 * startup.
 */
using CSSourceLauncher.Services.Assemblies;
using CSSourceLauncher.Services.States;
using CSSourceLauncher.Windows;
using System.Windows;
using System.Windows.Threading;

namespace CSSourceLauncher
{
    public class App : Application
    {
        private readonly MainWindow _mainWindow;

        /// <summary>
        /// Asking for these services makes the container create them along with App, so
        /// StatesService has entered its initialization state before the window is shown.
        /// </summary>
        public App(MainWindow mainWindow, StatesService statesService, AssembliesService assembliesService)
        {
            _mainWindow = mainWindow;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // With explicit shutdown, closing windows does not end the process; only a call to
            // Shutdown does.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            _mainWindow.Show();

            base.OnStartup(e);
        }
    }
}
