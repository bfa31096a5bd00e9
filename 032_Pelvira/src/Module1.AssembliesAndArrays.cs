/*
 * Links native host structures to managed objects. Many members keep managed objects reachable
 * from native code through GCHandle values stored as 64-bit integers in native slots. An Alloc
 * method creates the handle, a Set method retargets it, Get and Resolve methods read it back by
 * cast, and a Free method releases it and zeroes the slot. Fill methods size a native array to a
 * managed collection and write elements by index, while Read methods copy native arrays into
 * presized lists. Other members handle COM pointer and variant ownership, overflow-checked
 * arithmetic, color packing and caching of option bits into static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

using Pelvira;
using Pelvira.Geometry;
using Pelvira.Animation3D;
using Pelvira.NativeLineTypes;
using static Pelvira.AssemblyManaging;
using Pelvira.Units;
using Pelvira.PanelCalculator;
using Pelvira.Mc3D;

// ====================================================
internal partial class Module1
{
  /// <summary>
  /// Passes the raw pointers and feature index straight through to the global event without reading
  /// them.
  /// </summary>
  internal static unsafe void FireSolidBodyFeatureBuilt(mcsWorkID* idHostSolid, mcsWorkID* idSubSolid, _GUID* idMdFeature, Int32 idxFtr)
  {
    Pelvira.AplicationServices.GlobalEvents.FireSolidBodyFeatureIsBuilt(idHostSolid, idSubSolid, idMdFeature, idxFtr);
  }

  /// <summary>
  /// Reinterprets the pointer only and converts no data, so the parameter block must already have
  /// the variant's layout.
  /// </summary>
  internal static unsafe MCSVariant* ToVariantPointer(McNativeParam* param)
  {
    return (MCSVariant*)param;
  }

  /// <summary>
  /// The custom sink entry points here are stubs. The four that return Int32 give the same fixed
  /// failure HRESULT without touching their arguments, the flags query returns 0 and the reset does
  /// nothing.
  /// </summary>
  internal static unsafe Int32 CustomSinkHighlightEntity(IMcCustomSink* sink, EM_Entity* ent, Boolean* fHighlight)
  {
    return unchecked((int)0x80004001);
  }

  internal static unsafe Int32 CustomSinkHandleEntity(IMcCustomSink* sink, EM_Entity* ent)
  {
    return unchecked((int)0x80004001);
  }

  internal static unsafe Int32 CustomSinkHandleTypes(IMcCustomSink* sink, NativeBlock87* arrTypes)
  {
    return unchecked((int)0x80004001);
  }

  internal static unsafe Int32 CustomSinkSetPrompt(IMcCustomSink* sink, McsStringW* sPrompt)
  {
    return unchecked((int)0x80004001);
  }

  internal static unsafe UInt32 CustomSinkGetFlags(IMcCustomSink* sink)
  {
    return 0;
  }

  internal static unsafe void CustomSinkReset(IMcCustomSink* sink)
  {
  }

  /// <summary>
  /// Releases the variant contents through acdp but keeps the block itself; ReleaseVariantAndFree
  /// also frees the memory when asked to.
  /// </summary>
  internal static unsafe void ReleaseVariant(McNativeParam* param)
  {
    acdp((MCSVariant*)param);
  }

  /// <summary>
  /// Returns the pointer it was given, so a caller can initialize and use the array in one
  /// expression.
  /// </summary>
  internal static unsafe McGripDataPtrArray* InitGripDataArray(McGripDataPtrArray* array)
  {
    adzt((NativeBlock47*)array);
    return array;
  }

  internal static unsafe void ReleaseGripDataArray(McGripDataPtrArray* array)
  {
    adzu((NativeBlock47*)array);
  }

  // ----------------------------------------------------
  /// <summary>
  /// Initialize global variable with id of launching thread.
  /// </summary>
  internal static void CaptureMainThreadId()
  {
    gDwMainThreadID = GetCurrentThreadId();
  }

  /// <summary>
  /// Releases pending native GC victims, then runs full collections, and repeats until
  /// mcHasGCVictims reports none or ten rounds have run; it then releases once more.
  /// </summary>
  internal static void FreeGCMem()
  {
    Int32 iTry = 0;
    do
    {
      mcReleaseGCVictims();
      // The second collection reclaims objects whose finalizers just ran during
      // WaitForPendingFinalizers; without it those objects would survive this round.
      GC.Collect();
      GC.WaitForPendingFinalizers();
      GC.Collect();
      if (!mcHasGCVictims())
        break;
      // Example: if victims remain after every round, iTry reaches 10 and the loop ends after ten
      // passes, but the release after the loop still runs.
      iTry++;
    }
    while (iTry < 10);
    mcReleaseGCVictims();
  }

  /// <summary>
  /// Matches the AssemblyLoad event handler signature. Assemblies that the loader does not
  /// recognise as its own are ignored, and the rest go to ProcessAssembly.
  /// </summary>
  internal static void OnAssemblyLoad(object sender, AssemblyLoadEventArgs e)
  {
    Assembly asm = e.LoadedAssembly;
    if (!gpNetLoader.isOurAssembly(asm))
      return;
    gpNetLoader.ProcessAssembly(asm);
  }

  /// <summary>
  /// Installs concrete implementations for the two gates, then uses reflection to replace the unit
  /// formatter's private static field "implementation".
  /// </summary>
  internal static void alternateGates()
  {
    Renlelia.BTGate.Gate = new Renlelia.BTGateImpl();
    Renlelia.Gate.IMGate.Gate = new Renlelia.IMGateImpl();
    Type formaterType = typeof(DefaultUnitFormater);
    // GetField returns null if no static non-public field has this exact name, and SetValue then
    // throws NullReferenceException, so the literal must match the field in DefaultUnitFormater.
    FieldInfo implementationField = formaterType.GetField("implementation", BindingFlags.Static | BindingFlags.NonPublic);
    McUnitFormater formater = new McUnitFormater();
    implementationField.SetValue(null, formater);
  }

  /// <summary>
  /// Zeroes the 64-bit slot so that later nonzero tests treat it as empty.
  /// </summary>
  internal static unsafe alt* ClearHandle(alt* handle)
  {
    *(Int64*)handle = 0;
    return handle;
  }

  /// <summary>
  /// Retargets an existing handle without reallocating it. The slot must hold a live handle from
  /// AllocAssemblyHandle, because converting a zero IntPtr to GCHandle throws
  /// InvalidOperationException.
  /// </summary>
  [System.Security.SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe ane* SetAssemblyHandleTarget(ane* handle, Assembly target)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    G.Target = target;
    return handle;
  }

  /// <summary>
  /// Frees the handle and then zeroes the slot, so no released handle value stays behind in it.
  /// </summary>
  [System.Security.SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeAssemblyHandle(ane* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    G.Free();
    *(Int64*)handle = (Int64)0;
  }

  /// <summary>
  /// Allocates a normal handle with a null target, so the slot is nonzero while reads return null
  /// until a Set call assigns an object. Each allocation needs a matching Free to release the
  /// handle.
  /// </summary>
  [DebuggerStepThrough]
  [System.Security.SecuritySafeCritical]
  internal static unsafe ane* AllocAssemblyHandle(ane* handle)
  {
    IntPtr i = (IntPtr)GCHandle.Alloc(null);
    *(Int64*)handle = (Int64)i;
    return handle;
  }

  /// <summary>
  /// Casts the target back to CustomJig: a target of another type throws InvalidCastException, and
  /// a null target returns null.
  /// </summary>
  [System.Security.SecuritySafeCritical]
  internal static unsafe CustomJig GetCustomJigFromHandle(anh* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    return (Pelvira.NativeLineTypes.CustomJig)G.Target;
  }

  /// <summary>
  /// Follows the same retargeting rule as the assembly handles: the slot must already hold a handle
  /// from AllocCustomJigHandle.
  /// </summary>
  [System.Security.SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe anh* SetCustomJigHandleTarget(anh* handle, CustomJig target)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    G.Target = target;
    return handle;
  }

  /// <summary>
  /// Frees the handle and zeroes the slot, like the assembly variant.
  /// </summary>
  [DebuggerStepThrough]
  [System.Security.SecurityCritical]
  internal static unsafe void FreeCustomJigHandle(anh* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    G.Free();
    *(Int64*)handle = (Int64)0;
  }

  /// <summary>
  /// Starts with a null target, which SetCustomJigHandleTarget fills in later.
  /// </summary>
  [DebuggerStepThrough]
  [System.Security.SecuritySafeCritical]
  internal static unsafe anh* AllocCustomJigHandle(anh* handle)
  {
    IntPtr i = (IntPtr)GCHandle.Alloc(null);
    *(Int64*)handle = (Int64)i;
    return handle;
  }

  /// <summary>
  /// GetMethodInfoFromHandle and ResolveMethodInfoHandle have identical bodies; both cast the
  /// target to MethodInfo.
  /// </summary>
  [System.Security.SecuritySafeCritical]
  internal static unsafe MethodInfo GetMethodInfoFromHandle(GcHandlePointer* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    return (MethodInfo)G.Target;
  }

  [System.Security.SecuritySafeCritical]
  internal static unsafe MethodInfo ResolveMethodInfoHandle(GcHandlePointer* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    return (MethodInfo)G.Target;
  }

  /// <summary>
  /// Copies the target of source into handle, so afterwards both handles refer to the same
  /// MethodInfo object; both slots must hold live handles.
  /// </summary>
  internal static unsafe GcHandlePointer* SetMethodInfoHandleTarget(GcHandlePointer* handle, GcHandlePointer* source)
  {
    MethodInfo M = ResolveMethodInfoHandle(source);

    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    G.Target = M;
    return handle;
  }

  /// <summary>
  /// Allocates with a null target, like the other parameterless Alloc methods.
  /// </summary>
  [System.Security.SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static unsafe GcHandlePointer* AllocMethodInfoHandle(GcHandlePointer* handle)
  {
    IntPtr i = (IntPtr)GCHandle.Alloc(null);
    *(Int64*)handle = (Int64)i;
    return handle;
  }

  /// <summary>
  /// Obtains the object from source through ubm and stores it as the target of handle, which must
  /// already be allocated.
  /// </summary>
  internal static unsafe ObjectHandle* SetObjectHandleTarget(ObjectHandle* handle, ObjectHandle* source)
  {
    Object O = ubm(source);

    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    G.Target = O;
    return handle;
  }

  /// <summary>
  /// A nonzero isNull raises an error through _com_issue_error before the slot is examined;
  /// otherwise the method returns whether the slot is nonzero.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe Boolean IsNonNullHandle(Int32 isNull, alt* handle)
  {
    if (isNull != 0)
      _com_issue_error(unchecked((int)0x80004003));
    return (((*(Int64*)handle) != 0) ? 1 : 0) != 0;
  }

  /// <summary>
  /// Tests only for a nonzero slot; it does not check what the stored value refers to.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe Boolean HasHandleValue(ank* handle)
  {
    return (((*(Int64*)handle) != 0) ? 1 : 0) != 0;
  }

  /// <summary>
  /// Returns the stored raw interface pointer, or raises an error for an empty slot. The trailing
  /// null return is reached only if _com_issue_error returns.
  /// </summary>
  internal static unsafe MSXML2.IXMLDOMDocument* GetXmlDocumentPointer(ank* handle)
  {
    UInt64 U = (UInt64)(*(Int64*)handle);
    if (U != 0) return (MSXML2.IXMLDOMDocument*)U;
    _com_issue_error(unchecked((int)0x80004003));
    return null;
  }

  /// <summary>
  /// Zeroes the slot first, so a failed creation leaves it empty rather than holding an old value.
  /// </summary>
  internal static unsafe ank* CreateComInstance(ank* handle, char* progId, IUnknown* outer, UInt32 clsContext)
  {
    (*(Int64*)(((nint)handle))) = 0;
    Int32 I = wnj(handle, progId, outer, clsContext);
    // Raises an error for any negative result except the one code compared here, which is
    // tolerated; the handle is then returned as wnj left it.
    if (I < 0L && I != unchecked((int)0x80004002))
      _com_issue_error(I);
    return handle;
  }

  /// <summary>
  /// Applies the same empty-slot rule as GetXmlDocumentPointer, for the node list pointer.
  /// </summary>
  internal static unsafe MSXML2.IXMLDOMNodeList* GetXmlNodeListPointer(anl* handle)
  {
    UInt64 U = (UInt64)(*(Int64*)handle);
    if (U != 0) return (MSXML2.IXMLDOMNodeList*)U;
    _com_issue_error(unchecked((int)0x80004003));
    return null;
  }

  /// <summary>
  /// Passes a fixed size of 10 to _itow_s, so buffer must hold at least ten characters including
  /// the terminator. The result is _itow_s's error code.
  /// </summary>
  internal static unsafe Int32 IntToWideString(Int32 value, char* buffer, Int32 radix)
  {
    return _itow_s(value, (char*)buffer, 10ul, radix);
  }

  /// <summary>
  /// Transfers ownership: the source slot is zeroed after the copy, so only target holds the
  /// pointer and a later release through source has nothing to release.
  /// </summary>
  internal static unsafe alv* MoveComPointer(alv* target, alv* source)
  {
    (*(Int64*)(((nint)target))) = (*(Int64*)(((nint)source)));
    (*(Int64*)(((nint)source))) = 0;
    return target;
  }

  /// <summary>
  /// Bit 0 of flags decides whether the 44-byte block itself is deleted after its contents are
  /// released. With flags 0 only the contents go and the memory stays with the caller.
  /// </summary>
  internal static unsafe void* ReleaseVariantAndFree(McNativeParam* param, UInt32 flags)
  {
    acdp((MCSVariant*)param);
    if ((flags & 1) != 0)
      delete((void*)param, 44ul);
    return (void*)param;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe Boolean HasComPointerValue(alv* handle)
  {
    return (((*(Int64*)handle) != 0) ? 1 : 0) != 0;
  }

  /// <summary>
  /// An empty slot yields 0 without calling SysStringLen; otherwise the stored 64-bit value is
  /// passed to it.
  /// </summary>
  internal static unsafe UInt32 GetBstrLength(_bstr_t.Data_t* data)
  {
    UInt64 U = (UInt64)(*(Int64*)data);
    UInt32 I;
    if (U == 0L) I = 0;
    else I = SysStringLen(U);
    return I;
  }

  /// <summary>
  /// Unsigned addition wraps, and a wrapped sum is always smaller than either operand. For example,
  /// 0xFFFFFFFF + 2 wraps to 1, which is below 2, so the failure HRESULT is returned and puResult
  /// is left untouched.
  /// </summary>
  internal static unsafe Int32 TryAddUInt32(UInt32 uAugend, UInt32 uAddend, UInt32* puResult)
  {
    UInt32 U = unchecked(uAugend + uAddend);
    if (U < uAddend)
      return unchecked((int)0x80070216);
    *puResult = U;
    return 0;
  }

  /// <summary>
  /// The product is formed in 64 bits, so it cannot wrap. For example, 65536 * 65536 = 4294967296
  /// exceeds UInt32.MaxValue, so the failure HRESULT is returned and puResult is not written.
  /// </summary>
  internal static unsafe Int32 TryMultiplyUInt32(UInt32 uMultiplicand, UInt32 uMultiplier, UInt32* puResult)
  {
    UInt64 U = (UInt64)uMultiplicand * (UInt64)uMultiplier;
    if (U <= UInt32.MaxValue)
    {
      *puResult = (UInt32)U;
      return 0;
    }
    return unchecked((int)0x80070216);
  }

  /// <summary>
  /// Builds a new 24-byte data block from target and source through wgj, releases target's old data
  /// and stores the new block in target's slot.
  /// </summary>
  internal static unsafe _bstr_t* AssignBstr(_bstr_t* target, _bstr_t* source)
  {
    _bstr_t.Data_t* P;
    _bstr_t.Data_t* data = (_bstr_t.Data_t*)@new(24ul);
    Boolean D = false;
    try
    {
      if (data != null)
        P = wgj(data, target, source);
      else P = null;
      // D becomes true only if wgj returns, so if it throws, the finally block deletes the freshly
      // allocated block.
      D = true;
    }
    finally
    {
      if (!D)
        delete((void*)data, 24ul);
    }
    // A null P comes from a null allocation and raises an error before target is touched.
    if (P == null)
      _com_issue_error(unchecked((int)0x8007000E));
    UInt64 U = (UInt64)(*(Int64*)target);
    // The old data is released through wgf and the slot is zeroed before the new pointer is
    // stored.
    if (U != 0L)
    {
      wgf(U);
      (*(Int64*)(((nint)target))) = 0;
    }
    (*(Int64*)(((nint)target))) = (Int64)(((nint)P));
    return target;
  }

  /// <summary>
  /// When copy is true, target is initialized and receives a deep copy through VariantCopy, and a
  /// negative result raises an error. Otherwise the 24 bytes are moved bitwise and the source type
  /// field is set to 0 (VT_EMPTY), so only target owns the contents.
  /// </summary>
  internal static unsafe _variant_t* CopyVariant(_variant_t* target, tagVARIANT* source, [MarshalAs(UnmanagedType.U1)] Boolean copy)
  {
    if (copy)
    {
      VariantInit((tagVARIANT*)target);
      Int32 I = VariantCopy((tagVARIANT*)target, source);
      if (I >= 0)
        return target;
      _com_issue_error(I);
    }
    wou((void*)target, 24ul, (void*)source, 24ul);
    (*(Int16*)(((nint)source))) = 0;
    return target;
  }

  /// <summary>
  /// In these placement forms, PlacementNew returns the caller-supplied address without allocating.
  /// The matching delete does nothing because that memory belongs to the caller. The pair repeats
  /// below for several tag types.
  /// </summary>
  internal static unsafe void delete(void* A_0, void* A_1, ay.__clr_placement_new_t A_2)
  {
  }

  internal static unsafe void* PlacementNew(UInt64 size, void* _Where, ay.__clr_placement_new_t placement)
  {
    return _Where;
  }

  /// <summary>
  /// Each Cache method rereads _eds_GetArrOptions and stores one bit. For example, options 5
  /// (binary 101) give bit 0 true, bit 1 false and bit 2 true.
  /// </summary>
  internal static void CacheOptionBit1()
  {
    jhu = ((((int)_eds_GetArrOptions()) >> 1) & 1) != 0;
  }

  internal static void CacheOptionBit0()
  {
    jhx = (((int)_eds_GetArrOptions() & 1) != 0);
  }

  internal static void CacheOptionBit2()
  {
    jhz = ((((int)_eds_GetArrOptions()) >> 2) & 1) != 0;
  }

  // <summary>
  // Converts a packed color value to Color structure.
  // </summary>
  internal static System.Drawing.Color ColorFromArgbUInt(UInt32 clr)
  {
    // A value with zero low 24 bits keeps its top byte as alpha only for these five bytes. Any
    // other value unpacks as opaque, so 0xFB000000 becomes opaque black.
    switch (clr)
    {
      case 0xFF000000:
        return System.Drawing.Color.FromArgb(255, 0, 0, 0);
      case 0xFE000000:
        return System.Drawing.Color.FromArgb(254, 0, 0, 0);
      case 0xFD000000:
        return System.Drawing.Color.FromArgb(253, 0, 0, 0);
      case 0xFC000000:
        return System.Drawing.Color.FromArgb(252, 0, 0, 0);
      case 0xFA000000:
        return System.Drawing.Color.FromArgb(250, 0, 0, 0);
    }
    // Red is in the low byte, then green, then blue, and the top byte is ignored. For example,
    // 0x00336699 gives R 0x99, G 0x66 and B 0x33 at alpha 255.
    return System.Drawing.Color.FromArgb(
        unchecked((int)(Byte)clr), unchecked((int)(Byte)((UInt16)clr >> 8)), unchecked((int)(Byte)(clr >> 16)));
  }

  // <param name="color">Color structure value.</param>
  // <returns>
  // Equivalent UInt32 value.
  // </returns>
  internal static UInt32 ColorToUInt(System.Drawing.Color color)
  {
    // Packs red, green and blue into the low three bytes and drops alpha, using the same layout
    // that ColorFromArgbUInt reads.
    UInt32 U = (uint)((int)color.R | (color.G << 8) | (color.B << 16));
    // Alpha is kept only for black with one of the five alpha values decoded above. Opaque black
    // therefore gives 0xFF000000, and a packed 0, which decodes to opaque black, encodes back as
    // 0xFF000000.
    if (U == 0)
    {
      Int32 A = color.A << 24;
      switch (A)
      {
        case unchecked((int)0xFA000000):
        case unchecked((int)0xFC000000):
        case unchecked((int)0xFD000000):
        case unchecked((int)0xFE000000):
        case unchecked((int)0xFF000000):
          return unchecked((UInt32)A);
      }
    }
    return U;
  }

  /// <summary>
  /// Unlike the indexed Fill methods, this one empties the array and then appends each element's
  /// GetImpl result, so a null or empty sequence leaves an empty array.
  /// </summary>
  internal static unsafe void FillExValueArray(mcsExValueArray* arr, IEnumerable<ExValue> pValues)
  {
    aebf((NativeBlock1002*)arr, (Int64)0, -1);
    if (pValues != null)
    {
      IEnumerator<ExValue> E = pValues.GetEnumerator();
      if (E.MoveNext())
        do
        {
          adji((NativeBlock1002*)arr, E.Current.GetImpl());
        }
        while (E.MoveNext());
    }
  }

  /// <summary>
  /// Writes the three coordinates into the native vector and returns the same pointer for chaining.
  /// </summary>
  internal static unsafe McGeVector3d* WriteVector3d(McGeVector3d* target, Pelvira.Geometry.Vector3d vec)
  {
    accl(target, vec.X, vec.Y, vec.Z);
    return target;
  }

  /// <summary>
  /// Sizes the array to collection.Count up front and writes each converted element at its
  /// enumeration index; null gives an empty array.
  /// </summary>
  internal static unsafe void FillGeometryArray(mcsGeomEntArray* geArr, ICollection<EntityGeometry> collection)
  {
    if (collection == null)
    { ackq((NativeBlock70*)geArr, (Int64)0, -1); return; }
    ackq((NativeBlock70*)geArr, collection.Count, -1);
    Int32 I = -1;
    IEnumerator<EntityGeometry> E = collection.GetEnumerator();
    for (I = 0; E.MoveNext(); I++)
    {
      McsEntityGeometry* M = ((McsEntityGeometry*)E.Current);
      acdz(akev((NativeBlock70*)geArr, I), M);
    }
  }

  /// <summary>
  /// Reads the count once, presizes the list to it and converts each indexed element through wqi.
  /// </summary>
  internal static unsafe List<Guid> ReadGuidList(NativeBlock87* arr)
  {
    Int32 I;
    Int32 C = adjf(arr);
    List<Guid> L = new List<Guid>(C);
    for (I = 0; I < C; I++)
      L.Add(wqi(adje(arr, (Int64)I)));
    return L;
  }

  internal static Int32 HresultToInt(hresult hr)
  {
    return ((Int32)hr);
  }

  /// <summary>
  /// new String(char*) copies up to the first null character, so text must be null-terminated.
  /// </summary>
  internal static unsafe String PointerToString(char* text)
  {
    return new String(text);
  }

  /// <summary>
  /// Follows the same pattern as ReadGuidList; each element's text is copied into a managed string,
  /// so the list no longer depends on the native array.
  /// </summary>
  internal static unsafe List<String> ReadStringList(NativeBlock75* arr)
  {
    Int32 I;
    Int32 C = adyh(arr);
    List<String> L = new List<String>(C);
    for (I = 0; I < C; I++)
      L.Add(PointerToString(acdk(aken(arr, (Int64)I))));
    return L;
  }

  /// <summary>
  /// Delegates to the overload with no type converter.
  /// </summary>
  internal static unsafe Object VariantToObject(MCSVariant* variant)
  {
    return VariantToObject(variant, (TypeConverter)null);
  }

  /// <summary>
  /// Null gives false. Scalars, strings, DateTime and decimal give true, and other non-collection
  /// objects give true only for McObjectId, Point3d and Vector3d. Arrays and collections are judged
  /// by their element type.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static Boolean IsMarshallableValue(Object obj)
  {
    if (obj == null) return false;
    Type Tp = obj.GetType();
    switch (Type.GetTypeCode(Tp))
    {
      case TypeCode.Empty: return false;
      case TypeCode.Object:
        if (!Tp.IsArray
            && !(Tp.IsGenericType && typeof(ICollection<>).IsAssignableFrom(Tp))
            && !typeof(ICollection).IsAssignableFrom(Tp))
        {
          if (Tp == typeof(Pelvira.McObjectId)) return true;
          if (Tp == typeof(Pelvira.Geometry.Point3d)) return true;
          return Tp == typeof(Pelvira.Geometry.Vector3d);
        }
        break;
      case TypeCode.Boolean:
      case TypeCode.Char:
      case TypeCode.SByte:
      case TypeCode.Byte:
      case TypeCode.Int16:
      case TypeCode.UInt16:
      case TypeCode.Int32:
      case TypeCode.UInt32:
      case TypeCode.Int64:
      case TypeCode.UInt64:
      case TypeCode.Single:
      case TypeCode.Double:
      case TypeCode.Decimal:
      case TypeCode.DateTime:
      case TypeCode.String:
        return true;
      default:
        return false;
    }
    Type E = null;
    // A generic type is judged by its first type argument, so List<int> is checked as int.
    if (Tp.IsGenericType)
    {
      Type[] P = Tp.GetGenericArguments();
      if (P.Length > 0)
        E = P[0];
    }
    else
    if (Tp.IsArray)
    {
      E = Tp.GetElementType();
    }
    else
    {
      // A non-generic collection is judged by the runtime type of its first element; an empty one
      // leaves E null, and the method returns false.
      ICollection C = obj as ICollection;
      if (C != null)
      {
        ArrayList A = new ArrayList(C);
        if (A.Count > 0)
        {
          Type R = A[0].GetType();
          A.ToArray(R);
          E = R;
        }
      }
    }
    if (typeof(Enum).IsAssignableFrom(E)) return true;
    if (E != null)
    {
      switch (Type.GetTypeCode(E))
      {
        case TypeCode.Boolean:
        case TypeCode.Char:
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
        case TypeCode.Single:
        case TypeCode.Double:
        case TypeCode.Decimal:
        case TypeCode.DateTime:
        case TypeCode.String:
          return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Reads the count first, then passes the native data pointer and the count to the overload that
  /// builds the array.
  /// </summary>
  internal static unsafe McObjectId[] ReadObjectIdArray(mcsWorkIDArray* ids)
  {
    Int32 N = acah((NativeBlock115*)ids);
    return ReadObjectIdArray(aeav((NativeBlock115*)ids), N);
  }

  /// <summary>
  /// Sizes the native array to pValues.Count, or to zero for null, then writes each element at its
  /// enumeration index.
  /// </summary>
  internal static unsafe void FillByteArray(NativeBlock1172* arr, ICollection<byte> pValues)
  {
    if (pValues == null)
    { abyi(arr, (Int64)0, -1); return; }
    abyi(arr, pValues.Count, -1);
    Int32 I = -1;
    IEnumerator<byte> E = pValues.GetEnumerator();
    for (I = 0; E.MoveNext(); I++)
    {
      unchecked
      { *(abyh(arr, (Int64)I)) = E.Current; }
    }
  }


  /// <summary>
  /// Booleans are stored as 1 or 0 through the element accessor abvt, which the short, unsigned and
  /// signed-byte fills also use.
  /// </summary>
  internal static unsafe void FillBoolArray(NativeBlock1022* arr, ICollection<Boolean> pValues)
  {
    if (pValues == null)
    { acdc(arr, (Int64)0, -1); return; }
    acdc(arr, pValues.Count, -1);
    Int32 I = -1;
    IEnumerator<Boolean> E = pValues.GetEnumerator();
    for (I = 0; E.MoveNext(); I++)
    {
      unchecked
      { *(abvt(arr, (Int64)I)) = E.Current ? 1 : 0; }
    }
  }

  internal static unsafe void FillShortArray(NativeBlock1022* arr, ICollection<Int16> pValues)
  {
    if (pValues == null)
    { acdc(arr, (Int64)0, -1); return; }
    acdc(arr, pValues.Count, -1);
    Int32 I = -1;
    IEnumerator<Int16> E = pValues.GetEnumerator();
    for (I = 0; E.MoveNext(); I++)
    {
      unchecked
      { *(abvt(arr, (Int64)I)) = E.Current; }
    }
  }

  internal static unsafe void FillUShortArray(NativeBlock1022* arr, ICollection<UInt16> pValues)
  {
    if (pValues == null)
    { acdc(arr, (Int64)0, -1); return; }
    acdc(arr, pValues.Count, -1);
    Int32 I = -1;
    IEnumerator<UInt16> E = pValues.GetEnumerator();
    for (I = 0; E.MoveNext(); I++)
    {
      unchecked
      { *(abvt(arr, (Int64)I)) = E.Current; }
    }
  }

  /// <summary>
  /// The unchecked cast keeps the bit pattern, so values above Int32.MaxValue turn negative;
  /// 4294967295 is stored as -1.
  /// </summary>
  internal static unsafe void FillUIntArray(NativeBlock1022* arr, ICollection<UInt32> pValues)
  {
    if (pValues == null)
    { acdc(arr, (Int64)0, -1); return; }
    acdc(arr, pValues.Count, -1);
    Int32 I = -1;
    IEnumerator<UInt32> E = pValues.GetEnumerator();
    for (I = 0; E.MoveNext(); I++)
    {
      unchecked
      { *(abvt(arr, (Int64)I)) = (Int32)E.Current; }
    }
  }

  internal static unsafe void FillSByteArray(NativeBlock1022* arr, ICollection<SByte> pValues)
  {
    if (pValues == null)
    { acdc(arr, (Int64)0, -1); return; }
    acdc(arr, pValues.Count, -1);
    Int32 I = -1;
    IEnumerator<SByte> E = pValues.GetEnumerator();
    for (I = 0; E.MoveNext(); I++)
    {
      unchecked
      { *(abvt(arr, (Int64)I)) = E.Current; }
    }
  }

  /// <summary>
  /// Uses the same sizing and indexed write as FillFloatArray, which works on the same native array
  /// type.
  /// </summary>
  internal static unsafe void FillDoubleArray(NativeBlock95* arr, ICollection<Double> pValues)
  {
    if (pValues == null)
    { aebg(arr, (Int64)0, -1); return; }
    aebg(arr, pValues.Count, -1);
    Int32 I = -1;
    IEnumerator<Double> E = pValues.GetEnumerator();
    for (I = 0; E.MoveNext(); I++)
    {
      unchecked
      { *(adea(arr, (Int64)I)) = E.Current; }
    }
  }

  internal static unsafe void FillFloatArray(NativeBlock95* arr, ICollection<Single> pValues)
  {
    if (pValues == null)
    { aebg(arr, (Int64)0, -1); return; }
    aebg(arr, pValues.Count, -1);
    Int32 I = -1;
    IEnumerator<Single> E = pValues.GetEnumerator();
    for (I = 0; E.MoveNext(); I++)
    {
      unchecked
      { *(adea(arr, (Int64)I)) = E.Current; }
    }
  }

  /// <summary>
  /// The unchecked cast to Int64 keeps the bits, so UInt64.MaxValue is written as -1.
  /// </summary>
  internal static unsafe void FillULongArray(NativeBlock91* arr, ICollection<UInt64> pValues)
  {
    if (pValues == null)
    { ackw(arr, (Int64)0, -1); return; }
    ackw(arr, pValues.Count, -1);
    Int32 I = -1;
    IEnumerator<UInt64> E = pValues.GetEnumerator();
    for (I = 0; E.MoveNext(); I++)
    {
      unchecked
      { *(akez(arr, (Int64)I)) = (Int64)E.Current; }
    }
  }

  /// <summary>
  /// Releases the ID through acby, then deletes its 136-byte block only when bit 0 of flags is set.
  /// </summary>
  internal static unsafe void* ReleaseComplexWorkId(mcsComplexWorkID* id, UInt32 flags)
  {
    acby(id);
    if ((flags & 1) != 0)
      delete((void*)id, 136ul);
    return (void*)id;
  }

  internal static unsafe void delete(void* A_0, void* A_1, ai.__clr_placement_new_t A_2)
  {
  }

  internal static unsafe void* PlacementNew(UInt64 size, void* _Where, ai.__clr_placement_new_t placement)
  {
    return _Where;
  }

  // ---------------------------------------------

  internal static void CacheSecondOptionBit1()
  {
    // This second group caches bits 1, 0 and 2 into its own fields; each call rereads the options,
    // so a field reflects the value at its last call.
    jre = ((((int)_eds_GetArrOptions()) >> 1) & 1) != 0;
  }

  internal static void CacheSecondOptionBit0()
  {
    jrh = (_eds_GetArrOptions() & 1) != 0;
  }

  internal static void CacheSecondOptionBit2()
  {
    jrj = ((((int)_eds_GetArrOptions()) >> 2) & 1) != 0;
  }

  /// <summary>
  /// Get and Resolve again share a body, casting the target to PeldeNorManager.
  /// </summary>
  [System.Security.SecuritySafeCritical]
  internal static unsafe PeldeNorManager GetAnimationManagerFromHandle(ant* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    return (PeldeNorManager)G.Target;
  }

  [System.Security.SecuritySafeCritical]
  internal static unsafe PeldeNorManager ResolveAnimationManagerHandle(ant* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    return (PeldeNorManager)G.Target;
  }

  [DebuggerStepThrough]
  [System.Security.SecurityCritical]
  internal static unsafe void FreeAnimationManagerHandle(ant* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    G.Free();
    *(Int64*)handle = (Int64)0;
  }

  /// <summary>
  /// Unlike the other Alloc methods, this one sets the target at allocation, so no Set call is
  /// needed before reading.
  /// </summary>
  internal static unsafe ant* AllocAnimationManagerHandle(ant* handle, PeldeNorManager t)
  {
    IntPtr i = (IntPtr)GCHandle.Alloc(t);
    *(Int64*)handle = (Int64)i;
    return handle;
  }

  internal static unsafe void delete(void* A_0, void* A_1, bu.__clr_placement_new_t A_2)
  {
  }

  internal static unsafe void* PlacementNew(UInt64 size, void* _Where, bu.__clr_placement_new_t placement)
  {
    return _Where;
  }

  /// <summary>
  /// The third group repeats the same bit extraction into separate fields, and so do the fourth and
  /// fifth groups below.
  /// </summary>
  internal static void CacheThirdOptionBit1()
  {
    jww = ((((int)_eds_GetArrOptions()) >> 1) & 1) != 0;
  }

  internal static void CacheThirdOptionBit0()
  {
    jwz = (_eds_GetArrOptions() & 1) != 0;
  }

  internal static void CacheThirdOptionBit2()
  {
    jxb = ((((int)_eds_GetArrOptions()) >> 2) & 1) != 0;
  }

  /// <summary>
  /// Returns null for a null pointer and a new wrapper on every other call, so two calls with the
  /// same pointer give distinct wrappers.
  /// </summary>
  internal static unsafe Pelvira.PanelCalculator.McPanelCalculator WrapPanelCalculator(IMcPanelCalculator* calculator)
  {
    return (calculator == null) ? null : new Pelvira.PanelCalculator.McPanelCalculator(calculator);
  }

  internal static unsafe void delete(void* A_0, void* A_1, ce.__clr_placement_new_t A_2)
  {
  }

  internal static unsafe void* PlacementNew(UInt64 size, void* _Where, ce.__clr_placement_new_t placement)
  {
    return _Where;
  }

  internal static void CacheFourthOptionBit1()
  {
    kaq = ((((int)_eds_GetArrOptions()) >> 1) & 1) != 0;
  }

  internal static void CacheFourthOptionBit0()
  {
    kat = (_eds_GetArrOptions() & 1) != 0;
  }

  internal static void CacheFourthOptionBit2()
  {
    kav = ((((int)_eds_GetArrOptions()) >> 2) & 1) != 0;
  }

  internal static unsafe void delete(void* A_0, void* A_1, aq.__clr_placement_new_t A_2)
  {
  }

  internal static unsafe void* PlacementNew(UInt64 size, void* _Where, aq.__clr_placement_new_t placement)
  {
    return _Where;
  }

  internal static void CacheFifthOptionBit1()
  {
    kdy = ((((int)_eds_GetArrOptions()) >> 1) & 1) != 0;
  }

  internal static void CacheFifthOptionBit0()
  {
    keb = (_eds_GetArrOptions() & 1) != 0;
  }

  internal static void CacheFifthOptionBit2()
  {
    ked = ((((int)_eds_GetArrOptions()) >> 2) & 1) != 0;
  }

  /// <summary>
  /// Calls aeje with -1 for each index below the count from addw. The count is reread on every
  /// pass, so the loop bound follows any change to it.
  /// </summary>
  internal static unsafe void clearPolylineVertexData(mcsPline3d* polyline)
  {
    for (int i = 0; i < addw(polyline); i++)
      aeje(polyline, (uint)i, -1L);
  }

  internal static unsafe void ClearComplexWorkIdArray(mcsComplexWorkIDArray* array)
  {
    aeir((NativeBlock107*)array);
  }

  /// <summary>
  /// Get and Resolve share a body, casting to Assembly; the slot is filled by AllocAssemblyHandle
  /// and retargeted by SetAssemblyHandleTarget.
  /// </summary>
  [System.Security.SecuritySafeCritical]
  internal static unsafe Assembly GetAssemblyFromHandle(ane* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    return (Assembly)G.Target;
  }

  [System.Security.SecuritySafeCritical]
  internal static unsafe Assembly ResolveAssemblyHandle(ane* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    return (Assembly)G.Target;
  }

  /// <summary>
  /// Uses the same handle pattern for SketchProfileSelector: read by cast, retarget only an
  /// allocated handle, then free and zero the slot.
  /// </summary>
  [System.Security.SecuritySafeCritical]
  internal static unsafe SketchProfileSelector GetSketchProfileSelectorFromHandle(HandleSlotBlock* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    return (SketchProfileSelector)G.Target;
  }

  [System.Security.SecuritySafeCritical]
  internal static unsafe SketchProfileSelector ResolveSketchProfileSelectorHandle(HandleSlotBlock* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    return (SketchProfileSelector)G.Target;
  }

  [System.Security.SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe HandleSlotBlock* SetSketchProfileSelectorHandleTarget(HandleSlotBlock* handle, SketchProfileSelector target)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    G.Target = target;
    return handle;
  }

  [System.Security.SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeSketchProfileSelectorHandle(HandleSlotBlock* handle)
  {
    IntPtr i = new IntPtr(*(Int64*)handle);
    GCHandle G = (GCHandle)i;
    G.Free();
    *(Int64*)handle = (Int64)0;
  }
}
