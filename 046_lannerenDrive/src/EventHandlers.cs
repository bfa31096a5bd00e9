/*
 * Delegate types for application-wide events: access tokens, user data, mounting, notifications,
 * project deletion, SignalR messages and progress. The async ones return Task so the code raising
 * them can await each handler.
 */
using lanneren.Drive.DataTransferObjects;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
    public delegate void AccessTokenUpdatedEventHandler(string server, string accessToken);

    public delegate void CopyToClipboardEventHandler(string text, string notificationText);

    public delegate Task DriveLetterChangedEventHandler(ObjectDto project);

    public delegate void GotAccessTokenEventHandler(string server, string accessToken);

    public delegate void GotUserDtoEventHandler(string server, UserDto userDto);

    public delegate Task MountedEventHandler(string server, string projectGuid);

    public delegate void NotificationCreatedEventHandler(Notification notification, bool showNotification);

    public delegate void NotificationDeletedEventHandler(Notification notification);

    public delegate Task ProjectDeletedEventHandler(string projectGuid);

    public delegate void SignalRDisconnectedEventHandler(string server);

    /// <summary>
    /// Invoking without the last two arguments passes configureAwait true and
    /// CancellationToken.None, because the struct's default value is the none token.
    /// </summary>
    public delegate Task SignalREventHandler(string server, string projectGuid, bool configureAwait = true, CancellationToken ct = default);

    public delegate void SignalRMessageEventHandler(string server, string projectGuid, string text);

    public delegate void SynchronizationStartedEventHandler(string status);

    /// <summary>
    /// progress is a plain int, and the signature enforces no range.
    /// </summary>
    public delegate void UploadProgressChangedEventHandler(string virtualPath, string server, int progress);
}
