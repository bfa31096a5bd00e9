/*
 * Wraps native parameter objects for traverse directions, pairs of traverses, merging flags,
 * boolean-operation flags and duplication templates. The abstract bases here each hold a raw
 * native pointer and an ownership flag, implement IDisposable, and route cleanup through
 * TryDeleteNObj. Public members forward to short-named native routines, passing the root pointer,
 * then call GC.KeepAlive so the wrapper stays reachable until the call returns. Sub-objects such
 * as an offset, a normal or a left traverse are wrapped on first request and cached without
 * ownership. Assigning MPtr swaps in a new address without ownership and, where caches exist,
 * clears them so they are rebuilt from the new object.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
    using static Module1;

    // Direction oriented to traverse.
    public sealed class MbTraverse : TraverseHandleBase {
        /// <summary>
        /// Cache filled by GetOffset. A null value means "build on next request", so clearing it
        /// from outside only forces a fresh non-owning wrapper.
        /// </summary>
        public MbVector3D m_offset;
        /// <summary>
        /// Cache filled by GetNormal. It follows the same null-means-rebuild rule as m_offset.
        /// </summary>
        public MbVector3D m_normal;

        /// <summary>
        /// NPtr and NRef return the same root pointer. Neither hands over ownership, so callers
        /// must not delete through them.
        /// </summary>
        internal unsafe global::MbTraverse* NPtr => RootNPtr;
        internal unsafe global::MbTraverse* NRef => RootNPtr;

        /// <summary>
        /// Exposes the root address as an integer so it can be handed to another wrapper or to
        /// interop code.
        /// </summary>
        public unsafe nint MPtr {
            get {
                nint __tmp_res = new System.IntPtr(RootNPtr);
                return __tmp_res;
            }
            set {
                // The adopted pointer is never owned here and the previous object is not deleted.
                // For example, assigning 0 makes the wrapper empty and leaves any earlier native
                // object alive.
                ReplaceNPtr((global::MbTraverse*)value.ToPointer(), isPointerOwner: false, needDeleteExistingObj: false);
                // Both caches point into the old native object, so they are dropped. The next
                // GetOffset or GetNormal then wraps parts of the new object.
                m_offset = null;
                m_normal = null;
            }
        }

        /// <summary>
        /// When pointerOwner is true, the base's cleanup treats the native object as belonging to
        /// this wrapper. When it is false, the object is only borrowed.
        /// </summary>
        internal unsafe MbTraverse(global::MbTraverse* ptr, bool pointerOwner)
          : base(ptr, pointerOwner) {
        }

        // Initialize.
        public unsafe void Init(MbVector3D offset, MbVector3D normal) {
            // If offset or normal is null, reading NPtr throws NullReferenceException before mkr
            // runs, so the native object is left untouched. mkr always receives the root, then
            // offset, then normal, whichever pointer is read first.
            global::MbVector3D* arg_offset_NPtr_0;
            global::MbVector3D* arg_normal_NPtr_0 = normal.NPtr;
            arg_offset_NPtr_0 = offset.NPtr;
            mkr(RootNPtr, arg_offset_NPtr_0, arg_normal_NPtr_0);
            // Keeps this wrapper reachable until mkr has returned, so the root pointer it passed
            // cannot be cleaned up mid-call.
            GC.KeepAlive(this);
        }

        public unsafe MbVector3D GetOffset() {
            // The offset wrapper is created once and cached. It does not own the native vector and
            // is only valid while this traverse lives. A later MPtr assignment resets it.
            if (null == m_offset) {
                // The local copy shadows the property, so the root address is read once for the
                // call that follows.
                global::MbTraverse* RootNPtr = this.RootNPtr;
                // pointerOwner: false means disposing the returned vector never deletes memory
                // that belongs to the traverse.
                m_offset = new MbVector3D(mkq(RootNPtr), pointerOwner: false);
            }
            GC.KeepAlive(this);
            return m_offset;
        }

        public unsafe MbVector3D GetNormal() {
            if (null == m_normal) {
                global::MbTraverse* RootNPtr = this.RootNPtr;
                // Same lazy, non-owning pattern as GetOffset, but the pointer comes from
                // TraverseNormal. Repeated calls return the same wrapper object.
                m_normal = new MbVector3D(TraverseNormal(RootNPtr), pointerOwner: false);
            }
            GC.KeepAlive(this);
            return m_normal;
        }

        // Reverse the direction normalily.
        public unsafe void InvertNormal() {
            // Works on the native object in place. The cached m_normal wrapper is not rebuilt, and
            // it keeps the address it was given.
            mlb(RootNPtr);
            GC.KeepAlive(this);
        }

        // Leave no offset/normal directions.
        public unsafe void SetZero() {
            // Leaves both caches as they are. Existing offset and normal wrappers keep their
            // addresses after mla runs.
            mla(RootNPtr);
            GC.KeepAlive(this);
        }
    }

    public abstract partial class TwoTraversesBase : IDisposable {
        /// <summary>
        /// A null value marks an empty wrapper, which IsEmptyWrapper reports.
        /// </summary>
        private unsafe global::MbTwoTraverses* m_ptr;
        /// <summary>
        /// Decides whether this wrapper's cleanup is responsible for the native object.
        /// </summary>
        private bool m_pointerOwner;

        protected unsafe global::MbTwoTraverses* RootNPtr => m_ptr;
        protected unsafe global::MbTwoTraverses* RootNRef => m_ptr;
        internal bool IsPointerOwner => m_pointerOwner;

        /// <summary>
        /// Stores the arguments without checks. A null ptr is accepted and yields an empty wrapper.
        /// </summary>
        protected unsafe TwoTraversesBase(global::MbTwoTraverses* ptr, bool pointerOwner) {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        private void OnDestroy() {
            TryDeleteNObj();
        }

        private void OnFinalize() {
            TryDeleteNObj();
        }

        /// <summary>
        /// Reports true after construction with null or after MPtr is set to 0.
        /// </summary>
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// TryDeleteNObj runs before m_ptr and m_pointerOwner change, so it acts on the old pointer
        /// and its old ownership. Assigning first would aim the deletion at the new object.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbTwoTraverses* newPtr, bool isPointerOwner, bool needDeleteExistingObj) {
            if (needDeleteExistingObj) {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                TryDeleteNObj();
            } else {
                TryDeleteNObj();
            }
        }

        /// <summary>
        /// After Dispose(true), GC.SuppressFinalize tells the runtime to skip this object's
        /// finalizer, so cleanup is not requested a second time.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public sealed class MbTwoTraverses : TwoTraversesBase {
        /// <summary>
        /// m_left and m_right cache the wrappers built by GetLeft and GetRight. Null means "not
        /// built yet".
        /// </summary>
        public MbTraverse m_left;
        public MbTraverse m_right;

        internal unsafe global::MbTwoTraverses* NPtr => RootNPtr;
        internal unsafe global::MbTwoTraverses* NRef => RootNPtr;

        public unsafe nint MPtr {
            get {
                nint __tmp_res = new System.IntPtr(RootNPtr);
                return __tmp_res;
            }
            set {
                // Borrows the new address without deleting the previous object, then drops both
                // cached traverses so they are rebuilt from the new pair.
                ReplaceNPtr((global::MbTwoTraverses*)value.ToPointer(), isPointerOwner: false, needDeleteExistingObj: false);
                m_left = null;
                m_right = null;
            }
        }

        public unsafe MbTraverse GetLeft() {
            if (null == m_left) {
                global::MbTwoTraverses* RootNPtr = this.RootNPtr;
                // The left traverse wrapper does not own its pointer, so disposing it leaves the
                // pair intact.
                m_left = new MbTraverse(mkx(RootNPtr), pointerOwner: false);
            }
            GC.KeepAlive(this);
            return m_left;
        }

        public unsafe MbTraverse GetRight() {
            if (null == m_right) {
                global::MbTwoTraverses* RootNPtr = this.RootNPtr;
                // Mirrors GetLeft, using mkw for the right side. The result is cached until MPtr
                // is reassigned.
                m_right = new MbTraverse(mkw(RootNPtr), pointerOwner: false);
            }
            GC.KeepAlive(this);
            return m_right;
        }

        // Swap the left and the right traverse directions
        public unsafe void Swap() {
            // The cached m_left and m_right wrappers are not exchanged or cleared here. They keep
            // the addresses they obtained before mkv ran.
            mkv(RootNPtr);
            GC.KeepAlive(this);
        }

        // Reverse both directions normalily.
        public unsafe void InvertNormals() {
            // Cached side wrappers are kept. The result is whatever mku leaves in the native
            // objects they point to.
            mku(RootNPtr);
            GC.KeepAlive(this);
        }

        // Zero out both traverse directions.
        public unsafe void SetZero() {
            // Same cache rule as Swap and InvertNormals. Only the MPtr setter resets the cached
            // sides.
            mkt(RootNPtr);
            GC.KeepAlive(this);
        }
    }

    public abstract partial class MergingFlagsBase : IDisposable {
        /// <summary>
        /// Null means this flags wrapper is empty. The same base pattern is used for each native
        /// flag type in this file.
        /// </summary>
        private unsafe global::MbMergingFlags* m_ptr;
        private bool m_pointerOwner;

        /// <summary>
        /// Protected access lets derived wrappers pass the pointer to native routines without
        /// exposing it publicly, except through MPtr.
        /// </summary>
        protected unsafe global::MbMergingFlags* RootNPtr => m_ptr;
        protected unsafe global::MbMergingFlags* RootNRef => m_ptr;
        internal bool IsPointerOwner => m_pointerOwner;

        protected unsafe MergingFlagsBase(global::MbMergingFlags* ptr, bool pointerOwner) {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        private void OnDestroy() {
            TryDeleteNObj();
        }

        private void OnFinalize() {
            TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Deletion, when requested, uses the current pointer and ownership before they are
        /// overwritten.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbMergingFlags* newPtr, bool isPointerOwner, bool needDeleteExistingObj) {
            if (needDeleteExistingObj) {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                TryDeleteNObj();
            } else {
                TryDeleteNObj();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    // Flags for merging faces and edges.
	public class MbMergingFlags : MergingFlagsBase {
        /// <summary>
        /// Both accessors return the root pointer unchanged and transfer no ownership.
        /// </summary>
        internal unsafe global::MbMergingFlags* NPtr => RootNPtr;
        internal unsafe global::MbMergingFlags* NRef => RootNPtr;

        public unsafe nint MPtr {
            get {
                nint __tmp_res = new System.IntPtr(RootNPtr);
                return __tmp_res;
            }
            set {
                // Borrows the new address. This class keeps no cached sub-objects, so nothing else
                // needs to be reset.
                ReplaceNPtr((global::MbMergingFlags*)value.ToPointer(), isPointerOwner: false, needDeleteExistingObj: false);
            }
        } // End of property.

        // Creator.
        internal unsafe MbMergingFlags(global::MbMergingFlags* ptr, bool pointerOwner)
          : base(ptr, pointerOwner) {
		}

        /// <summary>
        /// Set-only: this wrapper offers no way to read the value back.
        /// </summary>
        public unsafe bool mergeFaces {
            set {
                mmg(RootNPtr, value);
                GC.KeepAlive(this);
            } // End of 'set' accessor.
        } // End of property.

        /// <summary>
        /// Also set-only, forwarding the value to mmf.
        /// </summary>
        public unsafe bool mergeEdges {
            set {
                mmf(RootNPtr, value);
                GC.KeepAlive(this);
            } // End of 'set' accessor.
        } // End of property.
    } // End of class.

    public abstract partial class BooleanFlagsBase : IDisposable {
        /// <summary>
        /// Null means this boolean-flags wrapper is empty.
        /// </summary>
        private unsafe global::MbBooleanFlags* m_ptr;
        private bool m_pointerOwner;

        protected unsafe global::MbBooleanFlags* RootNPtr => m_ptr;
        protected unsafe global::MbBooleanFlags* RootNRef => m_ptr;
        internal bool IsPointerOwner => m_pointerOwner;

        protected unsafe BooleanFlagsBase(global::MbBooleanFlags* ptr, bool pointerOwner) {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        private void OnDestroy() {
            TryDeleteNObj();
        }

        private void OnFinalize() {
            TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// The order matches the other bases: delete the old object first if asked, then adopt the
        /// new pointer and ownership.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbBooleanFlags* newPtr, bool isPointerOwner, bool needDeleteExistingObj) {
            if (needDeleteExistingObj) {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                TryDeleteNObj();
            } else {
                TryDeleteNObj();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    // Флаги булевой операции.
	public class MbBooleanFlags : BooleanFlagsBase {
        /// <summary>
        /// Returns the same root pointer as NRef and MPtr.
        /// </summary>
        internal unsafe global::MbBooleanFlags* NPtr => RootNPtr;
        internal unsafe global::MbBooleanFlags* NRef => RootNPtr;

        public unsafe nint MPtr {
            get {
                nint __tmp_res = new System.IntPtr(RootNPtr);
                return __tmp_res;
            }
            set {
                // Adopting an address here never takes ownership, so disposing this wrapper
                // afterwards does not delete the adopted object.
                ReplaceNPtr((global::MbBooleanFlags*)value.ToPointer(), isPointerOwner: false, needDeleteExistingObj: false);
            }
        } // End of property.

        // Creator.
        internal unsafe MbBooleanFlags(global::MbBooleanFlags* ptr, bool pointerOwner)
		  : base(ptr, pointerOwner) {
		}

		// Инициализировать параметры для булевой операции.
		public unsafe void InitBoolean(bool closed, [MarshalAs(UnmanagedType.U1)] bool allowNonIntersecting) {
            // Both arguments go to mmd in the order closed, allowNonIntersecting. The wrapper
            // itself keeps no copy of them.
            mmd(RootNPtr, closed, allowNonIntersecting);
            GC.KeepAlive(this);
        }

		// Инициализировать параметры для вырезания.
		public unsafe void InitCutting(bool closed, [MarshalAs(UnmanagedType.U1)] bool allowNonIntersecting) {
            // Takes the same arguments as InitBoolean but forwards them to mmc instead of mmd.
            mmc(RootNPtr, closed, allowNonIntersecting);
            GC.KeepAlive(this);
        }

        // Параметры объединения граней.
        public unsafe bool mergeFaces {
            get {
                // Each read asks the native object again, so the value always reflects the latest
                // native state, not a managed copy.
                bool nc_mmb_result = mmb(RootNPtr);
                GC.KeepAlive(this);
                return nc_mmb_result;
            }
            set {
                mma(RootNPtr, value);
                GC.KeepAlive(this);
            } // End of 'set' accessor.
        } // End of property.

        // Параметры объединения рёбер.
        public unsafe bool mergeEdges {
            get {
                // Each read queries mlz afresh, with no caching on the managed side.
                bool nc_mlz_result = mlz(RootNPtr);
                GC.KeepAlive(this);
                return nc_mlz_result;
            }
            set {
                // The value goes straight to mly. The matching getter reads it back through mlz.
                mly(RootNPtr, value);
                GC.KeepAlive(this);
            } // End of 'set' accessor.
        } // End of property.

        /// <summary>
        /// Read-only here, with no setter offered. Its value comes only from the native side, for
        /// example after InitBoolean or InitCutting.
        /// </summary>
        public unsafe bool doClosed {
            get {
                bool nc_mlx_result = mlx(RootNPtr);
                GC.KeepAlive(this);
                return nc_mlx_result;
            }
        } // End of property.

        // Проверять ли взаимное нахождения "внутри" пар   контуров на ребре одного  тела исходных примитивов.
        public unsafe bool checkEnclosure {
            // Each read queries mlw afresh.
            get {
                bool nc_mlw_result = mlw(RootNPtr);
                GC.KeepAlive(this);
                return nc_mlw_result;
            }
            set {
                // The setter uses mlv, while the getter uses mlw.
                mlv(RootNPtr, value);
                GC.KeepAlive(this);
            }
        } // End of property.

        // Разрешить ли выполнять буленову операцию между не пересекающимися примитивами?
        public unsafe bool allowNonIntersecting {
            get {
                // The result is read from mlu each time.
                bool nc_mlu_result = mlu(RootNPtr);
                GC.KeepAlive(this);
                return nc_mlu_result;
            }
            set {
                // Stored through mlt. It can also be supplied through the allowNonIntersecting
                // argument of InitBoolean or InitCutting.
                mlt(RootNPtr, value);
                GC.KeepAlive(this);
            }
        } // End of property.

        /// <summary>
        /// Read-only, like doClosed. It can only be changed indirectly through the native calls.
        /// </summary>
        public unsafe bool isCutting {
            get {
                bool nc_mls_result = mls(RootNPtr);
                GC.KeepAlive(this);
                return nc_mls_result;
            }
        } // End of property.

        // Исправлять ли рёбра оболочек исходных примитивов?
        public unsafe bool repairShellEdges {
            // Set-only: this wrapper gives no way to read back whether repair was requested.
            set {
                mlr(RootNPtr, value);
                GC.KeepAlive(this);
            } // End of 'set' accessor.
        } // End of property.
    } // End of class.

    public abstract partial class DuplicationMeshValuesBase : IDisposable {
        /// <summary>
        /// Null means this mesh-template wrapper is empty.
        /// </summary>
        private unsafe global::DuplicationMeshValues* m_ptr;
        private bool m_pointerOwner;

        protected unsafe global::DuplicationMeshValues* RootNPtr => m_ptr;
        protected unsafe global::DuplicationMeshValues* RootNRef => m_ptr;
        internal bool IsPointerOwner => m_pointerOwner;

        protected unsafe DuplicationMeshValuesBase(global::DuplicationMeshValues* ptr, bool pointerOwner) {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        private void OnDestroy() {
            TryDeleteNObj();
        }

        private void OnFinalize() {
            TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// With needDeleteExistingObj false, as every MPtr setter in this file passes, the old
        /// object is simply released from this wrapper without deletion.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::DuplicationMeshValues* newPtr, bool isPointerOwner, bool needDeleteExistingObj) {
            if (needDeleteExistingObj) {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                TryDeleteNObj();
            } else {
                TryDeleteNObj();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    // Шаблон для дублирования по сетке
	public sealed class DuplicationMeshValues : DuplicationMeshValuesBase, IDuplicationValues {
        internal unsafe global::DuplicationMeshValues* NPtr => RootNPtr;
        internal unsafe global::DuplicationMeshValues* NRef => RootNPtr;

        public unsafe nint MPtr {
            get {
                nint __tmp_res = new System.IntPtr(RootNPtr);
                return __tmp_res;
            }
            set {
                // Borrows the new address without deleting the previous one. There are no caches
                // here to reset.
                ReplaceNPtr((global::DuplicationMeshValues*)value.ToPointer(), isPointerOwner: false, needDeleteExistingObj: false);
            }
        } // End of property.

        // Creator.
        internal unsafe DuplicationMeshValues(global::DuplicationMeshValues* ptr, bool pointerOwner)
          : base(ptr, pointerOwner) {
		}
		
		// Initialize.
		public unsafe void Init(DuplicationMeshValues other) {
            // A null other throws NullReferenceException here, before mnk is called. The wrapper
            // for other is read directly through its protected root pointer.
            global::DuplicationMeshValues* otherPtr = other.RootNPtr;
            mnk(RootNPtr, otherPtr);
            GC.KeepAlive(this);
        }
		
		// Get a pointer to the basic class.
		public unsafe DuplicationValues* DuplicationValuesNPtr() {
            // A C# pointer cast keeps the address as is and only changes its static type. An empty
            // wrapper therefore yields null, and ownership stays with this wrapper.
            return (DuplicationValues*)RootNPtr;
        }

        public unsafe DuplicationValues* DuplicationValuesNRef() {
            // Gives the same address as DuplicationValuesNPtr.
            return DuplicationValuesNPtr();
        }

        // Установить направление дублирования dir по первой (first = true) или
		// по второй (first = false) оси сетки.
		public unsafe void SetDirection(bool first, MbVector3D dir) {
            // A null dir throws before mni runs. The first flag picks the axis, as in the comment
            // above.
            global::MbVector3D* RootNPtr_0 = dir.NPtr;
            mni(RootNPtr, first, RootNPtr_0);
            GC.KeepAlive(this);
        }

        // Получить направление дублирования dir по первой (first = true) или
		// второй (first = false) оси сетки.
        public unsafe void GetDirection(bool first, MbVector3D dir) {
            // Nothing is returned. Any result has to arrive through the native object behind dir,
            // so the caller must supply an existing vector.
            global::MbVector3D* out_ = dir.NPtr;
            mnh(RootNPtr, first, out_);
            GC.KeepAlive(this);
        }
        
        // Установить шаг дублирования step первой (first = true) или второй (first = false) оси сетки.
        public unsafe void SetStep(bool first, double step) {
            // step is forwarded unchecked. Any range rules for it are enforced only on the native
            // side, if at all.
            mng(RootNPtr, first, step);
            GC.KeepAlive(this);
        }

        // Установить число дубликатов вдоль первой (first = true) или второй (first = false) оси сетки.
        public unsafe void SetNumStep(bool first, uint num) {
            // Because the type is uint, negative counts cannot be passed. A value such as 3 goes
            // to mne unchanged.
            mne(RootNPtr, first, num);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Both directions go straight to the native object, with no managed copy kept.
        /// </summary>
        public unsafe bool Polar {
            get {
                bool nc_mnc_result = mnc(RootNPtr);
                GC.KeepAlive(this);
                return nc_mnc_result;
            }
            set {
                mnb(RootNPtr, value);
                GC.KeepAlive(this);
            }
        } // End of property.

        /// <summary>
        /// Read-only, queried from mna each time.
        /// </summary>
        public unsafe bool IsAlongAxis {
            get {
                bool nc_mna_result = mna(RootNPtr);
                GC.KeepAlive(this);
                return nc_mna_result;
            }
        } // End of property.

        public unsafe MbCartPoint3D Center {
            get {
                // Obtains a fresh block from lvi(24uL) to receive the point. Its address becomes
                // lhs.
                global::MbCartPoint3D* lhs = (global::MbCartPoint3D*)lvi(24uL);
                global::MbCartPoint3D* result;
                try {
                    // When lhs is null, mmz is skipped and result stays null, so the returned
                    // wrapper holds a null pointer.
                    result = ((lhs != null) ? mmz(RootNPtr, lhs) : ((global::MbCartPoint3D*)null));
                } catch {
                    // If mmz throws, lhs is passed with &lpl to ___CxxCallUnwindDelDtor, and the
                    // exception is rethrown, so no wrapper is created.
                    ___CxxCallUnwindDelDtor(&lpl, lhs);
                    throw;
                } // End of 'try' block.

                // The new wrapper owns the point, so each read of Center produces a separate
                // object for the caller to dispose.
                MbCartPoint3D __tmp_res = new MbCartPoint3D(result, pointerOwner: true);
                GC.KeepAlive(this);
                return __tmp_res;
            }
            set {
                // A null value throws before mmy is called. The setter does not take ownership of
                // value's pointer.
                global::MbCartPoint3D* RootNPtr_0 = value.NPtr;
                mmy(RootNPtr, RootNPtr_0);
                GC.KeepAlive(this);
            } // End of 'set' accessor.
        } // End of property.
    } // End of class.

    public abstract partial class DuplicationMatrixValuesBase : IDisposable {
        private unsafe global::DuplicationMatrixValues* m_ptr;
        private bool m_pointerOwner;

        protected unsafe global::DuplicationMatrixValues* RootNPtr => m_ptr;
        protected unsafe global::DuplicationMatrixValues* RootNRef => m_ptr;
        internal bool IsPointerOwner => m_pointerOwner;

        protected unsafe DuplicationMatrixValuesBase(global::DuplicationMatrixValues* ptr, bool pointerOwner) {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        private void OnDestroy() {
            TryDeleteNObj();
        }

        private void OnFinalize() {
            TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        internal unsafe void ReplaceNPtr(global::DuplicationMatrixValues* newPtr, bool isPointerOwner, bool needDeleteExistingObj) {
            if (needDeleteExistingObj) {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                TryDeleteNObj();
            } else {
                TryDeleteNObj();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

	// Шаблон для дублирования по матрицам
	public sealed class DuplicationMatrixValues : DuplicationMatrixValuesBase, IDuplicationValues {
        /// <summary>
        /// Returned as is by Matrices. It stays null until something assigns it, and MPtr does not
        /// reset it.
        /// </summary>
        public MbMatrix3D_StdVector m_matrices;

        internal unsafe global::DuplicationMatrixValues* NPtr => RootNPtr;
        internal unsafe global::DuplicationMatrixValues* NRef => RootNPtr;

        public unsafe nint MPtr {
            get {
                nint __tmp_res = new System.IntPtr(RootNPtr);
                return __tmp_res;
            }
            set {
                ReplaceNPtr((global::DuplicationMatrixValues*)value.ToPointer(), isPointerOwner: false, needDeleteExistingObj: false);
            }
        } // End of property.

        // Initialize.
        public unsafe void Init(DuplicationMatrixValues other) {
            // A null other throws before mmw runs. this and other are passed to mmw in that order.
            global::DuplicationMatrixValues* otherPtr = other.RootNPtr;
            mmw(RootNPtr, otherPtr);
            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Returns the stored field without touching native memory.
        /// </summary>
        public MbMatrix3D_StdVector Matrices => m_matrices;

        // Get a pointer to the basic class.
        public unsafe DuplicationValues* DuplicationValuesNPtr() {
            // Same address-preserving cast as in DuplicationMeshValues. An empty wrapper yields
            // null.
            return (DuplicationValues*)RootNPtr;
        }

        public unsafe DuplicationValues* DuplicationValuesNRef() {
            return DuplicationValuesNPtr();
        }
    }

    public abstract partial class DuplicationSolidParamsBase : IDisposable {
        /// <summary>
        /// Null means this solid-parameters wrapper is empty.
        /// </summary>
        private unsafe global::MbDuplicationSolidParams* m_ptr;
        private bool m_pointerOwner;

        protected unsafe global::MbDuplicationSolidParams* RootNPtr => m_ptr;
        protected unsafe global::MbDuplicationSolidParams* RootNRef => m_ptr;
        internal bool IsPointerOwner => m_pointerOwner;

        protected unsafe DuplicationSolidParamsBase(global::MbDuplicationSolidParams* ptr, bool pointerOwner) {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        private void OnDestroy() {
            TryDeleteNObj();
        }

        private void OnFinalize() {
            TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Deletion, when requested, happens before the pointer and ownership flag are overwritten.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbDuplicationSolidParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj) {
            if (needDeleteExistingObj) {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                TryDeleteNObj();
            } else {
                TryDeleteNObj();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    // Параметры выполнения операции дублирования тела
	public sealed class MbDuplicationSolidParams : DuplicationSolidParamsBase {
        internal unsafe global::MbDuplicationSolidParams* NPtr => RootNPtr;
        internal unsafe global::MbDuplicationSolidParams* NRef => RootNPtr;

        public unsafe nint MPtr {
            get {
                nint __tmp_res = new System.IntPtr(RootNPtr);
                return __tmp_res;
            }
            set {
                // Borrows the new address. The previous native object is left in place and no
                // longer tracked by this wrapper.
                ReplaceNPtr((global::MbDuplicationSolidParams*)value.ToPointer(), isPointerOwner: false, needDeleteExistingObj: false);
            }
        } // End of property.
    }
}
