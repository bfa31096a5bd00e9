/*
 * Lets native structs refer to managed objects. For each kind of handle it has Alloc, Set…Target,
 * Get/Access and Free methods, which store a GCHandle's integer value in the first 8 bytes of a
 * native struct. Each slot is meant to be used in order: Alloc once (with a null target or a given
 * object), then Set and Get as often as needed, then Free once, which also zeroes the slot. The
 * other methods copy managed collections into native arrays and back, run native destructors and
 * free memory depending on flag bits, and copy single bits of _eds_GetArrOptions into boolean
 * fields. They also wrap native pointers in managed objects and pass history-panel and
 * database-container calls on to managed services.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.BimControls;
using Pelvira.ComponentModel;
using Pelvira.CustomObjectBase;
using Pelvira.DataServices;
using Pelvira.Dimensions;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Objects;

internal partial class Module1
{
    /// <summary>
    /// Reads the first 8 bytes of the native struct as the GCHandle's integer value and replaces
    /// that handle's target with t, so the struct now keeps t alive; the slot value itself does not
    /// change. The slot must hold a handle from AllocDirectoryToolHandle, because
    /// GCHandle.FromIntPtr throws on a zero slot, such as one already released by
    /// FreeDirectoryToolHandle. Returns a so calls can be chained.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static DirectoryToolHandle* SetDirectoryToolTarget(DirectoryToolHandle* a, INetBimDirectoryTool t)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Target = t;

        return a;
    }

    /// <summary>
    /// Releases the handle and then writes 0 into the slot, so the target can be collected. Any
    /// later Get, Set or Free on this slot fails in FromIntPtr instead of touching a freed handle,
    /// so freeing the same slot twice throws on the second call.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeDirectoryToolHandle(DirectoryToolHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Free();
        *((long*)a) = 0;
    }

    /// <summary>
    /// Creates a normal (strong) GCHandle with a null target and stores its integer value in the
    /// slot; SetDirectoryToolTarget fills in the target later. Whatever the slot held before is
    /// overwritten, so a handle already stored there would no longer be reachable for freeing.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal unsafe static DirectoryToolHandle* AllocDirectoryToolHandle(DirectoryToolHandle* a)
    {
        var handle = GCHandle.Alloc(null);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// Returns the tree-view callback that the slot's handle currently targets. The cast gives null
    /// while the handle still holds the null target from AllocTreeViewCallBackHandle, and throws
    /// InvalidCastException if an object of another type was stored.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static McNetBimTreeViewCallBack GetTreeViewCallBack(TreeViewCallBackHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (McNetBimTreeViewCallBack)gcHandle.Target;
    }

    /// <summary>
    /// Uses the same slot protocol as SetDirectoryToolTarget, for tree-view callbacks: the handle
    /// value stays the same and only its target changes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static TreeViewCallBackHandle* SetTreeViewCallBackTarget(TreeViewCallBackHandle* a, McNetBimTreeViewCallBack t)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Target = t;

        return a;
    }

    /// <summary>
    /// Frees the callback handle and zeroes the slot; after this the slot needs
    /// AllocTreeViewCallBackHandle again before any Set or Get.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeTreeViewCallBackHandle(TreeViewCallBackHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Free();
        *((long*)a) = 0;
    }

    /// <summary>
    /// Starts the slot with a null target, so GetTreeViewCallBack returns null until
    /// SetTreeViewCallBackTarget runs.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal unsafe static TreeViewCallBackHandle* AllocTreeViewCallBackHandle(TreeViewCallBackHandle* a)
    {
        var handle = GCHandle.Alloc(null);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// Casts the handle's target to IWpfNetBimTreeView. AccessWpfTreeView below reads the slot the
    /// same way and returns the same object.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static IWpfNetBimTreeView GetWpfTreeView(WpfTreeViewHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (IWpfNetBimTreeView)gcHandle.Target;
    }

    [System.Security.SecuritySafeCritical]
    internal unsafe static IWpfNetBimTreeView AccessWpfTreeView(WpfTreeViewHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (IWpfNetBimTreeView)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static WpfTreeViewHandle* SetWpfTreeViewTarget(WpfTreeViewHandle* a, IWpfNetBimTreeView t)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Target = t;

        return a;
    }

    /// <summary>
    /// Releasing the tree view's handle makes the view collectable if nothing else references it,
    /// and the slot is left at 0.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeWpfTreeViewHandle(WpfTreeViewHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Free();
        *((long*)a) = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal unsafe static WpfTreeViewHandle* AllocWpfTreeViewHandle(WpfTreeViewHandle* a)
    {
        var handle = GCHandle.Alloc(null);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// The handle holds the WeakReference object itself strongly. Whatever that WeakReference
    /// points at is still only weakly held, so its Target can become null while this slot is still
    /// live.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static WeakRefHandle* SetWeakRefTarget(WeakRefHandle* a, WeakReference t)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Target = t;

        return a;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeWeakRefHandle(WeakRefHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Free();
        *((long*)a) = 0;
    }

    /// <summary>
    /// Null-target overload. The overload further down that takes a WeakReference allocates the
    /// handle and fills it in one step.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal unsafe static WeakRefHandle* AllocWeakRefHandle(WeakRefHandle* a)
    {
        var handle = GCHandle.Alloc(null);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// Resizes the native long array to the collection's Count, then writes the items in
    /// enumeration order, so each value's native index matches its position in the enumeration. For
    /// a list {7, 9} the array ends with length 2, slot 0 = 7 and slot 1 = 9. A null collection
    /// leaves a zero-length array instead of keeping the old contents.
    /// </summary>
    internal unsafe static void FillLongArray(NativeBlock91* arr, ICollection<long> pValues)
    {
        if (pValues is null)
        {
            ResizeLongArray(arr, 0L, -1L);
            return;
        }

        // The array is sized before the loop, so the loop only writes indexes 0 to Count - 1 of
        // the resized array.
        ResizeLongArray(arr, pValues.Count, -1L);

        var curr = 0;
        var valueEnumerator = pValues.GetEnumerator();
        while (valueEnumerator.MoveNext())
        {
            var item = valueEnumerator.Current;
            // currIndex takes the index before curr moves on, so the first item goes to slot 0.
            var currIndex = curr;
            curr++;
            *GetLongArraySlot(arr, currIndex) = item;
        }
    }

    /// <summary>
    /// Same steps and result as FillLongArray: null gives an empty array, otherwise Count slots are
    /// filled in enumeration order.
    /// </summary>
    internal unsafe static void WriteLongArray(NativeBlock91* arr, ICollection<long> pValues)
    {
        if (pValues is null)
        {
            ResizeLongArray(arr, 0L, -1L);
            return;
        }

        ResizeLongArray(arr, pValues.Count, -1L);

        var curr = 0;
        var valueEnumerator = pValues.GetEnumerator();
        while (valueEnumerator.MoveNext())
        {
            var item = valueEnumerator.Current;
            var currIndex = curr;
            curr++;
            *GetLongArraySlot(arr, currIndex) = item;
        }
    }

    /// <summary>
    /// The body is empty, so this overload releases nothing.
    /// </summary>
    internal unsafe static void delete(void* A_0, void* A_1, PlacementScope1.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Returns _Where unchanged: the object is built in memory the caller already holds, and the
    /// size argument is ignored.
    /// </summary>
    internal unsafe static void* PlacementNew(ulong __unnamed000, void* _Where, PlacementScope1.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    /// <summary>
    /// Shifts the option word right by one and masks it with 1, so OptionBit1Flag1 mirrors bit 1;
    /// an option value of 6 (binary 110) makes it true. The option word is read again on each call,
    /// so the field keeps whatever value was seen at the last call.
    /// </summary>
    internal static void InitOptionBit1Flag1()
    {
        OptionBit1Flag1 = ((int)(_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    /// <summary>
    /// Tests bit 0; the extra &amp; 255 leaves the 0-or-1 result unchanged. An option value of 6
    /// gives false and 5 gives true.
    /// </summary>
    internal static void InitOptionBit0Flag1()
    {
        OptionBit0Flag1 = ((_eds_GetArrOptions() & 1) & 255) != 0;
    }

    /// <summary>
    /// Tests bit 2: an option value of 6 gives true and 3 (binary 011) gives false.
    /// </summary>
    internal static void InitOptionBit2Flag1()
    {
        OptionBit2Flag1 = ((int)(_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// Runs the destructor of the embedded NativeSlot101 part only; unlike DeleteStdPartCalculator,
    /// no memory is freed here.
    /// </summary>
    internal unsafe static void DestructStdPartCalculator(McStdPartCalculator* a)
    {
        DestructNativeSlot101((NativeSlot101*)a);
    }

    /// <summary>
    /// Destructs first, then frees the object's storage with delete only when bit 0 of flags is
    /// set. Flags 0 leaves the memory to its owner and flags 1 releases it. The pointer is returned
    /// in both cases, even after it has been freed, so callers must not use it when bit 0 was set.
    /// </summary>
    internal unsafe static void* DeleteStdPartCalculator(McStdPartCalculator* a, uint flags)
    {
        DestructNativeSlot101((NativeSlot101*)a);
        if ((flags & 1U) != 0U)
        {
            delete(a, 8UL);
        }

        return a;
    }

    /// <summary>
    /// The native panel pointer is not used; the refresh goes to the shared History3dView.
    /// </summary>
    internal unsafe static void UpdateHistoryPanel(CMc3DHistoryPanel* a)
    {
        History3dView.Update();
    }

    /// <summary>
    /// Takes the current selection from History3dView and writes it into the caller's native id
    /// array through FillComplexIdArray; the panel pointer a is not read.
    /// </summary>
    internal unsafe static void GetSelectedHistoryItems(CMc3DHistoryPanel* a, mcsComplexWorkIDArray* complexIds)
    {
        var objArray = History3dView.GetSelectedItems();
        FillComplexIdArray(complexIds, objArray);
    }

    internal unsafe static void delete(void* A_0, void* A_1, PlacementScope2.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void* PlacementNew(ulong __unnamed000, void* _Where, PlacementScope2.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void InitOptionBit1Flag2()
    {
        // Same bit-1 test as InitOptionBit1Flag1, stored in the second group of flags.
        OptionBit1Flag2 = ((int)(_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void InitOptionBit0Flag2()
    {
        // Same bit-0 test as InitOptionBit0Flag1; each group keeps its own copy of the bit.
        OptionBit0Flag2 = ((_eds_GetArrOptions() & 1) & 255) != 0;
    }

    internal static void InitOptionBit2Flag2()
    {
        OptionBit2Flag2 = ((int)(_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// Returns the target without a cast, so any object, or null, comes back exactly as stored.
    /// ObjectHandleToObject further down reads the slot the same way.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static object GetObjectHandleTarget(ObjectHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return gcHandle.Target;
    }

    /// <summary>
    /// Accepts any object type, since ObjectHandle targets are read back as plain object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static ObjectHandle* SetObjectHandleTarget(ObjectHandle* a, object t)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Target = t;

        return a;
    }

    internal static void InitOptionBit0Flag3()
    {
        // Bit 0 of the option word again, for the third group of flags.
        OptionBit0Flag3 = ((_eds_GetArrOptions() & 1) & 255) != 0;
    }

    internal static void InitOptionBit2Flag3()
    {
        OptionBit2Flag3 = ((int)(_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// Same destruct-then-optionally-free pattern as DeleteStdPartCalculator, with a larger size
    /// passed to delete.
    /// </summary>
    internal unsafe static void* DeleteConstraintInfo(Mcs2dConstraintInfo* a, uint flags)
    {
        DestructConstraintInfo(a);
        if ((flags & 1U) != 0U)
        {
            delete(a, 664UL);
        }

        return a;
    }

    internal static void InitOptionBit0Flag4()
    {
        OptionBit0Flag4 = ((_eds_GetArrOptions() & 1) & 255) != 0;
    }

    internal static void InitOptionBit2Flag4()
    {
        OptionBit2Flag4 = ((int)(_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    internal unsafe static void delete(void* A_0, void* A_1, PlacementScope3.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void* PlacementNew(ulong __unnamed000, void* _Where, PlacementScope3.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal unsafe static void DestructNetBase(IMcNetBase* a)
    {
    }

    internal unsafe static void DestructNet3dFeatureEntity(IMcNet3dFeatureEntity* a)
    {
    }

    /// <summary>
    /// Reports success with true whatever the Update argument is; the entity pointer is not read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool UpdateFeatureEntity(CMcNet3dFeatureEntity* a, [MarshalAs(UnmanagedType.U1)] bool Update)
    {
        return true;
    }

    /// <summary>
    /// Returns null for every name and every GetHidden value, so this lookup never yields a
    /// property.
    /// </summary>
    internal unsafe static McDynamicProperty GetFeatureDynamicProperty(CMcNet3dFeatureEntity* a, char* name, [MarshalAs(UnmanagedType.U1)] bool GetHidden)
    {
        return null;
    }

    /// <summary>
    /// Destroys only the base part, reached by reinterpreting the pointer as FeatureBaseHandle*.
    /// </summary>
    internal unsafe static void DestructFeatureHandle(FeatureHandle* a)
    {
        DestructFeatureBase((FeatureBaseHandle*)a);
    }

    /// <summary>
    /// Copies b into the buffer by treating the buffer as an McGeVector3d, and returns a so
    /// assignments can be chained.
    /// </summary>
    internal unsafe static VectorScope.Local62.Vector3dBuffer* AssignVector3d(VectorScope.Local62.Vector3dBuffer* a, McGeVector3d* b)
    {
        CopyVector3d((McGeVector3d*)a, b);
        return a;
    }

    /// <summary>
    /// The temporary event data is destroyed as a work-id map, through a pointer cast.
    /// </summary>
    internal unsafe static void DestructEventTmpData(McEventEx_TmpData* a)
    {
        DestructWorkIdMap((mcsWId2WIdMap*)a);
    }

    /// <summary>
    /// The error info is destroyed as a NativeBlock29 through a pointer cast; no memory is freed.
    /// </summary>
    internal unsafe static void DestructHistItemErrorInfo(Mc3dHistItemErroInfo* a)
    {
        DestructNativeBlock29((NativeBlock29*)a);
    }

    /// <summary>
    /// Stores the dictionary object itself as the target, so later changes made through that
    /// dictionary are seen by anyone who reads the slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static PropertyDictionaryHandle* SetPropertyDictionaryTarget(PropertyDictionaryHandle* a, Dictionary<string, McDynamicProperty> t)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Target = t;

        return a;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void FreePropertyDictionaryHandle(PropertyDictionaryHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Free();
        *((long*)a) = 0;
    }

    /// <summary>
    /// The target starts as null until SetPropertyDictionaryTarget stores a dictionary.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal unsafe static PropertyDictionaryHandle* AllocPropertyDictionaryHandle(PropertyDictionaryHandle* a)
    {
        var handle = GCHandle.Alloc(null);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// Casts the target to McCustom3dFeature; AccessCustom3dFeature below returns the same object
    /// in the same way.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static McCustom3dFeature GetCustom3dFeature(Custom3dFeatureHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (McCustom3dFeature)gcHandle.Target;
    }

    [System.Security.SecuritySafeCritical]
    internal unsafe static McCustom3dFeature AccessCustom3dFeature(Custom3dFeatureHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (McCustom3dFeature)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static Custom3dFeatureHandle* SetCustom3dFeatureTarget(Custom3dFeatureHandle* a, McCustom3dFeature t)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Target = t;

        return a;
    }

    /// <summary>
    /// Frees the feature's handle and zeroes the slot, so a later GetCustom3dFeature on this slot
    /// throws.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeCustom3dFeatureHandle(Custom3dFeatureHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Free();
        *((long*)a) = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal unsafe static Custom3dFeatureHandle* AllocCustom3dFeatureHandle(Custom3dFeatureHandle* a)
    {
        var handle = GCHandle.Alloc(null);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// Casts the target to Type; the result is null while the handle still holds the null target
    /// from AllocTypeHandle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static Type GetTypeHandleTarget(TypeHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (Type)gcHandle.Target;
    }

    /// <summary>
    /// A null native pointer maps to null; otherwise every call builds a new wrapper, so two calls
    /// with the same pointer give different managed objects that are not reference-equal.
    /// </summary>
    internal unsafe static Pelvira.DatabaseServices.McDbObject ToMcDbObject(IMcDbObject* v)
    {
        Pelvira.DatabaseServices.McDbObject obj;

        if (v != null)
        {
            obj = new Pelvira.DatabaseServices.McDbObject(v);
        }
        else
        {
            obj = null;
        }

        return obj;
    }

    /// <summary>
    /// Destructs, then frees the memory only if bit 0 of flags is set; the pointer is returned
    /// either way.
    /// </summary>
    internal unsafe static void* DeleteNativeBlock051(NativeBlock051* a, uint flags)
    {
        DestructNativeBlock051(a);
        if ((flags & 1U) != 0U)
        {
            delete(a, 8UL);
        }

        return a;
    }

    /// <summary>
    /// Same flag rule as DeleteNativeBlock051: bit 0 decides whether delete runs after the
    /// destructor.
    /// </summary>
    internal unsafe static void* DeleteObjectStorage2(ObjectStorageHandle2* a, uint flags)
    {
        DestructObjectStorage2(a);
        if ((flags & 1U) != 0U)
        {
            delete(a, 8UL);
        }

        return a;
    }

    /// <summary>
    /// Passes the value to Math.Abs: -2.5 gives 2.5 and NaN stays NaN.
    /// </summary>
    internal static double abs(double _Xx)
    {
        return Math.Abs(_Xx);
    }

    internal unsafe static void delete(void* A_0, void* A_1, PlacementScope4.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void* PlacementNew(ulong __unnamed000, void* _Where, PlacementScope4.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void InitOptionBit1Flag3()
    {
        // Bit 1 of the option word, stored in the third bit-1 flag.
        OptionBit1Flag3 = ((int)(_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void InitOptionBit0Flag5()
    {
        OptionBit0Flag5 = ((_eds_GetArrOptions() & 1) & 255) != 0;
    }

    internal static void InitOptionBit2Flag5()
    {
        OptionBit2Flag5 = ((int)(_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    internal unsafe static void delete(void* A_0, void* A_1, PlacementScope5.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void* PlacementNew(ulong __unnamed000, void* _Where, PlacementScope5.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void InitOptionBit1Flag4()
    {
        // Bit 1 of the option word again, for a further group of flags; each Init call reads the
        // options afresh.
        OptionBit1Flag4 = ((int)(_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void InitOptionBit0Flag6()
    {
        OptionBit0Flag6 = ((_eds_GetArrOptions() & 1) & 255) != 0;
    }

    internal static void InitOptionBit2Flag6()
    {
        OptionBit2Flag6 = ((int)(_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    internal unsafe static void DestructNetPropertySource(IMcNetPropertySource* a)
    {
    }

    internal unsafe static void DestructNetMcEntity(IMcNetMcEntity* a)
    {
    }

    internal unsafe static void DestructNetMcCdEntity(IMcNetMcCdEntity* a)
    {
    }

    /// <summary>
    /// Writes a native variant into a dynamic property and returns 0 on every path after the null
    /// check. For an Int variant it tries three ways in order: as an index into the property's
    /// standard values when those are enum members, then through an McTypeConverter that accepts
    /// int, and finally as the raw int. Variants of any other type are converted with
    /// VariantToObject using the property's converter.
    /// </summary>
    internal unsafe static int SetPropertyFromVariant(McDynamicProperty prop, MCSVariant* data)
    {
        int result;
        // A null property returns a fixed negative error code instead of 0, and data is not read.
        if (prop is null)
        {
            result = -2147467259;
            return result;
        }

        if (GetVariantType(data) == MCSVariant.Type.Int)
        {
            var intValue = GetVariantInt(data);
            // Only the first standard value is checked to decide whether the list holds enum
            // members.
            if (prop.GetStandardValueType() != McDynamicProperty.StandardValueTypeEnum.None)
            {
                var valueEnumerator = prop.GetStandardValues().GetEnumerator();
                valueEnumerator.MoveNext();
                if (typeof(Enum).IsAssignableFrom(valueEnumerator.Current.GetType()))
                {
                    // The int is used as a zero-based position: the enumerator already sits on
                    // item 0 and each step moves one further, so 2 selects the third standard
                    // value, while 0 or a negative number selects the first.
                    var stepsLeft = intValue;
                    if (intValue > 0)
                    {
                        do
                        {
                            stepsLeft--;
                            valueEnumerator.MoveNext();
                        } while (stepsLeft > 0);
                    }

                    prop.SetValue(valueEnumerator.Current);
                    result = 0;
                    return result;
                }
            }

            // Reached when there are no standard values or they are not enums. The converter is
            // used only if it is an McTypeConverter (or a type derived from it) and reports that
            // it can convert from int; otherwise the raw int is stored.
            var tC = prop.Converter;
            if (tC is not null && typeof(McTypeConverter).IsAssignableFrom(tC.GetType()) && tC.CanConvertFrom(typeof(int)))
            {
                prop.SetValue(tC.ConvertFrom(intValue));
                result = 0;
                return result;
            }

            prop.SetValue(intValue);
        }
        else
        {
            // Non-int variants: VariantToObject receives the converter, which may be null, and its
            // result is stored as it is.
            prop.SetValue(VariantToObject(data, prop.Converter));
            result = 0;
            return result;
        }

        result = 0;
        return result;
    }

    /// <summary>
    /// Returns the stored array object itself, so writes to its elements are visible through the
    /// slot.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static int[] GetIntArray(IntArrayValueHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (int[])gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeIntArrayHandle(IntArrayValueHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Free();
        *((long*)a) = 0;
    }

    /// <summary>
    /// Unlike the null-target Alloc methods, this one creates the handle already pointing at t (a
    /// normal handle, not a pinned one), so no separate Set call is needed; FreeIntArrayHandle
    /// releases it.
    /// </summary>
    internal unsafe static IntArrayValueHandle* AllocIntArrayHandle(IntArrayValueHandle* a, int[] t)
    {
        var handle = GCHandle.Alloc(t);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// Casts the target to McCustomBase; it is null until SetCustomBaseTarget has stored an object.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static McCustomBase GetCustomBase(CustomBaseHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (McCustomBase)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static CustomBaseHandle* SetCustomBaseTarget(CustomBaseHandle* a, McCustomBase t)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Target = t;

        return a;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeCustomBaseHandle(CustomBaseHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Free();
        *((long*)a) = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal unsafe static CustomBaseHandle* AllocCustomBaseHandle(CustomBaseHandle* a)
    {
        var handle = GCHandle.Alloc(null);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// Returns the list object itself, so adding properties to it changes what every reader of the
    /// slot sees.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static List<McDynamicProperty> GetPropertyList(PropertyListHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (List<McDynamicProperty>)gcHandle.Target;
    }

    [System.Security.SecuritySafeCritical]
    internal unsafe static List<McDynamicProperty> AccessPropertyList(PropertyListHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (List<McDynamicProperty>)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static PropertyListHandle* SetPropertyListTarget(PropertyListHandle* a, List<McDynamicProperty> t)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Target = t;

        return a;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void FreePropertyListHandle(PropertyListHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Free();
        *((long*)a) = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal unsafe static PropertyListHandle* AllocPropertyListHandle(PropertyListHandle* a)
    {
        var handle = GCHandle.Alloc(null);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// Casts the target to McBaseGrip; AccessBaseGrip below does exactly the same.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static McBaseGrip GetBaseGrip(BaseGripHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (McBaseGrip)gcHandle.Target;
    }

    [System.Security.SecuritySafeCritical]
    internal unsafe static McBaseGrip AccessBaseGrip(BaseGripHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (McBaseGrip)gcHandle.Target;
    }

    [System.Security.SecuritySafeCritical]
    internal unsafe static object ObjectHandleToObject(ObjectHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return gcHandle.Target;
    }

    /// <summary>
    /// Creates the handle with a null target; SetObjectHandleTarget fills it in.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal unsafe static ObjectHandle* AllocObjectHandle(ObjectHandle* a)
    {
        var handle = GCHandle.Alloc(null);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// Copies the native int array into a new List in index order, setting the list's capacity to
    /// the native length up front. The do-while runs only when the length is positive, so an empty
    /// native array gives an empty list; for items {4, 8} the loop reads index 0 and then 1 and
    /// returns [4, 8].
    /// </summary>
    internal unsafe static List<int> ReadIntList(NativeBlock1022* arr)
    {
        var length = GetIntArrayLength(arr);
        var list = new List<int>(length);
        var i = 0;
        if (0 < length)
        {
            do
            {
                var pIndex0 = GetIntArrayItem(arr, i);
                list.Add(*pIndex0);
                i++;
            } while (i < length);
        }

        return list;
    }

    /// <summary>
    /// Converts the managed Point3d through its implicit conversion, treats the result as a native
    /// point pointer, copies it into a, and returns a.
    /// </summary>
    internal unsafe static McGePoint3d* AssignPoint3d(McGePoint3d* a, Point3d v)
    {
        CopyPoint3d(a, (McGePoint3d*)v.op_Implicit());
        return a;
    }

    /// <summary>
    /// Always destructs. When bit 0 of flags is set, bit 2 chooses how the storage is released:
    /// flags 1 (bit 2 clear) goes to ReleaseGripModeStorage, flags 5 (bits 0 and 2 set) goes to
    /// delete with a fixed size, and flags 0 or 4 frees nothing.
    /// </summary>
    internal unsafe static void* DeleteGripMode(McGripData.GripMode* a, uint flags)
    {
        DestructGripMode(a);
        if ((flags & 1U) != 0U)
        {
            if ((flags & 4U) == 0U)
            {
                ReleaseGripModeStorage(a);
            }
            else
            {
                delete(a, 56UL);
            }
        }

        return a;
    }

    internal unsafe static void delete(void* A_0, void* A_1, PlacementScope6.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void* PlacementNew(ulong __unnamed000, void* _Where, PlacementScope6.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void InitOptionBit1Flag5()
    {
        OptionBit1Flag5 = ((int)(_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void InitOptionBit0Flag7()
    {
        OptionBit0Flag7 = ((_eds_GetArrOptions() & 1) & 255) != 0;
    }

    internal static void InitOptionBit2Flag7()
    {
        OptionBit2Flag7 = ((int)(_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    internal unsafe static void DestructDBObjectContainer(IDBObjectContainer* a)
    {
    }

    /// <summary>
    /// Wraps the native element and hands it to the container's object manager; the HRESULT-style
    /// result of Place is turned into the int returned to native code.
    /// </summary>
    internal unsafe static int PlaceElement(CMcDBObjectContainer* a, IDBElement* pElement)
    {
        var mcDataBaseObjectManagerBase = GetObjectManager(a);
        var element = new Element(pElement, true);
        return HresultToInt(mcDataBaseObjectManagerBase.Place(element));
    }

    /// <summary>
    /// Copies every native document in all into a managed Document wrapper and has the object
    /// manager edit the template with that list and a window wrapper for hwnd. It then appends to
    /// changed the native pointer of each document the manager put into changedDocuments. changed
    /// is filled before the result is returned, whatever that result is.
    /// </summary>
    internal unsafe static int EditElementTemplate(CMcDBObjectContainer* a, IDBElement* pElement, NativeBlock26* all, NativeBlock26* changed, HWND__* hwnd)
    {
        var documents = new List<Document>();
        var changedDocuments = new List<Document>();
        var index = 0;
        // The document count is read again on every pass, and the guard skips the loop entirely
        // when all is empty.
        if (0 < GetDocumentCount(all))
        {
            do
            {
                documents.Add(new Document(GetDocumentPointer(GetDocumentAt(all, index)), true));
                index++;
            } while (index < GetDocumentCount(all));
        }

        var mcDataBaseObjectManagerBase = GetObjectManager(a);
        var windowWrapper = new WindowWrapper(hwnd);
        var element = new Element(pElement, true);
        var hresult = mcDataBaseObjectManagerBase.EditTemplate(element, documents, changedDocuments, windowWrapper);

        // If the manager reports no changed documents, changed is left untouched.
        var enumerator = changedDocuments.GetEnumerator();
        if (enumerator.MoveNext())
        {
            do
            {
                var doc = enumerator.Current;
                AddDocument(changed, doc.m_pDoc);
            } while (enumerator.MoveNext());
        }

        return HresultToInt(hresult);
    }

    /// <summary>
    /// Same delegation as PlaceElement, but the object manager also receives a window wrapper for
    /// hwnd.
    /// </summary>
    internal unsafe static int CreateElementTemplate(CMcDBObjectContainer* a, IDBElement* pElement, HWND__* hwnd)
    {
        var mcDataBaseObjectManagerBase = GetObjectManager(a);
        var windowWrapper = new WindowWrapper(hwnd);
        var element = new Element(pElement, true);
        return HresultToInt(mcDataBaseObjectManagerBase.CreateTemplate(element, windowWrapper));
    }

    /// <summary>
    /// Int counterpart of FillLongArray: null empties the array, otherwise Count slots are written
    /// in enumeration order.
    /// </summary>
    internal unsafe static void FillIntArray(NativeBlock1022* arr, ICollection<int> pValues)
    {
        if (pValues is null)
        {
            ResizeIntArray(arr, 0L, -1L);
            return;
        }

        ResizeIntArray(arr, pValues.Count, -1L);

        var curr = 0;
        var valueEnumerator = pValues.GetEnumerator();
        while (valueEnumerator.MoveNext())
        {
            var item = valueEnumerator.Current;
            var currIndex = curr;
            curr++;
            *GetIntArraySlot(arr, currIndex) = item;
        }
    }

    /// <summary>
    /// Identity conversion; the value passes through unchanged.
    /// </summary>
    internal static int ConvertInt(int v)
    {
        return v;
    }

    /// <summary>
    /// Destructs, then frees the memory only when bit 0 of flags is set.
    /// </summary>
    internal unsafe static void* DeleteNativeSlot84(NativeSlot84* a, uint flags)
    {
        DestructNativeSlot84(a);
        if ((flags & 1U) != 0U)
        {
            delete(a, 8UL);
        }

        return a;
    }

    /// <summary>
    /// Does no initialization and returns the same pointer.
    /// </summary>
    internal unsafe static CObject* ConstructCObject(CObject* a)
    {
        return a;
    }

    internal unsafe static void DestructCObject(CObject* a)
    {
    }

    /// <summary>
    /// Forwards to the single-argument delete.
    /// </summary>
    internal unsafe static void DeleteObject(void* p)
    {
        delete(p);
    }

    internal unsafe static void SerializeCObject(CObject* a, CArchive* ar)
    {
    }

    internal unsafe static void AssertValidCObject(CObject* a)
    {
    }

    internal unsafe static void DumpCObject(CObject* a, CDumpContext* dc)
    {
    }

    internal unsafe static void delete(void* A_0, void* A_1, PlacementScope7.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void* PlacementNew(ulong __unnamed000, void* _Where, PlacementScope7.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static void InitOptionBit1Flag6()
    {
        OptionBit1Flag6 = ((int)(_eds_GetArrOptions() >> 1) & 1) != 0;
    }

    internal static void InitOptionBit0Flag8()
    {
        OptionBit0Flag8 = ((_eds_GetArrOptions() & 1) & 255) != 0;
    }

    internal static void InitOptionBit2Flag8()
    {
        OptionBit2Flag8 = ((int)(_eds_GetArrOptions() >> 2) & 1) != 0;
    }

    /// <summary>
    /// The body is empty, so hContextMenu is not written and the caller's menu handle keeps
    /// whatever value it had.
    /// </summary>
    internal unsafe static void GetContextMenu(Pelvira.DatabaseServices.MUniEntSink* a, HMENU__** hContextMenu)
    {
    }

    /// <summary>
    /// Follows the same flag rule as DeleteGripMode: with bit 0 set, bit 2 clear goes to
    /// ReleaseNativeBlock46Storage and bit 2 set goes to delete; without bit 0 the object is only
    /// destructed.
    /// </summary>
    internal unsafe static void* DeleteNativeBlock46(NativeBlock46* a, uint flags)
    {
        DestructNativeBlock46(a);
        if ((flags & 1U) != 0U)
        {
            if ((flags & 4U) == 0U)
            {
                ReleaseNativeBlock46Storage(a);
            }
            else
            {
                delete(a, 24UL);
            }
        }

        return a;
    }

    /// <summary>
    /// Replaces the shared type-to-Guid map with a new empty dictionary, so calling it again
    /// discards any mappings registered earlier.
    /// </summary>
    internal static void initDbServices()
    {
        Pelvira.DatabaseServices.McObjectManager.gMapTypeToGuid = new Dictionary<Type, Guid>();
    }

    /// <summary>
    /// Does not clear or drop the map created by initDbServices.
    /// </summary>
    internal static void unInitDbServices()
    {
    }

    /// <summary>
    /// Allocates the handle already holding t, combining AllocWeakRefHandle and SetWeakRefTarget in
    /// one call; the slot's previous value is overwritten.
    /// </summary>
    internal unsafe static WeakRefHandle* AllocWeakRefHandle(WeakRefHandle* a, WeakReference t)
    {
        var handle = GCHandle.Alloc(t);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// Reads the slot the same way as GetTypeHandleTarget and returns the same Type.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe static Type AccessTypeHandle(TypeHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return (Type)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static TypeHandle* SetTypeHandleTarget(TypeHandle* a, Type t)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Target = t;

        return a;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal unsafe static void FreeTypeHandle(TypeHandle* a)
    {
        var handle = new IntPtr(*(long*)a);
        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        gcHandle.Free();
        *((long*)a) = 0;
    }

    /// <summary>
    /// Starts the TypeHandle slot with a null target; SetTypeHandleTarget fills it in.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal unsafe static TypeHandle* AllocTypeHandle(TypeHandle* a)
    {
        var handle = GCHandle.Alloc(null);
        *((long*)a) = (long)(IntPtr)handle;

        return a;
    }

    /// <summary>
    /// Like ToMcDbObject: a null pointer gives null, and any other pointer gets a new McLayer
    /// wrapper on each call.
    /// </summary>
    internal unsafe static Pelvira.DatabaseServices.McLayer ToMcLayer(IMcLayer* v)
    {
        Pelvira.DatabaseServices.McLayer mcLayer;

        if (v != null)
        {
            mcLayer = new Pelvira.DatabaseServices.McLayer(v);
        }
        else
        {
            mcLayer = null;
        }

        return mcLayer;
    }

    /// <summary>
    /// A plain enum cast by underlying value with no range check, so a value that matches no member
    /// passes through unchanged; ToDimFieldEnum does the reverse.
    /// </summary>
    internal static McDimensionField ToDimensionField(McDimFieldEnum v)
    {
        return (McDimensionField)v;
    }

    internal static McDimFieldEnum ToDimFieldEnum(McDimensionField v)
    {
        return (McDimFieldEnum)v;
    }
}
