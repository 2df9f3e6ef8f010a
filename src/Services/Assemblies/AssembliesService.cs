/*
 * Builds the current Assembling for a chosen id. It looks the model up in the system repository
 * and creates an Assembling that shares this service's repositories and cache config. It then
 * reads the build's info.json through TryLoad and raises AssemblingLoaded, so subscribers receive
 * an object that is already populated.
 */
using CSSourceLauncher.Services.Configs;
using CSSourceLauncherShared.Models;
using CSSourceLauncherShared.Services.Repositories;
using System;

namespace CSSourceLauncher.Services.Assemblies
{
    public class AssembliesService
    {
        private readonly SystemRepository _systemRepository;
        private readonly AssembliesRepository _assembliesRepository;
        private readonly CacheConfig _cacheConfig;

        public event Action<Assembling> AssemblingLoaded;

        public Assembling CurrentAssembling { get; private set; }

        public AssembliesService(
            SystemRepository systemRepository,
            AssembliesRepository assembliesRepository,
            CacheConfig cacheConfig)
        {
            _systemRepository = systemRepository;
            _assembliesRepository = assembliesRepository;
            _cacheConfig = cacheConfig;
        }

        public void LoadNewAssembling(string assemblingId)
        {
            // An id that is not in the repository leaves CurrentAssembling unchanged and raises no
            // event.
            if (_systemRepository.Assemblies.TryGetValue(assemblingId, out AssemblingModel model))
            {
                CurrentAssembling = new Assembling(model, _assembliesRepository, _cacheConfig, _systemRepository);
                // TryLoad runs before the event, so handlers can read InfoModel and OutputDir when
                // the cached folder holds info.json.
                CurrentAssembling.TryLoad();
                AssemblingLoaded?.Invoke(CurrentAssembling);
            }
        }
    }
}
