/*
 * A conflict callback that also carries the server and project GUID.
 */
using lanneren.Drive.CacheProvider;

namespace lanneren.Drive.VirtualFileSystem
{
    public delegate void ConflictFoundEventHandler(Conflict c, string server, string projectGuid);
}
