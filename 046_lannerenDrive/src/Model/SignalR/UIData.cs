/*
 * Wraps a Json.NET token for UI messages; the parameterless constructor starts with an empty
 * JObject, and UIEvent adds a connection id and event name.
 */
using Newtonsoft.Json.Linq;

namespace lanneren.Drive.Model.SignalR
{
    public record UIData
    {
        public JToken Data { get; set; }

        public UIData()
        {
            Data = new JObject();
        }

        public UIData(JObject obj)
        {
            Data = obj;
        }
    }

    public record UIEvent : UIData
    {
        public string ConnectionId { get; set; }

        public string Name { get; set; }
    }
}
