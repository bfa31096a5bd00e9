// Stands in for HubConnection.State and HubConnectionState of the SignalR 3.0+ client that SignalRClient reads.
// On net48 the program runs the SignalR 1.2 client, the one that shares Connections.Abstractions 2.3 with
// ASP.NET Core 2.3's Kestrel; its HubConnection keeps the live connection in a private field, set only while connected.
using System.Reflection;

namespace Microsoft.AspNetCore.SignalR.Client
{
    public enum HubConnectionState { Disconnected, Connected }

    public static class HubConnectionStateExtension
    {
        private static readonly FieldInfo _connectionState = typeof(HubConnection).GetField("_connectionState", BindingFlags.NonPublic | BindingFlags.Instance);

        extension(HubConnection connection)
        {
            public HubConnectionState State => _connectionState.GetValue(connection) != null ? HubConnectionState.Connected : HubConnectionState.Disconnected;
        }
    }
}
