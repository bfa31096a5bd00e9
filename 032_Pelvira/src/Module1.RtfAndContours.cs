/*
 * Bridges native structures and managed objects for the wider program. Most of it manages 8-byte
 * slots that hold the integer form of a GCHandle. A slot is filled with a null-target handle, then
 * given a managed target, then read back as a typed object, and finally freed and zeroed, so that
 * order must be kept. Other parts copy RTF text-format properties between native callers and the
 * managed format object found by GetTextFormatObject. The file also reads individual bits of the
 * array options into static flags, sorts object ids into ConvertData lists by their runtime type,
 * and wraps native geometry pointers in managed objects.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Puts the integer form of a new GCHandle into the first 8 bytes of the slot. The handle
    /// starts with a null target, so reads return null until a target is assigned. The same pointer
    /// is returned so the call can be chained. The handle stays allocated until GCHandle.Free is
    /// called on it.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe HandleSlotBlock* AllocNullHandle(HandleSlotBlock* slot)
    {
        *(long*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        return slot;
    }

    /// <summary>
    /// Reads the first 8 bytes of the slot as a 64-bit integer and tests them against zero. A slot
    /// zeroed the way the Free methods below leave theirs reports false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsHandleNonZero(std.HandleFlagSlot* slot)
    {
        return *(long*)slot != 0L;
    }

    /// <summary>
    /// Reinterprets the slot's first 8 bytes as a pointer without dereferencing it, so a zeroed
    /// slot yields null.
    /// </summary>
    internal static unsafe NativePointer* ReadHandlePointer(std.HandlePointerSlot* slot)
    {
        return (NativePointer*)*(long*)slot;
    }

    /// <summary>
    /// Builds a managed list from the native array. It takes the element count once, uses it as the
    /// list's initial capacity, then wraps each element in index order. For example, a count of 3
    /// wraps elements 0, 1 and 2. A count of 0 gives an empty list, while a negative count makes
    /// the List constructor throw ArgumentOutOfRangeException.
    /// </summary>
    internal static unsafe global::System.Collections.Generic.List<global::Pelvira.DatabaseServices.McGeomParam> ToGeomParamList(NativeBlock46* arr)
    {
        int count = GetGeomParamCount(arr);
        var list = new global::System.Collections.Generic.List<global::Pelvira.DatabaseServices.McGeomParam>(count);
        for (int index = 0; index < count; index++)
        {
            // Each element gets its own McGeomParam wrapper around the native pointer returned for
            // that index.
            list.Add(new global::Pelvira.DatabaseServices.McGeomParam(GetGeomParamAt(arr, index)));
        }
        return list;
    }

    /// <summary>
    /// Does the same read as ReadHandlePointer, but on the slot type that IsHandleNonZero tests.
    /// That lets a caller check the slot for zero first and then take the pointer.
    /// </summary>
    internal static unsafe NativePointer* ReadSlotPointer(std.HandleFlagSlot* slot)
    {
        return (NativePointer*)*(long*)slot;
    }

    /// <summary>
    /// Wraps the pointer with no null check, unlike WrapSolid below, so a null pointer still
    /// produces a wrapper object.
    /// </summary>
    internal static unsafe global::Pelvira.DatabaseServices.McGeomParam WrapGeomParam(McGeometryParam* param)
    {
        return new global::Pelvira.DatabaseServices.McGeomParam(param);
    }

    /// <summary>
    /// Maps a null native pointer to a null managed reference, so callers never receive a Mc3dSolid
    /// wrapped around nothing.
    /// </summary>
    internal static unsafe global::Pelvira.Mc3D.Mc3dSolid WrapSolid(IMc3dSolid* ptr)
    {
        global::Pelvira.Mc3D.Mc3dSolid __ret;
        if (ptr != null)
            __ret = new global::Pelvira.Mc3D.Mc3dSolid(ptr);
        else
            __ret = null;
        return __ret;
    }

    /// <summary>
    /// Always runs DestructSmallBlock. It frees the memory only when bit 0 of flags is set, passing
    /// a size of 8. The block pointer is returned in both cases, so after a call with bit 0 set the
    /// pointer refers to released memory.
    /// </summary>
    internal static unsafe void* DisposeSmallBlock(NativeBlock013* block, uint flags)
    {
        DestructSmallBlock(block);
        if ((flags & 1u) != 0u)
        {
            delete((void*)block, 8ul);
        }
        return (void*)block;
    }

    /// <summary>
    /// Always runs DestructLargeBlock. Bit 0 of flags decides whether memory is released, and bit 2
    /// chooses how. For example, flags 1 uses FreeLargeBlock, flags 5 uses a sized delete of 24
    /// bytes, and flags 0 or 4 only destruct.
    /// </summary>
    internal static unsafe void* DisposeLargeBlock(NativeBlock41* block, uint flags)
    {
        DestructLargeBlock(block);
        if ((flags & 1u) != 0u)
        {
            // The bit-2 test is nested inside the bit-0 test, so bit 2 alone never releases
            // anything.
            if ((flags & 4u) == 0u)
            {
                FreeLargeBlock((void*)block);
            }
            else
            {
                delete((void*)block, 24ul);
            }
        }
        return (void*)block;
    }

    /// <summary>
    /// The matching release for a placement new that never allocated, so there is nothing to free.
    /// The tag parameter exists only to pick this overload.
    /// </summary>
    internal static unsafe void delete(void* memory, void* where, GeneralPlacementTag.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Returns the caller-supplied address unchanged, ignoring size and tag. The object is built in
    /// memory the caller already owns.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* where, GeneralPlacementTag.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Each call queries the array options again, so the static flag reflects the options at the
    /// moment of the call. For example, options 6 (binary 110) store true here, false for bit 0 and
    /// true for bit 2. Each letter-suffixed group below repeats these reads into its own set of
    /// fields.
    /// </summary>
    internal static void LoadArrayOptionBit1A()
    {
        arrayOptionBit1A = ((_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void LoadArrayOptionBit0A()
    {
        // The byte cast keeps only the low 8 bits before masking, which leaves bit 0 unchanged.
        arrayOptionBit0A = ((byte)_eds_GetArrOptions() & 1) != 0;
    }

    internal static void LoadArrayOptionBit2A()
    {
        // Shifts right by two so that bit 2 lands in the lowest position before the mask of 1.
        arrayOptionBit2A = ((_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// An empty release for the placement new that uses the ConvertPlacementTag tag type.
    /// </summary>
    internal static unsafe void delete(void* memory, void* where, ConvertPlacementTag.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, ConvertPlacementTag.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Stores bit 1 of the current array options in the B group's field.
    /// </summary>
    internal static void LoadArrayOptionBit1B()
    {
        arrayOptionBit1B = ((_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void LoadArrayOptionBit0B()
    {
        arrayOptionBit0B = ((byte)_eds_GetArrOptions() & 1) != 0;
    }

    internal static void LoadArrayOptionBit2B()
    {
        arrayOptionBit2B = ((_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// The placement pair for SchematicPlacementTag, again with no allocation and no release.
    /// </summary>
    internal static unsafe void delete(void* memory, void* where, SchematicPlacementTag.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, SchematicPlacementTag.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Stores bit 1 of the current array options in the C group's field.
    /// </summary>
    internal static void LoadArrayOptionBit1C()
    {
        arrayOptionBit1C = ((_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void LoadArrayOptionBit0C()
    {
        arrayOptionBit0C = ((byte)_eds_GetArrOptions() & 1) != 0;
    }

    internal static void LoadArrayOptionBit2C()
    {
        arrayOptionBit2C = ((_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// Stores bit 0 in the D field, using the same byte-cast read as the other groups.
    /// </summary>
    internal static void LoadArrayOptionBit0D()
    {
        arrayOptionBit0D = ((byte)_eds_GetArrOptions() & 1) != 0;
    }

    /// <summary>
    /// Stores bit 2 in the D field.
    /// </summary>
    internal static void LoadArrayOptionBit2D()
    {
        arrayOptionBit2D = ((_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// The analyzer listener callbacks here have empty bodies, so the identifier and error
    /// notifications have no effect.
    /// </summary>
    internal static unsafe void OnIdentifierQualified(IAnalyzerListener* listener, char* szName, ParserVal* pv, char* szQulificator)
    {
    }

    internal static unsafe void OnIdentifierPosition(IAnalyzerListener* listener, char* szName, int pos, ParserVal* pv)
    {
    }

    internal static unsafe void OnIdentifierValue(IAnalyzerListener* listener, char* szName, ParserVal* pv)
    {
    }

    internal static unsafe void OnAnalyzerError(IAnalyzerListener* listener, char* szError, int pos)
    {
    }

    /// <summary>
    /// Always returns false and never writes to pResult or pIdObj, whatever name or arguments are
    /// passed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ResolveUnknownCallback(IAnalyzerListener* listener, char* szName, mcsExValueArray* pArgs, mcsWorkID* pIdObj, exValue* pResult)
    {
        return false;
    }

    /// <summary>
    /// Forwards the object, grip and offset to ExtGripWrapperProc_Move. The input event arguments
    /// are not passed on.
    /// </summary>
    internal static void ExtGripWrapperProc_MouseMove(global::Pelvira.McObject obj, global::Pelvira.DatabaseServices.InputEventArgs evtArgs, global::Pelvira.CustomObjectBase.McBaseGrip grip, global::Pelvira.Geometry.Vector3d offset)
    {
        ExtGripWrapperProc_Move(obj, grip, offset);
    }

    /// <summary>
    /// Finds the managed parser behind the native provider. If there is no parser or no subscribed
    /// delegate, the error is dropped silently.
    /// </summary>
    internal static unsafe void RaiseParserSyntaxError(global::Pelvira.Objects.ParserProvider* provider, char* szError, int pos)
    {
        global::Pelvira.Objects.McParser parser = GetParserFromProvider(provider);
        if (parser != null && parser.m_pSyntaxErrorDelegate != null)
        {
            // Converts the native error text to a managed string and keeps the position as given.
            var args = new global::Pelvira.Objects.ParserSyntaxErrorEventArgs(PointerToString(szError), pos);
            // Invokes the delegate synchronously with the parser as the sender.
            parser.m_pSyntaxErrorDelegate.Invoke(parser, args);
        }
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static ushort PassThroughUShort(ushort value)
    {
        return value;
    }

    /// <summary>
    /// IsEqualGUID returns nonzero for equal GUIDs, so comparing its result with 0 gives true only
    /// when the two GUIDs differ.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GuidsNotEqual(_GUID* guidOne, _GUID* guidOther)
    {
        return IsEqualGUID(guidOne, guidOther) == 0;
    }

    /// <summary>
    /// An empty placement release paired with the GuidPlacementTag placement new below.
    /// </summary>
    internal static unsafe void delete(void* memory, void* where, GuidPlacementTag.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, GuidPlacementTag.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Stores bit 1 of the current array options in the E group's field.
    /// </summary>
    internal static void LoadArrayOptionBit1E()
    {
        arrayOptionBit1E = ((_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void LoadArrayOptionBit0E()
    {
        arrayOptionBit0E = ((byte)_eds_GetArrOptions() & 1) != 0;
    }

    internal static void LoadArrayOptionBit2E()
    {
        arrayOptionBit2E = ((_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// An empty body, so the painter callback notification has no effect.
    /// </summary>
    internal static unsafe void NotifyPainterCallback(IMcPainterCallback* callback)
    {
    }

    /// <summary>
    /// Rebuilds the GCHandle from the slot and casts its target. A handle that was allocated but
    /// never set returns null. A target of another type throws InvalidCastException. A zeroed slot,
    /// such as one passed through FreePainterHandle, makes FromIntPtr throw.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe global::Pelvira.Painter.McPainter GetPainterFromHandle(PainterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (global::Pelvira.Painter.McPainter)gcHandle.Target;
    }

    /// <summary>
    /// Changes only the handle's target, not the handle value in the slot. Any other copy of the
    /// same slot value therefore sees the new painter. The handle pointer is returned for chaining.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe PainterHandle* SetPainterInHandle(PainterHandle* handle, global::Pelvira.Painter.McPainter target)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Target = target;
        return handle;
    }

    /// <summary>
    /// Frees the GCHandle first and then zeroes the slot, so the slot no longer holds a freed
    /// handle value. A second call would then pass zero to FromIntPtr and throw.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreePainterHandle(PainterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Creates the null-target handle that SetPainterInHandle, GetPainterFromHandle and
    /// FreePainterHandle expect to find in the slot. It must run before any of them.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe PainterHandle* AllocPainterHandle(PainterHandle* handle)
    {
        *(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        return handle;
    }

    /// <summary>
    /// Follows the same pattern as DisposeSmallBlock: it always destructs, and frees with a size of
    /// 8 only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DisposeCompactBlock(NativeBlock1152* block, uint flags)
    {
        DestructCompactBlock(block);
        if ((flags & 1u) != 0u)
        {
            delete((void*)block, 8ul);
        }
        return (void*)block;
    }

    internal static unsafe void delete(void* memory, void* where, ClampPlacementTag.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, ClampPlacementTag.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Stores bit 1 of the current array options in the F group's field.
    /// </summary>
    internal static void LoadArrayOptionBit1F()
    {
        arrayOptionBit1F = ((_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void LoadArrayOptionBit0F()
    {
        arrayOptionBit0F = ((byte)_eds_GetArrOptions() & 1) != 0;
    }

    internal static void LoadArrayOptionBit2F()
    {
        arrayOptionBit2F = ((_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// Returns the managed adapter stored in the handle, or null if none has been set.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe global::Pelvira.Projects.McObjectAdapter GetObjectAdapter(ObjectAdapterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (global::Pelvira.Projects.McObjectAdapter)gcHandle.Target;
    }

    /// <summary>
    /// Has the same body as GetObjectAdapter and returns the stored reference itself, not a new
    /// object.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe global::Pelvira.Projects.McObjectAdapter GetObjectAdapterCopy(ObjectAdapterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (global::Pelvira.Projects.McObjectAdapter)gcHandle.Target;
    }

    /// <summary>
    /// Assigns the adapter as the handle's target in place. The slot must already hold a handle
    /// from AllocObjectAdapterHandle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ObjectAdapterHandle* SetObjectAdapter(ObjectAdapterHandle* handle, global::Pelvira.Projects.McObjectAdapter target)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Target = target;
        return handle;
    }

    /// <summary>
    /// Frees the adapter handle and zeroes the slot, the same as the painter version.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeObjectAdapterHandle(ObjectAdapterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Creates the null-target adapter handle that the other adapter accessors require first.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ObjectAdapterHandle* AllocObjectAdapterHandle(ObjectAdapterHandle* handle)
    {
        *(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        return handle;
    }

    internal static unsafe void delete(void* memory, void* where, FramePlacementTag.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, FramePlacementTag.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Stores bit 1 of the current array options in the G group's field.
    /// </summary>
    internal static void LoadArrayOptionBit1G()
    {
        arrayOptionBit1G = ((_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void LoadArrayOptionBit0G()
    {
        arrayOptionBit0G = ((byte)_eds_GetArrOptions() & 1) != 0;
    }

    internal static void LoadArrayOptionBit2G()
    {
        arrayOptionBit2G = ((_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// The H group stores bit 0 and bit 2 using the same reads as the earlier groups.
    /// </summary>
    internal static void LoadArrayOptionBit0H()
    {
        arrayOptionBit0H = ((byte)_eds_GetArrOptions() & 1) != 0;
    }

    internal static void LoadArrayOptionBit2H()
    {
        arrayOptionBit2H = ((_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// Returns a new, empty ConvertData for AddRFObjects to fill.
    /// </summary>
    internal static global::Pelvira.ReinforcementsObsolete.ConvertData CreateConvertData()
    {
        return new global::Pelvira.ReinforcementsObsolete.ConvertData();
    }

    /// <summary>
    /// Adds the objects behind the ids to the ConvertData list that matches typeObject. It returns
    /// false if any argument is null or the type is not one of the eight handled types, and in
    /// those cases data is left untouched. Otherwise it returns true, even for an empty id list or
    /// when no id resolves. For example, McOrfRod with three ids where one is not a rod adds two
    /// rods and returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AddRFObjects(global::Pelvira.ReinforcementsObsolete.ConvertData data, global::System.Type typeObject, global::System.Collections.Generic.List<global::Pelvira.McObjectId> listObjectIDs)
    {
        bool __ret = false;
        // All three arguments must be non-null. The Type comparison is cast so it uses reference
        // equality on the Type object.
        if (null != data && !((global::System.Type) null == typeObject) && null != listObjectIDs)
        {
            // Types are matched by exact equality, so a subclass of a handled type falls through
            // to the false return.
            if (typeObject == typeof(global::Pelvira.ReinforcementsObsolete.McOrfReinforcedArea))
            {
                uint index = 0;
                // The count check before the do-while stops the loop body from running on an empty
                // list. The loop then acts like an ordinary counted for-loop.
                if (0 < listObjectIDs.Count)
                {
                    do
                    {
                        // GetObjectOfType yields null when the id does not resolve to this type,
                        // and those entries are skipped rather than failing the call.
                        var area = listObjectIDs[(int) index].GetObjectOfType<global::Pelvira.ReinforcementsObsolete.McOrfReinforcedArea>();
                        if (null != area)
                             data.ReinforcedAreas.Add(area);
                        index++;
                    } while (index < listObjectIDs.Count);
                }
            }
            else
            {
                if (typeObject == typeof(global::Pelvira.ReinforcementsObsolete.McOrfDistributionZone))
                {
                    uint index = 0;
                    if (0 < listObjectIDs.Count)
                    {
                        do
                        {
                            var distribution = listObjectIDs[(int) index].GetObjectOfType<global::Pelvira.ReinforcementsObsolete.McOrfDistributionZone>();
                            if (null != distribution)
                                 data.DistributionZones.Add(distribution);
                            index++;
                        } while (index < listObjectIDs.Count);
                    }
                }
                else
                {
                    if (typeObject == typeof(global::Pelvira.ReinforcementsObsolete.McOrfSchematicView))
                    {
                        uint index = 0;
                        if (0 < listObjectIDs.Count)
                        {
                            do
                            {
                                var schematicView = listObjectIDs[(int) index].GetObjectOfType<global::Pelvira.ReinforcementsObsolete.McOrfSchematicView>();
                                if (null != schematicView)
                                     data.SchematicViews.Add(schematicView);
                                index++;
                            } while (index < listObjectIDs.Count);
                        }
                    }
                    else
                    {
                        if (typeObject == typeof(global::Pelvira.ReinforcementsObsolete.McOrfZone))
                        {
                            uint index = 0;
                            if (0 < listObjectIDs.Count)
                            {
                                do
                                {
                                    var zone = listObjectIDs[(int) index].GetObjectOfType<global::Pelvira.ReinforcementsObsolete.McOrfZone>();
                                    if (null != zone)
                                         data.Zones.Add(zone);
                                    index++;
                                } while (index < listObjectIDs.Count);
                            }
                        }
                        else
                        {
                            if (typeObject == typeof(global::Pelvira.ReinforcementsObsolete.McOrfDistribution))
                            {
                                uint index = 0;
                                if (0 < listObjectIDs.Count)
                                {
                                    do
                                    {
                                        var distribution = listObjectIDs[(int) index].GetObjectOfType<global::Pelvira.ReinforcementsObsolete.McOrfDistribution>();
                                        if (null != distribution)
                                             data.Distributions.Add(distribution);
                                        index++;
                                    } while (index < listObjectIDs.Count);
                                }
                            }
                            else
                            {
                                if (typeObject == typeof(global::Pelvira.ReinforcementsObsolete.McOrfFrame))
                                {
                                    uint index = 0;
                                    if (0 < listObjectIDs.Count)
                                    {
                                        do
                                        {
                                            var frame = listObjectIDs[(int) index].GetObjectOfType<global::Pelvira.ReinforcementsObsolete.McOrfFrame>();
                                            if (null != frame)
                                                 data.Frames.Add(frame);
                                            index++;
                                        } while (index < listObjectIDs.Count);
                                    }
                                }
                                else
                                {
                                    if (typeObject == typeof(global::Pelvira.ReinforcementsObsolete.McOrfClamp))
                                    {
                                        uint index = 0;
                                        if (0 < listObjectIDs.Count)
                                        {
                                            do
                                            {
                                                var clamp = listObjectIDs[(int) index].GetObjectOfType<global::Pelvira.ReinforcementsObsolete.McOrfClamp>();
                                                if (null != clamp)
                                                     data.Clamps.Add(clamp);
                                                index++;
                                            } while (index < listObjectIDs.Count);
                                        }
                                    }
                                    else
                                    {
                                        if (typeObject == typeof(global::Pelvira.ReinforcementsObsolete.McOrfDot))
                                        {
                                            uint index = 0;
                                            if (0 < listObjectIDs.Count)
                                            {
                                                do
                                                {
                                                    var dot = listObjectIDs[(int) index].GetObjectOfType<global::Pelvira.ReinforcementsObsolete.McOrfDot>();
                                                    if (null != dot)
                                                         data.Dots.Add(dot);
                                                    index++;
                                                } while (index < listObjectIDs.Count);
                                            }
                                        }
                                        else
                                        {
                                            if (typeObject == typeof(global::Pelvira.ReinforcementsObsolete.McOrfRod))
                                            {
                                                uint index = 0;
                                                if (0 < listObjectIDs.Count)
                                                {
                                                    do
                                                    {
                                                        var rod = listObjectIDs[(int) index].GetObjectOfType<global::Pelvira.ReinforcementsObsolete.McOrfRod>();
                                                        if (null != rod)
                                                             data.Rods.Add(rod);
                                                        index++;
                                                    } while (index < listObjectIDs.Count);
                                                }
                                            }
                                            else
                                            {
                                                // An unsupported type returns here, before the true
                                                // result is set.
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached only after one of the handled types has been processed.
            __ret = true;
        }
        return __ret;
    }

    /// <summary>
    /// An empty placement release paired with the AreaPlacementTag placement new below.
    /// </summary>
    internal static unsafe void delete(void* memory, void* where, AreaPlacementTag.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, AreaPlacementTag.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Stores bit 1 of the current array options in the L group's field.
    /// </summary>
    internal static void LoadArrayOptionBit1L()
    {
        arrayOptionBit1L = ((_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void LoadArrayOptionBit0L()
    {
        arrayOptionBit0L = ((byte)_eds_GetArrOptions() & 1) != 0;
    }

    internal static void LoadArrayOptionBit2L()
    {
        arrayOptionBit2L = ((_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// These fixed numbers tell the embedded RTF kinds apart: 1 here for a hyperlink, then 2 for an
    /// object, 3 for a reference and 4 for a spec-position reference. Each value does not depend on
    /// the instance passed.
    /// </summary>
    internal static unsafe int GetHyperlinkKind(CMcRtfEmbeddedHyperlink* embedded)
    {
        return 1;
    }

    /// <summary>
    /// Empty bodies, so the embedded-item notifications have no effect.
    /// </summary>
    internal static unsafe void NotifyEmbeddedObject(IMcRtfEmbeddedObject* embedded)
    {
    }

    internal static unsafe int GetEmbeddedObjectKind(CMcRtfEmbeddedObject* embedded)
    {
        return 2;
    }

    internal static unsafe void NotifyEmbeddedReference(IMcRtfEmbeddedReference* embedded)
    {
    }

    internal static unsafe int GetEmbeddedReferenceKind(CMcRtfEmbeddedReference* embedded)
    {
        return 3;
    }

    internal static unsafe void NotifySpecPositionReference(IMcRtfEmbeddedSpecPositionReference* embedded)
    {
    }

    internal static unsafe int GetSpecPositionReferenceKind(CMcRtfEmbeddedSpecPositionReference* embedded)
    {
        return 4;
    }

    /// <summary>
    /// Exposes the managed alignment enum to native code as its underlying integer.
    /// </summary>
    internal static unsafe int GetBaselineAlignment(CMcRtfWriterTextFormat* format)
    {
        return (int)GetTextFormatObject(format).BaselineAlignment;
    }

    internal static unsafe void SetBaselineAlignment(CMcRtfWriterTextFormat* format, int alignment)
    {
        // An enum cast does not validate its value, so any integer is stored, including values
        // that match no defined alignment.
        GetTextFormatObject(format).BaselineAlignment = (global::Pelvira.Text.Rtf.RtfBaselineAlignment)alignment;
    }

    internal static unsafe int GetFontSize(CMcRtfWriterTextFormat* format)
    {
        // Font size passes through unchanged as an integer, with no conversion or range check
        // here.
        return GetTextFormatObject(format).FontSize;
    }

    internal static unsafe void SetFontSize(CMcRtfWriterTextFormat* format, int size)
    {
        GetTextFormatObject(format).FontSize = size;
    }

    internal static unsafe int GetTextDecorations(CMcRtfWriterTextFormat* format)
    {
        // The decorations value crosses as an integer, so flag combinations survive the round trip
        // unchanged.
        return (int)GetTextFormatObject(format).TextDecorations;
    }

    internal static unsafe void SetTextDecorations(CMcRtfWriterTextFormat* format, int decorations)
    {
        GetTextFormatObject(format).TextDecorations = (global::Pelvira.Text.Rtf.RtfTextDecorations)decorations;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTextHidden(CMcRtfWriterTextFormat* format)
    {
        // Marshalled as a single byte, as the return attribute specifies.
        return GetTextFormatObject(format).TextHidden;
    }

    internal static unsafe void SetTextHidden(CMcRtfWriterTextFormat* format, [MarshalAs(UnmanagedType.U1)] bool hidden)
    {
        GetTextFormatObject(format).TextHidden = hidden;
    }

    /// <summary>
    /// Returns the colour's integer form reinterpreted as unsigned. For example, -16777216 comes
    /// back as 0xFF000000.
    /// </summary>
    internal static unsafe uint GetBackgroundColor(CMcRtfWriterTextFormat* format)
    {
        global::Pelvira.Text.Rtf.RtfColor color = GetTextFormatObject(format).BackgroundColor;
        return (uint)color.ToInt();
    }

    internal static unsafe void SetBackgroundColor(CMcRtfWriterTextFormat* format, uint color)
    {
        global::Pelvira.Text.Rtf.RtfWriterTextFormat textFormat = GetTextFormatObject(format);
        // Creates a new RtfColor from the bit pattern rather than changing the existing one. In
        // the default unchecked context the uint-to-int cast keeps all 32 bits, so 0xFF000000
        // becomes -16777216.
        textFormat.BackgroundColor = new global::Pelvira.Text.Rtf.RtfColor((int)color);
    }

    internal static unsafe uint GetForegroundColor(CMcRtfWriterTextFormat* format)
    {
        global::Pelvira.Text.Rtf.RtfColor color = GetTextFormatObject(format).ForegroundColor;
        return (uint)color.ToInt();
    }

    internal static unsafe void SetForegroundColor(CMcRtfWriterTextFormat* format, uint color)
    {
        global::Pelvira.Text.Rtf.RtfWriterTextFormat textFormat = GetTextFormatObject(format);
        // Converts the foreground colour the same way as the background setter.
        textFormat.ForegroundColor = new global::Pelvira.Text.Rtf.RtfColor((int)color);
    }

    internal static unsafe void FixTextFormat(CMcRtfWriterTextFormat* format)
    {
        // Forwards to the managed format's Fix. Any state it commits belongs to that object.
        GetTextFormatObject(format).Fix();
    }

    internal static unsafe void ResetTextFormat(CMcRtfWriterTextFormat* format)
    {
        // Forwards to the managed format's Reset.
        GetTextFormatObject(format).Reset();
    }

    /// <summary>
    /// Returns the filter stored in the handle. A never-set handle gives null, and a freed, zeroed
    /// slot throws in FromIntPtr.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe global::Pelvira.Text.Rtf.RtfFilter GetRtfFilter(RtfFilterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (global::Pelvira.Text.Rtf.RtfFilter)gcHandle.Target;
    }

    /// <summary>
    /// Has the same body as GetRtfFilter and returns the same reference.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe global::Pelvira.Text.Rtf.RtfFilter GetRtfFilterCopy(RtfFilterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (global::Pelvira.Text.Rtf.RtfFilter)gcHandle.Target;
    }

    /// <summary>
    /// Replaces the filter target in place and returns the handle for chaining.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RtfFilterHandle* SetRtfFilter(RtfFilterHandle* handle, global::Pelvira.Text.Rtf.RtfFilter target)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Target = target;
        return handle;
    }

    /// <summary>
    /// Frees the handle and then writes zero, so later reads of the slot see no handle value.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeRtfFilterHandle(RtfFilterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Must run before any Set, Get or Free on this filter slot.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe RtfFilterHandle* AllocRtfFilterHandle(RtfFilterHandle* handle)
    {
        *(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        return handle;
    }

    /// <summary>
    /// The writer handle follows the same Alloc, Set, Get, Free order as the filter handle.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe global::Pelvira.Text.Rtf.RtfWriter GetRtfWriter(RtfWriterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (global::Pelvira.Text.Rtf.RtfWriter)gcHandle.Target;
    }

    /// <summary>
    /// Returns the same writer reference as GetRtfWriter, with no copy made.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe global::Pelvira.Text.Rtf.RtfWriter GetRtfWriterCopy(RtfWriterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (global::Pelvira.Text.Rtf.RtfWriter)gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RtfWriterHandle* SetRtfWriter(RtfWriterHandle* handle, global::Pelvira.Text.Rtf.RtfWriter target)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Target = target;
        return handle;
    }

    /// <summary>
    /// Frees the writer handle and zeroes the slot, so it cannot be read again without a new Alloc.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeRtfWriterHandle(RtfWriterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe RtfWriterHandle* AllocRtfWriterHandle(RtfWriterHandle* handle)
    {
        *(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        return handle;
    }

    /// <summary>
    /// Returns the embedding stored in the handle, or null if none has been set.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe global::Pelvira.Text.Rtf.RtfEmbedding GetRtfEmbedding(RtfEmbeddingHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (global::Pelvira.Text.Rtf.RtfEmbedding)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe global::Pelvira.Text.Rtf.RtfEmbedding GetRtfEmbeddingCopy(RtfEmbeddingHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (global::Pelvira.Text.Rtf.RtfEmbedding)gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RtfEmbeddingHandle* SetRtfEmbedding(RtfEmbeddingHandle* handle, global::Pelvira.Text.Rtf.RtfEmbedding target)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Target = target;
        return handle;
    }

    /// <summary>
    /// Frees the embedding handle and zeroes its slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeRtfEmbeddingHandle(RtfEmbeddingHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe RtfEmbeddingHandle* AllocRtfEmbeddingHandle(RtfEmbeddingHandle* handle)
    {
        *(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        return handle;
    }

    internal static void LoadArrayOptionBit1I()
    {
        arrayOptionBit1I = ((_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void LoadArrayOptionBit0I()
    {
        arrayOptionBit0I = ((byte)_eds_GetArrOptions() & 1) != 0;
    }

    internal static void LoadArrayOptionBit2I()
    {
        arrayOptionBit2I = ((_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// Stores the editor service as the target of a handle already created by
    /// AllocEditorServiceHandle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe EditorServiceHandle* SetEditorService(EditorServiceHandle* handle, global::System.Windows.Forms.Design.IWindowsFormsEditorService target)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Target = target;
        return handle;
    }

    /// <summary>
    /// Frees the editor service handle and zeroes the slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeEditorServiceHandle(EditorServiceHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe EditorServiceHandle* AllocEditorServiceHandle(EditorServiceHandle* handle)
    {
        *(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        return handle;
    }

    internal static unsafe void delete(void* memory, void* where, EditorPlacementTag.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, EditorPlacementTag.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Stores bit 1 of the current array options in the J group's field.
    /// </summary>
    internal static void LoadArrayOptionBit1J()
    {
        arrayOptionBit1J = ((_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void LoadArrayOptionBit0J()
    {
        arrayOptionBit0J = ((byte)_eds_GetArrOptions() & 1) != 0;
    }

    internal static void LoadArrayOptionBit2J()
    {
        arrayOptionBit2J = ((_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// The contour sink callbacks have empty bodies, so points and holed-area arrays passed to them
    /// are ignored.
    /// </summary>
    internal static unsafe void OnContourPointA(IMcContourBuilderSink* sink, McGePoint3d* pt)
    {
    }

    internal static unsafe void OnContourPointB(IMcContourBuilderSink* sink, McGePoint3d* pt)
    {
    }

    internal static unsafe void OnHoledContours(IMcContourBuilderSink* sink, McGePoint3d* pt, CHoledAreaArray* contours)
    {
    }

    /// <summary>
    /// Reinterprets both polyline arrays as the native block type, delegates the assignment, and
    /// returns the target so calls can be chained.
    /// </summary>
    internal static unsafe mcsPolylineArray* AssignPolylineArray(mcsPolylineArray* target, mcsPolylineArray* source)
    {
        AssignPolylineArrayNative((NativeBlock1102*)target, (NativeBlock1102*)source);
        return target;
    }

    /// <summary>
    /// Returns the contour builder stored in the handle. The type cast throws if the handle holds
    /// some other object.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe global::Pelvira.Services.McContourBuilder GetContourBuilder(ContourBuilderHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (global::Pelvira.Services.McContourBuilder)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe global::Pelvira.Services.McContourBuilder GetContourBuilderCopy(ContourBuilderHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (global::Pelvira.Services.McContourBuilder)gcHandle.Target;
    }

    /// <summary>
    /// Replaces the contour builder target in place. The slot must come from
    /// AllocContourBuilderHandle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ContourBuilderHandle* SetContourBuilder(ContourBuilderHandle* handle, global::Pelvira.Services.McContourBuilder target)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Target = target;
        return handle;
    }

    /// <summary>
    /// Frees the contour builder handle and zeroes its slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeContourBuilderHandle(ContourBuilderHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Creates the null-target handle needed before the other contour builder accessors can be
    /// used.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ContourBuilderHandle* AllocContourBuilderHandle(ContourBuilderHandle* handle)
    {
        *(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        return handle;
    }

    /// <summary>
    /// Works like AssignPolylineArray but delegates to CopyPolylineArrayNative instead, and also
    /// returns the target.
    /// </summary>
    internal static unsafe mcsPolylineArray* AssignPolylineArrayCopy(mcsPolylineArray* target, mcsPolylineArray* source)
    {
        CopyPolylineArrayNative((NativeBlock1102*)target, (NativeBlock1102*)source);
        return target;
    }

    /// <summary>
    /// An empty placement release paired with the ContourPlacementTag placement new below.
    /// </summary>
    internal static unsafe void delete(void* memory, void* where, ContourPlacementTag.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* where, ContourPlacementTag.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Stores bit 1 of the current array options in the K group's field.
    /// </summary>
    internal static void LoadArrayOptionBit1K()
    {
        arrayOptionBit1K = ((_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    /// <summary>
    /// Stores bit 0 of the current array options in the K group's field.
    /// </summary>
    internal static void LoadArrayOptionBit0K()
    {
        arrayOptionBit0K = ((byte)_eds_GetArrOptions() & 1) != 0;
    }
}
