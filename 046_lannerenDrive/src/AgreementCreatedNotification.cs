namespace lanneren.Drive
{
    public class AgreementCreatedNotification
    {
        public string Guid        { get; init; }
        public string User        { get; init; }
        public string Title       { get; init; }
        public string Message     { get; init; }
        public string VirtualPath { get; init; }

        public AgreementCreatedNotification(string guid, string user, string title, string message, string virtualPath)
        {
            Guid        = guid;
            User        = user;
            Title       = title;
            Message     = message;
            VirtualPath = virtualPath;
        }

        public override bool Equals(object obj) => obj is AgreementCreatedNotification notification && Guid == notification.Guid;

        public override int GetHashCode() => Guid?.GetHashCode() ?? 0;
    }
}
