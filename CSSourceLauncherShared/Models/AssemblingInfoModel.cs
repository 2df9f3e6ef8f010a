using System.Text.Json.Serialization;

namespace CSSourceLauncherShared.Models
{
    /// <summary>
    /// The info.json that every build archive carries.
    /// </summary>
    public class AssemblingInfoModel
    {
        [JsonPropertyName("Id")]
        public string Id { get; set; } = "";

        [JsonPropertyName("Version")]
        public string Version { get; set; } = "";
    }
}
