namespace lanneren.Drive
{
    /// <summary>
    /// A user's request to take over the edit lock of a file, as the server reports it.
    /// </summary>
    public class CancelEditRequest
    {
        public string RequestHandle   { get; init; }
        public string FileGuid        { get; init; }
        public string VirtualPath     { get; init; }
        public string ExplorerPath    { get; init; }
        public string UserDescription { get; init; }

        public CancelEditRequest(string requestHandle, string fileGuid, string virtualPath, string explorerPath, string userDescription)
        {
            RequestHandle   = requestHandle;
            FileGuid        = fileGuid;
            VirtualPath     = virtualPath;
            ExplorerPath    = explorerPath;
            UserDescription = userDescription;
        }

        public override bool Equals(object obj) => obj is CancelEditRequest request && RequestHandle == request.RequestHandle;

        public override int GetHashCode() => RequestHandle?.GetHashCode() ?? 0;
    }
}
