/*
 * Managed wrappers that each hold a raw pointer to a native object and decide, through an
 * ownership flag, whether that object is deleted when the wrapper goes away. Each abstract *Base
 * class stores the pointer and the flag. When it owns the object, it deletes it through the
 * matching Module1.Delete function from Dispose or from the finalizer, whichever runs first, and
 * then the pointer is null. Each concrete class adds internal typed pointer accessors and a public
 * MPtr property that exposes the address as IntPtr and, when set, takes in an outside pointer
 * without taking ownership. Some parameter classes instead derive from MbPrecision and reinterpret
 * its stored pointer as their own native type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelneNor
{
    // Wrapper Class
    public abstract partial class SectionRuleBase : IDisposable
    {
        /// <summary>
        /// The wrapped native object; null means the wrapper is empty, either because it was built
        /// with null or because its object was already deleted or forgotten.
        /// </summary>
        unsafe private global::MbSectionRule* m_ptr;
        /// <summary>
        /// True when this wrapper must delete m_ptr itself. False for borrowed pointers, such as
        /// those taken in through MPtr, which are only forgotten.
        /// </summary>
        bool m_pointerOwner;
        /// <summary>
        /// Deletes only when the wrapper owns the object and the pointer is non-null, but clears
        /// m_ptr in every case, so a second call does nothing: Dispose then Dispose again reaches
        /// Module1.DeleteMbSectionRule at most once. m_pointerOwner is left unchanged.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbSectionRule(m_ptr); m_ptr = null; }
        /// <summary>
        /// Raw accessor for subclasses; it returns null once the object has been deleted, so
        /// callers must check for null before dereferencing.
        /// </summary>
        protected unsafe global::MbSectionRule* RootNPtr { get { return m_ptr; } }
        /// <summary>
        /// Yields the same address as RootNPtr; no dereference or copy happens here.
        /// </summary>
        protected unsafe global::MbSectionRule* RootNRef { get { return m_ptr; } }
        /// <summary>
        /// Reports the flag only; it can stay true after disposal even though the pointer is then
        /// null.
        /// </summary>
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        /// <summary>
        /// Stores both values as given, with no validation; a null pointer with owner true is
        /// accepted and simply gives an empty wrapper.
        /// </summary>
        protected unsafe SectionRuleBase(global::MbSectionRule* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization; it frees
        /// an owned native object when the collector reclaims the wrapper.
        /// </summary>
        ~SectionRuleBase()
        {
            TryDeleteNObj();
        }
        /// <summary>
        /// U1 marshalling makes the bool a single byte for native callers. True after construction
        /// with null, after Dispose, or after MPtr is set to IntPtr.Zero.
        /// </summary>
        public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }

        // replace existing raw pointer with newPtr
        internal unsafe void ReplaceNPtr(global::MbSectionRule* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            // With needDeleteExistingObj false the old object is not deleted even if owned; it
            // stays alive and this wrapper no longer tracks it, so another owner must free it.
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            // Assignment comes after the deletion step because TryDeleteNObj sets m_ptr to null
            // and would otherwise wipe out the new pointer.
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        /// <summary>
        /// The attribute lets exceptions from corrupted process state, raised while native code
        /// deletes the object, reach managed handlers on runtimes that honour it.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both the explicit path (disposing true) and the finalizer-style path (false) end in
            // the same owned-object deletion; overriding classes can use the flag to release
            // managed state only when it is true.
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        /// <summary>
        /// Deletes first, then suppresses finalization so the finalizer does not run for an object
        /// already released; calling Dispose twice is harmless because the pointer is already null.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
    /// <summary>
    /// Concrete wrapper over the native MbSectionRule; it adds only typed access and the IntPtr
    /// bridge on top of SectionRuleBase.
    /// </summary>
    public class MbSectionRule : SectionRuleBase
    {
        /// <summary>
        /// Internal typed pointer for code in this assembly that calls native functions; it is null
        /// when the wrapper is empty.
        /// </summary>
        internal unsafe global::MbSectionRule* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbSectionRule* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr
        {
            // Returns IntPtr.Zero for an empty wrapper; the address stays valid only while the
            // native object lives, which an owning wrapper ends at Dispose.
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            // Takes in the given address as borrowed (owner false) and does not delete the
            // previous object, so an earlier owned object stays alive and this wrapper no longer
            // deletes it.
            set { ReplaceNPtr((global::MbSectionRule*)(value.ToPointer()), false, false); }
        }
        /// <summary>
        /// Internal, so only code in this assembly wraps existing native pointers; pointerOwner
        /// decides whether Dispose frees the object.
        /// </summary>
        internal unsafe MbSectionRule(global::MbSectionRule* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
    // wrapper to MbSectionData
    public class MbSectionData : MbPrecision
    {
        /// <summary>
        /// Hands an MbPrecision pointer to the MbPrecision base, so storage and deletion follow
        /// that class's rules rather than a dedicated delete function.
        /// </summary>
        internal unsafe MbSectionData(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        // native MbSectionData pointer
        internal unsafe global::MbSectionData* NPtr { get { return (global::MbSectionData*)RootNPtr; } }

        // ref to MbSectionData
        internal unsafe global::MbSectionData* NRef { get { return (global::MbSectionData*)RootNPtr; } }
        /// <summary>
        /// Gets and sets the same address the base holds; the setter passes owner false and no
        /// deletion to ReplaceNPtr, and NPtr reinterprets that address as MbSectionData, so it must
        /// actually point to one.
        /// </summary>
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            set { ReplaceNPtr((global::MbPrecision*)(value.ToPointer()), false, false); }
        }
    }
    // Wrapper Class
    public abstract partial class CutShellSilhouetteResultBase : IDisposable
    {
        /// <summary>
        /// Same pattern as SectionRuleBase, for the native MbCutShellSilhouetteResult; null marks
        /// an empty wrapper.
        /// </summary>
        unsafe private global::MbCutShellSilhouetteResult* m_ptr;
        bool m_pointerOwner;
        /// <summary>
        /// Owned objects go through Module1.DeleteMbCutShellSilhouetteResult; the pointer is
        /// cleared in every case, so repeated calls never delete twice.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbCutShellSilhouetteResult(m_ptr); m_ptr = null; }
        protected unsafe global::MbCutShellSilhouetteResult* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbCutShellSilhouetteResult* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe CutShellSilhouetteResultBase(global::MbCutShellSilhouetteResult* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
        /// <summary>
        /// Runs only if Dispose was not called first; it frees the owned native result when the
        /// wrapper is collected.
        /// </summary>
        ~CutShellSilhouetteResultBase()
        {
            TryDeleteNObj();
        }
        public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }

        // replace existing raw pointer with newPtr
        internal unsafe void ReplaceNPtr(global::MbCutShellSilhouetteResult* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        /// <summary>
        /// Frees the owned result at once and stops the finalizer from running afterwards.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
    /// <summary>
    /// Concrete wrapper over the native cut-shell silhouette result, adding typed access and the
    /// IntPtr bridge.
    /// </summary>
    public class MbCutShellSilhouetteResult : CutShellSilhouetteResultBase
    {
        internal unsafe global::MbCutShellSilhouetteResult* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbCutShellSilhouetteResult* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            // Takes in the address without ownership and leaves any previous object alive.
            set { ReplaceNPtr((global::MbCutShellSilhouetteResult*)(value.ToPointer()), false, false); }
        }
        internal unsafe MbCutShellSilhouetteResult(global::MbCutShellSilhouetteResult* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
    // Wrapper Class
    public abstract partial class ExtensionShellParamsBase : IDisposable
    {
        /// <summary>
        /// Pointer to the native MbExtensionShellParams; null means empty.
        /// </summary>
        unsafe private global::MbExtensionShellParams* m_ptr;
        bool m_pointerOwner;
        /// <summary>
        /// Deletion goes through Module1.DeleteMbExtensionShellParams only when owned; the pointer
        /// is cleared either way.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbExtensionShellParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbExtensionShellParams* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbExtensionShellParams* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe ExtensionShellParamsBase(global::MbExtensionShellParams* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
        /// <summary>
        /// Finalizer path for wrappers that were never disposed; it deletes the owned native
        /// parameters once.
        /// </summary>
        ~ExtensionShellParamsBase()
        {
            TryDeleteNObj();
        }
        public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }

        // replace existing raw pointer with newPtr
        internal unsafe void ReplaceNPtr(global::MbExtensionShellParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        /// <summary>
        /// Deterministic release; after it, IsEmptyWrapper is true and a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
    /// <summary>
    /// Concrete wrapper over the native extension-shell parameters.
    /// </summary>
    public class MbExtensionShellParams : ExtensionShellParamsBase
    {
        internal unsafe global::MbExtensionShellParams* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbExtensionShellParams* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            // Takes in a foreign pointer as borrowed; with IntPtr.Zero the wrapper becomes empty
            // without deleting the old object.
            set { ReplaceNPtr((global::MbExtensionShellParams*)(value.ToPointer()), false, false); }
        }
        // Constructor
        public unsafe MbExtensionShellParams(ICollection<MbCurveEdge> edges, ExtensionValues @params, MbSNameMaker operNames)
            : base(null, true)
        {
        }
        /// <summary>
        /// Internal constructor that wraps an existing native pointer with the given ownership.
        /// </summary>
        internal unsafe MbExtensionShellParams(global::MbExtensionShellParams* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
    // Wrapper Class
    public abstract partial class RuledShellParamsBase : IDisposable
    {
        /// <summary>
        /// Pointer to the native MbRuledShellParams; null means empty.
        /// </summary>
        unsafe private global::MbRuledShellParams* m_ptr;
        bool m_pointerOwner;
        /// <summary>
        /// Deletes through Module1.DeleteMbRuledShellParams only when owned and non-null, then
        /// clears the pointer so later calls do nothing.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbRuledShellParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbRuledShellParams* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbRuledShellParams* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe RuledShellParamsBase(global::MbRuledShellParams* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
        /// <summary>
        /// Frees owned native parameters if the wrapper is collected without Dispose.
        /// </summary>
        ~RuledShellParamsBase()
        {
            TryDeleteNObj();
        }
        public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }

        // replace existing raw pointer with newPtr
        internal unsafe void ReplaceNPtr(global::MbRuledShellParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        /// <summary>
        /// Deletes once, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
    /// <summary>
    /// Concrete wrapper over the native ruled-shell parameters.
    /// </summary>
    public class MbRuledShellParams : RuledShellParamsBase
    {
        internal unsafe global::MbRuledShellParams* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbRuledShellParams* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            // Setter stores the address as borrowed; this wrapper will never delete it.
            set { ReplaceNPtr((global::MbRuledShellParams*)(value.ToPointer()), false, false); }
        }
        internal unsafe MbRuledShellParams(global::MbRuledShellParams* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
    // Wrapper Class
    public abstract partial class RuledShellResultBase : IDisposable
    {
        /// <summary>
        /// Pointer to the native MbRuledShellResult; null means empty.
        /// </summary>
        unsafe private global::MbRuledShellResult* m_ptr;
        bool m_pointerOwner;
        /// <summary>
        /// Owned results are released through Module1.DeleteMbRuledShellResult; the pointer is then
        /// null whether or not deletion happened.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbRuledShellResult(m_ptr); m_ptr = null; }
        protected unsafe global::MbRuledShellResult* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbRuledShellResult* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe RuledShellResultBase(global::MbRuledShellResult* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
        /// <summary>
        /// Finalizer path, reached only when Dispose was skipped.
        /// </summary>
        ~RuledShellResultBase()
        {
            TryDeleteNObj();
        }
        public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }

        // replace existing raw pointer with newPtr
        internal unsafe void ReplaceNPtr(global::MbRuledShellResult* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        /// <summary>
        /// Releases an owned result and keeps the finalizer from repeating the work.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
    /// <summary>
    /// Concrete wrapper over the native ruled-shell result.
    /// </summary>
    public class MbRuledShellResult : RuledShellResultBase
    {
        internal unsafe global::MbRuledShellResult* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbRuledShellResult* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            // Takes in the address without ownership and does not free the previous result.
            set { ReplaceNPtr((global::MbRuledShellResult*)(value.ToPointer()), false, false); }
        }
        internal unsafe MbRuledShellResult(global::MbRuledShellResult* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
    // Wrapper Class
    public abstract partial class JoinShellParamsBase : IDisposable
    {
        /// <summary>
        /// Pointer to the native MbJoinShellParams; null means empty.
        /// </summary>
        unsafe private global::MbJoinShellParams* m_ptr;
        bool m_pointerOwner;
        /// <summary>
        /// Deletes through Module1.DeleteMbJoinShellParams only for owned, non-null pointers, and
        /// always clears the pointer afterwards.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbJoinShellParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbJoinShellParams* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbJoinShellParams* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe JoinShellParamsBase(global::MbJoinShellParams* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
        /// <summary>
        /// Frees owned join parameters when a never-disposed wrapper is collected.
        /// </summary>
        ~JoinShellParamsBase()
        {
            TryDeleteNObj();
        }
        public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }

        // replace existing raw pointer with newPtr
        internal unsafe void ReplaceNPtr(global::MbJoinShellParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        /// <summary>
        /// Deletes the owned object once and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
    /// <summary>
    /// Concrete wrapper over the native join-shell parameters.
    /// </summary>
    public class MbJoinShellParams : JoinShellParamsBase
    {
        internal unsafe global::MbJoinShellParams* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbJoinShellParams* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            // Borrowed adoption: no ownership, no deletion of what was held before.
            set { ReplaceNPtr((global::MbJoinShellParams*)(value.ToPointer()), false, false); }
        }
        internal unsafe MbJoinShellParams(global::MbJoinShellParams* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
    // Wrapper Class
    public abstract partial class JoinShellResultsBase : IDisposable
    {
        /// <summary>
        /// Pointer to the native MbJoinShellResults; null means empty.
        /// </summary>
        unsafe private global::MbJoinShellResults* m_ptr;
        bool m_pointerOwner;
        /// <summary>
        /// Owned results go through Module1.DeleteMbJoinShellResults; the cleared pointer makes
        /// repeated calls harmless.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbJoinShellResults(m_ptr); m_ptr = null; }
        protected unsafe global::MbJoinShellResults* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbJoinShellResults* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe JoinShellResultsBase(global::MbJoinShellResults* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
        /// <summary>
        /// Finalizer path for undisposed wrappers.
        /// </summary>
        ~JoinShellResultsBase()
        {
            TryDeleteNObj();
        }
        public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }

        // replace existing raw pointer with newPtr
        internal unsafe void ReplaceNPtr(global::MbJoinShellResults* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        /// <summary>
        /// Deterministic release followed by finalizer suppression.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
    /// <summary>
    /// Concrete wrapper over the native join-shell results.
    /// </summary>
    public class MbJoinShellResults : JoinShellResultsBase
    {
        internal unsafe global::MbJoinShellResults* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbJoinShellResults* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            // Takes in the address as borrowed and leaves the previous object untouched.
            set { ReplaceNPtr((global::MbJoinShellResults*)(value.ToPointer()), false, false); }
        }
        internal unsafe MbJoinShellResults(global::MbJoinShellResults* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
    // Wrapper Class
    public abstract partial class DivideShellParamsBase : IDisposable
    {
        /// <summary>
        /// Pointer to the native MbDivideShellParams; null means empty.
        /// </summary>
        unsafe private global::MbDivideShellParams* m_ptr;
        bool m_pointerOwner;
        /// <summary>
        /// Deletes through Module1.DeleteMbDivideShellParams only when owned, then nulls the
        /// pointer in every case.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbDivideShellParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbDivideShellParams* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbDivideShellParams* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe DivideShellParamsBase(global::MbDivideShellParams* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
        /// <summary>
        /// Frees owned divide parameters if Dispose was never called.
        /// </summary>
        ~DivideShellParamsBase()
        {
            TryDeleteNObj();
        }
        public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }

        // replace existing raw pointer with newPtr
        internal unsafe void ReplaceNPtr(global::MbDivideShellParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        /// <summary>
        /// Releases the owned object once and prevents a later finalizer run.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
    /// <summary>
    /// Concrete wrapper over the native divide-shell parameters.
    /// </summary>
    public class MbDivideShellParams : DivideShellParamsBase
    {
        internal unsafe global::MbDivideShellParams* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbDivideShellParams* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            // Takes in a foreign address without ownership; any earlier object is not deleted.
            set { ReplaceNPtr((global::MbDivideShellParams*)(value.ToPointer()), false, false); }
        }
        internal unsafe MbDivideShellParams(global::MbDivideShellParams* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
    // wrapper to MbLatheCurvesParams
    public class MbLatheCurvesParams : MbPrecision
    {
        /// <summary>
        /// Passes an MbPrecision pointer to the base, so lifetime follows MbPrecision's rules; NPtr
        /// then reinterprets it as MbLatheCurvesParams.
        /// </summary>
        internal unsafe MbLatheCurvesParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        // native MbLatheCurvesParams pointer
        internal unsafe global::MbLatheCurvesParams* NPtr { get { return (global::MbLatheCurvesParams*)RootNPtr; } }

        // ref to MbLatheCurvesParams
        internal unsafe global::MbLatheCurvesParams* NRef { get { return (global::MbLatheCurvesParams*)RootNPtr; } }
        /// <summary>
        /// The setter casts to MbPrecision* and passes owner false and no deletion, as the other
        /// MbPrecision-derived wrappers do.
        /// </summary>
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            set { ReplaceNPtr((global::MbPrecision*)(value.ToPointer()), false, false); }
        }
    }
    // Wrapper Class
    public abstract partial class LatheCurvesResultBase : IDisposable
    {
        /// <summary>
        /// Pointer to the native MbLatheCurvesResult; null means empty.
        /// </summary>
        unsafe private global::MbLatheCurvesResult* m_ptr;
        bool m_pointerOwner;
        /// <summary>
        /// Owned results go through Module1.DeleteMbLatheCurvesResult; the pointer is cleared
        /// either way.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbLatheCurvesResult(m_ptr); m_ptr = null; }
        protected unsafe global::MbLatheCurvesResult* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbLatheCurvesResult* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe LatheCurvesResultBase(global::MbLatheCurvesResult* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
        /// <summary>
        /// Finalizer path, reached only when Dispose was skipped.
        /// </summary>
        ~LatheCurvesResultBase()
        {
            TryDeleteNObj();
        }
        public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }

        // replace existing raw pointer with newPtr
        internal unsafe void ReplaceNPtr(global::MbLatheCurvesResult* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        /// <summary>
        /// Deletes the owned result once and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
    /// <summary>
    /// Concrete wrapper over the native lathe-curves result.
    /// </summary>
    public class MbLatheCurvesResult : LatheCurvesResultBase
    {
        internal unsafe global::MbLatheCurvesResult* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbLatheCurvesResult* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            // Borrowed adoption of the given address; the previous result is left alive.
            set { ReplaceNPtr((global::MbLatheCurvesResult*)(value.ToPointer()), false, false); }
        }
        internal unsafe MbLatheCurvesResult(global::MbLatheCurvesResult* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
    // wrapper to MbDraftSolidParams
    public class MbDraftSolidParams : MbPrecision
    {
        /// <summary>
        /// Stores the pointer through MbPrecision; NPtr casts it to MbDraftSolidParams, so the
        /// address must refer to that native type.
        /// </summary>
        internal unsafe MbDraftSolidParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        // native MbDraftSolidParams pointer
        internal unsafe global::MbDraftSolidParams* NPtr { get { return (global::MbDraftSolidParams*)RootNPtr; } }

        // ref to MbDraftSolidParams
        internal unsafe global::MbDraftSolidParams* NRef { get { return (global::MbDraftSolidParams*)RootNPtr; } }
        /// <summary>
        /// Same IntPtr bridge as the other MbPrecision-derived wrappers: the setter passes owner
        /// false and no deletion.
        /// </summary>
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            set { ReplaceNPtr((global::MbPrecision*)(value.ToPointer()), false, false); }
        }
    }
    // wrapper to MbIngotSolidParams
    public class MbIngotSolidParams : MbPrecision
    {
        /// <summary>
        /// Stores the pointer through MbPrecision; NPtr casts it to MbIngotSolidParams, so the
        /// address must refer to that native type.
        /// </summary>
        internal unsafe MbIngotSolidParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        // native MbIngotSolidParams pointer
        internal unsafe global::MbIngotSolidParams* NPtr { get { return (global::MbIngotSolidParams*)RootNPtr; } }

        // ref to MbIngotSolidParams
        internal unsafe global::MbIngotSolidParams* NRef { get { return (global::MbIngotSolidParams*)RootNPtr; } }
        /// <summary>
        /// The setter passes owner false and no deletion to ReplaceNPtr on the MbPrecision base.
        /// </summary>
        public unsafe IntPtr MPtr
        {
            get { IntPtr ptr = new IntPtr(RootNPtr); return ptr; }
            set { ReplaceNPtr((global::MbPrecision*)(value.ToPointer()), false, false); }
        }
    }
    // Wrapper Class
    public abstract partial class LoftedSolidParamsBase : IDisposable
    {
        /// <summary>
        /// Pointer to the native MbLoftedSolidParams; null means empty.
        /// </summary>
        unsafe private global::MbLoftedSolidParams* m_ptr;
        bool m_pointerOwner;
        /// <summary>
        /// Deletes through Module1.DeleteMbLoftedSolidParams only when owned and non-null, then
        /// clears the pointer so repeated calls do nothing.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbLoftedSolidParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbLoftedSolidParams* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbLoftedSolidParams* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe LoftedSolidParamsBase(global::MbLoftedSolidParams* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
        /// <summary>
        /// Frees owned lofted parameters when a never-disposed wrapper is collected.
        /// </summary>
        ~LoftedSolidParamsBase()
        {
            TryDeleteNObj();
        }
        public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }

        // replace existing raw pointer with newPtr
        internal unsafe void ReplaceNPtr(global::MbLoftedSolidParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
          [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        /// <summary>
        /// Releases the owned object once; finalization is then suppressed, so the finalizer does
        /// not run afterwards.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }
    }
}
