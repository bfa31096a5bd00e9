/*
 * Declares a P/Invoke binding to a native function that takes a document pointer, in-memory file
 * data and flags, and reports success as a bool.
 */
using System.Runtime.InteropServices;

#pragma warning disable 1591

internal unsafe partial class Module1
{
    /// <summary>
    /// All arguments are raw pointers, so the pointed-to memory must stay valid and unmoved until
    /// the call returns.
    /// </summary>
    [DllImport("importPointClouds.dll", EntryPoint = "PointCloudFromFileInMemoryNew", CharSet = global::System.Runtime.InteropServices.CharSet.Unicode)]
    public static extern unsafe bool PointCloudFromFileInMemoryNew(HostApDocument* pDocument, std.Block24I* _nByteSize, std.Block24J* _pFileDataVec, std.Block24H* _FileType, PointCloudIdArray* _createdPointClouds, bool _bProgress, bool _bCheckZoomExtents);
}

#pragma warning restore 1591
