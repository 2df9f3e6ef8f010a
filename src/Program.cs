/*
 * Entry point that builds a generic host, registers App and every other service through
 * ServicesInstaller, then resolves App from the container and runs it.
 */
using CSSourceLauncher.Services.Assemblies;
using CSSourceLauncher.Services.Configs;
using CSSourceLauncher.Services.Repositories;
using CSSourceLauncher.Services.States;
using CSSourceLauncher.Services.States.Common;
using CSSourceLauncher.Windows;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace CSSourceLauncher
{
    internal class Program
    {
        /// <summary>
        /// WPF needs its UI thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var host = Host.CreateDefaultBuilder()
            .ConfigureServices(services =>
            {
                services.AddSingleton<App>();

                ServicesInstaller.Install(services);

            }).Build();

            App? app = host.Services.GetService<App>();
            // Run blocks until the application shuts down; if App could not be resolved, nothing
            // runs and Main returns.
            app?.Run();
        }
    }
}
