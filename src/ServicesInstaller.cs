/*
 * Registers the windows, state objects, services, repositories and configs in the dependency
 * container, each with its lifetime.
 */
using CSSourceLauncher.Services.Assemblies;
using CSSourceLauncher.Services.Configs;
using CSSourceLauncher.Services.Repositories;
using CSSourceLauncher.Services.States;
using CSSourceLauncher.Services.States.Common;
using CSSourceLauncher.Windows;

using CSSourceLauncherShared.Services.Repositories;

using Microsoft.Extensions.DependencyInjection;

namespace CSSourceLauncher
{
    public static class ServicesInstaller
    {
        /// <summary>
        /// Each type is registered once here, so order does not matter; dependencies are built only
        /// when a consumer is resolved.
        /// </summary>
        public static void Install(IServiceCollection collection)
        {
            // окна
            collection.AddSingleton<MainWindow>();

            // стейты
            collection.AddTransient<InitializationState>();
            // Transient states give a new instance per resolve, but StatesService is a singleton,
            // so it keeps the single set it received.
            collection.AddTransient<WaitingInstallState>();
            collection.AddTransient<WaitingPlayState>();
            collection.AddTransient<CheckingState>();

            // сервисы
            collection.AddSingleton<StatesService>();
            collection.AddSingleton<AssembliesService>();
            // Consumers ask for the interface and get a fresh AccountInfoService each time.
            collection.AddTransient<IAccountInfoService, AccountInfoService>();
            // репозитории
            collection.AddSingleton<SystemRepository>();
            collection.AddSingleton<AssembliesRepository>();

            // configs
            collection.AddSingleton<CacheConfig>();
            // Config singletons mean MainWindow and any other consumer share the same settings
            // instances.
            collection.AddSingleton<RevSettings>();
            collection.AddSingleton<ConfigSettings>();
        }
    }
}
