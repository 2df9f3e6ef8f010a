using System.Text.Json.Serialization;

namespace CSSourceLauncherShared.Models
{
    public class GameModel
    {
        /// <summary>
        /// Path of the game's executable, relative to the build folder.
        /// </summary>
        [JsonPropertyName("ExecutableFile")]
        public string ExecutableFile { get; set; } = "";
    }
}
