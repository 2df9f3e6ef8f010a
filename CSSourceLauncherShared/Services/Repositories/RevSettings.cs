using IniParser;
using IniParser.Model;
using System.Text;

namespace CSSourceLauncherShared.Services.Repositories
{
    /// <summary>
    /// The player's name, clan tag and launch line in the build's rev.ini.
    /// </summary>
    public class RevSettings
    {
        private readonly FileIniDataParser _parser = new FileIniDataParser();
        private readonly Encoding _encoding = new UTF8Encoding(false);
        private string? _filePath;
        private IniData? _data;

        public string PlayerName { get; set; } = "";
        public string PlayerClan { get; set; } = "";
        public string LaunchLine { get; set; } = "";

        /// <summary>
        /// A file that is not there leaves the values empty, and Save then writes nothing.
        /// </summary>
        public void Load(string dir, string fileName)
        {
            _filePath = Path.Combine(dir, fileName);
            _data = File.Exists(_filePath) ? _parser.ReadFile(_filePath, _encoding) : null;

            PlayerName = _data?["steamclient"]["PlayerName"] ?? "";
            PlayerClan = _data?["steamclient"]["ClanTag"] ?? "";
            LaunchLine = _data?["Loader"]["CommandLine"] ?? "";
        }

        public void Save()
        {
            if (_data == null)
            {
                return;
            }

            _data["steamclient"]["PlayerName"] = PlayerName;
            _data["steamclient"]["ClanTag"] = PlayerClan;
            _data["Loader"]["CommandLine"] = LaunchLine;
            _parser.WriteFile(_filePath, _data, _encoding);
        }
    }
}
