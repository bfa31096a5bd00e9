/*
 * Carries one link-created message with a title, text, path and expiry flag. All of these are set
 * once, through the constructor or init accessors.
 */
namespace lanneren.Drive
{
    public class LinkCreatedNotification
    {
        public string MessageHandle { get; init; }
        public string Guid          { get; init; }
        public string User          { get; init; }
        public string Title         { get; init; }
        public string Message       { get; init; }
        public string VirtualPath   { get; init; }
        public bool   IsExpired     { get; init; }

        public LinkCreatedNotification(string messageHandle, string guid, string user, string title, string message, string virtualPath, bool isExpired)
        {
            MessageHandle = messageHandle;
            Guid          = guid;
            User          = user;
            Title         = title;
            Message       = message;
            VirtualPath   = virtualPath;
            IsExpired     = isExpired;
        }

        /// <summary>
        /// Equality depends only on Guid, so two messages with the same Guid but a different Title,
        /// Message or IsExpired compare equal. Two null Guids are also equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not LinkCreatedNotification notification) return false;

            return Guid == notification.Guid;
        }
    }
}
