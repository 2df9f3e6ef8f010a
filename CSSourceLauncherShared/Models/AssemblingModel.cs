/*
 * Maps one build entry of assemblies.json by explicit JSON names; GetLastRelease takes the final
 * element of Releases, so which release it returns rests entirely on the order the JSON keeps.
 */
using System.Text.Json.Serialization;

namespace CSSourceLauncherShared.Models
{
    /// <summary>
    /// One build of assemblies.json. Releases are listed oldest first.
    /// </summary>
    public class AssemblingModel
    {
        [JsonPropertyName("Name")]
        public string Name { get; set; } = "";

        [JsonPropertyName("GameType")]
        public string GameType { get; set; } = "";

        [JsonPropertyName("Installations")]
        public int Installations { get; set; }

        [JsonPropertyName("Releases")]
        public List<ReleaseModel> Releases { get; set; } = new List<ReleaseModel>();

        public ReleaseModel? GetLastRelease()
        {
            // Null when Releases is empty.
            return Releases.LastOrDefault();
        }
    }
}
