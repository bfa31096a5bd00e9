/*
 * Bridges managed objects and native pointers for the database, graphics and transaction wrappers.
 * Most of the code repeats one handle-slot pattern. An Allocate method stores a new GCHandle with
 * a null target in a 64-bit native slot. Set and Get replace and read that target, and Release
 * frees the handle and zeroes the slot, so each slot must be allocated before Set or Get and
 * released once. The other helpers pass native pointers on to release, free, transform and query
 * routines, convert dates, list a directory's files and size raw arrays of list entries.
 */
using Microsoft.VisualC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using Teigha.DatabaseServices;
using Teigha.GraphicsInterface;
using Teigha.GraphicsSystem;
using Teigha.Runtime;

internal partial class Module1
{
    /// <summary>
    /// Frees the GCHandle whose address is in the slot, then writes zero there. A later Get or
    /// Release on the same slot converts IntPtr.Zero to a GCHandle, which throws
    /// InvalidOperationException.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ReleaseNativeHandle(NativeHandleRef* handle)
    {
      // The slot holds the handle as a raw 64-bit integer, so it is widened back to IntPtr before
      // the explicit conversion to GCHandle.
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    /// <summary>
    /// Allocates a normal GCHandle with no target, writes its address into the slot and returns the
    /// same slot pointer. The handle stays allocated, even with a null target, until
    /// ReleaseNativeHandle frees it.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static NativeHandleRef* AllocateNativeHandle(NativeHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    /// <summary>
    /// Passes the buffer straight to odrxFree. FreeRawBuffer01 through FreeRawBuffer15 all have
    /// this same body.
    /// </summary>
    internal unsafe static void FreeRawBuffer01(void* buffer) => odrxFree(buffer);

    /// <summary>
    /// Reads the 64-bit pointer stored at the start of the record and gives myw the address 16
    /// bytes before it. The stored pointer must therefore sit 16 bytes past the block myw receives:
    /// a stored 0x1010 becomes 0x1000.
    /// </summary>
    internal unsafe static void ReleaseBlockWithHeader(NativeRecord37* record) => myw(*(long*) record + -16L);

    /// <summary>
    /// Takes the same 16-byte step back as ReleaseBlockWithHeader, but hands the adjusted address
    /// to myv.
    /// </summary>
    internal unsafe static void ReleaseArrayBlock(NativeRecord52* record) => myv(*(long*) record + -16L);

    internal unsafe static void ReportHostAppMessage(ExHostAppServices* services, sbyte* message, OdString* text)
    {
    }

    /// <summary>
    /// Appends each file in path that matches pattern to v, in whatever order Directory.GetFiles
    /// returns, which need not be sorted. A null, empty or missing directory leaves v unchanged,
    /// and names already in v are added again. Only the top directory is searched, and bad patterns
    /// or access errors surface as exceptions from GetFiles.
    /// </summary>
    internal static void AddFilesFromDirectory(ref List<string> v, string path, string pattern)
    {
      if (!(path == null) && !(path == "") && Directory.Exists(path))
      {
        int index;
        string[] files = Directory.GetFiles(path, pattern);
        index = 0;
        // The loop below is a do-while, which reads files[0] before checking the bound, so an
        // empty result must return here first.
        if (0 >= files.Length)
          return;
        do
        {
          v.Add(files[index]);
          ++index;
        }
        while (index < files.Length);
      }
    }

    /// <summary>
    /// Casts the target of the slot's GCHandle to HostApplicationServices. A null target comes back
    /// as null, and a target of another type throws InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static HostApplicationServices GetHostAppServices(HostAppServicesHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (HostApplicationServices) gcHandle.Target;
    }

    /// <summary>
    /// Overwrites the target of the GCHandle already in the slot instead of allocating a new one,
    /// so the slot must come from AllocateHostAppServicesHandle. Passing null drops this handle's
    /// reference to the previous target while the handle itself stays allocated.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static HostAppServicesHandleRef* SetHostAppServices(
      HostAppServicesHandleRef* handle,
      HostApplicationServices t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    /// <summary>
    /// Uses the same free-then-zero sequence as ReleaseNativeHandle, here for host-services slots.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void ReleaseHostAppServicesHandle(HostAppServicesHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    internal unsafe static void FreeRawBuffer02(void* buffer) => odrxFree(buffer);

    internal unsafe static void FreeRawBuffer03(void* buffer) => odrxFree(buffer);

    /// <summary>
    /// Creates the empty handle that SetHostAppServices and GetHostAppServices later use.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static HostAppServicesHandleRef* AllocateHostAppServicesHandle(HostAppServicesHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    internal unsafe static void DisposeNonCopyable(OdNonCopyable* obj)
    {
    }

    /// <summary>
    /// Returns true for any hyperlink pointer, including null, without reading it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsHyperlinkValid(OdMgHyperlinkImpl* hyperlink) => true;

    /// <summary>
    /// Returns 0 for any input.
    /// </summary>
    internal unsafe static int GetHyperlinkFlags(OdMgHyperlinkImpl* hyperlink) => 0;

    /// <summary>
    /// Casts the reactor to OdRxObject and passes it to qgv. The other release helpers here that
    /// call qgv use the same cast.
    /// </summary>
    internal unsafe static void ReleaseLayerStateReactor(OdDbLayerStateManagerReactor* reactor) => qgv((OdRxObject*) reactor);

    /// <summary>
    /// Reads the layer state manager slot the same way GetHostAppServices reads its slot.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static LayerStateManager GetLayerStateManager(LayerStateManagerHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (LayerStateManager) gcHandle.Target;
    }

    /// <summary>
    /// Overwrites the target of an existing layer state manager slot, so
    /// AllocateLayerStateManagerHandle must run first.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static LayerStateManagerHandleRef* SetLayerStateManager(
      LayerStateManagerHandleRef* handle,
      LayerStateManager t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    /// <summary>
    /// Frees the layer state manager handle and zeroes its slot, so the slot must not be read
    /// afterwards.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ReleaseLayerStateManagerHandle(LayerStateManagerHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    /// <summary>
    /// Writes a target-less handle into the slot; the target stays null until SetLayerStateManager
    /// runs.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static LayerStateManagerHandleRef* AllocateLayerStateManagerHandle(LayerStateManagerHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    internal unsafe static void FreeRawBuffer04(void* buffer) => odrxFree(buffer);

    internal unsafe static void FreeRawBuffer05(void* buffer) => odrxFree(buffer);

    internal unsafe static void ReleaseLayoutManagerReactor(OdDbLayoutManagerReactor* reactor) => qgv((OdRxObject*) reactor);

    /// <summary>
    /// Returns whichever delegate was last stored with SetEventHandler, or null if none was.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static EventHandler GetEventHandler(EventHandlerHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (EventHandler) gcHandle.Target;
    }

    /// <summary>
    /// Replaces the stored delegate; it does not combine with it. An EventHandler stored earlier is
    /// dropped, not chained.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static EventHandlerHandleRef* SetEventHandler(
      EventHandlerHandleRef* handle,
      EventHandler t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ReleaseEventHandlerHandle(EventHandlerHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    /// <summary>
    /// Allocates the empty event-handler slot that Set, Get and Release later use.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static EventHandlerHandleRef* AllocateEventHandlerHandle(EventHandlerHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    [SecuritySafeCritical]
    internal unsafe static PlotStyleTableChangedEventHandler GetPlotStyleTableChangedHandler(PlotStyleTableEventHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (PlotStyleTableChangedEventHandler) gcHandle.Target;
    }

    /// <summary>
    /// Like SetEventHandler, this overwrites the previous plot style table delegate rather than
    /// adding to it.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static PlotStyleTableEventHandleRef* SetPlotStyleTableChangedHandler(
      PlotStyleTableEventHandleRef* handle,
      PlotStyleTableChangedEventHandler t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ReleasePlotStyleTableChangedHandle(PlotStyleTableEventHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    /// <summary>
    /// Allocates the slot for the plot style table delegate.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static PlotStyleTableEventHandleRef* AllocatePlotStyleTableChangedHandle(PlotStyleTableEventHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    [SecuritySafeCritical]
    internal unsafe static LayoutCopiedEventHandler GetLayoutCopiedHandler(LayoutCopiedHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (LayoutCopiedEventHandler) gcHandle.Target;
    }

    /// <summary>
    /// Replaces the stored layout-copied delegate in an already allocated slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static LayoutCopiedHandleRef* SetLayoutCopiedHandler(
      LayoutCopiedHandleRef* handle,
      LayoutCopiedEventHandler t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void ReleaseLayoutCopiedHandle(LayoutCopiedHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static LayoutCopiedHandleRef* AllocateLayoutCopiedHandle(LayoutCopiedHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    /// <summary>
    /// Casts the slot's target to LayoutRenamedEventHandler; a null target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static LayoutRenamedEventHandler GetLayoutRenamedHandler(LayoutRenamedHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (LayoutRenamedEventHandler) gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static LayoutRenamedHandleRef* SetLayoutRenamedHandler(
      LayoutRenamedHandleRef* handle,
      LayoutRenamedEventHandler t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void ReleaseLayoutRenamedHandle(LayoutRenamedHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static LayoutRenamedHandleRef* AllocateLayoutRenamedHandle(LayoutRenamedHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    /// <summary>
    /// Casts the slot's target to LayoutEventHandler; a null target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static LayoutEventHandler GetLayoutEventHandler(LayoutEventHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (LayoutEventHandler) gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static LayoutEventHandleRef* SetLayoutEventHandler(
      LayoutEventHandleRef* handle,
      LayoutEventHandler t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void ReleaseLayoutEventHandle(LayoutEventHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static LayoutEventHandleRef* AllocateLayoutEventHandle(LayoutEventHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    /// <summary>
    /// Sits before AllocateLayoutManagerHandle in this listing, but still needs a slot that method
    /// has already filled.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static LayoutManagerHandleRef* SetLayoutManager(
      LayoutManagerHandleRef* handle,
      LayoutManager t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void ReleaseLayoutManagerHandle(LayoutManagerHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static LayoutManagerHandleRef* AllocateLayoutManagerHandle(LayoutManagerHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    [SecuritySafeCritical]
    internal unsafe static LayoutManager GetLayoutManager(LayoutManagerHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (LayoutManager) gcHandle.Target;
    }

    /// <summary>
    /// Reads the slot exactly as GetLayoutManager does and returns the same object.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static LayoutManager GetActiveLayoutManager(LayoutManagerHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (LayoutManager) gcHandle.Target;
    }

    /// <summary>
    /// Casts the slot's target to LightTraits; a null target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static LightTraits GetLightTraits(LightTraitsHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (LightTraits) gcHandle.Target;
    }

    /// <summary>
    /// Overwrites the light traits target in an already allocated slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static LightTraitsHandleRef* SetLightTraits(
      LightTraitsHandleRef* handle,
      LightTraits t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    internal unsafe static void FreeRawBuffer06(void* buffer) => odrxFree(buffer);

    /// <summary>
    /// Casts the native light traits to OdRxObject for qgv.
    /// </summary>
    internal unsafe static void ReleaseLightTraitsObject(OdGiLightTraits* traits) => qgv((OdRxObject*) traits);

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void ReleaseLightTraitsHandle(LightTraitsHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    /// <summary>
    /// Allocates the empty slot that SetLightTraits fills.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static LightTraitsHandleRef* AllocateLightTraitsHandle(LightTraitsHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    internal unsafe static void FreeRawBuffer07(void* buffer) => odrxFree(buffer);

    /// <summary>
    /// Casts desc to OdGiRasterImageDesc and passes it to tyc.
    /// </summary>
    internal unsafe static void ReleaseRasterImageDesc(RasterImageDescRef* desc) => tyc((OdGiRasterImageDesc*) desc);

    internal unsafe static void @delete(void* A_0, void* A_1, PlacementTagsA.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// True when x lies in the closed range from -tol to tol. With tol 1e-6, x of 5e-7 or -1e-6
    /// gives true and 2e-6 gives false. A NaN x fails both comparisons and so gives true, while a
    /// negative tol makes every other x false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool OdZero(double x, double tol) => !(x > tol) && !(x < -tol);

    /// <summary>
    /// Calls tzz with result first, then left and right in that order, and returns result. This
    /// method's own parameters list left before result.
    /// </summary>
    internal unsafe static OdGeMatrix3d* MultiplyMatrixInto(OdGeMatrix3d* left, OdGeMatrix3d* result, OdGeMatrix3d* right)
    {
      tzz(result, left, right);
      return result;
    }

    /// <summary>
    /// Writes into matrix in place, passing it as both the destination and the second operand, with
    /// leftSide as the first operand.
    /// </summary>
    internal unsafe static OdGeMatrix3d* MultiplyMatrixLeft(OdGeMatrix3d* matrix, OdGeMatrix3d* leftSide)
    {
      tzz(matrix, leftSide, matrix);
      return matrix;
    }

    /// <summary>
    /// Mirrors MultiplyMatrixLeft: matrix is the destination and the first operand, and rightSide
    /// is the second.
    /// </summary>
    internal unsafe static OdGeMatrix3d* MultiplyMatrixRight(OdGeMatrix3d* matrix, OdGeMatrix3d* rightSide)
    {
      tzz(matrix, matrix, rightSide);
      return matrix;
    }

    /// <summary>
    /// Treats the uaw value as milliseconds and splits it into hours, minutes, seconds and
    /// milliseconds; the day count comes from uav. For 3,723,456 ms: hours are 1, minutes are
    /// (3,723,456 − 3,600,000) / 60,000 = 2, seconds are (3,723,456 − 3,720,000) / 1,000 = 3, and
    /// milliseconds are 456.
    /// </summary>
    internal unsafe static TimeSpan OdDbDateToTimeSpan(OdDbDate* input)
    {
      int milliseconds = (int) uaw((OdTimeStamp*) input);
      int hours = milliseconds / 3600000;
      // The TimeSpan constructor folds out-of-range parts into the total, so hours above 23 carry
      // into days instead of throwing.
      return new TimeSpan((int) uav((OdTimeStamp*) input), hours, (milliseconds - hours * 3600000) / 60000, (milliseconds - milliseconds / 60000 * 60000) / 1000, milliseconds - milliseconds / 1000 * 1000);
    }

    /// <summary>
    /// Writes the date through uau as month, day, year and the time through uat as hour, minute,
    /// second, millisecond. Every DateTime part fits in a short. DateTime.Kind is not read, so
    /// local and UTC values with equal fields are stored the same way.
    /// </summary>
    internal unsafe static void SystemDateToOdDbDate(DateTime input, OdDbDate* time)
    {
      uau((OdTimeStamp*) time, (short) input.Month, (short) input.Day, (short) input.Year);
      uat((OdTimeStamp*) time, (short) input.Hour, (short) input.Minute, (short) input.Second, (short) input.Millisecond);
    }

    /// <summary>
    /// Casts the slot's target to DBObjectEventExtender; a null target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static DBObjectEventExtender GetDbObjectEventExtender(DbObjectEventExtenderHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (DBObjectEventExtender) gcHandle.Target;
    }

    /// <summary>
    /// Overwrites the extender target in the GCHandle already stored in the slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static DbObjectEventExtenderHandleRef* SetDbObjectEventExtender(DbObjectEventExtenderHandleRef* handle, DBObjectEventExtender t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    internal unsafe static void @delete(void* A_0, void* A_1, PlacementTagsB.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void* DestroyMTextFragment(OdDbMTextFragment* fragment, uint flags)
    {
      nkt(fragment);
      if (((int) flags & 1) != 0)
        @delete(fragment, 280UL);
      return fragment;
    }

    /// <summary>
    /// Casts the surface to OdGeEntity3d for qfw; the two point release helpers below do the same.
    /// </summary>
    internal unsafe static void ReleaseNurbSurface(OdGeNurbSurface* surface) => qfw((OdGeEntity3d*) surface);

    /// <summary>
    /// Takes the same 16-byte step back from the stored pointer, here for nmq.
    /// </summary>
    internal unsafe static void ReleaseCountedBlock(NativeTicket* ticket) => nmq(*(long*) ticket + -16L);

    /// <summary>
    /// Transforms point in place through uju and returns the same pointer, so the caller's point is
    /// overwritten.
    /// </summary>
    internal unsafe static OdGePoint3d* TransformPoint3d(OdGePoint3d* point, OdGeMatrix3d* xfm)
    {
      uju(point, xfm);
      return point;
    }

    internal unsafe static void ReleasePointOnCurve(OdGePointOnCurve3d* point) => qfw((OdGeEntity3d*) point);

    internal unsafe static void ReleasePointOnSurface(OdGePointOnSurface* point) => qfw((OdGeEntity3d*) point);

    /// <summary>
    /// Allocates a second GCHandle to the source slot's current target and writes it into target.
    /// Both slots then share one object, but each handle must be released on its own, and a later
    /// Set on one slot does not affect the other. Any handle already in target is overwritten
    /// without being freed.
    /// </summary>
    [SpecialName]
    internal unsafe static SpecialNameHandleRef* CopyHandleFrom(SpecialNameHandleRef* target, SpecialNameHandleRef* source)
    {
      IntPtr sourcePtr = new IntPtr(*(long*) source);
      GCHandle sourceHandle = (GCHandle) sourcePtr;
      IntPtr copyPtr = (IntPtr) GCHandle.Alloc(sourceHandle.Target);
      *(long*) target = (long) copyPtr.ToPointer();
      return target;
    }

    internal unsafe static void LogDebugString(ushort* debugString)
    {
    }

    /// <summary>
    /// Passes the address of nrg to _atexit_m.
    /// </summary>
    internal unsafe static void RegisterShutdownCallback() => _atexit_m(&nrg);

    internal unsafe static void ReleaseRxSystemServices(RxSystemServicesImpl* services) => qgv((OdRxObject*) services);

    /// <summary>
    /// When nrn(path) is true, the result comes from nsq on joi(path); otherwise it comes from nsr
    /// on usf(path).
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool isRxFSPath(OdString* path)
    {
      if (nrn(path))
        return nsq(joi(path));
      return nsr(usf(path));
    }

    internal unsafe static void FreeRawBuffer08(void* buffer) => odrxFree(buffer);

    internal unsafe static void FreeRawBuffer09(void* buffer) => odrxFree(buffer);

    internal unsafe static void FreeRawBuffer10(void* buffer) => odrxFree(buffer);

    internal unsafe static void ReleaseRxObjectWrapper(RxObjectWrapperRef* wrapper) => qgv((OdRxObject*) wrapper);

    /// <summary>
    /// Casts the wrapper to ExHostAppServices for nbh rather than going through qgv.
    /// </summary>
    internal unsafe static void ReleaseHostAppWrapper(HostAppWrapperRef* wrapper) => nbh((ExHostAppServices*) wrapper);

    internal unsafe static void ReleaseRxSystemServicesRef(OdRxSystemServices* services) => qgv((OdRxObject*) services);

    /// <summary>
    /// True only when joh returns exactly 0; any nonzero result, negative or positive, gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsStringEqual(OdString* s1, sbyte* s2) => joh(s1, s2) == 0;

    internal unsafe static void SetProgressMeter(ExHostAppServices* services, OdDbHostAppProgressMeter* pProgressMeter)
    {
    }

    internal unsafe static void ReleaseRxObjectRef(RxObjectRef* obj) => qgv((OdRxObject*) obj);

    /// <summary>
    /// Casts the file exception to OdError and passes it to qgw.
    /// </summary>
    internal unsafe static void ReleaseFileException(OdError_FileException* error) => qgw((OdError*) error);

    /// <summary>
    /// Takes the same 16-byte step back from the stored pointer, here for nwg.
    /// </summary>
    internal unsafe static void ReleaseSizedBlock(NativeRecord70* record) => nwg(*(long*) record + -16L);

    internal unsafe static void CopyStreamBuffer(OdMgStreamBuf* source, OdStreamBuf* pDestination, ulong sourceStart, ulong sourceEnd)
    {
    }

    /// <summary>
    /// Casts the slot's target to StreamBuf; a null target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static StreamBuf GetStreamBuf(StreamBufHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (StreamBuf) gcHandle.Target;
    }

    /// <summary>
    /// Overwrites the stream buffer target in an allocated slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static StreamBufHandleRef* SetStreamBuf(
      StreamBufHandleRef* handle,
      StreamBuf t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    internal unsafe static void FreeRawBuffer11(void* buffer) => odrxFree(buffer);

    /// <summary>
    /// Frees the stream buffer handle and zeroes its slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ReleaseStreamBufHandle(StreamBufHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    /// <summary>
    /// Allocates the empty slot that SetStreamBuf fills.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static StreamBufHandleRef* AllocateStreamBufHandle(StreamBufHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    /// <summary>
    /// Casts the slot's target to SubEntityTraits; a null target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static SubEntityTraits GetSubEntityTraits(SubEntityTraitsHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (SubEntityTraits) gcHandle.Target;
    }

    /// <summary>
    /// Overwrites the sub-entity traits target in an allocated slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static SubEntityTraitsHandleRef* SetSubEntityTraits(
      SubEntityTraitsHandleRef* handle,
      SubEntityTraits t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    internal unsafe static void FreeRawBuffer12(void* buffer) => odrxFree(buffer);

    internal unsafe static void ReleaseSubEntityTraitsObject(OdGiSubEntityTraits* traits) => qgv((OdRxObject*) traits);

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ReleaseSubEntityTraitsHandle(SubEntityTraitsHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }

    /// <summary>
    /// Allocates the empty slot that SetSubEntityTraits fills.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static SubEntityTraitsHandleRef* AllocateSubEntityTraitsHandle(SubEntityTraitsHandleRef* handle)
    {
      IntPtr handlePtr = (IntPtr) GCHandle.Alloc(null);
      *(long*) handle = (long) handlePtr.ToPointer();
      return handle;
    }

    /// <summary>
    /// Casts the context to OdGiContextForDbDatabase and passes it to vcm.
    /// </summary>
    internal unsafe static void ReleaseContextForDbDatabase(ContextForDbDatabaseRef* context) => vcm((OdGiContextForDbDatabase*) context);

    internal unsafe static void ResetContextForDbDatabase(ContextForDbDatabaseRef* context)
    {
    }

    internal unsafe static void ClearContextForDbDatabase(ContextForDbDatabaseRef* context)
    {
    }

    /// <summary>
    /// Returns the class pointer hqy. GetTransactionClass below returns the same pointer whatever
    /// transaction it is given.
    /// </summary>
    internal unsafe static OdRxClass* GetTransactionProtocolClass() => hqy;

    internal unsafe static OdRxClass* GetTransactionClass(OdTransaction* transaction) => hqy;

    /// <summary>
    /// Passes the transaction and the requested class to ogn and returns its result.
    /// </summary>
    internal unsafe static OdRxObject* QueryTransactionProtocol(OdTransaction* transaction, OdRxClass* protocolClass) => ogn(transaction, protocolClass);

    /// <summary>
    /// Returns hqx. GetOpenCloseClass returns the same value for any transaction.
    /// </summary>
    internal unsafe static OdRxClass* GetOpenCloseTransactionClass() => hqx;

    internal unsafe static OdRxClass* GetOpenCloseClass(OdMgOpenCloseTransaction* transaction) => hqx;

    internal unsafe static OdRxObject* QueryOpenCloseProtocol(OdMgOpenCloseTransaction* transaction, OdRxClass* protocolClass) => ogo(transaction, protocolClass);

    /// <summary>
    /// Returns hqw. GetTransactionManagerClassOf returns the same value for any manager.
    /// </summary>
    internal unsafe static OdRxClass* GetTransactionManagerClass() => hqw;

    internal unsafe static OdRxClass* GetTransactionManagerClassOf(OdDbTransactionManager* manager) => hqw;

    internal unsafe static OdRxObject* QueryTransactionManagerProtocol(OdDbTransactionManager* manager, OdRxClass* protocolClass) => ogq(manager, protocolClass);

    /// <summary>
    /// Returns eOk for any transaction and object without reading either.
    /// </summary>
    internal unsafe static OdResult ResolveTransactionResult(OdTransaction* transaction, OdDbObject* pObject) => OdResult.eOk;

    /// <summary>
    /// Opens through id alone. Mode, openErased and forceOpenOnLockedLayer go to
    /// openObjectAndCheckLayer, with a null ObjectId pointer as the last argument.
    /// </summary>
    internal unsafe static DBObject OpenDbObject(OdMgOpenCloseTransaction* transaction, ObjectId id, OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased, [MarshalAs(UnmanagedType.U1)] bool forceOpenOnLockedLayer) => id.openObjectAndCheckLayer(mode, openErased, forceOpenOnLockedLayer, (ObjectId*) null);

    internal unsafe static void ReleaseTransactionManager(OdDbTransactionManager* manager) => qgv((OdRxObject*) manager);

    internal unsafe static OdResult ResolveTransactionManagerResult(OdDbTransactionManagerImpl* manager, OdDbObject* pObject) => OdResult.eOk;

    /// <summary>
    /// Does nothing when no manager is registered for database. Otherwise it calls sly with the
    /// database and the manager cast to a database reactor, and only then removes the registration.
    /// </summary>
    internal unsafe static void DetachTransactionManager(OdDbTransactionManagerImpl* manager, OdDbDatabase* database)
    {
      if (TransactionManager.GetTransactionManager(database) == null)
        return;
      sly(database, (OdDbDatabaseReactor*) manager);
      TransactionManager.RemoveTransactionManager(database);
    }

    internal unsafe static void DestroyListHead(std.ListHead* head) => ofq(head);

    internal unsafe static void DestroyListNodeBlock(std.ListNodeBlock* block) => oft(block);

    /// <summary>
    /// Stores the node's address in the pointer's first 8 bytes and returns the pointer.
    /// </summary>
    internal unsafe static std.NodePointer* InitListPointer(
      std.NodePointer* pointer,
      std.ListNode* node,
      std.ListBase* list)
    {
      *(long*) pointer = (long) node;
      return pointer;
    }

    internal unsafe static std.NodePointer* AllocatePointerArray(std.PointerAllocator* allocator, ulong count)
    {
      if (count > 2305843009213693951UL)
        jnw();
      ulong byteSize = count * 8UL;
      void* voidPtr;
      if (byteSize >= 4096UL)
        voidPtr = jnu(byteSize);
      else
        voidPtr = byteSize != 0UL ? @new(byteSize) : (void*) 0L;
      return (std.NodePointer*) voidPtr;
    }

    internal unsafe static std.ListNode* AllocateNodeArray(
      std.NodeAllocator* allocator,
      ulong count)
    {
      // Uses the same scheme with 24-byte nodes. 768,614,336,404,564,650 × 24 =
      // 18,446,744,073,709,551,600 still fits in 64 bits. 171 nodes is 4104 bytes from jnu; 170
      // nodes is 4080 bytes from @new.
      if (count > 768614336404564650UL)
        jnw();
      ulong byteSize = count * 24UL;
      void* voidPtr;
      if (byteSize >= 4096UL)
        voidPtr = jnu(byteSize);
      else
        voidPtr = byteSize != 0UL ? @new(byteSize) : (void*) 0L;
      return (std.ListNode*) voidPtr;
    }

    internal unsafe static void ResetEmptyList(std.EmptyListNode* list)
    {
    }

    internal unsafe static void FreeRawBuffer13(void* buffer) => odrxFree(buffer);

    internal unsafe static void FreeRawBuffer14(void* buffer) => odrxFree(buffer);

    internal unsafe static void FreeRawBuffer15(void* buffer) => odrxFree(buffer);

    /// <summary>
    /// Reads the guard's first 8 bytes as an address. Zero means there is nothing to release; any
    /// other value goes to oey.
    /// </summary>
    internal unsafe static void ReleaseClearGuard(std.ListClearTraits._Clear_guard* guard)
    {
      ulong num = (ulong) *(long*) guard;
      if (num == 0UL)
        return;
      oey(num);
    }

    /// <summary>
    /// Casts the wrapper to OdTransaction for odj; the next two helpers use the same call.
    /// </summary>
    internal unsafe static void ReleaseTransactionWrapper(TransactionWrapperRef* wrapper) => odj((OdTransaction*) wrapper);

    internal unsafe static void ReleaseOpenCloseTransaction(OdMgOpenCloseTransaction* transaction) => odj((OdTransaction*) transaction);

    internal unsafe static void ReleaseTransactionHandle(TransactionHandleRef* handle) => odj((OdTransaction*) handle);

    internal unsafe static void @delete(void* A_0, void* A_1, PlacementTagsC.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void @delete(void* A_0, void* A_1, PlacementTagsD.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Transforms vector in place through vfm and returns the same pointer.
    /// </summary>
    internal unsafe static OdGeVector3d* TransformVector3d(OdGeVector3d* vector, OdGeMatrix3d* xfm)
    {
      vfm(vector, xfm);
      return vector;
    }

    /// <summary>
    /// Returns the same constant for every input: 2147483648 is 0x80000000, with only bit 31 set.
    /// </summary>
    internal unsafe static uint GetSelectionHitFlags(OdGsSelectionReactor* reactor, OdGiPathNode* pathNode, OdGiViewport* viewport) => 2147483648;

    /// <summary>
    /// Casts the slot's target to SelectionReactor; a null target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static SelectionReactor GetSelectionReactor(SelectionReactorHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      return (SelectionReactor) gcHandle.Target;
    }

    /// <summary>
    /// Overwrites the selection reactor target in an allocated slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static SelectionReactorHandleRef* SetSelectionReactor(
      SelectionReactorHandleRef* handle,
      SelectionReactor t)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Target = t;
      return handle;
    }

    /// <summary>
    /// Frees the selection reactor handle and zeroes its slot, so a later Get on it throws.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void ReleaseSelectionReactorHandle(SelectionReactorHandleRef* handle)
    {
      IntPtr handlePtr = new IntPtr(*(long*) handle);
      GCHandle gcHandle = (GCHandle) handlePtr;
      gcHandle.Free();
      *(long*) handle = 0L;
    }
}
