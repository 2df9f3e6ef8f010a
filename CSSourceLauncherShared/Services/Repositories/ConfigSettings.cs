namespace CSSourceLauncherShared.Services.Repositories
{
    /// <summary>
    /// The player's name in the game's config.cfg: the line name "...". The file only appears
    /// once the game has run; until then the name stays empty and Save writes nothing.
    /// </summary>
    public class ConfigSettings
    {
        private const string NamePrefix = "name \"";

        public string FilePath { get; set; } = "";
        public string PlayerName { get; set; } = "";

        public void Load()
        {
            PlayerName = "";
            if (File.Exists(FilePath) == false)
            {
                return;
            }

            string? line = File.ReadAllLines(FilePath).FirstOrDefault(l => l.StartsWith(NamePrefix));
            if (line != null)
            {
                PlayerName = line.Substring(NamePrefix.Length).TrimEnd().TrimEnd('"');
            }
        }

        public void Save()
        {
            if (File.Exists(FilePath) == false)
            {
                return;
            }

            string nameLine = NamePrefix + PlayerName + "\"";
            List<string> lines = File.ReadAllLines(FilePath).ToList();
            int index = lines.FindIndex(l => l.StartsWith(NamePrefix));
            if (index < 0)
            {
                lines.Add(nameLine);
            }
            else
            {
                lines[index] = nameLine;
            }

            File.WriteAllLines(FilePath, lines);
        }
    }
}
