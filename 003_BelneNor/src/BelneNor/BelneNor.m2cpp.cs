/*
 * Wraps native modeling parameter and result objects in managed classes. Each class holds one raw
 * pointer and a flag saying whether the wrapper owns that pointer. Each abstract base class stores
 * the pair, frees an owned pointer through its matching Module1 delete call, and then clears the
 * pointer, so a disposed wrapper reports itself empty. The derived Mb classes add typed NPtr/NRef
 * views and an MPtr property that exposes the address as an IntPtr and can point the wrapper at
 * another address without taking ownership. A few wrappers also read native data: they call native
 * accessors, copy native containers into new managed lists, and keep the wrapper reachable until
 * those calls return.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace BelneNor
{
#pragma warning disable 1591
    /// <summary>
    /// Typed face over PatchShellParamsBase. It adds no state of its own, so every lifetime and
    /// ownership rule comes from the base class.
    /// </summary>
    public sealed class MbPatchShellParams : BelneNor.PatchShellParamsBase
    {
        /// <summary>
        /// Internal constructor, so code inside the assembly decides ownership. Pass pointerOwner
        /// true only when no other holder frees the native object, because disposal deletes it
        /// through Module1.DeleteMbPatchShellParams.
        /// </summary>
        internal unsafe MbPatchShellParams(global::MbPatchShellParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// NPtr and NRef return the same stored pointer and do not check it for null. After
        /// Dispose, both return null.
        /// </summary>
        unsafe internal global::MbPatchShellParams* NPtr {get {return RootNPtr;}}
        unsafe internal global::MbPatchShellParams* NRef {get {return RootNPtr;}}
        /// <summary>
        /// Exposes the native address as an IntPtr for other interop code. Reading it does not
        /// change ownership.
        /// </summary>
        public unsafe global::System.IntPtr MPtr {
            get {
                return (System.IntPtr)RootNPtr;
            }
            set {
                // Repoints the wrapper without deleting the current object and always sets
                // ownership to false, so this wrapper never frees an address assigned here.
                // Assigning IntPtr.Zero makes IsEmptyWrapper return true.
                ReplaceNPtr((global::MbPatchShellParams *)value, false, false); 
            }
        }
    }
#pragma warning restore 1591
}

namespace BelneNor
{
    public abstract partial class PatchShellParamsBase : System.IDisposable
    {
        /// <summary>
        /// The wrapped native object. Null means the wrapper is empty: it was built with null,
        /// pointed at null, or already released.
        /// </summary>
        private unsafe global::MbPatchShellParams *m_ptr;
        /// <summary>
        /// True when this wrapper must delete m_ptr. Only the constructor and ReplaceNPtr set it.
        /// </summary>
        private bool m_pointerOwner;
        /// <summary>
        /// Calls the delete function only for an owned, non-null pointer, but always clears m_ptr.
        /// A second call therefore does nothing, and a non-owning wrapper just forgets its address.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbPatchShellParams(m_ptr); m_ptr = null; }
        /// <summary>
        /// Raw pointer for derived classes. RootNRef returns the same value.
        /// </summary>
        protected unsafe global::MbPatchShellParams *RootNPtr {get{return m_ptr;}}
        protected unsafe global::MbPatchShellParams *RootNRef {get{return m_ptr;}}
        internal bool IsPointerOwner {[return: MarshalAs(UnmanagedType.U1)]get{return m_pointerOwner;}}
        /// <summary>
        /// OnDispose and OnFinalize both reduce to TryDeleteNObj, so the release path is the same
        /// whichever one runs.
        /// </summary>
        private void OnDispose()
        {
            this.TryDeleteNObj();
        }
        private void OnFinalize()
        {
            this.TryDeleteNObj();
        }
        /// <summary>
        /// True when the pointer was null from the start, was set to null through MPtr or
        /// ReplaceNPtr, or was cleared by disposal.
        /// </summary>
        public bool IsEmptyWrapper {[return: MarshalAs(UnmanagedType.U1)]get { unsafe { return m_ptr == null; } }}
        /// <summary>
        /// Swaps the wrapped object. With needDeleteExistingObj true, the old object is released
        /// first, and only if it was owned. With false, it is left untouched. Ownership is then
        /// taken from isPointerOwner, not carried over.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbPatchShellParams *newPtr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
            // The delete must run before the assignment, because TryDeleteNObj acts on whatever
            // m_ptr holds. In the other order it would delete the new object instead of the old
            // one.
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        /// <summary>
        /// Both branches release the native object the same way, so the disposing flag does not
        /// change the outcome. An override that skips this base version also skips the release.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                this.TryDeleteNObj();
            }
        }
        /// <summary>
        /// Frees the native object now and suppresses finalization so the object is not visited
        /// again later. A second Dispose does nothing, because the pointer is already null.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Stores the pointer and flag exactly as given, without checking them. A null pointer
        /// gives an empty wrapper whose disposal deletes nothing.
        /// </summary>
        unsafe protected PatchShellParamsBase(global::MbPatchShellParams *ptr, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}

namespace BelneNor
{
#pragma warning disable 1591
    public sealed partial class MbLoftedCurvesShellParams : BelneNor.LoftedCurvesShellParamsBase
    {
        /// <summary>
        /// Same contract as the other wrappers. An owning instance deletes its native
        /// MbLoftedCurvesShellParams on disposal, and a non-owning one leaves it alone.
        /// </summary>
        internal unsafe MbLoftedCurvesShellParams(global::MbLoftedCurvesShellParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        unsafe internal global::MbLoftedCurvesShellParams* NPtr {get {return RootNPtr;}}
        unsafe internal global::MbLoftedCurvesShellParams* NRef {get {return RootNPtr;}}
        public unsafe global::System.IntPtr MPtr {
            get {
                return (System.IntPtr)RootNPtr;
            }
            set {
                // Non-owning repoint. An object owned before the assignment is neither deleted nor
                // tracked afterwards.
                ReplaceNPtr((global::MbLoftedCurvesShellParams *)value, false, false); 
            }
        }
    }
#pragma warning restore 1591
}

namespace BelneNor
{
    public abstract partial class LoftedCurvesShellParamsBase : System.IDisposable
    {
        private unsafe global::MbLoftedCurvesShellParams *m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Guarded release: the delete call needs both the owner flag and a non-null pointer, while
        /// m_ptr is cleared in every case.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbLoftedCurvesShellParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbLoftedCurvesShellParams *RootNPtr {get{return m_ptr;}}
        protected unsafe global::MbLoftedCurvesShellParams *RootNRef {get{return m_ptr;}}
        internal bool IsPointerOwner {[return: MarshalAs(UnmanagedType.U1)]get{return m_pointerOwner;}}
        private void OnDispose()
        {
            this.TryDeleteNObj();
        }
        private void OnFinalize()
        {
            this.TryDeleteNObj();
        }
        public bool IsEmptyWrapper {[return: MarshalAs(UnmanagedType.U1)]get { unsafe { return m_ptr == null; } }}
        /// <summary>
        /// When needDeleteExistingObj is true, the new pointer must differ from the current one.
        /// The old object is deleted before newPtr is stored, so passing the same address would
        /// keep a deleted object.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbLoftedCurvesShellParams *newPtr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Explicit disposal and the finalizer-driven path reach the same guarded delete.
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                this.TryDeleteNObj();
            }
        }
        /// <summary>
        /// Runs the shared release, then tells the GC that this object needs no finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The pointer may be null; ownership applies only once a non-null object is held.
        /// </summary>
        unsafe protected LoftedCurvesShellParamsBase(global::MbLoftedCurvesShellParams *ptr, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}

namespace BelneNor
{
#pragma warning disable 1591
    /// <summary>
    /// Sealed typed wrapper for MbLoftedPointsShellParams. It adds only the pointer views and MPtr.
    /// </summary>
    public sealed class MbLoftedPointsShellParams : BelneNor.LoftedPointsShellParamsBase
    {
        /// <summary>
        /// The owner flag given here decides whether disposal calls
        /// Module1.DeleteMbLoftedPointsShellParams.
        /// </summary>
        internal unsafe MbLoftedPointsShellParams(global::MbLoftedPointsShellParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        unsafe internal global::MbLoftedPointsShellParams* NPtr {get {return RootNPtr;}}
        unsafe internal global::MbLoftedPointsShellParams* NRef {get {return RootNPtr;}}
        public unsafe global::System.IntPtr MPtr {
            get {
                return (System.IntPtr)RootNPtr;
            }
            set {
                // Assigning through MPtr always gives up ownership and never deletes the previous
                // object.
                ReplaceNPtr((global::MbLoftedPointsShellParams *)value, false, false); 
            }
        }
    }
#pragma warning restore 1591
}

namespace BelneNor
{
    public abstract partial class LoftedPointsShellParamsBase : System.IDisposable
    {
        private unsafe global::MbLoftedPointsShellParams *m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// After this runs, IsEmptyWrapper is true, whatever the owner flag was.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbLoftedPointsShellParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbLoftedPointsShellParams *RootNPtr {get{return m_ptr;}}
        protected unsafe global::MbLoftedPointsShellParams *RootNRef {get{return m_ptr;}}
        internal bool IsPointerOwner {[return: MarshalAs(UnmanagedType.U1)]get{return m_pointerOwner;}}
        private void OnDispose()
        {
            this.TryDeleteNObj();
        }
        private void OnFinalize()
        {
            this.TryDeleteNObj();
        }
        /// <summary>
        /// Reads only the stored pointer, not whether the native object behind it is still valid.
        /// </summary>
        public bool IsEmptyWrapper {[return: MarshalAs(UnmanagedType.U1)]get { unsafe { return m_ptr == null; } }}
        /// <summary>
        /// Called with false for both flags by MPtr, which makes it a plain rebinding that keeps no
        /// ownership.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbLoftedPointsShellParams *newPtr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // The release does not depend on disposing: it runs on both paths.
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                this.TryDeleteNObj();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// No validation or copying happens here. The wrapper refers to the caller's object
        /// directly.
        /// </summary>
        unsafe protected LoftedPointsShellParamsBase(global::MbLoftedPointsShellParams *ptr, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}

namespace BelneNor
{
#pragma warning disable 1591
    /// <summary>
    /// Unlike most wrappers here, this class is not sealed, so derived types may extend it. They
    /// inherit the pointer and ownership state held by EvolutionShellParamsBase.
    /// </summary>
    public class MbEvolutionShellParams : BelneNor.EvolutionShellParamsBase
    {
        internal unsafe MbEvolutionShellParams(global::MbEvolutionShellParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        unsafe internal global::MbEvolutionShellParams* NPtr {get {return RootNPtr;}}
        unsafe internal global::MbEvolutionShellParams* NRef {get {return RootNPtr;}}
        public unsafe global::System.IntPtr MPtr {
            get {
                return (System.IntPtr)RootNPtr;
            }
            set {
                // Repoints without deleting and sets ownership to false, as in the sibling
                // wrappers.
                ReplaceNPtr((global::MbEvolutionShellParams *)value, false, false); 
            }
        }
    }
#pragma warning restore 1591
}

namespace BelneNor
{
    public abstract partial class EvolutionShellParamsBase : System.IDisposable
    {
        private unsafe global::MbEvolutionShellParams *m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Frees an owned MbEvolutionShellParams through Module1.DeleteMbEvolutionShellParams and
        /// always leaves m_ptr null.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbEvolutionShellParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbEvolutionShellParams *RootNPtr {get{return m_ptr;}}
        protected unsafe global::MbEvolutionShellParams *RootNRef {get{return m_ptr;}}
        internal bool IsPointerOwner {[return: MarshalAs(UnmanagedType.U1)]get{return m_pointerOwner;}}
        private void OnDispose()
        {
            this.TryDeleteNObj();
        }
        private void OnFinalize()
        {
            this.TryDeleteNObj();
        }
        public bool IsEmptyWrapper {[return: MarshalAs(UnmanagedType.U1)]get { unsafe { return m_ptr == null; } }}
        /// <summary>
        /// The ownership flag is replaced, not merged. A wrapper that owned its old object owns the
        /// new one only if isPointerOwner is true.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbEvolutionShellParams *newPtr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // A subclass overriding this method must call it, or the native object is never
            // released on either path.
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                this.TryDeleteNObj();
            }
        }
        /// <summary>
        /// Calling Dispose twice is harmless, because the first call nulls the pointer.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        unsafe protected EvolutionShellParamsBase(global::MbEvolutionShellParams *ptr, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}

namespace BelneNor
{
#pragma warning disable 1591
    public sealed partial class MbGridShellParams : BelneNor.GridShellParamsBase
    {
        /// <summary>
        /// Sealed wrapper for MbGridShellParams with the shared pointer views.
        /// </summary>
        internal unsafe MbGridShellParams(global::MbGridShellParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        unsafe internal global::MbGridShellParams* NPtr {get {return RootNPtr;}}
        unsafe internal global::MbGridShellParams* NRef {get {return RootNPtr;}}
        public unsafe global::System.IntPtr MPtr {
            get {
                return (System.IntPtr)RootNPtr;
            }
            set {
                // Setting MPtr does not free the object held before. Assign only when that object
                // is owned elsewhere or already released.
                ReplaceNPtr((global::MbGridShellParams *)value, false, false); 
            }
        }
    }
#pragma warning restore 1591
}

namespace BelneNor
{
    public abstract partial class GridShellParamsBase : System.IDisposable
    {
        private unsafe global::MbGridShellParams *m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Guarded delete for MbGridShellParams. The pointer is cleared even when the wrapper does
        /// not own it.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbGridShellParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbGridShellParams *RootNPtr {get{return m_ptr;}}
        protected unsafe global::MbGridShellParams *RootNRef {get{return m_ptr;}}
        internal bool IsPointerOwner {[return: MarshalAs(UnmanagedType.U1)]get{return m_pointerOwner;}}
        private void OnDispose()
        {
            this.TryDeleteNObj();
        }
        private void OnFinalize()
        {
            this.TryDeleteNObj();
        }
        public bool IsEmptyWrapper {[return: MarshalAs(UnmanagedType.U1)]get { unsafe { return m_ptr == null; } }}
        /// <summary>
        /// With needDeleteExistingObj false and an owned old object, the old object is no longer
        /// referenced by this wrapper once the new pointer is stored.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbGridShellParams *newPtr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Both branches of the disposing flag run the same release.
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                this.TryDeleteNObj();
            }
        }
        /// <summary>
        /// Standard dispose sequence: release first, then suppress finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        unsafe protected GridShellParamsBase(global::MbGridShellParams *ptr, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}

namespace BelneNor
{
#pragma warning disable 1591
    public sealed partial class MbElementarySolidParams : BelneNor.ElementarySolidParamsBase
    {
        /// <summary>
        /// Wrapper for MbElementarySolidParams. The owner flag passed here controls deletion on
        /// disposal.
        /// </summary>
        internal unsafe MbElementarySolidParams(global::MbElementarySolidParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        unsafe internal global::MbElementarySolidParams* NPtr {get {return RootNPtr;}}
        unsafe internal global::MbElementarySolidParams* NRef {get {return RootNPtr;}}
        public unsafe global::System.IntPtr MPtr {
            get {
                return (System.IntPtr)RootNPtr;
            }
            set {
                // Repoints without ownership, so Dispose on this wrapper will not free the
                // assigned object.
                ReplaceNPtr((global::MbElementarySolidParams *)value, false, false); 
            }
        }
    }
#pragma warning restore 1591
}

namespace BelneNor
{
    public abstract partial class ElementarySolidParamsBase : System.IDisposable
    {
        private unsafe global::MbElementarySolidParams *m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Calls Module1.DeleteMbElementarySolidParams only when owned and non-null.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbElementarySolidParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbElementarySolidParams *RootNPtr {get{return m_ptr;}}
        protected unsafe global::MbElementarySolidParams *RootNRef {get{return m_ptr;}}
        internal bool IsPointerOwner {[return: MarshalAs(UnmanagedType.U1)]get{return m_pointerOwner;}}
        private void OnDispose()
        {
            this.TryDeleteNObj();
        }
        private void OnFinalize()
        {
            this.TryDeleteNObj();
        }
        public bool IsEmptyWrapper {[return: MarshalAs(UnmanagedType.U1)]get { unsafe { return m_ptr == null; } }}
        /// <summary>
        /// When needDeleteExistingObj is true, the old owned object is freed before the new pointer
        /// is stored.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbElementarySolidParams *newPtr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // The release happens whether disposal is explicit or finalizer-driven.
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                this.TryDeleteNObj();
            }
        }
        /// <summary>
        /// Release, then suppress finalization, so later collection does not repeat the work.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        unsafe protected ElementarySolidParamsBase(global::MbElementarySolidParams *ptr, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}

namespace BelneNor
{
#pragma warning disable 1591
    /// <summary>
    /// Results wrapper stored under the general MbOperationResults pointer type. NPtr reinterprets
    /// that pointer as MbElementarySolidResults*, which is valid only when the native object really
    /// is that type.
    /// </summary>
    public sealed class MbElementarySolidResults : BelneNor.MbOperationResults
    {
        /// <summary>
        /// Internal code passes an existing results pointer and states whether this wrapper must
        /// free it.
        /// </summary>
        internal unsafe MbElementarySolidResults(global::MbOperationResults* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// Creates a new native results object through Module1.CreateElementarySolidResults and
        /// owns it, so disposing this wrapper deletes it.
        /// </summary>
        public unsafe MbElementarySolidResults() : this((global::MbOperationResults*)Module1.CreateElementarySolidResults(), true) { }
        /// <summary>
        /// The solid the operation made, or null when it made none.
        /// </summary>
        public unsafe MbSolid GetResultSolid()
        {
            // Reads the native solid pointer through the typed NPtr view and turns it into an
            // MbSolid with ActualTypeObjFactory.wjy.
            MbSolid solid = ActualTypeObjFactory.wjy(Module1.ElementarySolidResultsGetSolid(NPtr));
            // Keeps this wrapper reachable until the native call has returned, so it cannot be
            // collected while its pointer is in use.
            global::System.GC.KeepAlive(this);
            return solid;
        }
        /// <summary>
        /// A plain pointer cast: no type check happens here, so the stored pointer must come from
        /// an elementary-solid results object.
        /// </summary>
        unsafe internal global::MbElementarySolidResults* NPtr {get {return (global::MbElementarySolidResults*)RootNPtr;}}
        unsafe internal global::MbElementarySolidResults* NRef {get {return (global::MbElementarySolidResults*)RootNPtr;}}
        public unsafe global::System.IntPtr MPtr {
            get {
                return (System.IntPtr)RootNPtr;
            }
            set {
                // The setter takes the address as the base MbOperationResults type. Only NPtr
                // reinterprets it as the derived type.
                ReplaceNPtr((global::MbOperationResults *)value, false, false); 
            }
        }
    }
#pragma warning restore 1591
}

namespace BelneNor
{
#pragma warning disable 1591
    /// <summary>
    /// Draft results wrapper. It has no public constructor, so instances come only from internal
    /// code that supplies an existing pointer.
    /// </summary>
    public sealed class MbDraftSolidResults : BelneNor.MbOperationResults
    {
        internal unsafe MbDraftSolidResults(global::MbOperationResults* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// Reinterprets the base results pointer as MbDraftSolidResults* without any check.
        /// </summary>
        unsafe internal global::MbDraftSolidResults* NPtr {get {return (global::MbDraftSolidResults*)RootNPtr;}}
        unsafe internal global::MbDraftSolidResults* NRef {get {return (global::MbDraftSolidResults*)RootNPtr;}}
        public unsafe global::System.IntPtr MPtr {
            get {
                return (System.IntPtr)RootNPtr;
            }
            set {
                // Repoints without ownership, like the other MPtr setters.
                ReplaceNPtr((global::MbOperationResults *)value, false, false); 
            }
        }
    }
#pragma warning restore 1591
}

namespace BelneNor
{
#pragma warning disable 1591
    public sealed partial class MbBooleanOperationParams : BelneNor.BooleanOperationParamsBase
    {
        /// <summary>
        /// The owner flag passed here decides whether disposal deletes the native boolean-operation
        /// parameters.
        /// </summary>
        internal unsafe MbBooleanOperationParams(global::MbBooleanOperationParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        unsafe internal global::MbBooleanOperationParams* NPtr {get {return RootNPtr;}}
        unsafe internal global::MbBooleanOperationParams* NRef {get {return RootNPtr;}}
        public unsafe global::System.IntPtr MPtr {
            get {
                return (System.IntPtr)RootNPtr;
            }
            set {
                ReplaceNPtr((global::MbBooleanOperationParams *)value, false, false); 
            }
        }
        /// <summary>
        /// Reads the operation type from the native parameters and casts the native enum to the
        /// managed OperationType by numeric value, so both enums must use the same numbers.
        /// </summary>
        public unsafe OperationType operationType {get{global::OperationType __ret = NativeMethods.m2cpp_c_mbbooleanoperationparams_type_func((global::MbBooleanOperationParams *)RootNPtr);GC.KeepAlive(this);return (OperationType)__ret;}}
    }
#pragma warning restore 1591
}

namespace BelneNor
{
    public abstract partial class BooleanOperationParamsBase : System.IDisposable
    {
        private unsafe global::MbBooleanOperationParams *m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes owned MbBooleanOperationParams through Module1.DeleteMbBooleanOperationParams
        /// and then clears m_ptr.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbBooleanOperationParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbBooleanOperationParams *RootNPtr {get{return m_ptr;}}
        protected unsafe global::MbBooleanOperationParams *RootNRef {get{return m_ptr;}}
        internal bool IsPointerOwner {[return: MarshalAs(UnmanagedType.U1)]get{return m_pointerOwner;}}
        private void OnDispose()
        {
            this.TryDeleteNObj();
        }
        private void OnFinalize()
        {
            this.TryDeleteNObj();
        }
        public bool IsEmptyWrapper {[return: MarshalAs(UnmanagedType.U1)]get { unsafe { return m_ptr == null; } }}
        /// <summary>
        /// The ownership flag comes from isPointerOwner after any deletion of the old object.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbBooleanOperationParams *newPtr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // The disposing flag does not change what is released.
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                this.TryDeleteNObj();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        unsafe protected BooleanOperationParamsBase(global::MbBooleanOperationParams *ptr, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}

namespace BelneNor
{
#pragma warning disable 1591
    /// <summary>
    /// Fillet-values wrapper whose readers copy native containers into new managed lists on every
    /// call.
    /// </summary>
    public sealed class MbShellFilletValues : BelneNor.ShellFilletValuesBase
    {
        /// <summary>
        /// An owning instance deletes its MbShellFilletValues on disposal, through the base class.
        /// </summary>
        internal unsafe MbShellFilletValues(global::MbShellFilletValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        unsafe internal global::MbShellFilletValues* NPtr {get {return RootNPtr;}}
        unsafe internal global::MbShellFilletValues* NRef {get {return RootNPtr;}}
        public unsafe global::System.IntPtr MPtr {
            get {
                return (System.IntPtr)RootNPtr;
            }
            set {
                // Repoints without deleting the previous object and gives up ownership.
                ReplaceNPtr((global::MbShellFilletValues *)value, false, false); 
            }
        }
        /// <summary>
        /// Builds a new List on each call, so changing the returned collection does not change the
        /// native container. Each MbEdgeFunction is created with false as its ownership argument.
        /// </summary>
        public unsafe System.Collections.Generic.ICollection<MbEdgeFunction> GetEdgeFunctions()
        {
            ulong __size;
            // Gets the native edge-function container from the wrapped object. All elements below
            // are read from this container.
            global::Native.LayoutRecord41 *__src = (global::Native.LayoutRecord41 *)NativeMethods.m2cpp_c_mbshellfilletvalues_get_functions_func((global::MbShellFilletValues *)RootNPtr);
            System.Collections.Generic.ICollection<MbEdgeFunction> __ret = new System.Collections.Generic.List<MbEdgeFunction>();
            // The size is read from native code on every loop test and compared as a ulong. An
            // empty container gives an empty list, and a size of 3 reads indices 0, 1 and 2.
            for(__size = 0ul; __size < NativeMethods.EdgeFunctionVectorSize(__src); __size++) __ret.Add(new MbEdgeFunction(NativeMethods.EdgeFunctionVectorAt(__src, __size), false));
            // Keeps this wrapper reachable until the last native access in the loop has finished.
            GC.KeepAlive(this);
            return __ret;
        }
        /// <summary>
        /// Each vertex is converted to its ref-item pointer with VertexAsRefItem, and MbVertex
        /// wraps that pointer.
        /// </summary>
        public unsafe System.Collections.Generic.ICollection<MbVertex> GetVertices()
        {
            ulong __size;
            global::Native.LayoutRecord104 *__src = (global::Native.LayoutRecord104 *)NativeMethods.m2cpp_c_mbshellfilletvalues_get_vertices_func((global::MbShellFilletValues *)RootNPtr);
            System.Collections.Generic.ICollection<MbVertex> __ret = new System.Collections.Generic.List<MbVertex>();
            // Same size-driven loop as GetEdgeFunctions, but it calls the one-argument MbVertex
            // constructor, which takes no ownership flag.
            for(__size = 0ul; __size < NativeMethods.VertexVectorSize(__src); __size++) __ret.Add(new MbVertex((global::MbRefItem*)NativeMethods.VertexAsRefItem(NativeMethods.VertexVectorAt(__src, __size))));
            GC.KeepAlive(this);
            return __ret;
        }
        /// <summary>
        /// Reads from a face array through FaceArraySize and FaceArrayAt rather than a vector. Each
        /// face is wrapped through its ref-item pointer, as vertices are.
        /// </summary>
        public unsafe System.Collections.Generic.ICollection<MbFace> GetBounds()
        {
            ulong __size;
            global::Native.LayoutRecord94 *__src = (global::Native.LayoutRecord94 *)NativeMethods.m2cpp_c_mbshellfilletvalues_get_bounds_func((global::MbShellFilletValues *)RootNPtr);
            System.Collections.Generic.ICollection<MbFace> __ret = new System.Collections.Generic.List<MbFace>();
            // An empty array returns an empty list, and the order follows the native array's
            // indices.
            for(__size = 0ul; __size < NativeMethods.FaceArraySize(__src); __size++) __ret.Add(new MbFace((global::MbRefItem*)NativeMethods.FaceAsRefItem(NativeMethods.FaceArrayAt(__src, __size))));
            // Keeps the wrapper reachable until the native array has been fully read.
            GC.KeepAlive(this);
            return __ret;
        }
    }
#pragma warning restore 1591
}

namespace BelneNor
{
    public abstract partial class ShellFilletValuesBase : System.IDisposable
    {
        private unsafe global::MbShellFilletValues *m_ptr;
        private bool m_pointerOwner;
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbShellFilletValues(m_ptr); m_ptr = null; }
        protected unsafe global::MbShellFilletValues *RootNPtr {get{return m_ptr;}}
        protected unsafe global::MbShellFilletValues *RootNRef {get{return m_ptr;}}
        internal bool IsPointerOwner {[return: MarshalAs(UnmanagedType.U1)]get{return m_pointerOwner;}}
        private void OnDispose()
        {
            this.TryDeleteNObj();
        }
        private void OnFinalize()
        {
            this.TryDeleteNObj();
        }
        public bool IsEmptyWrapper {[return: MarshalAs(UnmanagedType.U1)]get { unsafe { return m_ptr == null; } }}
        unsafe internal void ReplaceNPtr(global::MbShellFilletValues *newPtr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                this.TryDeleteNObj();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        unsafe protected ShellFilletValuesBase(global::MbShellFilletValues *ptr, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}

namespace BelneNor
{
#pragma warning disable 1591
    /// <summary>
    /// Sealed wrapper for MbSymmetrySolidParams with the shared pointer views.
    /// </summary>
    public sealed class MbSymmetrySolidParams : BelneNor.SymmetrySolidParamsBase
    {
        internal unsafe MbSymmetrySolidParams(global::MbSymmetrySolidParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        unsafe internal global::MbSymmetrySolidParams* NPtr {get {return RootNPtr;}}
        unsafe internal global::MbSymmetrySolidParams* NRef {get {return RootNPtr;}}
        public unsafe global::System.IntPtr MPtr {
            get {
                return (System.IntPtr)RootNPtr;
            }
            set {
                // Repoints through ReplaceNPtr with both flags false: no deletion, no ownership.
                ReplaceNPtr((global::MbSymmetrySolidParams *)value, false, false); 
            }
        }
    }
#pragma warning restore 1591
}

namespace BelneNor
{
    public abstract partial class SymmetrySolidParamsBase : System.IDisposable
    {
        private unsafe global::MbSymmetrySolidParams *m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Guarded delete through Module1.DeleteMbSymmetrySolidParams. m_ptr is cleared whether or
        /// not it was owned.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbSymmetrySolidParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbSymmetrySolidParams *RootNPtr {get{return m_ptr;}}
        protected unsafe global::MbSymmetrySolidParams *RootNRef {get{return m_ptr;}}
        internal bool IsPointerOwner {[return: MarshalAs(UnmanagedType.U1)]get{return m_pointerOwner;}}
        private void OnDispose()
        {
            this.TryDeleteNObj();
        }
        private void OnFinalize()
        {
            this.TryDeleteNObj();
        }
        public bool IsEmptyWrapper {[return: MarshalAs(UnmanagedType.U1)]get { unsafe { return m_ptr == null; } }}
        /// <summary>
        /// With needDeleteExistingObj true, the current owned object is freed before newPtr is
        /// stored.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbSymmetrySolidParams *newPtr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Both disposal paths perform the same release.
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                this.TryDeleteNObj();
            }
        }
        /// <summary>
        /// Release, then suppress finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        unsafe protected SymmetrySolidParamsBase(global::MbSymmetrySolidParams *ptr, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}

namespace BelneNor
{
    public abstract partial class ShellFullFilletParamsBase : System.IDisposable
    {
        /// <summary>
        /// Holds the MbShellFullFilletParams pointer and ownership pair on the same terms as the
        /// other base classes.
        /// </summary>
        private unsafe global::MbShellFullFilletParams *m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes only an owned, non-null object and always leaves m_ptr null, so IsEmptyWrapper
        /// becomes true.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbShellFullFilletParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbShellFullFilletParams *RootNPtr {get{return m_ptr;}}
        protected unsafe global::MbShellFullFilletParams *RootNRef {get{return m_ptr;}}
        internal bool IsPointerOwner {[return: MarshalAs(UnmanagedType.U1)]get{return m_pointerOwner;}}
        private void OnDispose()
        {
            this.TryDeleteNObj();
        }
        private void OnFinalize()
        {
            this.TryDeleteNObj();
        }
        public bool IsEmptyWrapper {[return: MarshalAs(UnmanagedType.U1)]get { unsafe { return m_ptr == null; } }}
        /// <summary>
        /// The ownership flag is replaced by isPointerOwner after any optional release of the old
        /// object.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbShellFullFilletParams *newPtr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Release behaviour does not depend on the disposing flag.
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                this.TryDeleteNObj();
            }
        }
        /// <summary>
        /// A second call finds a null pointer and deletes nothing.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Stores the pointer and flag without checks. Ownership decides whether disposal frees the
        /// object.
        /// </summary>
        unsafe protected ShellFullFilletParamsBase(global::MbShellFullFilletParams *ptr, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}
