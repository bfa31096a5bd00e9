// Stand-ins for the opaque native structs of the CAD engine that HostMgd points at (documents,
// editor, reactors, windows, jigs, selection sets, result buffers) and the engine's status codes.
// They hold nothing: the managed side only passes their pointers on. HostApDocument, IParam,
// OdDbObjectId, OdGePoint3d and WCharToChar are the Teigha stand-in's (stubs/Native/039).
#pragma warning disable CS0169
public struct OpaqueBlock04 { }
public struct OpaqueBlock29 { }
public struct OpaqueBlock42 { long handle; }
public struct OpaqueBlock43 { long handle; }
public struct OpaqueBlock54 { long handle; }
public struct HWND__ { }
public struct CWnd { }
public struct CApplicationReactorImpl { }
public struct CEditorReactorImpl { }
public struct CPrintInfo { }
public struct HostApDocumentIterator { }
public struct HostEditor { }
public struct hostMgUiPaletteSet { }
public struct HostMgJig { }

/// <summary>The native visual selection modes that the editor's window, crossing and fence selections pass.</summary>
internal partial struct hostVisualSelection
{
  internal enum Mode { Window = 1, Crossing = 2, CrossingWindow = 3, WindowPolygon = 4, CrossingPolygon = 5, Fence = 6 }
}

public struct HostEdJig
{
    public enum DragStatus { OK = 0, Cancel = -1, Other = -2, None = -5, Modeless = 5027 }
}

public static class HostEd
{
    /// <summary>Engine result codes; PromptStatus has the same values.</summary>
    public enum PromptStatus { RTNORM = 5100, RTNONE = 5000, RTCAN = -5002, RTERROR = -5001, RTKWORD = -5005, RTMODELESS = 5027, RTOTHER = 5028 }
}

namespace CLI
{
    public struct resbuf { }
}

namespace HostMgd.EditorInput
{
    public struct HostEdSelectionSetService { }
}
