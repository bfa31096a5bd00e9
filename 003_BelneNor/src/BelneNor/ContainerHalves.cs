// The halves of the kernel's array and vector wrappers that the decompiled files call but do not hold:
// appending, the wrapper-cache adjustment and the release of an owned native array.
using System;

namespace BelneNor
{
    public sealed partial class Bool_SArray
    {
        /// <summary>
        /// Frees the native array only when this wrapper owns it and still holds it. m_na is
        /// cleared either way, so a second call finds null and does nothing, and a wrapper that
        /// does not own the array just drops its pointer.
        /// </summary>
        private unsafe void DestroyNativeObject() { if (m_pointerOwner && m_na != null) Module1.BoolSArrayDestroy(m_na); m_na = null; }
        /// <summary>
        /// Passes the value straight to the native array. GC.KeepAlive(this) keeps the wrapper
        /// reachable until the native call has returned, because once m_na has been read the object
        /// could otherwise be collected while the call still works on the array.
        /// </summary>
        public unsafe void PushBack(bool v) { Module1.BoolSArrayPushBack(m_na, v); GC.KeepAlive(this); }
    }

    public sealed partial class ConstMbCurve_RPArray
    {
        /// <summary>
        /// Pushes the element's native pointer first, then records the managed wrapper in
        /// m_holdWrappers under that same pointer, which is the key AdjustHoldWrappers compares
        /// against the array's contents. If the native push throws, nothing is recorded. A null obj
        /// fails at obj.RootNPtr before the native call is made.
        /// </summary>
        public unsafe void Add(BelneNor.MbCurve obj) { Module1.ConstMbCurve_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Holds the pointers still present in the native array. A HashSet makes each
            // membership test below constant time and folds duplicate elements into one key.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // At(i) yields the address of slot i, and the slot itself holds the element's pointer.
            // It is therefore dereferenced once as void** to get the same value that Add used as
            // the key.
            for (ulong i = 0; i < m_na->Size; i++) live.Add(new System.IntPtr(*(void**)m_na->At(i)));
            // The keys are copied into a List before the loop because Detach removes entries, and
            // removing from the collection being enumerated would break the enumeration. Example:
            // the array holds A and B and the cache holds A, B and C, so only C is detached. An
            // empty array detaches every key.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys the array only when it is owned and non-null, then clears m_na, so a repeated
        /// release cannot destroy the same array twice.
        /// </summary>
        private unsafe void ReleaseNative() { if (m_pointerOwner && m_na != null) Module1.ConstMbCurve_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class ConstMbFace_RPArray
    {
        /// <summary>
        /// Same push-then-register order as the curve array: the face's RootNPtr is both the pushed
        /// element and the cache key.
        /// </summary>
        public unsafe void Add(BelneNor.MbFace obj) { Module1.ConstMbFace_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // The set is built fresh on each call, so it reflects the array's contents at the
            // moment of the call.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // The count and the slots are read directly on the native struct, through m_na->Size
            // and m_na->At.
            for (ulong i = 0; i < m_na->Size; i++) live.Add(new System.IntPtr(*(void**)m_na->At(i)));
            // A wrapper whose pointer appears in the array more than once stays cached as long as
            // any copy remains, since the set only checks presence.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Clearing m_na after the destroy means a second call skips the destroy.
        /// </summary>
        private unsafe void ReleaseNative() { if (m_pointerOwner && m_na != null) Module1.ConstMbFace_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class ConstMbSurfacePtr_StdVector
    {
        /// <summary>
        /// Vector variant: pushes the surface's RootNPtr into m_nv and registers no wrapper, unlike
        /// the RPArray Add methods.
        /// </summary>
        public unsafe void PushBack(MbSurface v) { Module1.ConstMbSurfacePtr_StdVectorPushBack(m_nv, v.RootNPtr); GC.KeepAlive(this); }
    }

    public sealed partial class Double_SArray
    {
        /// <summary>
        /// KeepAlive comes after the call, so the wrapper stays reachable for the whole duration of
        /// the native push.
        /// </summary>
        public unsafe void PushBack(double v) { Module1.Double_SArrayPushBack(m_na, v); GC.KeepAlive(this); }
        /// <summary>
        /// Release guarded by the owner flag. Afterwards m_na is null whether or not anything was
        /// freed.
        /// </summary>
        private unsafe void xdc() { if (m_pointerOwner && m_na != null) Module1.Double_SArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbAnyBend_SArray
    {
        /// <summary>
        /// A wrapper with m_pointerOwner false leaves the native array alone and only drops its
        /// pointer.
        /// </summary>
        private unsafe void ReleaseNative() { if (m_pointerOwner && m_na != null) Module1.MbAnyBend_SArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbCartPoint3D_SArray
    {
        /// <summary>
        /// Owned, non-null arrays of 3D points are destroyed; in every case m_na ends as null.
        /// </summary>
        private unsafe void xzm() { if (m_pointerOwner && m_na != null) Module1.MbCartPoint3D_SArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbCartPoint_SArray
    {
        /// <summary>
        /// Same rule for 2D point arrays: destroy only when owned, then forget the pointer.
        /// </summary>
        private unsafe void ReleaseNative() { if (m_pointerOwner && m_na != null) Module1.MbCartPoint_SArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbContour3D_RPArray
    {
        /// <summary>
        /// Pushes the contour pointer, then caches the wrapper under it, following the pattern of
        /// the other RPArray Add methods.
        /// </summary>
        public unsafe void Add(MbContour3D obj) { Module1.MbContour3D_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Collects the element pointers the array holds right now.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // The loop bound comes from Module1.mzq and each slot address from Module1.nds, both
            // given m_na. If the bound is 0, the set stays empty.
            for (ulong i = 0; i < Module1.mzq(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.nds(m_na, i)));
            // Detach runs only for keys absent from live; the wrappers of elements still in the
            // array are left untouched.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys only an owned array, then clears m_na.
        /// </summary>
        private unsafe void xgy() { if (m_pointerOwner && m_na != null) Module1.MbContour3D_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbContour_RPArray
    {
        /// <summary>
        /// Two-step add: the native push, then the m_holdWrappers entry keyed by the same RootNPtr.
        /// </summary>
        public unsafe void Add(MbContour obj) { Module1.MbContour_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // The set of pointers currently in the array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Here Module1.nir gives the loop bound and Module1.niq the slot address; each slot is
            // read as one pointer.
            for (ulong i = 0; i < Module1.nir(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.niq(m_na, i)));
            // Iterates over a snapshot of the keys so that Detach can change m_holdWrappers
            // safely.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Owner-guarded destroy; m_na is null afterwards.
        /// </summary>
        private unsafe void xgu() { if (m_pointerOwner && m_na != null) Module1.MbContour_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbCurve3DSPtr_StdVector
    {
        /// <summary>
        /// Appends the curve's native pointer to the vector; no wrapper is cached here.
        /// </summary>
        public unsafe void PushBack(MbCurve3D v) { Module1.MbCurve3DSPtr_StdVectorPushBack(m_nv, v.RootNPtr); GC.KeepAlive(this); }
    }

    public sealed partial class MbCurveEdgePtr_StdVector
    {
        /// <summary>
        /// Edge pointer pushed into m_nv, followed by KeepAlive for the duration of the call.
        /// </summary>
        public unsafe void PushBack(MbCurveEdge v) { Module1.MbCurveEdgePtr_StdVectorPushBack(m_nv, v.RootNPtr); GC.KeepAlive(this); }
    }

    public sealed partial class MbCurveEdge_RPArray
    {
        /// <summary>
        /// The edge's pointer becomes both the new array element and the cache key.
        /// </summary>
        public unsafe void Add(MbCurveEdge obj) { Module1.MbCurveEdge_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Live-pointer set for this edge array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Bound from Module1.nbi, slot address from Module1.mew; each slot is dereferenced
            // once.
            for (ulong i = 0; i < Module1.nbi(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.mew(m_na, i)));
            // Example: the cache holds three edges and the array now holds one of them, so two
            // keys are detached.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys only an owned, non-null array, then clears the pointer.
        /// </summary>
        private unsafe void xhg() { if (m_pointerOwner && m_na != null) Module1.MbCurveEdge_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbCurve_RPArray
    {
        /// <summary>
        /// Push, then cache; if the push throws, the cache stays unchanged.
        /// </summary>
        public unsafe void Add(MbCurve obj) { Module1.MbCurve_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Pointers present in the curve array at this moment.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Module1.nio bounds the loop and Module1.nin gives each slot address.
            for (ulong i = 0; i < Module1.nio(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.nin(m_na, i)));
            // Only stale keys are removed; the set lookup keeps each check constant time.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Owned arrays are destroyed; m_na is null in every case afterwards.
        /// </summary>
        private unsafe void xhc() { if (m_pointerOwner && m_na != null) Module1.MbCurve_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbEdgeFunction_SArray
    {
        /// <summary>
        /// Release for this array follows the owner-flag rule.
        /// </summary>
        private unsafe void zpq() { if (m_pointerOwner && m_na != null) Module1.MbEdgeFunction_SArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbFace_RPArray
    {
        /// <summary>
        /// The face pointer is added to the array and its wrapper is kept under that pointer.
        /// </summary>
        public unsafe void Add(MbFace obj) { Module1.MbFace_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Fresh set of the array's current element pointers.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Bound from Module1.nhy, slot from Module1.nhx.
            for (ulong i = 0; i < Module1.nhy(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.nhx(m_na, i)));
            // Removes the cached wrappers whose pointers no longer appear in the array.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys only an owned, non-null array.
        /// </summary>
        private unsafe void xhk() { if (m_pointerOwner && m_na != null) Module1.MbFace_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbFunction_RPArray
    {
        /// <summary>
        /// Same add sequence for function objects.
        /// </summary>
        public unsafe void Add(MbFunction obj) { Module1.MbFunction_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Pointers held by the function array now.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // The count comes from Module1.Count and the slot address from Module1.at.
            for (ulong i = 0; i < Module1.Count(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.at(m_na, i)));
            // Keys missing from live are detached; the others stay.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// This release consults no ownership flag: any non-null m_na is destroyed, then cleared.
        /// </summary>
        private unsafe void DestroyNativeObject() { if (m_na != null) Module1.MbFunction_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbLineSegment3D_RPArray
    {
        /// <summary>
        /// Pushes the 3D segment's pointer, then caches its wrapper under it.
        /// </summary>
        public unsafe void Add(MbLineSegment3D obj) { Module1.MbLineSegment3D_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Live pointers of the 3D segment array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Bound from Module1.oen, slot address from Module1.olh.
            for (ulong i = 0; i < Module1.oen(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.olh(m_na, i)));
            // Detaches the stale wrappers, iterating over a copied key list.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Owner-guarded destroy, then the pointer is cleared.
        /// </summary>
        private unsafe void yrp() { if (m_pointerOwner && m_na != null) Module1.MbLineSegment3D_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbLineSegment_RPArray
    {
        /// <summary>
        /// Push-then-register for 2D segments.
        /// </summary>
        public unsafe void Add(MbLineSegment obj) { Module1.MbLineSegment_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Current element pointers of the segment array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Module1.mzx bounds the loop; Module1.ney yields each slot address.
            for (ulong i = 0; i < Module1.mzx(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.ney(m_na, i)));
            // A key stays cached while its pointer appears in live.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys only when owned; m_na is null afterwards.
        /// </summary>
        private unsafe void xho() { if (m_pointerOwner && m_na != null) Module1.MbLineSegment_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbLoop_RPArray
    {
        /// <summary>
        /// Loop pointer pushed, then the wrapper is cached under the same key.
        /// </summary>
        public unsafe void Add(MbLoop obj) { Module1.MbLoop_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Set of loop pointers the array holds now.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Uses Module1.Count and Module1.at, the same pair as the function array.
            for (ulong i = 0; i < Module1.Count(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.at(m_na, i)));
            // Drops the wrappers of loops no longer in the array.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys whenever m_na is non-null; no owner flag is checked here.
        /// </summary>
        private unsafe void DestroyNativeObject() { if (m_na != null) Module1.MbLoop_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbMatrix3D_SArray
    {
        /// <summary>
        /// Owned matrix arrays are destroyed; the pointer is cleared in all cases.
        /// </summary>
        private unsafe void p_finalize() { if (m_pointerOwner && m_na != null) Module1.MbMatrix3D_SArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbPatchCurve_RPArray
    {
        /// <summary>
        /// Adds the patch-curve pointer and its cached wrapper.
        /// </summary>
        public unsafe void Add(MbPatchCurve obj) { Module1.MbPatchCurve_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Live pointers of the patch-curve array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Bound from Module1.mzc, slot address from Module1.nen.
            for (ulong i = 0; i < Module1.mzc(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.nen(m_na, i)));
            // Stale keys are detached from m_holdWrappers.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys only an owned, non-null array.
        /// </summary>
        private unsafe void MbPatchCurve_RPArrayNDestruct() { if (m_pointerOwner && m_na != null) Module1.MbPatchCurve_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbPlacement3D_SArray
    {
        /// <summary>
        /// Owner-guarded release of the placement array.
        /// </summary>
        private unsafe void yrt() { if (m_pointerOwner && m_na != null) Module1.MbPlacement3D_SArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbPolygon_RPArray
    {
        /// <summary>
        /// Polygon pointer pushed, then its wrapper cached.
        /// </summary>
        public unsafe void Add(MbPolygon obj) { Module1.MbPolygon_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Pointers currently in the polygon array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Module1.myu bounds the loop and Module1.nfh yields the slots.
            for (ulong i = 0; i < Module1.myu(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.nfh(m_na, i)));
            // Removes the cache entries whose polygons left the array.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys when owned, then clears m_na.
        /// </summary>
        private unsafe void MbPolygon_RPArrayNDestruct() { if (m_pointerOwner && m_na != null) Module1.MbPolygon_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbPolyline3D_RPArray
    {
        /// <summary>
        /// The 3D polyline's RootNPtr serves as both element and key.
        /// </summary>
        public unsafe void Add(MbPolyline3D obj) { Module1.MbPolyline3D_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Live pointer set for the polyline array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Bound from Module1.ngz, slot address from Module1.ngy.
            for (ulong i = 0; i < Module1.ngz(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.ngy(m_na, i)));
            // Detaches the keys that are absent from live.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Owner-guarded destroy.
        /// </summary>
        private unsafe void MbPolyline3D_RPArrayNDestruct() { if (m_pointerOwner && m_na != null) Module1.MbPolyline3D_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbRegion_RPArray
    {
        /// <summary>
        /// Region pointer pushed, then its wrapper is registered.
        /// </summary>
        public unsafe void Add(MbRegion obj) { Module1.MbRegion_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Pointers present in the region array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Module1.myn gives the bound and Module1.nfq the slot addresses.
            for (ulong i = 0; i < Module1.myn(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.nfq(m_na, i)));
            // Stale region wrappers are detached.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys only an owned array, then clears the pointer.
        /// </summary>
        private unsafe void xwy() { if (m_pointerOwner && m_na != null) Module1.MbRegion_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbSMBendNames_RPArray
    {
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Live pointers of the bend-names array; this class has no Add here, yet its cache is
            // trimmed the same way.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Bound from Module1.opx, slot address from Module1.oqo.
            for (ulong i = 0; i < Module1.opx(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.oqo(m_na, i)));
            // Detaches the keys no longer backed by an element.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Owner-guarded destroy of the bend-names array.
        /// </summary>
        private unsafe void ysd() { if (m_pointerOwner && m_na != null) Module1.MbSMBendNames_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbSMBendNames_RPArraysRPArray
    {
        /// <summary>
        /// The array of arrays is held in m_naa. It is destroyed whenever that pointer is non-null,
        /// without consulting an owner flag, and cleared afterwards.
        /// </summary>
        private unsafe void ysh() { if (m_naa != null) Module1.MbSMBendNames_RPArraysRPArrayDestroy(m_naa); m_naa = null; }
    }

    public sealed partial class MbSheetMetalBend_RPArray
    {
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Live pointers of the bend array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Module1.opi bounds the loop and Module1.oqi yields each slot.
            for (ulong i = 0; i < Module1.opi(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.oqi(m_na, i)));
            // Removes the cached wrappers of bends that left the array.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys only when owned.
        /// </summary>
        private unsafe void yrx() { if (m_pointerOwner && m_na != null) Module1.MbSheetMetalBend_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbSheetMetalBend_RPArraysRPArray
    {
        /// <summary>
        /// Nested-array release on m_naa: any non-null pointer is destroyed, then cleared.
        /// </summary>
        private unsafe void ysb() { if (m_naa != null) Module1.MbSheetMetalBend_RPArraysRPArrayDestroy(m_naa); m_naa = null; }
    }

    public sealed partial class MbShellsIntersectionData_RPArray
    {
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Pointers currently held by the intersection-data array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Bound from Module1.nkp, slot address from Module1.nlw.
            for (ulong i = 0; i < Module1.nkp(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.nlw(m_na, i)));
            // Stale keys are detached; live ones remain.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Owner-guarded destroy, then m_na is set to null.
        /// </summary>
        private unsafe void xza() { if (m_pointerOwner && m_na != null) Module1.MbShellsIntersectionData_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbSolid_RPArray
    {
        /// <summary>
        /// Solid pointer pushed, then its wrapper is cached under that pointer.
        /// </summary>
        public unsafe void Add(MbSolid obj) { Module1.MbSolid_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Live solid pointers.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Module1.mzy bounds the loop; Module1.nee gives the slots.
            for (ulong i = 0; i < Module1.mzy(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.nee(m_na, i)));
            // An empty solid array detaches every cached wrapper.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys only an owned, non-null array.
        /// </summary>
        private unsafe void xxc() { if (m_pointerOwner && m_na != null) Module1.MbSolid_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbSpaceItem_RPArray
    {
        /// <summary>
        /// Space-item pointer pushed and its wrapper registered.
        /// </summary>
        public unsafe void Add(MbSpaceItem obj) { Module1.MbSpaceItem_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Current pointers of the space-item array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Bound from Module1.myg, slot address from Module1.ncn.
            for (ulong i = 0; i < Module1.myg(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.ncn(m_na, i)));
            // Detaches the wrappers whose items are gone.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Owner-guarded release.
        /// </summary>
        private unsafe void xxg() { if (m_pointerOwner && m_na != null) Module1.MbSpaceItem_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbSurfacePtr_StdVector
    {
        /// <summary>
        /// Same as the const surface vector: pushes the pointer into m_nv without caching a
        /// wrapper.
        /// </summary>
        public unsafe void PushBack(MbSurface v) { Module1.MbSurfacePtr_StdVectorPushBack(m_nv, v.RootNPtr); GC.KeepAlive(this); }
    }

    public sealed partial class MbVector_SArray
    {
        /// <summary>
        /// Owned vector arrays are destroyed; the pointer is cleared either way.
        /// </summary>
        private unsafe void zpu() { if (m_pointerOwner && m_na != null) Module1.MbVector_SArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class PtrDiffT_SArray
    {
        /// <summary>
        /// Owner-guarded destroy of the signed-offset array.
        /// </summary>
        private unsafe void ycr() { if (m_pointerOwner && m_na != null) Module1.PtrDiffT_SArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class SimpleName_SArray
    {
        /// <summary>
        /// Appends one unsigned value to the native array.
        /// </summary>
        public unsafe void PushBack(uint v) { Module1.SimpleName_SArrayPushBack(m_na, v); GC.KeepAlive(this); }
        /// <summary>
        /// Destroys only an owned array, then forgets m_na.
        /// </summary>
        private unsafe void zoc() { if (m_pointerOwner && m_na != null) Module1.SimpleName_SArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class SizeT_SArray
    {
        /// <summary>
        /// Same owner rule as the other releases: free only when owned and non-null.
        /// </summary>
        private unsafe void FreeNativeArray() { if (m_pointerOwner && m_na != null) Module1.SizeT_SArrayDestroy(m_na); m_na = null; }
        /// <summary>
        /// Unwraps the SizeT to its raw Value before the native call.
        /// </summary>
        public unsafe void PushBack(SizeT v) { Module1.SizeT_SArrayPushBack(m_na, v.Value); GC.KeepAlive(this); }
    }

    public sealed partial class SizeT_StdVector
    {
        /// <summary>
        /// Raw SizeT value appended to the vector m_nv.
        /// </summary>
        public unsafe void PushBack(SizeT v) { Module1.SizeT_StdVectorPushBack(m_nv, v.Value); GC.KeepAlive(this); }
    }
}

namespace TelvoVel
{
    public sealed partial class UnsignedChar_StdVector
    {
        /// <summary>
        /// Appends one byte to the native vector.
        /// </summary>
        public unsafe void PushBack(byte v) { Module1.UnsignedChar_StdVectorPushBack(m_nv, v); GC.KeepAlive(this); }
    }

    public sealed partial class DoubleDouble_StdPair_StdVector
    {
        /// <summary>
        /// Passes the key and the value as two separate doubles instead of a pair object.
        /// </summary>
        public unsafe void PushBack(System.Collections.Generic.KeyValuePair<double, double> v) { Module1.DoubleDouble_StdPair_StdVectorPushBackValues(m_nv, v.Key, v.Value); GC.KeepAlive(this); }
        /// <summary>
        /// Passes the pointer of an existing native pair wrapper.
        /// </summary>
        public unsafe void PushBack(DoubleDouble_StdPair v) { Module1.DoubleDouble_StdPair_StdVectorPushBack(m_nv, v.DoubleDouble_StdPairNPtr); GC.KeepAlive(this); }
    }

    public sealed partial class Double_StdVector
    {
        /// <summary>
        /// Appends one double to m_nv.
        /// </summary>
        public unsafe void PushBack(double v) { Module1.Double_StdVectorPushBack(m_nv, v); GC.KeepAlive(this); }
    }

    public sealed partial class SizeTSizeT_StdPair_StdVector
    {
        /// <summary>
        /// Both halves are unwrapped from SizeT to raw values before the native call.
        /// </summary>
        public unsafe void PushBack(System.Collections.Generic.KeyValuePair<BelneNor.SizeT, BelneNor.SizeT> v) { Module1.SizeTSizeT_StdPair_StdVectorPushBackValues(m_nv, v.Key.Value, v.Value.Value); GC.KeepAlive(this); }
        /// <summary>
        /// The native count is wrapped in a new SizeT, and KeepAlive holds the wrapper until the
        /// count has been read.
        /// </summary>
        public unsafe BelneNor.SizeT Size { get { var r = new BelneNor.SizeT(Module1.SizeTSizeT_StdPair_StdVectorSize(m_nv)); GC.KeepAlive(this); return r; } }
        /// <summary>
        /// Pushes an existing native pair through its pointer.
        /// </summary>
        public unsafe void PushBack(SizeTSizeT_StdPair v) { Module1.SizeTSizeT_StdPair_StdVectorPushBack(m_nv, v.SizeTSizeT_StdPairNPtr); GC.KeepAlive(this); }
    }

    public sealed partial class UInt_StdVector
    {
        /// <summary>
        /// Appends one unsigned int to the vector.
        /// </summary>
        public unsafe void PushBack(uint v) { Module1.UInt_StdVectorPushBack(m_nv, v); GC.KeepAlive(this); }
    }
}

namespace BelneNor
{
    public sealed partial class SizeT_SArray
    {
        /// <summary>
        /// The count is cast to ulong and wrapped in SizeT, so sizes and indices share one type.
        /// </summary>
        public unsafe SizeT Size { get { SizeT n = new SizeT((ulong)RawWrappers.Size(m_na)); GC.KeepAlive(this); return n; } }
        /// <summary>
        /// i.Value is passed as the index, and the slot is read as a 64-bit unsigned value and
        /// wrapped in a new SizeT.
        /// </summary>
        public unsafe SizeT this[SizeT i] { get { SizeT v = new SizeT(*(ulong*)RawWrappers.At(m_na, i.Value)); GC.KeepAlive(this); return v; } }
        public sealed partial class Enumerator { public SizeT Current => m_a[new SizeT(m_index)]; }
    }

    public sealed partial class SizeT_StdVector
    {
        /// <summary>
        /// Vector count wrapped in SizeT, read through Module1.SizeTVectorSize.
        /// </summary>
        public unsafe SizeT Size { get { SizeT n = new SizeT((ulong)Module1.SizeTVectorSize(m_nv)); GC.KeepAlive(this); return n; } }
        /// <summary>
        /// The slot address from Module1.SizeTVectorAt is read as ulong and wrapped in SizeT.
        /// </summary>
        public unsafe SizeT this[SizeT i] { get { SizeT v = new SizeT(*(ulong*)Module1.SizeTVectorAt(m_nv, i.Value)); GC.KeepAlive(this); return v; } }
        public sealed partial class Enumerator { public SizeT Current => m_v[new SizeT(m_index)]; }
    }

    public sealed partial class PtrDiffT_SArray
    {
        /// <summary>
        /// The array count is cast to ulong and wrapped in SizeT.
        /// </summary>
        public unsafe SizeT Size { get { SizeT n = new SizeT((ulong)Module1.PtrDiffTSArraySize(m_na)); GC.KeepAlive(this); return n; } }
        /// <summary>
        /// The slot is read as a signed long, unlike the SizeT arrays, and wrapped in PtrDiffT.
        /// </summary>
        public unsafe TelvoVel.PtrDiffT this[SizeT i] { get { TelvoVel.PtrDiffT v = new TelvoVel.PtrDiffT(*(long*)Module1.PtrDiffTSArrayAt(m_na, i.Value)); GC.KeepAlive(this); return v; } }
        /// <summary>
        /// Passes the raw signed Value to the native array.
        /// </summary>
        public unsafe void PushBack(TelvoVel.PtrDiffT v) { Module1.PtrDiffTSArrayPushBack(m_na, v.Value); GC.KeepAlive(this); }
        public sealed partial class Enumerator { public TelvoVel.PtrDiffT Current => m_a[new SizeT(m_index)]; }
    }

    public sealed partial class MbCurve3D_RPArray
    {
        /// <summary>
        /// The 3D curve pointer is pushed, then its wrapper is cached under it.
        /// </summary>
        public unsafe void Add(MbCurve3D obj) { Module1.MbCurve3D_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Live pointers of the 3D curve array.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Bound from Module1.onj, slot address from Module1.oni.
            for (ulong i = 0; i < Module1.onj(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.oni(m_na, i)));
            // Keys absent from live are detached.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Owner-guarded destroy, then m_na is cleared.
        /// </summary>
        private unsafe void zls() { if (m_pointerOwner && m_na != null) Module1.MbCurve3D_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbSNameMaker_RPArray
    {
        /// <summary>
        /// Name-maker pointer pushed and its wrapper registered.
        /// </summary>
        public unsafe void Add(MbSNameMaker obj) { Module1.MbSNameMaker_RPArrayPushBack(m_na, obj.RootNPtr); m_holdWrappers.Add(new System.IntPtr(obj.RootNPtr), obj); GC.KeepAlive(this); }
        // Drops the cached wrappers of elements the native array no longer holds.
        private unsafe void AdjustHoldWrappers()
        {
            // Current name-maker pointers.
            var live = new System.Collections.Generic.HashSet<System.IntPtr>();
            // Module1.nap bounds the loop; Module1.ndy yields the slots.
            for (ulong i = 0; i < Module1.nap(m_na); i++) live.Add(new System.IntPtr(*(void**)Module1.ndy(m_na, i)));
            // Stale name-maker wrappers are detached.
            foreach (System.IntPtr key in new System.Collections.Generic.List<System.IntPtr>(m_holdWrappers.GetKeys())) if (!live.Contains(key)) m_holdWrappers.Detach(key);
        }
        /// <summary>
        /// Destroys only when owned and non-null.
        /// </summary>
        private unsafe void ReleaseNativeObject() { if (m_pointerOwner && m_na != null) Module1.MbSNameMaker_RPArrayDestroy(m_na); m_na = null; }
    }

    public sealed partial class MbSolidSPtr_StdVector
    {
        /// <summary>
        /// Pushes the solid's RootNPtr into the vector without caching a wrapper.
        /// </summary>
        public unsafe void PushBack(MbSolid v) { Module1.MbSolidSPtr_StdVectorPushBack(m_nv, v.RootNPtr); GC.KeepAlive(this); }
    }

    public sealed partial class MbEdgeFacesIndexes_SArray
    {
        /// <summary>
        /// Owned index arrays are destroyed, and the pointer is cleared in every case.
        /// </summary>
        private unsafe void ReleaseNative() { if (m_pointerOwner && m_na != null) Module1.MbEdgeFacesIndexes_SArrayDestroy(m_na); m_na = null; }
    }
}
