/*
 * Authorization result read with System.Text.Json, whose lowercase JSON keys id, type, name,
 * email, phone, city and company map onto string properties.
 */
using System;
using System.Text.Json.Serialization;

namespace lanneren.Drive.Model.LordaBex
{
    public class NpAuthResponseResultDTO
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("email")]
        public string Email { get; set; }

        [JsonPropertyName("phone")]
        public string Phone { get; set; }

        [JsonPropertyName("city")]
        public string City { get; set; }

        [JsonPropertyName("company")]
        public string Company { get; set; }
    }
}
