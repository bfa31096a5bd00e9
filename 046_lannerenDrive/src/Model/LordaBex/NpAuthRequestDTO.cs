/*
 * Login request body serialized by System.Text.Json with lowercase "login" and "password" keys.
 */
using System.Text.Json.Serialization;

namespace lanneren.Drive.Model.LordaBex
{
    public class NpAuthRequestDTO
    {
        [JsonPropertyName("login")]
        public string Login { get; set; }

        [JsonPropertyName("password")]
        public string Password { get; set; }
    }
}
