/*
 * Delegate types setting the callback signatures the cache provider uses for sync, explorer
 * refresh, folder setup and server connection changes; the ones returning Task let callers await
 * the handler.
 */
using lanneren.Drive.DataTransferObjects;
using System.Threading.Tasks;

namespace lanneren.Drive.CacheProvider
{
    public delegate Task InitialSyncHandler(string virtualPath);

    public delegate void LostServerConnection(string server, bool showNotify = true);

    public delegate void MakeFolderSystemHandler(string path, string localizedResourceName, string iconResource = null);

    public delegate bool RefreshExplorerHandler(string virtualPath);

    public delegate Task ServerConnectionRestoredSuccessfully(string server, bool showNotify = true);

    public delegate Task ServerConnectionRestoredUnsuccessfullt(string server, AuthorizationResult result);

    /// <summary>
    /// Optional arguments apply when invoking through this delegate type, so a caller may pass only
    /// the path and get null for the rest.
    /// </summary>
    public delegate Task SyncFileManuallyHandler(string explorerPath, TaskCompletionSource tcs = null, ObjectDto cacheVersion = null, ObjectDto serverVersion = null);

    public delegate Task SynchronizeAsyncHandler(ObjectDto obj, string virtualPath, string explorerPath);
}
