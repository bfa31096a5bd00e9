/*
 * Managed classes here wrap native kernel parameter and result objects through a raw native
 * pointer. Each standalone *Wrapper base stores that pointer with an ownership flag. Its Dispose
 * path calls the matching Module1 free function only when the wrapper owns a non-null pointer,
 * then clears the pointer so a repeated dispose does nothing. The derived Mb* classes expose the
 * stored address as typed NPtr/NRef pointers and as a public IntPtr MPtr. The MPtr setter
 * re-points the wrapper at another address without taking ownership. Other classes layer the same
 * aliases over MbPrecision, WrappedObject or MbItem bases, which keep the pointer themselves.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime;


namespace BelneNor {

public partial class MbBends3DLinesResult
        : BelneNor.Bends3DLinesResultBase
    {
    
        #region Псевдонимы NativeMap<MbBends3DLinesResult>

        /// <summary>
        /// NPtr and NRef both return the same root pointer. They differ only in name, so
        /// both always see the same address.
        /// </summary>
        internal unsafe new global::MbBends3DLinesResult* NPtr
        {
            get { return this.RootNPtr; }
        }

        internal unsafe new global::MbBends3DLinesResult* NRef
        {
            get { return this.RootNPtr; }
        }

        #endregion Псевдонимы NativeMap<MbBends3DLinesResult>

        /// <summary>
        /// Public IntPtr view of the same address NPtr returns, declared with new so it hides the
        /// base member of the same name when the caller holds this type.
        /// </summary>
        public unsafe new IntPtr MPtr
        {
            get
            {
                IntPtr ptr = new IntPtr(this.NPtr);
                return (ptr);
            }

            set
            {
                // Both trailing flags are false. In the ReplaceNPtr overloads shown in this file,
                // that means the new address is held without ownership and the current object is
                // not released first.
                ReplaceNPtr((global::MbBends3DLinesResult*)(value.ToPointer()), false, false);
            }
        }


        #region Constructs

        /// <summary>
        /// Internal, so only assembly code can build a wrapper from a raw pointer. The bool
        /// marshals as a single byte, and both values go to the base unchanged.
        /// </summary>
        internal unsafe MbBends3DLinesResult(global::MbBends3DLinesResult* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
            : base(ptr, pointerOwner)
        { }

        #endregion Constructs
    }
}

namespace BelneNor {
public partial class MbSolidToSheetMetalParams
        : BelneNor.MbPrecision
    {
    /// <summary>
    /// Accepts any MbPrecision pointer, but NPtr later reinterprets it as MbSolidToSheetMetalParams
    /// with no type check. The caller must therefore pass a pointer to that native type.
    /// </summary>
    internal unsafe MbSolidToSheetMetalParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
    
        #region Псевдонимы NativeMap<MbSolidToSheetMetalParams>

        internal unsafe new global::MbSolidToSheetMetalParams* NPtr
        {
            // Unchecked cast of the base-typed root pointer to the derived native type. The
            // address itself is not changed.
            get { return ((global::MbSolidToSheetMetalParams*)this.RootNPtr); }
        }

        internal unsafe new global::MbSolidToSheetMetalParams* NRef
        {
            get { return ((global::MbSolidToSheetMetalParams*)this.RootNPtr); }
        }

        #endregion Псевдонимы NativeMap<MbSolidToSheetMetalParams>

        /// <summary>
        /// Hides the base MPtr so the IntPtr is produced from the derived-typed NPtr. The numeric
        /// value is the one the base stores.
        /// </summary>
        public unsafe new IntPtr MPtr
        {
            get
            {
                IntPtr ptr = new IntPtr(this.NPtr);
                return (ptr);
            }

            set
            {
                // Cast back to MbPrecision* because the base's ReplaceNPtr takes that type. The
                // wrapper then holds the address as a non-owner, and the previous object is not
                // deleted.
                ReplaceNPtr((global::MbPrecision*)(value.ToPointer()), false, false);
            }
        }
    }
}

namespace BelneNor {
public partial class MbCloseCornerParams
        : BelneNor.MbPrecision
    {
    /// <summary>
    /// Same rule as the other MbPrecision-based constructors: ptr must address a native
    /// MbCloseCornerParams for NPtr's cast to read it correctly.
    /// </summary>
    internal unsafe MbCloseCornerParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
    
        #region Псевдонимы NativeMap<MbCloseCornerParams>

        internal unsafe new global::MbCloseCornerParams* NPtr
        {
            // Reinterprets the root pointer. NPtr and NRef both go through the same cast, so they
            // always agree.
            get { return ((global::MbCloseCornerParams*)this.RootNPtr); }
        }

        internal unsafe new global::MbCloseCornerParams* NRef
        {
            get { return ((global::MbCloseCornerParams*)this.RootNPtr); }
        }

        #endregion Псевдонимы NativeMap<MbCloseCornerParams>

        public unsafe new IntPtr MPtr
        {
            get
            {
                IntPtr ptr = new IntPtr(this.NPtr);
                return (ptr);
            }

            set
            {
                // Stores the address as a non-owner without deleting the current object, like
                // every MPtr setter in this document.
                ReplaceNPtr((global::MbPrecision*)(value.ToPointer()), false, false);
            }
        }
    }
}

namespace BelneNor {

public abstract partial class CloseCornerWrapper
        : IDisposable
    {
        #region Fields & Menbers

        /// <summary>
        /// Native address of the wrapped result. Null marks an empty wrapper, and every release
        /// path sets it back to null.
        /// </summary>
        private unsafe global::MbCloseCornerResults* m_ptr;
        /// <summary>
        /// Whether this wrapper must free m_ptr. Only the constructor and ReplaceNPtr assign it,
        /// and release does not reset it.
        /// </summary>
        private bool m_pointerOwner;
        /// <summary>
        /// Frees only an owned, non-null pointer, but nulls m_ptr unconditionally. Example: owner
        /// true, m_ptr P: P is freed and m_ptr becomes null; a second call sees null and frees
        /// nothing. A non-owning wrapper just forgets the address.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeCloseCornerResults(null, m_ptr); m_ptr = null; }

        /// <summary>
        /// Derived classes reach the pointer only through these two getters, which return the same
        /// field.
        /// </summary>
        protected unsafe global::MbCloseCornerResults* RootNPtr { get { return (this.m_ptr); } }
        protected unsafe global::MbCloseCornerResults* RootNRef { get { return (this.m_ptr); } }

        /// <summary>
        /// Lets assembly code see whether disposal will free the native object. The getter's return
        /// marshals as a one-byte boolean.
        /// </summary>
        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (this.m_pointerOwner);
            }
        }

        #endregion Fields & Menbers

        #region Constructs

        /// <summary>
        /// Stores both arguments as given with no null check. A null ptr yields a wrapper for which
        /// IsEmptyWrapper is true and disposal frees nothing.
        /// </summary>
        protected unsafe CloseCornerWrapper(global::MbCloseCornerResults* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        #endregion Constructs
        #region EmptyWrapperLogic

        /// <summary>
        /// True after construction with null, after Dispose, or after MPtr was set to IntPtr.Zero.
        /// </summary>
        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        #endregion EmptyWrapperLogic
        #region OnRelease & OnReplace

        /// <summary>
        /// Releases before overwriting, because TryDeleteNObj acts on the current m_ptr and
        /// m_pointerOwner. With needDeleteExistingObj false, this wrapper never releases the old
        /// object.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbCloseCornerResults* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        #endregion OnRelease & OnReplace
        #region Disposable - Dispose & ~

        /// <summary>
        /// Both branches end in TryDeleteNObj, so the release rule is the same whichever way
        /// disposal is reached. The disposing-false branch runs it inside try/finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                try
                {
                    this.TryDeleteNObj();
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Public disposal. Because TryDeleteNObj leaves m_ptr null, calling Dispose twice frees
        /// the native object at most once.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Для того, чтобы вызов метода Finalize для базового класса был подавлен
            GC.SuppressFinalize(this);
        }

        #endregion Disposable - Dispose & ~
    }
}

namespace BelneNor {
public partial class MbCloseCornerResults
        : BelneNor.CloseCornerWrapper
    {
    
        #region Псевдонимы NativeMap<MbCloseCornerResults>

        /// <summary>
        /// Typed view of the base's stored pointer, with no cast, because the base keeps exactly
        /// this native type.
        /// </summary>
        internal unsafe global::MbCloseCornerResults* NPtr
        {
            get { return this.RootNPtr; }
        }

        internal unsafe global::MbCloseCornerResults* NRef
        {
            get { return this.RootNPtr; }
        }

        #endregion Псевдонимы NativeMap<MbCloseCornerResults>

        /// <summary>
        /// IntPtr form of the same address, for callers outside unsafe code.
        /// </summary>
        public unsafe IntPtr MPtr
        {
            get
            {
                IntPtr ptr = new IntPtr(this.NPtr);
                return (ptr);
            }

            set
            {
                // Re-points without taking ownership. If this wrapper owned the previous object,
                // that object is not released by the setter.
                ReplaceNPtr((global::MbCloseCornerResults*)(value.ToPointer()), false, false);
            }
        }


        #region Constructs

        /// <summary>
        /// Internal constructor. Ownership passes straight to CloseCornerWrapper, which decides in
        /// TryDeleteNObj whether FreeCloseCornerResults runs.
        /// </summary>
        internal unsafe MbCloseCornerResults(global::MbCloseCornerResults* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
            : base(ptr, pointerOwner)
        { }

        #endregion Constructs
    }
}

namespace BelneNor {

public abstract partial class ConvexHullParamsWrapper
        : IDisposable
    {
        #region Fields & Menbers

        /// <summary>
        /// Native parameter block. Null means empty, and the release path clears it.
        /// </summary>
        private unsafe global::MbConvexHullParams* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// FreeConvexHullParams runs only for an owned, non-null pointer. m_ptr becomes null either
        /// way.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeConvexHullParams(null, m_ptr); m_ptr = null; }

        protected unsafe global::MbConvexHullParams* RootNPtr { get { return (this.m_ptr); } }
        protected unsafe global::MbConvexHullParams* RootNRef { get { return (this.m_ptr); } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (this.m_pointerOwner);
            }
        }

        #endregion Fields & Menbers
        #region EmptyWrapperLogic

        /// <summary>
        /// Reports null m_ptr, which covers a wrapper built with null as well as one already
        /// disposed.
        /// </summary>
        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        #endregion EmptyWrapperLogic
        #region OnRelease & OnReplace

        /// <summary>
        /// Example: the wrapper owns A. ReplaceNPtr(B, false, true) frees A, then holds B as a
        /// non-owner, so a later Dispose leaves B alone.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbConvexHullParams* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        #endregion OnRelease & OnReplace
        #region Disposable - Dispose & ~

        /// <summary>
        /// Same two-branch shape as the other wrapper bases. Each branch runs one TryDeleteNObj.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                try
                {
                    this.TryDeleteNObj();
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Calls Dispose(true), then removes the object from finalization so TryDeleteNObj is not
        /// reached again through a finalizer.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Для того, чтобы вызов метода Finalize для базового класса был подавлен
            GC.SuppressFinalize(this);
        }

        #endregion Disposable - Dispose & ~
        #region Constructs

        /// <summary>
        /// Protected. The sealed MbConvexHullParams is the subclass that supplies pointers here.
        /// </summary>
        protected unsafe ConvexHullParamsWrapper(global::MbConvexHullParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        #endregion Constructs
    }
}

namespace BelneNor {
public sealed partial class MbConvexHullParams
        : BelneNor.ConvexHullParamsWrapper
    {
    /// <summary>
    /// Sealed, so no further subclass can override Dispose. The pointer and flag go to
    /// ConvexHullParamsWrapper unchanged.
    /// </summary>
    internal unsafe MbConvexHullParams(global::MbConvexHullParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
    
        #region Псевдонимы NativeMap<MbConvexHullParams>

        internal unsafe global::MbConvexHullParams* NPtr
        {
            get { return this.RootNPtr; }
        }

        internal unsafe global::MbConvexHullParams* NRef
        {
            get { return this.RootNPtr; }
        }

        #endregion Псевдонимы NativeMap<MbConvexHullParams>

        public unsafe IntPtr MPtr
        {
            get
            {
                // IntPtr built from NPtr, which is the stored field itself.
                IntPtr ptr = new IntPtr(this.NPtr);
                return (ptr);
            }

            set
            {
                // Non-owning adoption. After this, Dispose on this wrapper never calls
                // FreeConvexHullParams for the new address.
                ReplaceNPtr((global::MbConvexHullParams*)(value.ToPointer()), false, false);
            }
        }
    }
}

namespace BelneNor {

public abstract partial class ConvexHullParams3DWrapper
        : IDisposable
    {
        #region Fields & Menbers

        private unsafe global::MbConvexHullParams3D* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Release via FreeConvexHullParams3D, under the same owner-and-non-null rule, with the
        /// pointer cleared unconditionally.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeConvexHullParams3D(null, m_ptr); m_ptr = null; }

        protected unsafe global::MbConvexHullParams3D* RootNPtr { get { return (this.m_ptr); } }
        protected unsafe global::MbConvexHullParams3D* RootNRef { get { return (this.m_ptr); } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (this.m_pointerOwner);
            }
        }

        #endregion Fields & Menbers
        #region EmptyWrapperLogic

        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        #endregion EmptyWrapperLogic
        #region OnRelease & OnReplace

        /// <summary>
        /// Example: the wrapper owns A. ReplaceNPtr(B, true, false) does not release A here and
        /// takes ownership of B, so a later Dispose frees B only.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbConvexHullParams3D* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        #endregion OnRelease & OnReplace
        #region Disposable - Dispose & ~

        /// <summary>
        /// disposing true and false both release through TryDeleteNObj. Only the false branch wraps
        /// the call in try/finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                try
                {
                    this.TryDeleteNObj();
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Second and later calls find m_ptr null and free nothing.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Для того, чтобы вызов метода Finalize для базового класса был подавлен
            GC.SuppressFinalize(this);
        }

        #endregion Disposable - Dispose & ~
        #region Constructs

        /// <summary>
        /// Keeps ptr and ownership exactly as passed. Nothing is validated here.
        /// </summary>
        protected unsafe ConvexHullParams3DWrapper(global::MbConvexHullParams3D* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        #endregion Constructs
    }
}

namespace BelneNor {
public sealed partial class MbConvexHullParams3D
        : BelneNor.ConvexHullParams3DWrapper
    {
    internal unsafe MbConvexHullParams3D(global::MbConvexHullParams3D* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
    
        #region Псевдонимы NativeMap<MbConvexHullParams3D>

        /// <summary>
        /// Typed alias of RootNPtr. NRef below returns the identical address.
        /// </summary>
        internal unsafe global::MbConvexHullParams3D* NPtr
        {
            get { return this.RootNPtr; }
        }

        internal unsafe global::MbConvexHullParams3D* NRef
        {
            get { return this.RootNPtr; }
        }

        #endregion Псевдонимы NativeMap<MbConvexHullParams3D>

        public unsafe IntPtr MPtr
        {
            get
            {
                IntPtr ptr = new IntPtr(this.NPtr);
                return (ptr);
            }

            set
            {
                // The setter passes false for ownership, so this property never makes the wrapper
                // responsible for the new object.
                ReplaceNPtr((global::MbConvexHullParams3D*)(value.ToPointer()), false, false);
            }
        }
    }
}

namespace BelneNor {

public abstract partial class ConvexHullResultsWrapper
        : IDisposable
    {
        #region Fields & Menbers

        private unsafe global::MbConvexHullResults* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// FreeConvexHullResults is reached only when m_pointerOwner is true and m_ptr is non-null.
        /// Afterwards m_ptr is always null.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeConvexHullResults(null, m_ptr); m_ptr = null; }

        protected unsafe global::MbConvexHullResults* RootNPtr { get { return (this.m_ptr); } }
        protected unsafe global::MbConvexHullResults* RootNRef { get { return (this.m_ptr); } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (this.m_pointerOwner);
            }
        }

        #endregion Fields & Menbers
        #region EmptyWrapperLogic

        /// <summary>
        /// Check this before using NPtr. A disposed wrapper returns a null pointer rather than
        /// throwing.
        /// </summary>
        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        #endregion EmptyWrapperLogic
        #region OnRelease & OnReplace

        /// <summary>
        /// The delete, when requested, happens before the new pointer and flag are stored, so it
        /// always acts on the old pair.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbConvexHullResults* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        #endregion OnRelease & OnReplace
        #region Disposable - Dispose & ~

        /// <summary>
        /// The release logic lives in TryDeleteNObj, so this method adds only the choice of branch.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                try
                {
                    this.TryDeleteNObj();
                }
                finally
                {
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Для того, чтобы вызов метода Finalize для базового класса был подавлен
            GC.SuppressFinalize(this);
        }

        #endregion Disposable - Dispose & ~
        #region Constructs

        /// <summary>
        /// Stores ownership as given. Passing true hands FreeConvexHullResults the job of releasing
        /// ptr on Dispose.
        /// </summary>
        protected unsafe ConvexHullResultsWrapper(global::MbConvexHullResults* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        #endregion Constructs
    }
}

namespace BelneNor {
public sealed partial class MbConvexHullResults
        : BelneNor.ConvexHullResultsWrapper
    {
    /// <summary>
    /// Sealed result wrapper. The constructor is internal, so instances come only from assembly
    /// code holding a native pointer.
    /// </summary>
    internal unsafe MbConvexHullResults(global::MbConvexHullResults* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
    
        #region Псевдонимы NativeMap<MbConvexHullResults>

        internal unsafe global::MbConvexHullResults* NPtr
        {
            get { return this.RootNPtr; }
        }

        internal unsafe global::MbConvexHullResults* NRef
        {
            get { return this.RootNPtr; }
        }

        #endregion Псевдонимы NativeMap<MbConvexHullResults>

        public unsafe IntPtr MPtr
        {
            get
            {
                IntPtr ptr = new IntPtr(this.NPtr);
                return (ptr);
            }

            set
            {
                // Direct pointer type, no base cast. The address is stored as a non-owner.
                ReplaceNPtr((global::MbConvexHullResults*)(value.ToPointer()), false, false);
            }
        }
    }
}

namespace BelneNor {

public abstract partial class MeshSimplificationParamsWrapper
        : IDisposable
    {
        #region Fields & Menbers

        private unsafe global::MbMeshSimplificationParams* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// FreeMeshSimplificationParams runs for an owned, non-null pointer. The field is nulled in
        /// every case.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeMeshSimplificationParams(null, m_ptr); m_ptr = null; }

        protected unsafe global::MbMeshSimplificationParams* RootNPtr { get { return (this.m_ptr); } }
        protected unsafe global::MbMeshSimplificationParams* RootNRef { get { return (this.m_ptr); } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (this.m_pointerOwner);
            }
        }

        #endregion Fields & Menbers
        #region EmptyWrapperLogic

        /// <summary>
        /// False only while a native pointer is held. Dispose and a zero MPtr both make it true.
        /// </summary>
        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        #endregion EmptyWrapperLogic
        #region OnRelease & OnReplace

        /// <summary>
        /// With needDeleteExistingObj true and the wrapper not owning the old pointer,
        /// TryDeleteNObj just clears the field, so nothing native is freed.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbMeshSimplificationParams* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        #endregion OnRelease & OnReplace
        #region Disposable - Dispose & ~

        /// <summary>
        /// Both branches route through TryDeleteNObj, which is a no-op once m_ptr is null.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                try
                {
                    this.TryDeleteNObj();
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Dispose(true) runs the release, then SuppressFinalize stops a later finalizer pass on
        /// this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Для того, чтобы вызов метода Finalize для базового класса был подавлен
            GC.SuppressFinalize(this);
        }

        #endregion Disposable - Dispose & ~
        #region Constructs

        protected unsafe MeshSimplificationParamsWrapper(global::MbMeshSimplificationParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        #endregion Constructs
    }
}

namespace BelneNor {
public sealed partial class MbMeshSimplificationParams
        : BelneNor.MeshSimplificationParamsWrapper
    {
    /// <summary>
    /// Sealed. The wrapper base keeps the pointer and decides release.
    /// </summary>
    internal unsafe MbMeshSimplificationParams(global::MbMeshSimplificationParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
    
        #region Псевдонимы NativeMap<MbMeshSimplificationParams>

        internal unsafe global::MbMeshSimplificationParams* NPtr
        {
            get { return this.RootNPtr; }
        }

        internal unsafe global::MbMeshSimplificationParams* NRef
        {
            get { return this.RootNPtr; }
        }

        #endregion Псевдонимы NativeMap<MbMeshSimplificationParams>

        /// <summary>
        /// Returns IntPtr.Zero once disposed, because NPtr then reads the nulled field.
        /// </summary>
        public unsafe IntPtr MPtr
        {
            get
            {
                IntPtr ptr = new IntPtr(this.NPtr);
                return (ptr);
            }

            set
            {
                // Non-owning set. Ownership of the previous pointer is neither transferred nor
                // released.
                ReplaceNPtr((global::MbMeshSimplificationParams*)(value.ToPointer()), false, false);
            }
        }
    }
}

namespace BelneNor {
public partial class MbMeshToInstanceParams
        : BelneNor.MbPrecision
    {
    /// <summary>
    /// ptr is typed as the base MbPrecision. NPtr reinterprets it as MbMeshToInstanceParams, so it
    /// must point at that native type.
    /// </summary>
    internal unsafe MbMeshToInstanceParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
    
        #region Псевдонимы NativeMap<MbMeshToInstanceParams>

        internal unsafe new global::MbMeshToInstanceParams* NPtr
        {
            // Same unchecked cast pattern as the other MbPrecision-based classes.
            get { return ((global::MbMeshToInstanceParams*)this.RootNPtr); }
        }

        internal unsafe new global::MbMeshToInstanceParams* NRef
        {
            get { return ((global::MbMeshToInstanceParams*)this.RootNPtr); }
        }

        #endregion Псевдонимы NativeMap<MbMeshToInstanceParams>

        public unsafe new IntPtr MPtr
        {
            get
            {
                IntPtr ptr = new IntPtr(this.NPtr);
                return (ptr);
            }

            set
            {
                // Stored as MbPrecision* through the base, not owned, and the previous object is
                // not deleted.
                ReplaceNPtr((global::MbPrecision*)(value.ToPointer()), false, false);
            }
        }
    }
}

namespace BelneNor {

public abstract partial class MeshToInstanceResultsWrapper
        : IDisposable
    {
        #region Fields & Menbers

        private unsafe global::MbMeshToInstanceResults* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// FreeMeshToInstanceResults runs only for an owned, non-null pointer, and m_ptr is nulled
        /// afterwards.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeMeshToInstanceResults(null, m_ptr); m_ptr = null; }

        protected unsafe global::MbMeshToInstanceResults* RootNPtr { get { return (this.m_ptr); } }
        protected unsafe global::MbMeshToInstanceResults* RootNRef { get { return (this.m_ptr); } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (this.m_pointerOwner);
            }
        }

        #endregion Fields & Menbers
        #region Constructs

        /// <summary>
        /// Accepts null. The wrapper then reports IsEmptyWrapper and disposal frees nothing.
        /// </summary>
        protected unsafe MeshToInstanceResultsWrapper(global::MbMeshToInstanceResults* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        #endregion Constructs
        #region EmptyWrapperLogic

        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        #endregion EmptyWrapperLogic
        #region OnRelease & OnReplace

        /// <summary>
        /// The old pair is released first if asked, then the new pointer and flag overwrite it.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbMeshToInstanceResults* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        #endregion OnRelease & OnReplace
        #region Disposable - Dispose & ~

        /// <summary>
        /// Each branch performs exactly one TryDeleteNObj.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                try
                {
                    this.TryDeleteNObj();
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Idempotent, because the pointer is null after the first release.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Для того, чтобы вызов метода Finalize для базового класса был подавлен
            GC.SuppressFinalize(this);
        }

        #endregion Disposable - Dispose & ~
    }
}

namespace BelneNor {
public partial class MbMeshToInstanceResults
        : BelneNor.MeshToInstanceResultsWrapper
    {
    /// <summary>
    /// Not sealed, unlike the convex-hull wrappers, so further subclasses may override Dispose.
    /// </summary>
    internal unsafe MbMeshToInstanceResults(global::MbMeshToInstanceResults* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
    
        #region Псевдонимы NativeMap<MbMeshToInstanceResults>

        internal unsafe global::MbMeshToInstanceResults* NPtr
        {
            get { return this.RootNPtr; }
        }

        internal unsafe global::MbMeshToInstanceResults* NRef
        {
            get { return this.RootNPtr; }
        }

        #endregion Псевдонимы NativeMap<MbMeshToInstanceResults>

        public unsafe IntPtr MPtr
        {
            get
            {
                // IntPtr of the stored pointer, or IntPtr.Zero once released.
                IntPtr ptr = new IntPtr(this.NPtr);
                return (ptr);
            }

            set
            {
                // The wrapper becomes a non-owning view. The previous address is dropped without a
                // free call.
                ReplaceNPtr((global::MbMeshToInstanceResults*)(value.ToPointer()), false, false);
            }
        }
    }
}

namespace BelneNor {

public abstract partial class RepairInconsistentMeshParamsWrapper
        : IDisposable
    {
        #region Fields & Menbers

        private unsafe global::MbRepairInconsistentMeshParams* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// FreeRepairInconsistentMeshParams is reached only when this wrapper owns a non-null
        /// pointer. m_ptr becomes null unconditionally.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeRepairInconsistentMeshParams(null, m_ptr); m_ptr = null; }

        protected unsafe global::MbRepairInconsistentMeshParams* RootNPtr { get { return (this.m_ptr); } }
        protected unsafe global::MbRepairInconsistentMeshParams* RootNRef { get { return (this.m_ptr); } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (this.m_pointerOwner);
            }
        }

        #endregion Fields & Menbers
        #region Constructs

        /// <summary>
        /// Stores both arguments without checks, like every wrapper base in this document.
        /// </summary>
        protected unsafe RepairInconsistentMeshParamsWrapper(global::MbRepairInconsistentMeshParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        #endregion Constructs
        #region EmptyWrapperLogic

        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        #endregion EmptyWrapperLogic
        #region OnRelease & OnReplace

        /// <summary>
        /// The fields change only after the optional release of the previous object.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbRepairInconsistentMeshParams* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        #endregion OnRelease & OnReplace
        #region Disposable - Dispose & ~

        /// <summary>
        /// The disposing-false branch keeps the release inside try/finally. Both branches end in
        /// the same call.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.TryDeleteNObj();
            }
            else
            {
                try
                {
                    this.TryDeleteNObj();
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// After this returns, m_ptr is null, so IsEmptyWrapper reports true.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Для того, чтобы вызов метода Finalize для базового класса был подавлен
            GC.SuppressFinalize(this);
        }

        #endregion Disposable - Dispose & ~
    }
}

namespace BelneNor {
public partial class MbRepairInconsistentMeshParams
        : BelneNor.RepairInconsistentMeshParamsWrapper
    {
    /// <summary>
    /// Partial and not sealed. The pointer and flag are handed to
    /// RepairInconsistentMeshParamsWrapper.
    /// </summary>
    internal unsafe MbRepairInconsistentMeshParams(global::MbRepairInconsistentMeshParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
    
        #region Псевдонимы NativeMap<MbRepairInconsistentMeshParams>

        internal unsafe global::MbRepairInconsistentMeshParams* NPtr
        {
            get { return this.RootNPtr; }
        }

        internal unsafe global::MbRepairInconsistentMeshParams* NRef
        {
            get { return this.RootNPtr; }
        }

        #endregion Псевдонимы NativeMap<MbRepairInconsistentMeshParams>

        public unsafe IntPtr MPtr
        {
            get
            {
                IntPtr ptr = new IntPtr(this.NPtr);
                return (ptr);
            }

            set
            {
                // Holds the address without owning it. Disposal of this wrapper will not free it.
                ReplaceNPtr((global::MbRepairInconsistentMeshParams*)(value.ToPointer()), false, false);
            }
        }
    }
}

namespace BelneNor {
public partial class MbOrientedBox
        : BelneNor.WrappedObject
    {
    
        #region Constructs
        /// <summary>
        /// Public constructor from an IntPtr. autodelete, marshalled as one byte, goes to
        /// WrappedObject with the address.
        /// </summary>
        public MbOrientedBox(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
        { }
    
        /// <summary>
        /// Forwards only the address. Ownership is whatever WrappedObject's single-argument
        /// constructor sets.
        /// </summary>
        public MbOrientedBox(IntPtr ptr)
            : base(ptr)
        {
        }

        #endregion Constructs
    
        #region Handles & OnHandle

        /// <summary>
        /// Override of the base release hook. It reads the address from MPtr and passes it as an
        /// untyped pointer to Module1.delete.
        /// </summary>
        protected unsafe override void DestroyNativeObject()
        {
            IntPtr ptr = this.MPtr;
            global::Module1.delete((void *)(ptr));

            // Keeps this wrapper reachable until delete has returned, so the GC cannot collect or
            // finalize it while the native call still uses its address.
            GC.KeepAlive(this);
        }

        #endregion Handles & OnHandle
    
        #region Псевдонимы NativeMap<MbOrientedBox>

        /// <summary>
        /// Reinterprets WrappedObject's IntPtr as an MbOrientedBox pointer. IntPtr.Zero gives a
        /// null pointer.
        /// </summary>
        internal unsafe global::MbOrientedBox* NPtr
        {
            get
            {
                IntPtr ptr = this.MPtr;
                return ((global::MbOrientedBox*)ptr.ToPointer());
            }
        }

        internal unsafe global::MbOrientedBox* NRef
        {
            get 
            {
                IntPtr ptr = this.MPtr;
                return ((global::MbOrientedBox*)ptr.ToPointer()); 
            }
        }

        /// <summary>
        /// Supplies the base with the same IntPtr that MPtr holds.
        /// </summary>
        internal override IntPtr SysIntPtr
        {
            get { return this.MPtr; }
        }

        /// <summary>
        /// Typed overload that wraps the pointer in an IntPtr and forwards to the IntPtr overload
        /// of ReplaceNPtr, with the flags unchanged.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbOrientedBox* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            IntPtr handle = new IntPtr(ptr);
            this.ReplaceNPtr(handle, isPointerOwner, needDeleteExistingObj);
        }

        #endregion Псевдонимы NativeMap<MbOrientedBox>

        #region Disposable - Dispose & ~
    
        /// <summary>
        /// Both modes defer to WrappedObject. In the disposing case, base.Dispose(true) sits in a
        /// finally block so a thread abort cannot interrupt it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
                // так как предыдущий блок будет гарантированно выполнен,
                //  то здесь НЕ нужно добавлять GC.SuppressFinalize(this).
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion Disposable - Dispose & ~
    }
}

namespace BelneNor {
public partial class ProgressIndicatorImp
        : BelneNor.WrappedObject
    {
    
        #region Constructs
        /// <summary>
        /// Only an autodelete constructor is declared here. Every instance is built with an
        /// explicit ownership choice.
        /// </summary>
        public ProgressIndicatorImp(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
        { }

        #endregion Constructs
    
        #region Псевдонимы NativeMap<ProgressIndicatorImp>

        /// <summary>
        /// Typed reinterpretation of the base IntPtr, with no check that it points at a
        /// ProgressIndicatorImp.
        /// </summary>
        internal unsafe global::ProgressIndicatorImp* NPtr
        {
            get
            {
                IntPtr ptr = this.MPtr;
                return ((global::ProgressIndicatorImp*)ptr.ToPointer());
            }
        }

        internal unsafe global::ProgressIndicatorImp* NRef
        {
            get 
            {
                IntPtr ptr = this.MPtr;
                return ((global::ProgressIndicatorImp*)ptr.ToPointer()); 
            }
        }

        /// <summary>
        /// Reports the stored IntPtr to WrappedObject unchanged.
        /// </summary>
        internal override IntPtr SysIntPtr
        {
            get { return this.MPtr; }
        }

        /// <summary>
        /// Converts to IntPtr and forwards to the IntPtr overload of ReplaceNPtr.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::ProgressIndicatorImp* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            IntPtr handle = new IntPtr(ptr);
            this.ReplaceNPtr(handle, isPointerOwner, needDeleteExistingObj);
        }

        #endregion Псевдонимы NativeMap<ProgressIndicatorImp>

        #region Disposable - Dispose & ~
    
        /// <summary>
        /// Same forwarding as MbOrientedBox: the disposing path calls base.Dispose(true) inside a
        /// finally block, and the other path calls base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
                // так как предыдущий блок будет гарантированно выполнен,
                //  то здесь НЕ нужно добавлять GC.SuppressFinalize(this).
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion Disposable - Dispose & ~
    }
}

namespace BelneNor {
public partial class MbSolid
        : BelneNor.MbItem
    {
    
        #region Constructs
        /// <summary>
        /// Builds the solid from an MbRefItemPtr. MbItem does all storage.
        /// </summary>
        public MbSolid(MbRefItemPtr item) : base(item)
        { }

        /// <summary>
        /// Raw-pointer form, forwarded to MbItem unchanged.
        /// </summary>
        public unsafe MbSolid(global::MbRefItem* ptr) : base(ptr)
        { }

        #endregion Constructs

        #region Disposable - Dispose & ~
    
        /// <summary>
        /// Adds no cleanup of its own. Both modes pass straight to MbItem's Dispose.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion Disposable - Dispose & ~

        /// <summary>
        /// Backed by int with explicit values, so the numbers stay fixed if the members are
        /// reordered.
        /// </summary>
        public enum MultiState : int
        {
            /// <summary>
            /// Zero is the default value of any MultiState field or variable, so an unset field
            /// reads as Undefined.
            /// </summary>
            Undefined = 0,
            Single = 1,
            Multiple = 2,
        }
    }
}
