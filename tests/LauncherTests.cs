/*
 * Checks, inside the temporary home TestEnvironment sets up, that CacheConfig keeps the chosen
 * build across instances and that CreateShortcutCommand writes a desktop shortcut only when none
 * is there.
 */
using CSSourceLauncher.Commands;
using CSSourceLauncher.Services.Configs;

namespace CSSourceLauncher.Tests
{
    public class LauncherTests
    {
        [Fact]
        public void CacheConfigKeepsTheChosenBuildForTheNextStart()
        {
            using var environment = new TestEnvironment();
            var cacheConfig = new CacheConfig();
            cacheConfig.CreateOrLoad();
            // A fresh config starts with an empty build id.
            Assert.Equal("", cacheConfig.Model.AssemblingId);

            cacheConfig.Model.AssemblingId = TestEnvironment.BuildId;
            cacheConfig.Model.AssemblingPath = environment.Root;
            cacheConfig.Save();

            // A second instance reads back what the first saved, as the next start would.
            var nextStart = new CacheConfig();
            nextStart.CreateOrLoad();
            Assert.Equal(TestEnvironment.BuildId, nextStart.Model.AssemblingId);
            Assert.Equal(environment.Root, nextStart.Model.AssemblingPath);
        }

        [Fact]
        public void CreateShortcutWritesTheDesktopShortcutOnce()
        {
            using var environment = new TestEnvironment();
            // Desktop resolves under Root because the environment points HOME there.
            string shortcut = Path.Combine(environment.CreateFolder("Desktop"), "CSSourceLauncher.url");

            new CreateShortcutCommand().Execute(null);
            Assert.StartsWith("[InternetShortcut]", File.ReadAllText(shortcut));

            // Replacing the content, then running the command again, shows that an existing
            // shortcut is left alone.
            File.WriteAllText(shortcut, "mine");
            new CreateShortcutCommand().Execute(null);
            Assert.Equal("mine", File.ReadAllText(shortcut));
        }
    }
}
