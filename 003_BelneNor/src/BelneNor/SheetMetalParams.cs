/*
 * Wraps native sheet-metal parameter and result objects in managed classes, each holding a raw
 * native pointer and a flag saying whether the wrapper owns it. The abstract *Base classes keep
 * that pair and free an owned object through the matching Module1 delete function on Dispose or
 * finalization. They hand the pointer to subclasses as RootNPtr. Concrete classes cast RootNPtr to
 * their own native type and forward calls to static Native* entry points, calling GC.KeepAlive
 * afterward. Ownership is fixed by the constructor or by ReplaceNPtr, and the public MPtr setter
 * always attaches a pointer as non-owned.
 */
using System;

namespace BelneNor
{
    using System;
    using System.Security;
    using System.Runtime.ExceptionServices;
    using System.Runtime.Versioning;

    public partial class MbBendByEdgeValues : BelneNor.MbBendValues
    {
        /// <summary>
        /// Hands the pointer and ownership flag to MbBendValues, typed as the base native class;
        /// NPtr later reinterprets it as the derived native type.
        /// </summary>
        internal unsafe MbBendByEdgeValues(global::MbBendValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// A plain pointer cast with no type check, so the result is meaningful only when the
        /// wrapped object really is of the derived native type; an empty wrapper yields null.
        /// </summary>
        internal unsafe _C3D.MbBendByEdgeValues* NPtr
        {
            get
            {
                return ((_C3D.MbBendByEdgeValues*)this.RootNPtr);
            }
        }

        /// <summary>
        /// Yields exactly what NPtr yields; no dereference or null check happens in either
        /// accessor.
        /// </summary>
        internal unsafe _C3D.MbBendByEdgeValues* NRef
        {
            get
            {
                return ((_C3D.MbBendByEdgeValues*)this.RootNPtr);
            }
        }

        /// <summary>
        /// Raw address as an IntPtr, IntPtr.Zero when the wrapper is empty.
        /// </summary>
        public unsafe System.IntPtr MPtr
        {
            get
            {
                return new System.IntPtr(this.RootNPtr);
            }

            // Attaches the address as non-owned and does not delete the object currently held, so
            // a later Dispose of this wrapper will not free the newly attached object.
            set
            {
                this.ReplaceNPtr(((global::MbBendValues*)(value.ToPointer())), false, false);
            }
        }

        /// <summary>
        /// The four values go to the native initializer unchanged; nothing is range-checked on the
        /// managed side.
        /// </summary>
        public unsafe void SheetMetalInit(double coef, double rad, double ang, double coneAng)
        {
            MbBendByEdgeValues.NativeSheetMetalInit(((_C3D.MbBendByEdgeValues*)(this.RootNPtr)), coef, rad, ang, coneAng);
            // Keeps this wrapper reachable until the native call returns, so its finalizer cannot
            // delete the native object while the call is still using it.
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// The managed release-type enum is cast by numeric value to the native enum, so both enums
        /// must use the same underlying numbers.
        /// </summary>
        public unsafe void BendInit(double len, double d, BelneNor.MbeReleaseType tp)
        {
            MbBendByEdgeValues.NativeBendInit(((_C3D.MbBendByEdgeValues*)(this.RootNPtr)), len, d, ((_C3D.MbeReleaseType)(tp)));
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Five-argument form, which includes l; the four-argument overload below calls a different
        /// native overload that takes no l.
        /// </summary>
        public unsafe void SideLeftInit(double dis, double a, double dev, double w, double l)
        {
            MbBendByEdgeValues.NativeSideLeftInit(((_C3D.MbBendByEdgeValues*)(this.RootNPtr)), dis, a, dev, w, l);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Calls the native overload without l; which value the native side uses in its place is
        /// not decided here.
        /// </summary>
        public unsafe void SideLeftInit(double dis, double a, double dev, double w)
        {
            MbBendByEdgeValues.NativeSideLeftInit(((_C3D.MbBendByEdgeValues*)(this.RootNPtr)), dis, a, dev, w);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Mirror of the left-side five-argument initializer, targeting the right side.
        /// </summary>
        public unsafe void SideRightInit(double dis, double a, double dev, double w, double l)
        {
            MbBendByEdgeValues.NativeSideRightInit(((_C3D.MbBendByEdgeValues*)(this.RootNPtr)), dis, a, dev, w, l);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Right-side form without l, forwarding to the matching native four-argument overload.
        /// </summary>
        public unsafe void SideRightInit(double dis, double a, double dev, double w)
        {
            MbBendByEdgeValues.NativeSideRightInit(((_C3D.MbBendByEdgeValues*)(this.RootNPtr)), dis, a, dev, w);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Width, depth and radius pass through unchanged to the native slot initializer.
        /// </summary>
        public unsafe void SlotInit(double w, double d, double r)
        {
            MbBendByEdgeValues.NativeSlotInit(((_C3D.MbBendByEdgeValues*)(this.RootNPtr)), w, d, r);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Copies other's state into this object on the native side; other.RootNPtr is read first,
        /// so a null other throws NullReferenceException before any native call.
        /// </summary>
        public unsafe void Init(BelneNor.MbBendByEdgeValues other)
        {
            _C3D.MbBendByEdgeValues* native_other = ((_C3D.MbBendByEdgeValues*)(other.RootNPtr));
            MbBendByEdgeValues.NativeInit(((_C3D.MbBendByEdgeValues*)(this.RootNPtr)), native_other);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// The result comes entirely from the native comparison within accuracy; the managed side
        /// only casts both pointers.
        /// </summary>
        public unsafe bool IsSame(BelneNor.MbBendByEdgeValues other, double accuracy)
        {
            bool __ret;
            _C3D.MbBendByEdgeValues* native_other = ((_C3D.MbBendByEdgeValues*)(other.RootNPtr));
            __ret = MbBendByEdgeValues.NativeIsSame(((_C3D.MbBendByEdgeValues*)(this.RootNPtr)), native_other, accuracy);
            System.GC.KeepAlive(this);
            return __ret;
        }
    }

    public abstract partial class SheetMetalValuesBase : System.IDisposable
    {
        /// <summary>
        /// Native object address; null means the wrapper is empty, which IsEmptyWrapper reports.
        /// </summary>
        private unsafe _C3D.MbSolidToSheetMetalValues* m_ptr;
        /// <summary>
        /// True when this wrapper is the one that must delete m_ptr.
        /// </summary>
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes only when owned and non-null, but clears m_ptr in every case, so a second call
        /// (double Dispose, or Dispose then finalizer) never deletes twice, and a non-owned pointer
        /// is simply forgotten.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbSolidToSheetMetalValues(m_ptr); m_ptr = null; }

        /// <summary>
        /// Raw root pointer for subclasses, which cast it to their own native type.
        /// </summary>
        protected unsafe _C3D.MbSolidToSheetMetalValues* RootNPtr
        {
            get
            {
                return this.m_ptr;
            }
        }

        /// <summary>
        /// Same value as RootNPtr.
        /// </summary>
        protected unsafe _C3D.MbSolidToSheetMetalValues* RootNRef
        {
            get
            {
                return this.m_ptr;
            }
        }

        /// <summary>
        /// Lets internal code see whether disposing this wrapper will free the native object.
        /// </summary>
        internal bool IsPointerOwner
        {
            get
            {
                return this.m_pointerOwner;
            }
        }

        /// <summary>
        /// Stores the pointer as given, with no null check; pointerOwner true makes this wrapper
        /// responsible for deleting it.
        /// </summary>
        protected unsafe SheetMetalValuesBase(_C3D.MbSolidToSheetMetalValues* ptr, bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization; it
        /// frees an owned object left undisposed.
        /// </summary>
        ~SheetMetalValuesBase()
        {
            this.TryDeleteNObj();
        }

        /// <summary>
        /// Also true after disposal, because TryDeleteNObj nulls the pointer.
        /// </summary>
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Swaps in a new pointer and ownership flag. With needDeleteExistingObj true, the current
        /// object is freed first if owned; otherwise it stays alive. Example: ReplaceNPtr(p, true,
        /// false) on an empty wrapper makes it own p.
        /// </summary>
        internal unsafe void ReplaceNPtr(_C3D.MbSolidToSheetMetalValues* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Both branches call the same delete, so disposal from code and from the finalizer release
        /// the native object identically.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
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
        /// Frees first, then suppresses the finalizer; if the finalizer did run, it would find
        /// m_ptr null and do nothing.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class MbSolidToSheetMetalValues : BelneNor.SheetMetalValuesBase
    {
        /// <summary>
        /// The root pointer already has this native type, so no cast is needed.
        /// </summary>
        internal unsafe _C3D.MbSolidToSheetMetalValues* NPtr
        {
            get
            {
                return this.RootNPtr;
            }
        }

        internal unsafe _C3D.MbSolidToSheetMetalValues* NRef
        {
            get
            {
                return this.RootNPtr;
            }
        }

        /// <summary>
        /// Raw address of the wrapped native object, or IntPtr.Zero when empty.
        /// </summary>
        public unsafe System.IntPtr MPtr
        {
            get
            {
                return new System.IntPtr(this.RootNPtr);
            }

            // Attaches the address without ownership and without deleting the object held before.
            set
            {
                this.ReplaceNPtr(((_C3D.MbSolidToSheetMetalValues*)(value.ToPointer())), false, false);
            }
        }

        /// <summary>
        /// Internal only; callers must already hold a native pointer and decide ownership.
        /// </summary>
        internal unsafe MbSolidToSheetMetalValues(_C3D.MbSolidToSheetMetalValues* ptr, bool pointerOwner) : 
                base(ptr, pointerOwner)
        {
        }

        /// <summary>
        /// Reads and writes the double stored at the very start of the native object, so it depends
        /// on that value sitting at offset zero. There is no null check, so the wrapper must not be
        /// empty.
        /// </summary>
        public unsafe double KFactor
        {
            get
            {
                return *((double*)this.RootNPtr);
            }

            // Writes straight into native memory; no native function runs, so only the stored
            // double changes.
            set
            {
                *((double*)this.RootNPtr) = value;
            }
        }

        /// <summary>
        /// other's protected RootNPtr is reachable because it is the same class; a null other
        /// throws before the native call.
        /// </summary>
        public unsafe void Init(BelneNor.MbSolidToSheetMetalValues other)
        {
            _C3D.MbSolidToSheetMetalValues* native_other = other.RootNPtr;
            BelneNor.MbSolidToSheetMetalValues.NativeInit(this.RootNPtr, native_other);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the native comparison of the two objects within accuracy.
        /// </summary>
        public unsafe bool IsSame(BelneNor.MbSolidToSheetMetalValues other, double accuracy)
        {
            bool __ret;
            _C3D.MbSolidToSheetMetalValues* native_other = other.RootNPtr;
            __ret = BelneNor.MbSolidToSheetMetalValues.NativeIsSame(this.RootNPtr, native_other, accuracy);
            System.GC.KeepAlive(this);
            return __ret;
        }

        /// <summary>
        /// matr.NPtr is read before the call, so matr must be non-null and should wrap a live
        /// matrix.
        /// </summary>
        public unsafe void Transform(BelneNor.MbMatrix3D matr)
        {
            global::MbMatrix3D* native_matr = matr.NPtr;
            BelneNor.MbSolidToSheetMetalValues.NativeTransform(this.RootNPtr, native_matr);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Passes the vector wrapper's native pointer; to must be non-null.
        /// </summary>
        public unsafe void Move(BelneNor.MbVector3D to)
        {
            global::MbVector3D* native_to = to.NPtr;
            BelneNor.MbSolidToSheetMetalValues.NativeMove(this.RootNPtr, native_to);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// The axis wrapper's native pointer and the angle go to the native rotate unchanged.
        /// </summary>
        public unsafe void Rotate(BelneNor.MbAxis3D axis, double ang)
        {
            global::MbAxis3D* native_axis = axis.NPtr;
            BelneNor.MbSolidToSheetMetalValues.NativeRotate(this.RootNPtr, native_axis, ang);
            System.GC.KeepAlive(this);
        }

        public partial class MbBendEdgeValues : BelneNor.MbBendValues
        {
            /// <summary>
            /// Nested under MbSolidToSheetMetalValues but derived from MbBendValues, so its root
            /// pointer and ownership come from the bend-values hierarchy, not from the outer class.
            /// </summary>
            internal unsafe MbBendEdgeValues(global::MbBendValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
            /// <summary>
            /// Casts the MbBendValues root pointer to the nested native type; the cast assumes the
            /// object really is of that type.
            /// </summary>
            internal unsafe _C3D.MbSolidToSheetMetalValues.MbBendEdgeValues* NPtr
            {
                get
                {
                    return ((_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues*)this.RootNPtr);
                }
            }

            /// <summary>
            /// Same cast pointer as NPtr.
            /// </summary>
            internal unsafe _C3D.MbSolidToSheetMetalValues.MbBendEdgeValues* NRef
            {
                get
                {
                    return ((_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues*)this.RootNPtr);
                }
            }

            /// <summary>
            /// Copies state from other natively; other is cast the same way, so it must wrap the
            /// same nested native type.
            /// </summary>
            public unsafe void Init(BelneNor.MbSolidToSheetMetalValues.MbBendEdgeValues other)
            {
                _C3D.MbSolidToSheetMetalValues.MbBendEdgeValues* native_other = ((_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues*)(other.RootNPtr));
                BelneNor.MbSolidToSheetMetalValues.MbBendEdgeValues.NativeInit(((_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues*)(this.RootNPtr)), native_other);
                System.GC.KeepAlive(this);
            }

            /// <summary>
            /// Native comparison within accuracy; the managed side only supplies the two cast
            /// pointers.
            /// </summary>
            public unsafe bool IsSame(BelneNor.MbSolidToSheetMetalValues.MbBendEdgeValues other, double accuracy)
            {
                bool __ret;
                _C3D.MbSolidToSheetMetalValues.MbBendEdgeValues* native_other = ((_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues*)(other.RootNPtr));
                __ret = BelneNor.MbSolidToSheetMetalValues.MbBendEdgeValues.NativeIsSame(((_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues*)(this.RootNPtr)), native_other, accuracy);
                System.GC.KeepAlive(this);
                return __ret;
            }

            /// <summary>
            /// Transforms by the native matrix; matr must be non-null.
            /// </summary>
            public unsafe void Transform(BelneNor.MbMatrix3D matr)
            {
                global::MbMatrix3D* native_matr = matr.NPtr;
                BelneNor.MbSolidToSheetMetalValues.MbBendEdgeValues.NativeTransform(((_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues*)(this.RootNPtr)), native_matr);
                System.GC.KeepAlive(this);
            }

            /// <summary>
            /// Moves by the native vector; to must be non-null.
            /// </summary>
            public unsafe void Move(BelneNor.MbVector3D to)
            {
                global::MbVector3D* native_to = to.NPtr;
                BelneNor.MbSolidToSheetMetalValues.MbBendEdgeValues.NativeMove(((_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues*)(this.RootNPtr)), native_to);
                System.GC.KeepAlive(this);
            }

            /// <summary>
            /// Rotates about the native axis by ang, passed through unchanged.
            /// </summary>
            public unsafe void Rotate(BelneNor.MbAxis3D axis, double ang)
            {
                global::MbAxis3D* native_axis = axis.NPtr;
                BelneNor.MbSolidToSheetMetalValues.MbBendEdgeValues.NativeRotate(((_C3D.MbSolidToSheetMetalValues.MbBendEdgeValues*)(this.RootNPtr)), native_axis, ang);
                System.GC.KeepAlive(this);
            }
        }
    }

    public abstract partial class CutBordersParamsBase : System.IDisposable
    {
        /// <summary>
        /// Native cut-parameters object; null means empty.
        /// </summary>
        private unsafe _C3D.MbCutSolidArrayByBordersParams* m_ptr;
        /// <summary>
        /// Whether this wrapper deletes m_ptr.
        /// </summary>
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes through Module1.DeleteMbCutSolidArrayByBordersParams only when owned and
        /// non-null, then nulls the pointer unconditionally so repeat calls do nothing.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbCutSolidArrayByBordersParams(m_ptr); m_ptr = null; }

        /// <summary>
        /// Raw pointer for the concrete subclass.
        /// </summary>
        protected unsafe _C3D.MbCutSolidArrayByBordersParams* RootNPtr
        {
            get
            {
                return this.m_ptr;
            }
        }

        protected unsafe _C3D.MbCutSolidArrayByBordersParams* RootNRef
        {
            get
            {
                return this.m_ptr;
            }
        }

        /// <summary>
        /// Reports whether disposal will free the native object.
        /// </summary>
        internal bool IsPointerOwner
        {
            get
            {
                return this.m_pointerOwner;
            }
        }

        /// <summary>
        /// No null check; ownership is taken exactly as passed.
        /// </summary>
        protected unsafe CutBordersParamsBase(_C3D.MbCutSolidArrayByBordersParams* ptr, bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        /// <summary>
        /// Frees an owned object if Dispose was never called.
        /// </summary>
        ~CutBordersParamsBase()
        {
            this.TryDeleteNObj();
        }

        /// <summary>
        /// True before attachment and after disposal.
        /// </summary>
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Frees the old object first only when needDeleteExistingObj is true and it is owned.
        /// </summary>
        internal unsafe void ReplaceNPtr(_C3D.MbCutSolidArrayByBordersParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Both branches release the native object the same way.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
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
        /// Suppresses finalization after freeing, so the finalizer will not run.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Offers pointer access only; with no public constructor, instances come from internal code
    /// that already has a native pointer.
    /// </summary>
    public class MbCutSolidArrayByBordersParams : BelneNor.CutBordersParamsBase
    {
        internal unsafe _C3D.MbCutSolidArrayByBordersParams* NPtr
        {
            get
            {
                return this.RootNPtr;
            }
        }

        internal unsafe _C3D.MbCutSolidArrayByBordersParams* NRef
        {
            get
            {
                return this.RootNPtr;
            }
        }

        /// <summary>
        /// IntPtr view of the native address.
        /// </summary>
        public unsafe System.IntPtr MPtr
        {
            get
            {
                return new System.IntPtr(this.RootNPtr);
            }

            // Attaches as non-owned; the previous object is not deleted.
            set
            {
                this.ReplaceNPtr(((_C3D.MbCutSolidArrayByBordersParams*)(value.ToPointer())), false, false);
            }
        }

        /// <summary>
        /// Internal constructor passing pointer and ownership to the base.
        /// </summary>
        internal unsafe MbCutSolidArrayByBordersParams(_C3D.MbCutSolidArrayByBordersParams* ptr, bool pointerOwner) : 
                base(ptr, pointerOwner)
        {
        }
    }

    public abstract partial class RemoveResultParamsBase : System.IDisposable
    {
        /// <summary>
        /// Native remove-result object; null means empty.
        /// </summary>
        private unsafe _C3D.MbRemoveOperationResultParams* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes through Module1.DeleteMbRemoveOperationResultParams only when owned and
        /// non-null, always clearing the pointer afterward.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbRemoveOperationResultParams(m_ptr); m_ptr = null; }

        protected unsafe _C3D.MbRemoveOperationResultParams* RootNPtr
        {
            get
            {
                return this.m_ptr;
            }
        }

        protected unsafe _C3D.MbRemoveOperationResultParams* RootNRef
        {
            get
            {
                return this.m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            get
            {
                return this.m_pointerOwner;
            }
        }

        /// <summary>
        /// Stores pointer and ownership without validation.
        /// </summary>
        protected unsafe RemoveResultParamsBase(_C3D.MbRemoveOperationResultParams* ptr, bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        /// <summary>
        /// Finalizer path for an owned object that was never disposed.
        /// </summary>
        ~RemoveResultParamsBase()
        {
            this.TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Old object freed first only when requested and owned.
        /// </summary>
        internal unsafe void ReplaceNPtr(_C3D.MbRemoveOperationResultParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Identical release in both branches.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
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
        /// Frees, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class MbRemoveOperationResultParams : BelneNor.RemoveResultParamsBase
    {
        internal unsafe _C3D.MbRemoveOperationResultParams* NPtr
        {
            get
            {
                return this.RootNPtr;
            }
        }

        internal unsafe _C3D.MbRemoveOperationResultParams* NRef
        {
            get
            {
                return this.RootNPtr;
            }
        }

        /// <summary>
        /// IntPtr view of the native address.
        /// </summary>
        public unsafe System.IntPtr MPtr
        {
            get
            {
                return new System.IntPtr(this.RootNPtr);
            }

            // Attaches as non-owned without freeing the current object.
            set
            {
                this.ReplaceNPtr(((_C3D.MbRemoveOperationResultParams*)(value.ToPointer())), false, false);
            }
        }

        /// <summary>
        /// Starts empty but owning (base(null, true)), then allocates and constructs the native
        /// object and adopts it; on any exception before adoption completes, the outer finally
        /// disposes the wrapper.
        /// </summary>
        public unsafe MbRemoveOperationResultParams(uint removeName, BelneNor.MbSNameMaker nameMaker) : 
                base(null, true)
        {
            // Becomes true only once the native object is stored, which tells the outer finally
            // whether cleanup is needed.
            bool __allocated = false;
            try
            {
                // Converts the name-maker wrapper to its native pointer before allocating, so a
                // failure here leaves nothing allocated.
                _C3D.MbSNameMaker* native_nameMaker = BelneNor.MbRemoveOperationResultParams.ToNativeNameMaker(nameMaker);
                // Raw allocation with the fixed byte count expected by NativeNew; construction
                // happens separately below.
                _C3D.MbRemoveOperationResultParams* __ptr = ((_C3D.MbRemoveOperationResultParams*)(BelneNor.MbRemoveOperationResultParams.NativeNew(232UL)));
                _C3D.MbRemoveOperationResultParams* __ret;
                // Stays false only if NativeConstruct throws, which is exactly when the raw
                // allocation must be freed.
                bool __isAlloc = false;
                try
                {
                    // Constructs in place only when allocation succeeded.
                    if (__ptr != null)
                    {
                        __ret = BelneNor.MbRemoveOperationResultParams.NativeConstruct(__ptr, removeName, native_nameMaker);
                        __isAlloc = true;
                    }
                    else
                    {
                        // A failed allocation produces a null result without throwing, so the
                        // wrapper ends up empty and IsEmptyWrapper returns true.
                        __ret = ((_C3D.MbRemoveOperationResultParams*)(0));
                        __isAlloc = true;
                    }
                }
                finally
                {
                    // Reached with __isAlloc false only when NativeConstruct threw; the raw memory
                    // is freed and the exception keeps propagating.
                    if (!__isAlloc)
                    {
                        BelneNor.MbRemoveOperationResultParams.NativeDelete(__ptr);
                    }
                }

                // Adopts the constructed object as owned; nothing is deleted because the wrapper
                // was still empty.
                this.ReplaceNPtr(__ret, true, false);
                // Keeps the new wrapper reachable until the pointer is stored, so finalization
                // cannot interleave with construction.
                System.GC.KeepAlive(this);
                __allocated = true;
            }
            finally
            {
                // On failure m_ptr is still null, so this Dispose only suppresses finalization;
                // the inner finally has already freed any raw allocation.
                if (!__allocated)
                {
                    this.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Same allocate, construct and adopt sequence as the two-argument constructor, also
        /// passing opType cast by numeric value to the native enum.
        /// </summary>
        public unsafe MbRemoveOperationResultParams(uint removeName, BelneNor.MbeSheetOperationName opType, BelneNor.MbSNameMaker nameMaker) : 
                base(null, true)
        {
            // Set only after the native object is adopted.
            bool __allocated = false;
            try
            {
                _C3D.MbSNameMaker* native_nameMaker = BelneNor.MbRemoveOperationResultParams.ToNativeNameMaker(nameMaker);
                // Raw allocation of the same fixed size as the other constructor.
                _C3D.MbRemoveOperationResultParams* __ptr = ((_C3D.MbRemoveOperationResultParams*)(BelneNor.MbRemoveOperationResultParams.NativeNew(232UL)));
                _C3D.MbRemoveOperationResultParams* __ret;
                // Stays false only when NativeConstruct throws.
                bool __isAlloc = false;
                try
                {
                    if (__ptr != null)
                    {
                        __ret = BelneNor.MbRemoveOperationResultParams.NativeConstruct(__ptr, removeName, ((global::MbeSheetOperationName)(opType)), native_nameMaker);
                        __isAlloc = true;
                    }
                    else
                    {
                        // Allocation failure leaves the wrapper empty rather than throwing.
                        __ret = ((_C3D.MbRemoveOperationResultParams*)(0));
                        __isAlloc = true;
                    }
                }
                finally
                {
                    // Frees raw memory whose construction threw.
                    if (!__isAlloc)
                    {
                        BelneNor.MbRemoveOperationResultParams.NativeDelete(__ptr);
                    }
                }

                // Takes ownership of the constructed object.
                this.ReplaceNPtr(__ret, true, false);
                System.GC.KeepAlive(this);
                __allocated = true;
            }
            finally
            {
                // On failure only suppresses finalization, since m_ptr is still null.
                if (!__allocated)
                {
                    this.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Wraps an existing native pointer with the ownership given.
        /// </summary>
        internal unsafe MbRemoveOperationResultParams(_C3D.MbRemoveOperationResultParams* ptr, bool pointerOwner) : 
                base(ptr, pointerOwner)
        {
        }
    }

    public partial class MbSheetRibSolidParams : BelneNor.MbPrecision
    {
        /// <summary>
        /// Built on the MbPrecision wrapper, so pointer storage and deletion come from that class.
        /// </summary>
        internal unsafe MbSheetRibSolidParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// Reinterprets the MbPrecision root as the rib-parameters native type with an unchecked
        /// cast.
        /// </summary>
        internal unsafe _C3D.MbSheetRibSolidParams* NPtr
        {
            get
            {
                return ((_C3D.MbSheetRibSolidParams*)this.RootNPtr);
            }
        }

        internal unsafe _C3D.MbSheetRibSolidParams* NRef
        {
            get
            {
                return ((_C3D.MbSheetRibSolidParams*)this.RootNPtr);
            }
        }

        /// <summary>
        /// IntPtr view of the native address.
        /// </summary>
        public unsafe System.IntPtr MPtr
        {
            get
            {
                return new System.IntPtr(this.RootNPtr);
            }

            // Attaches any address as non-owned, typed as the MbPrecision base; the previous
            // object is not deleted.
            set
            {
                this.ReplaceNPtr(((global::MbPrecision*)(value.ToPointer())), false, false);
            }
        }
    }

    public partial class MbStampParams : BelneNor.MbPrecision
    {
        /// <summary>
        /// Also built on MbPrecision; ownership handling is inherited.
        /// </summary>
        internal unsafe MbStampParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// Unchecked cast of the root pointer to the stamp-parameters native type.
        /// </summary>
        internal unsafe _C3D.MbStampParams* NPtr
        {
            get
            {
                return ((_C3D.MbStampParams*)this.RootNPtr);
            }
        }

        internal unsafe _C3D.MbStampParams* NRef
        {
            get
            {
                return ((_C3D.MbStampParams*)this.RootNPtr);
            }
        }

        public unsafe System.IntPtr MPtr
        {
            get
            {
                return new System.IntPtr(this.RootNPtr);
            }

            // Attaches as non-owned, leaving the previous object untouched.
            set
            {
                this.ReplaceNPtr(((global::MbPrecision*)(value.ToPointer())), false, false);
            }
        }
    }

    public abstract partial class StampPartsResultBase : System.IDisposable
    {
        /// <summary>
        /// Native stamp-parts result; null means empty.
        /// </summary>
        private unsafe _C3D.MbStampPartsResult* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes through Module1.DeleteMbStampPartsResult only when owned and non-null; the
        /// pointer is cleared every time.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbStampPartsResult(m_ptr); m_ptr = null; }

        protected unsafe _C3D.MbStampPartsResult* RootNPtr
        {
            get
            {
                return this.m_ptr;
            }
        }

        protected unsafe _C3D.MbStampPartsResult* RootNRef
        {
            get
            {
                return this.m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            get
            {
                return this.m_pointerOwner;
            }
        }

        /// <summary>
        /// Pointer and ownership stored as passed.
        /// </summary>
        protected unsafe StampPartsResultBase(_C3D.MbStampPartsResult* ptr, bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        /// <summary>
        /// Frees an owned object left undisposed.
        /// </summary>
        ~StampPartsResultBase()
        {
            this.TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Frees the old object first only when requested and owned.
        /// </summary>
        internal unsafe void ReplaceNPtr(_C3D.MbStampPartsResult* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Both branches release identically.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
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
        /// Frees, then suppresses the finalizer.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Pointer access only; created internally from an existing native pointer.
    /// </summary>
    public class MbStampPartsResult : BelneNor.StampPartsResultBase
    {
        internal unsafe _C3D.MbStampPartsResult* NPtr
        {
            get
            {
                return this.RootNPtr;
            }
        }

        internal unsafe _C3D.MbStampPartsResult* NRef
        {
            get
            {
                return this.RootNPtr;
            }
        }

        public unsafe System.IntPtr MPtr
        {
            get
            {
                return new System.IntPtr(this.RootNPtr);
            }

            // Attaches as non-owned.
            set
            {
                this.ReplaceNPtr(((_C3D.MbStampPartsResult*)(value.ToPointer())), false, false);
            }
        }

        internal unsafe MbStampPartsResult(_C3D.MbStampPartsResult* ptr, bool pointerOwner) : 
                base(ptr, pointerOwner)
        {
        }
    }

    /// <summary>
    /// Another MbPrecision-based parameter wrapper; MbSphericalStampPartsParams derives from it.
    /// </summary>
    public class MbSphericalStampParams : BelneNor.MbPrecision
    {
        internal unsafe MbSphericalStampParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// Unchecked cast of the root pointer to the spherical-stamp native type.
        /// </summary>
        internal unsafe _C3D.MbSphericalStampParams* NPtr
        {
            get
            {
                return ((_C3D.MbSphericalStampParams*)this.RootNPtr);
            }
        }

        internal unsafe _C3D.MbSphericalStampParams* NRef
        {
            get
            {
                return ((_C3D.MbSphericalStampParams*)this.RootNPtr);
            }
        }

        public unsafe System.IntPtr MPtr
        {
            get
            {
                return new System.IntPtr(this.RootNPtr);
            }

            // Attaches as non-owned without deleting the current object.
            set
            {
                this.ReplaceNPtr(((global::MbPrecision*)(value.ToPointer())), false, false);
            }
        }
    }

    /// <summary>
    /// Adds nothing but a narrower cast; storage and ownership still live in MbPrecision.
    /// </summary>
    public class MbSphericalStampPartsParams : BelneNor.MbSphericalStampParams
    {
        internal unsafe MbSphericalStampPartsParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// Reinterprets the same root pointer as the parts-parameters native type.
        /// </summary>
        internal unsafe _C3D.MbSphericalStampPartsParams* NPtr
        {
            get
            {
                return ((_C3D.MbSphericalStampPartsParams*)this.RootNPtr);
            }
        }

        internal unsafe _C3D.MbSphericalStampPartsParams* NRef
        {
            get
            {
                return ((_C3D.MbSphericalStampPartsParams*)this.RootNPtr);
            }
        }

        /// <summary>
        /// Declares its own MPtr with the same name as the base class's, and it behaves
        /// identically.
        /// </summary>
        public unsafe System.IntPtr MPtr
        {
            get
            {
                return new System.IntPtr(this.RootNPtr);
            }

            set
            {
                this.ReplaceNPtr(((global::MbPrecision*)(value.ToPointer())), false, false);
            }
        }
    }

    public abstract partial class SphericalStampPartsResultBase : System.IDisposable
    {
        /// <summary>
        /// Native spherical-stamp parts result; null means empty.
        /// </summary>
        private unsafe _C3D.MbSphericalStampPartsResult* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes through Module1.DeleteMbSphericalStampPartsResult only when owned and non-null,
        /// always nulling the pointer.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbSphericalStampPartsResult(m_ptr); m_ptr = null; }

        protected unsafe _C3D.MbSphericalStampPartsResult* RootNPtr
        {
            get
            {
                return this.m_ptr;
            }
        }

        protected unsafe _C3D.MbSphericalStampPartsResult* RootNRef
        {
            get
            {
                return this.m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            get
            {
                return this.m_pointerOwner;
            }
        }

        /// <summary>
        /// Stores pointer and ownership unchecked.
        /// </summary>
        protected unsafe SphericalStampPartsResultBase(_C3D.MbSphericalStampPartsResult* ptr, bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        /// <summary>
        /// Frees an owned object if Dispose was skipped.
        /// </summary>
        ~SphericalStampPartsResultBase()
        {
            this.TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Old object freed first only when requested and owned.
        /// </summary>
        internal unsafe void ReplaceNPtr(_C3D.MbSphericalStampPartsResult* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Same release in both branches.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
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
        /// Frees, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Pointer access only, created from an existing native pointer.
    /// </summary>
    public class MbSphericalStampPartsResult : BelneNor.SphericalStampPartsResultBase
    {
        internal unsafe _C3D.MbSphericalStampPartsResult* NPtr
        {
            get
            {
                return this.RootNPtr;
            }
        }

        internal unsafe _C3D.MbSphericalStampPartsResult* NRef
        {
            get
            {
                return this.RootNPtr;
            }
        }

        public unsafe System.IntPtr MPtr
        {
            get
            {
                return new System.IntPtr(this.RootNPtr);
            }

            // Attaches as non-owned.
            set
            {
                this.ReplaceNPtr(((_C3D.MbSphericalStampPartsResult*)(value.ToPointer())), false, false);
            }
        }

        internal unsafe MbSphericalStampPartsResult(_C3D.MbSphericalStampPartsResult* ptr, bool pointerOwner) : 
                base(ptr, pointerOwner)
        {
        }
    }

    public abstract partial class Bends3DLinesParamsBase : System.IDisposable
    {
        /// <summary>
        /// Native bends-3D-lines parameters object; null means empty.
        /// </summary>
        private unsafe _C3D.MbBends3DLinesParams* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes through Module1.DeleteMbBends3DLinesParams only when owned and non-null; clears
        /// the pointer in all cases.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbBends3DLinesParams(m_ptr); m_ptr = null; }

        protected unsafe _C3D.MbBends3DLinesParams* RootNPtr
        {
            get
            {
                return this.m_ptr;
            }
        }

        protected unsafe _C3D.MbBends3DLinesParams* RootNRef
        {
            get
            {
                return this.m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            get
            {
                return this.m_pointerOwner;
            }
        }

        /// <summary>
        /// Frees an owned object that was never disposed.
        /// </summary>
        ~Bends3DLinesParamsBase()
        {
            this.TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Frees the current object first only when needDeleteExistingObj is true and it is owned.
        /// </summary>
        internal unsafe void ReplaceNPtr(_C3D.MbBends3DLinesParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Disposal and finalization release the same way.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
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
        /// Frees, then suppresses the finalizer.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stores pointer and ownership unchecked; it sits after Dispose here, but behaves like the
        /// other base constructors.
        /// </summary>
        protected unsafe Bends3DLinesParamsBase(_C3D.MbBends3DLinesParams* ptr, bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }
    }

    /// <summary>
    /// Thin concrete wrapper; its only constructor is internal.
    /// </summary>
    public class MbBends3DLinesParams : BelneNor.Bends3DLinesParamsBase
    {
        /// <summary>
        /// Passes the pointer and ownership straight to the base.
        /// </summary>
        internal unsafe MbBends3DLinesParams(_C3D.MbBends3DLinesParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe _C3D.MbBends3DLinesParams* NPtr
        {
            get
            {
                return this.RootNPtr;
            }
        }

        internal unsafe _C3D.MbBends3DLinesParams* NRef
        {
            get
            {
                return this.RootNPtr;
            }
        }

        public unsafe System.IntPtr MPtr
        {
            get
            {
                return new System.IntPtr(this.RootNPtr);
            }

            // Attaches as non-owned; the previous object is not freed.
            set
            {
                this.ReplaceNPtr(((_C3D.MbBends3DLinesParams*)(value.ToPointer())), false, false);
            }
        }
    }

    public abstract partial class Bends3DLinesResultBase : System.IDisposable
    {
        /// <summary>
        /// Native result pointer typed with the global-namespace type rather than a _C3D one; null
        /// means empty.
        /// </summary>
        private unsafe global::MbBends3DLinesResult* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes through Module1.DeleteMbBends3DLinesResult only when owned and non-null, then
        /// clears the pointer.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbBends3DLinesResult(m_ptr); m_ptr = null; }

        protected unsafe global::MbBends3DLinesResult* RootNPtr
        {
            get
            {
                return this.m_ptr;
            }
        }

        protected unsafe global::MbBends3DLinesResult* RootNRef
        {
            get
            {
                return this.m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            get
            {
                return this.m_pointerOwner;
            }
        }

        /// <summary>
        /// Pointer and ownership stored as passed.
        /// </summary>
        protected unsafe Bends3DLinesResultBase(global::MbBends3DLinesResult* ptr, bool pointerOwner)
        {
            this.m_ptr = ptr;
            this.m_pointerOwner = pointerOwner;
        }

        /// <summary>
        /// Frees an owned object left undisposed.
        /// </summary>
        ~Bends3DLinesResultBase()
        {
            this.TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Frees the old object first only when requested and owned.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbBends3DLinesResult* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                this.TryDeleteNObj();
            }

            this.m_ptr = newPtr;
            this.m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Both branches release identically.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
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
        /// Frees, then suppresses finalization so the finalizer won't repeat the work.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
