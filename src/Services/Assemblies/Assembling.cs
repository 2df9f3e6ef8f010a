/*
 * Downloads, unpacks and describes one build. Download and Update both get the release asset URLs
 * from the assemblies repository. Each asset is saved as a numbered zip in OutputDir, extracted
 * there over existing files and then deleted, with events raised at every stage for progress
 * display. TryLoad reads info.json from the folder stored in the cache config into InfoModel, and
 * NewReleases uses InfoModel to pick the releases that come after the installed one. A first full
 * download also increments the installation counter in the system repository and saves it.
 */
using CSSourceLauncher.Services.Configs;
using CSSourceLauncherShared.Models;
using CSSourceLauncherShared.Services.Repositories;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;

namespace CSSourceLauncher.Services.Assemblies
{
    public class Assembling
    {
        private AssemblingModel _model;
        private readonly AssembliesRepository _assembliesRepository;
        private readonly CacheConfig _cacheConfig;
        private readonly SystemRepository _systemRepository;

        public string OutputDir { get; private set; }

        /// <summary>
        /// Release names in the order the model lists them; a full install fetches all of them.
        /// </summary>
        public List<string> AllReleases => _model.Releases.Select(r => r.Release).ToList();

        /// <summary>
        /// Returns the releases listed after the entry whose Version equals InfoModel.Version. For
        /// example, with versions 1, 2, 3 and version 2 installed, only release 3 is returned. If
        /// no entry matches, the list is empty.
        /// </summary>
        public List<string> NewReleases
        {
            get
            {
                List<string> releases = new List<string>();

                bool add = false;
                foreach (var release in _model.Releases)
                {
                    if(add) releases.Add(release.Release);
                    else if(release.Version == InfoModel.Version) add = true;
                }

                return releases;
            }
        }

        public AssemblingInfoModel InfoModel { get; private set; } = null;


   

        public event Action GitRequested;

        public event Action<int> DownloadingStarted;
        public event Action<long, long> DownloadingProgressed;
        public event Action<string> DownloadingFileStarted;
        public event Action<int> DownloadingFileEnded;
        public event Action DownloadingEnded;

        public event Action<int> UnzippingStarted;
        public event Action<int> UnzippingProgressed;
        public event Action UnzippingEnded;


        public Assembling(
            AssemblingModel model,
            AssembliesRepository assembliesRepository,
            CacheConfig cacheConfig,
            SystemRepository systemRepository)
        {
            _model = model;
            _assembliesRepository = assembliesRepository;
            _cacheConfig = cacheConfig;
            _systemRepository = systemRepository;
        }

        /// <summary>
        /// If outputDir does not exist, the call returns without raising any event.
        /// </summary>
        public async Task Download(string outputDir)
        {
            if(Directory.Exists(outputDir) == false)
            {
               return;
            }

            OutputDir = outputDir;

            GitRequested?.Invoke();
            List<string> assets = await _assembliesRepository.GetAssetsFromReleases(AllReleases);

            await Download(assets);

            // The installation is counted once, after info.json of the new build is loaded.
            TryLoad();
            // IncrementInstallations finds the repository model by the Id in InfoModel, which the
            // TryLoad just above has filled in.
            IncrementInstallations();
        }

        public async Task Update()
        {
            GitRequested?.Invoke();
            // Only releases after the installed version are fetched. An up-to-date build therefore
            // downloads nothing, but the start and end events are still raised with a count of 0.
            List<string> assets = await _assembliesRepository.GetAssetsFromReleases(NewReleases);

            await Download(assets);

            TryLoad();
        }

        public void TryLoad()
        {
            // Reads the path stored in the cache config, not a parameter. An empty or missing path
            // leaves both OutputDir and InfoModel as they were.
            if(string.IsNullOrEmpty(_cacheConfig.Model.AssemblingPath) == false && Directory.Exists(_cacheConfig.Model.AssemblingPath))
            {
                OutputDir = _cacheConfig.Model.AssemblingPath;

                var infoPath = Path.Combine(OutputDir, "info.json");

                // Without info.json, OutputDir is already set but InfoModel keeps its previous
                // value.
                if(File.Exists(infoPath) == false)
                {
                    return;
                }

                var infoJson = File.ReadAllText(infoPath);

                InfoModel = JsonSerializer.Deserialize<AssemblingInfoModel>(infoJson);
            }
        }

        private async Task Download(List<string> assets)
        {
            using WebClient client = new WebClient();

            client.DownloadProgressChanged += (object sender, DownloadProgressChangedEventArgs e) =>
            {
                DownloadingProgressed?.Invoke(e.BytesReceived, e.TotalBytesToReceive);
            };

            List<string> files = new List<string>();

            DownloadingStarted?.Invoke(assets.Count);

            foreach (var asset in assets)
            {
                // Archives are named by position (asset_0.zip, asset_1.zip, and so on) because
                // files.Count before the Add equals the index.
                string archivePath = $"asset_{files.Count}.zip";
                var path = Path.Combine(OutputDir, archivePath);
                files.Add(path);

                DownloadingFileStarted?.Invoke(archivePath);
                // Each download is awaited before the next one starts, so progress events always
                // refer to a single file.
                await client.DownloadFileTaskAsync(asset, path);
                // Reports how many files are finished so far, which is 1 after the first asset.
                DownloadingFileEnded?.Invoke(files.Count);
            }

            var unzip = 1;

            UnzippingStarted?.Invoke(files.Count);

            // Archives are extracted in download order with overwrite on, so a later release
            // replaces earlier files that have the same path.
            foreach (var file in files)
            {
                ZipFile.ExtractToDirectory(file, OutputDir, true);

                File.Delete(file);
                // unzip starts at 1, so each report gives the number of archives extracted so far.
                UnzippingProgressed?.Invoke(unzip);
                unzip++;
            }

            UnzippingEnded?.Invoke();
        }

        private void IncrementInstallations()
        {
            // An id read from info.json that is not in the repository changes nothing. Otherwise
            // both the assemblies and the repository are saved after the increment.
            if (_systemRepository.Assemblies.TryGetValue(InfoModel.Id, out AssemblingModel model))
            {
                model.Installations++;
                _systemRepository.SaveAssemblies();
                _systemRepository.SaveRepository();
            }
        }
    }
}
