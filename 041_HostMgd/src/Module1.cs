/*
 * Lets native host code reach managed objects and raise managed events. Native slots hold a 64-bit
 * GCHandle pointer that resolves to a DocumentCollection, Document or PaletteSet. Reactor
 * callbacks forward idle, double-click and theme notifications to managed events. A converter
 * struct holds a narrow copy of a wide string. A collection slot goes through Alloc, then Set and
 * Get, and finally Free.
 */
using System;
using System.Runtime.InteropServices;
using HostMgd.ApplicationServices;
using HostMgd.Native;
using HostMgd.Windows;
using Teigha.DatabaseServices;

internal static unsafe partial class Module1
{
  /// <summary>
  /// Writes the 64-bit OldId into the first eight bytes of the native id and returns the same
  /// pointer.
  /// </summary>
  internal static OdDbObjectId* ToNativeObjectId(OdDbObjectId* target, ObjectId id)
  {
    *(long*)target = id.OldId;
    return target;
  }

  #region Managed object handles held by native code

  /// <summary>
  /// Only retargets the existing handle, so Alloc must have filled the slot first.
  /// </summary>
  internal static OpaqueBlock43* SetDocumentCollectionHandle(OpaqueBlock43* handle, DocumentCollection collection)
  {
    GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
    gcHandle.Target = collection;
    return handle;
  }

  /// <summary>
  /// Zeroing the slot after Free keeps a later read from resolving a freed handle.
  /// </summary>
  internal static void FreeDocumentCollectionHandle(OpaqueBlock43* handle)
  {
    GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
    gcHandle.Free();
    *(long*)handle = 0L;
  }

  /// <summary>
  /// Creates a normal GCHandle with no target and stores it in the slot.
  /// </summary>
  internal static OpaqueBlock43* AllocDocumentCollectionHandle(OpaqueBlock43* handle)
  {
    IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
    *(long*)handle = (long)pointer;
    return handle;
  }

  internal static DocumentCollection GetDocumentCollection(OpaqueBlock43* handle)
  {
    GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
    return (DocumentCollection)gcHandle.Target;
  }

  internal static Document GetActiveDocument(OpaqueBlock42* handle)
  {
    GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
    return (Document)gcHandle.Target;
  }

  internal static PaletteSet GetPaletteSetHandle(OpaqueBlock54* handle)
  {
    GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
    return (PaletteSet)gcHandle.Target;
  }

  #endregion

  #region Application and theme notifications

  internal static void RaiseIdle(CApplicationReactorImpl* reactor)
  {
    Application.raise_Idle(null, new EventArgs());
  }

  internal static void RaiseBeginDoubleClick(CApplicationReactorImpl* reactor, OdGePoint3d* clickPoint)
  {
    BeginDoubleClickEventArgs args = new BeginDoubleClickEventArgs(ToPoint3d(*clickPoint));
    Application.raise_BeginDoubleClick(null, args);
  }

  /// <summary>
  /// Returns 1 whatever the param or window.
  /// </summary>
  internal static int OnThemeChanged(CChangePropReactor* reactor, IParam* param, HWND__* prefsTabWnd)
  {
    VisualManager.raise_ThemeChangedEvent();
    return 1;
  }

  #endregion

  #region Wide to narrow string conversion

  internal static void FreeWideString(WCharToChar* converter)
  {
    void* buffer = *(void**)converter;
    if (buffer != null)
    {
      FreeBuffer(buffer);
      *(void**)converter = null;
    }
  }

  internal static WCharToChar* AssignWideToNarrow(WCharToChar* converter, char* source)
  {
    // Any earlier buffer is freed first, so reassigning doesn't leak; a null source leaves the
    // converter holding null.
    void* buffer = *(void**)converter;
    if (buffer != null)
    {
      FreeBuffer(buffer);
      *(void**)converter = null;
    }
    if (source != null)
    {
      // Passing -1 with output size 0 returns the needed byte count including the terminator, in
      // the system ANSI code page; "abc" gives 4.
      int size = WideCharToMultiByte(0u, 0u, source, -1, null, 0, null, null);
      sbyte* narrow = (sbyte*)AllocateBuffer((ulong)size);
      *(void**)converter = narrow;
      WideCharToMultiByte(0u, 0u, source, -1, narrow, size, null, null);
    }
    return converter;
  }

  #endregion
}
