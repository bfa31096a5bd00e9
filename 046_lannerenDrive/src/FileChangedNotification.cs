/*
 * Carries one file-change message. Two notifications are equal when their Guid values match,
 * whatever their handle, path or user.
 */
namespace lanneren.Drive
{
    public class FileChangedNotification
    {
        public string MessageHandle { get; init; }
        public string Guid          { get; init; }
        public string VirtualPath   { get; init; }
        public string User          { get; init; }

        public FileChangedNotification(string messageHandle, string guid, string virtualPath, string user)
        {
            MessageHandle = messageHandle;
            Guid          = guid;
            VirtualPath   = virtualPath;
            User          = user;
        }

        /// <summary>
        /// Compares Guid with ordinal string equality, so two notifications whose Guid is null are
        /// also equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not FileChangedNotification notification) return false;

            return Guid == notification.Guid;
        }
    }
}
