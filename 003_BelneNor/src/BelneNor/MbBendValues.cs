/*
 * Wraps a native MbBendValues pointer so it can be filled, compared and read from managed code.
 * BendValuesBase is split over several partial blocks. It holds the pointer and an ownership flag,
 * and on Dispose it frees the native object through Module1.DeleteMbBendValues only when it owns
 * it. MbBendValues adds the Init overloads and IsSame, which pass RootNPtr to Module1, and
 * Coefficient, which touches native memory directly.
 */
using System;

namespace BelneNor {
    public partial class MbBendValues : BendValuesBase {
        internal unsafe MbBendValues(global::MbBendValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
    }
    public abstract partial class BendValuesBase : System.IDisposable { 
        /// \brief Конструктор.
        protected unsafe BendValuesBase(global::MbBendValues* ptr, bool pointerOwner) {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }

    public abstract partial class BendValuesBase { 
        /// \brief Свойство возвращает множество истина или ложь.
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// With needDeleteExistingObj false, the previous object is not freed even when it was
        /// owned; only the flag passed here decides whether the new pointer is freed later.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbBendValues* newPtr, bool isPointerOwner, bool needDeleteExistingObj) {
            if (needDeleteExistingObj) { TryDeleteNObj(); }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            TryDeleteNObj();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    public abstract partial class BendValuesBase {
        private unsafe global::MbBendValues* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// m_ptr is cleared whether or not it was freed, so a disposed wrapper always reports
        /// IsEmptyWrapper.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbBendValues(m_ptr); m_ptr = null; }
        protected unsafe global::MbBendValues* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbBendValues* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
    }
    public partial class MbBendValues {
        internal unsafe global::MbBendValues* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbBendValues* NRef { get { return RootNPtr; } }
        public unsafe System.IntPtr MPtr {
            get {
                // https://docs.microsoft.com/en-us/dotnet/api/system.intptr.op_explicit
                return new System.IntPtr(RootNPtr);
            }
            // Setting a pointer makes the wrapper non-owning, so Dispose will not free it, and the
            // object held before is not freed either.
            set {
                ReplaceNPtr((global::MbBendValues*)value.ToPointer(), false, false);
            }
        }
    }

    public partial class MbBendValues {
        /// \brief Инициализирует объект по заданным параметрам.
        ///
        /// Метод инициализации параметров режимов ремонта кромок.
        /// \param[in] other Значения параметров скругления.
        public unsafe void Init(MbBendValues other) {
            // Both overloads go through Module1.mvq: this one with another wrapper's pointer, the
            // next with four numbers.
            global::MbBendValues* other_ptr = other.RootNPtr;
            Module1.mvq(RootNPtr, other_ptr);
            System.GC.KeepAlive(this);
        }
        public unsafe void Init(double coef, double rad, double ang, double coneAng) {
            Module1.mvq(RootNPtr, coef, rad, ang, coneAng);
            System.GC.KeepAlive(this);
        }
        /// \brief Проверяет одинаковость двух полноразмерных объектов.
        ///
        /// \param[in] other Значения параметров скругления.
        /// \param[in] accuracy Точность.
        /// \result True если одинаковы, False если не одинаковы.
        public unsafe bool IsSame(MbBendValues other, double accuracy) {
            // The comparison itself, including how accuracy is applied, happens in Module1.mvp,
            // and its result is returned unchanged.
            bool cresult;
            global::MbBendValues* other_ptr = other.RootNPtr;
            cresult = Module1.mvp(RootNPtr, other_ptr, accuracy);
            // GC.KeepAlive keeps this wrapper reachable until the native call has returned.
            System.GC.KeepAlive(this);
            return cresult;
        }
    }

    public partial class MbBendValues {
        public unsafe double Coefficient {
            get {
                // Reads the first eight bytes of the native object as a double; the setter writes
                // the same place.
                return *(double*)RootNPtr;
            }
            set {
                *(double*)RootNPtr = value;
            }
        }
    }
}
