/*
 * Runs the assembly services against a TestEnvironment's bare system repository and local releases
 * server. Install repeats the install steps shared by three tests; the tests check unpacking
 * order, the pushed installation counter, an update that fetches only newer releases, starting the
 * game, and the guards for an unknown build or a missing folder.
 */
using CSSourceLauncher.Commands;
using CSSourceLauncher.Services.Assemblies;
using CSSourceLauncher.Services.Configs;

namespace CSSourceLauncher.Tests
{
    /// <summary>
    /// Install, update and play, through the services in the order GameInstallCommand,
    /// GameUpdateCommand and WaitingPlayState use them.
    /// </summary>
    public class AssemblingTests
    {
        /// <summary>
        /// What GameInstallCommand does once a build and a folder are chosen in its dialog.
        /// </summary>
        private static async Task<Assembling> Install(AssembliesService assembliesService, CacheConfig cacheConfig, string folder)
        {
            // The chosen id and folder are saved first, then the build is loaded from that saved
            // id.
            cacheConfig.Model.AssemblingId = TestEnvironment.BuildId;
            cacheConfig.Model.AssemblingPath = folder;
            cacheConfig.Save();
            assembliesService.LoadNewAssembling(cacheConfig.Model.AssemblingId);
            // Download, then TryLoad, the order the install command follows; the first test checks
            // InfoModel after both.
            await assembliesService.CurrentAssembling.Download(folder);
            assembliesService.CurrentAssembling.TryLoad();
            return assembliesService.CurrentAssembling;
        }

        [Fact]
        public async Task InstallUnpacksEveryReleaseOldestFirstAndCountsTheInstallation()
        {
            using var environment = new TestEnvironment();
            environment.PushAssemblies(("v1", "1.0"), ("v2", "2.0"));
            var (_, assembliesService, cacheConfig) = environment.StartLauncher();
            int downloads = 0, unzips = 0;
            // The count handlers are hooked on the Assembling passed to AssemblingLoaded, which
            // fires inside LoadNewAssembling before Download starts, and each keeps only the
            // latest count.
            assembliesService.AssemblingLoaded += assembling =>
            {
                assembling.DownloadingFileEnded += count => downloads = count;
                assembling.UnzippingProgressed += count => unzips = count;
            };
            string folder = environment.CreateFolder("game");

            Assembling installed = await Install(assembliesService, cacheConfig, folder);

            // Three archives in all: a.zip and b.zip of v1, then c.zip of v2, each downloaded and
            // unpacked once.
            Assert.Equal((3, 3), (downloads, unzips));
            // game.txt reads v2 because c.zip is unpacked after a.zip of v1 and overwrites it,
            // while maps.txt from b.zip is kept.
            Assert.Equal("v2", File.ReadAllText(Path.Combine(folder, "game.txt")));
            Assert.Equal("de_dust2", File.ReadAllText(Path.Combine(folder, "maps.txt")));
            Assert.Empty(Directory.GetFiles(folder, "*.zip"));
            Assert.Equal((TestEnvironment.BuildId, "2.0"), (installed.InfoModel.Id, installed.InfoModel.Version));
            // The install raised the remote installation counter from 0 to 1.
            Assert.Equal(1, environment.ReadRemoteAssemblies()[TestEnvironment.BuildId].Installations);
        }

        [Fact]
        public async Task UpdateDownloadsOnlyTheNewerReleases()
        {
            using var environment = new TestEnvironment();
            var (systemRepository, assembliesService, cacheConfig) = environment.StartLauncher();
            string folder = environment.CreateFolder("game");
            // At this point only v1 is listed, so the build is installed at version 1.0.
            await Install(assembliesService, cacheConfig, folder);
            // maps.txt comes only from v1's b.zip; deleting it shows whether the update downloads
            // v1 again.
            File.Delete(Path.Combine(folder, "maps.txt"));

            // Release v2 is published; the next start finds the build installed at 1.0.
            environment.PushAssemblies(("v1", "1.0"), ("v2", "2.0"));
            // Reloading the build compares its releases with the installed 1.0.
            systemRepository.CloneOrUpdate();
            assembliesService.LoadNewAssembling(cacheConfig.Model.AssemblingId);
            Assert.Equal(new[] { "v2" }, assembliesService.CurrentAssembling.NewReleases);

            var command = new GameUpdateCommand(assembliesService);
            var ended = new TaskCompletionSource();
            bool started = false;
            command.Started += () => started = true;
            command.Ended += () => ended.SetResult();
            // Execute can return before the update finishes, so the test waits on Ended, failing
            // after 30 seconds.
            command.Execute(null);
            await ended.Task.WaitAsync(TimeSpan.FromSeconds(30));

            Assert.True(started);
            Assert.Equal("2.0", assembliesService.CurrentAssembling.InfoModel.Version);
            Assert.Equal("v2", File.ReadAllText(Path.Combine(folder, "game.txt")));
            Assert.False(File.Exists(Path.Combine(folder, "maps.txt")));
        }

        [Fact]
        public async Task PlayStartsTheGameOfTheInstalledBuild()
        {
            using var environment = new TestEnvironment();
            var (systemRepository, assembliesService, cacheConfig) = environment.StartLauncher();
            string folder = environment.CreateFolder("game");
            await Install(assembliesService, cacheConfig, folder);
            // games.json maps cstrike, the build's GameType, to game.sh, so the script takes that
            // name inside the build folder.
            string game = Path.Combine(folder, "game.sh");
            File.WriteAllText(game, "#!/bin/sh\ntouch \"$(dirname \"$0\")/played\"\n");
            File.SetUnixFileMode(game, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

            new PlayGameCommand(systemRepository, assembliesService).Execute(null);

            string mark = Path.Combine(folder, "played");
            // The script runs in its own process, so the test polls for its mark file for up to
            // about ten seconds.
            for (int i = 0; i < 100 && File.Exists(mark) == false; i++)
            {
                await Task.Delay(100);
            }
            Assert.True(File.Exists(mark));
        }

        [Fact]
        public async Task NothingIsInstalledForAnUnknownBuildOrIntoAMissingFolder()
        {
            using var environment = new TestEnvironment();
            var (_, assembliesService, cacheConfig) = environment.StartLauncher();

            assembliesService.LoadNewAssembling("unknown");
            Assert.Null(assembliesService.CurrentAssembling);

            assembliesService.LoadNewAssembling(TestEnvironment.BuildId);
            bool requested = false;
            assembliesService.CurrentAssembling.GitRequested += () => requested = true;
            await assembliesService.CurrentAssembling.Download(Path.Combine(environment.Root, "missing"));

            // No git request, no OutputDir and a remote counter still at 0 show the download
            // stopped before any work.
            Assert.False(requested);
            Assert.Null(assembliesService.CurrentAssembling.OutputDir);
            Assert.Equal(0, environment.ReadRemoteAssemblies()[TestEnvironment.BuildId].Installations);
        }
    }
}
