/*
 * Holds the selected build's id and folder path that CacheConfig stores as JSON between launches.
 */
using System.Text.Json.Serialization;

namespace CSSourceLauncher.Models
{
    public class CacheModel
    {
        [JsonPropertyName("AssemblingId")]
        public string AssemblingId { get; set; } = "";

        [JsonPropertyName("AssemblingPath")]
        public string AssemblingPath { get; set; } = "";

    }
}
