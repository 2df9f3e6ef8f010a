using System.Text.Json.Serialization;

namespace CSSourceLauncherShared.Models
{
    public class ReleaseModel
    {
        /// <summary>
        /// The tag of the GitHub release that holds this version's archives.
        /// </summary>
        [JsonPropertyName("Release")]
        public string Release { get; set; } = "";

        [JsonPropertyName("Version")]
        public string Version { get; set; } = "";
    }
}
