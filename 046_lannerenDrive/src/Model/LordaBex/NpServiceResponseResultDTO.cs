/*
 * Service-access result whose JSON "hasAccess" flag and "accessTo" value are mapped by
 * System.Text.Json.
 */
using System.Text.Json.Serialization;

namespace lanneren.Drive.Model.LordaBex
{
    public class NpServiceResponseResultDTO
    {
        [JsonPropertyName("hasAccess")]
        public bool HasAccess { get; set; }

        [JsonPropertyName("accessTo")]
        public string AccessTo { get; set; }
    }
}
