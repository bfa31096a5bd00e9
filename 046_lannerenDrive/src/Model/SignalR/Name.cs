namespace lanneren.Drive.Model.SignalR
{
    /// <summary>
    /// Names of the hub events and methods the SignalR client handles.
    /// </summary>
    public static class Name
    {
        public const string UIEvent = nameof(UIEvent);
        public const string NewMessagesEvent = nameof(NewMessagesEvent);
        public const string Notify = nameof(Notify);
    }

    /// <summary>
    /// Payload of a Notify event: one ';'-separated message.
    /// </summary>
    public record SimpleMessage
    {
        public string Message { get; set; }
    }
}
