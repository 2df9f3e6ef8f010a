/*
 * Tests the shared library directly: SystemRepository cloning, updating and pushing against a
 * TestEnvironment's bare repository, the newest-first news rows, and the two settings files,
 * including that Save keeps unrelated lines and writes nothing when the file is absent.
 */
using CSSourceLauncher.Services.Repositories;
using CSSourceLauncherShared.Models;
using CSSourceLauncherShared.Services.Repositories;

namespace CSSourceLauncher.Tests
{
    public class SharedTests
    {
        [Fact]
        public void SystemRepositoryClonesUpdatesAndPushesTheInstallations()
        {
            using var environment = new TestEnvironment();
            var repository = new SystemRepository(new AccountInfoService(), environment.Configuration);

            // The first call clones, since this test's ApplicationData folder has no repository
            // yet.
            repository.CloneOrUpdate();
            // The Cyrillic build name checks that it reads back exactly as written.
            Assert.Equal("Сборка", repository.Assemblies[TestEnvironment.BuildId].Name);
            Assert.Equal("game.sh", repository.Games["cstrike"].ExecutableFile);
            Assert.Single(repository.News.News);

            environment.PushAssemblies(("v1", "1.0"), ("v2", "2.0"));
            // The second call takes the fetch and hard-reset path and picks up v2, pushed from
            // another clone.
            repository.CloneOrUpdate();
            // GetLastRelease is the final entry, v2, at version 2.0.
            Assert.Equal("2.0", repository.Assemblies[TestEnvironment.BuildId].GetLastRelease()!.Version);

            repository.Assemblies[TestEnvironment.BuildId].Installations = 7;
            repository.SaveAssemblies();
            // SaveAssemblies only writes the file into the clone; SaveRepository commits and
            // pushes it, and the bare repository's head then shows 7.
            repository.SaveRepository();
            Assert.Equal(7, environment.ReadRemoteAssemblies()[TestEnvironment.BuildId].Installations);
        }

        [Fact]
        public void NewsViewDataIsNewestFirstWithTheDateAsText()
        {
            // The older entry comes first, so only the sort can put the newer one ahead.
            var news = new NewsModel
            {
                News =
                {
                    new NewsModel.Entry { Title = "Старая", Text = "a", Date = new DateTime(2026, 11, 3) },
                    new NewsModel.Entry { Title = "Новая", Text = "b", Date = new DateTime(2026, 12, 5) },
                },
            };

            List<NewsModel.ViewData> viewData = news.GetViewData();

            Assert.Equal(new[] { "Новая", "Старая" }, viewData.Select(v => v.Title));
            // The date is text with leading zeros on the day and month.
            Assert.Equal("05.12.2026", viewData[0].Date);
            Assert.Equal("b", viewData[0].Text);
        }

        [Fact]
        public void RevSettingsSaveKeepsTheChangesAndTheRestOfTheFile()
        {
            using var environment = new TestEnvironment();
            string dir = environment.Root;
            // Logging is a key RevSettings does not model; the last assertion checks that it
            // survives Save.
            File.WriteAllText(Path.Combine(dir, "rev.ini"),
                "[steamclient]\nPlayerName=Old\nClanTag=OLD\nLogging=True\n\n[Loader]\nCommandLine=-game cstrike\n");
            var settings = new RevSettings();
            settings.Load(dir, "rev.ini");
            Assert.Equal(("Old", "OLD", "-game cstrike"), (settings.PlayerName, settings.PlayerClan, settings.LaunchLine));

            // The Cyrillic name checks that the UTF-8 encoding round-trips.
            settings.PlayerName = "Игрок";
            settings.PlayerClan = "NEW";
            settings.LaunchLine = "-game cstrike -console";
            settings.Save();

            var loaded = new RevSettings();
            loaded.Load(dir, "rev.ini");
            Assert.Equal(("Игрок", "NEW", "-game cstrike -console"), (loaded.PlayerName, loaded.PlayerClan, loaded.LaunchLine));
            // The ini writer puts spaces around the equals sign, so the untouched key reads back
            // as Logging = True.
            Assert.Contains("Logging = True", File.ReadAllText(Path.Combine(dir, "rev.ini")));
        }

        [Fact]
        public void ConfigSettingsSaveRewritesOnlyTheNameLine()
        {
            using var environment = new TestEnvironment();
            string path = Path.Combine(environment.Root, "config.cfg");
            // The name line sits between two others, so the final check covers that its place and
            // its neighbours are kept.
            File.WriteAllLines(path, new[] { "bind \"w\" \"+forward\"", "name \"Old\"", "sensitivity \"2\"" });
            var settings = new ConfigSettings { FilePath = path };
            settings.Load();
            Assert.Equal("Old", settings.PlayerName);

            settings.PlayerName = "Игрок";
            settings.Save();

            var loaded = new ConfigSettings { FilePath = path };
            loaded.Load();
            Assert.Equal("Игрок", loaded.PlayerName);
            Assert.Equal(new[] { "bind \"w\" \"+forward\"", "name \"Игрок\"", "sensitivity \"2\"" }, File.ReadAllLines(path));
        }

        [Fact]
        public void SettingsFilesThatAreNotThereStayEmptyAndAreNotWritten()
        {
            using var environment = new TestEnvironment();
            string dir = environment.Root;
            var revSettings = new RevSettings();
            revSettings.Load(dir, "rev.ini");
            var configSettings = new ConfigSettings { FilePath = Path.Combine(dir, "config.cfg") };
            configSettings.Load();
            // The joined string is empty only if all four values are.
            Assert.Equal("", revSettings.PlayerName + revSettings.PlayerClan + revSettings.LaunchLine + configSettings.PlayerName);

            revSettings.PlayerName = configSettings.PlayerName = "Игрок";
            revSettings.Save();
            configSettings.Save();

            // Neither Save creates its file, even after the names were set.
            Assert.False(File.Exists(Path.Combine(dir, "rev.ini")) || File.Exists(Path.Combine(dir, "config.cfg")));
        }
    }
}
