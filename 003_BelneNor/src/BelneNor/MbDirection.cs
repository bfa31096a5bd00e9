/*
 * Managed face of a native MbDirection. Each method passes RootNPtr, and the RootNPtr of any
 * MbDirection argument, to a Module1 function and returns that function's result unchanged.
 * Instance methods call GC.KeepAlive(this) after the native call so the finalizer cannot free the
 * native object while the call is still using it. The wrapper either owns its pointer or only
 * views it; this is set by the pointerOwner flag or by assigning MPtr, which attaches without
 * ownership.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// Направление с кэшированием абсолютного угла
    public partial class MbDirection : DirectionWrapper
    {
        /// <summary>
        /// Internal constructor: code in the assembly decides whether disposal frees ptr.
        /// </summary>
        internal unsafe MbDirection(global::MbDirection* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
        unsafe internal global::MbDirection* NPtr { get { return RootNPtr; } }

        unsafe internal global::MbDirection* NRef { get { return RootNPtr; } }

        public IntPtr MPtr
        {
            get
            {
                unsafe
                {
                    return (IntPtr)(void*)RootNPtr;
                }                
            }
            set
            {
                unsafe
                {
                    // The earlier native object is not released; only the reference changes, and
                    // the new pointer is never freed by this wrapper.
                    ReplaceNPtr((global::MbDirection*)value.ToPointer(), false, false);
                }
            }
        }

        /// <summary>
        /// Reads and writes the first double stored at the native address, so it relies on that
        /// field being at offset zero; on an empty wrapper the dereference fails.
        /// </summary>
        unsafe public double XComponent { get { return *(double*)RootNPtr; } set { *(double*)RootNPtr = value; } }

        /// Поворот (накладывает поворот)
        unsafe public void Rotate(MbDirection angle)
        {
            // Only this wrapper is kept alive here, not angle, so the caller must keep the
            // argument reachable until the call returns.
            Module1.qhx(RootNPtr, angle.RootNPtr);
            GC.KeepAlive(this);
        }

        unsafe public void Rotate(double angle)
        {
            // Same native entry as the MbDirection overload, here given the angle as a plain
            // double.
            Module1.qhx(RootNPtr, angle);
            GC.KeepAlive(this);
        }

        /// Преобразования (накладывает преобразования)
        unsafe public void Transform(MbMatrix matr)
        {
            // Only this wrapper is kept alive, so matr must stay reachable until the call returns.
            Module1.qhw(RootNPtr, matr.NPtr);
            GC.KeepAlive(this);
        }

        /// Узнать угол направления
        unsafe public double DirectionAngle()
        {
            double sharpResult = default;
            // The angle comes straight from native code, with no range or unit conversion here.
            sharpResult = Module1.qhv(RootNPtr);
            GC.KeepAlive(this);
            return sharpResult;
        }

        /// Расчитать направление по двум точкам
        unsafe public void Calculate(MbCartPoint from, MbCartPoint to)
        {
            // from and to are passed as their native pointers; this method does not keep either
            // point wrapper alive.
            Module1.qhy(RootNPtr, from.NPtr, to.NPtr);
            GC.KeepAlive(this);
        }

        /// Нормализовать
        unsafe public void Normalize()
        {
            // Modifies the native object in place and returns nothing.
            Module1.qia(RootNPtr);
            GC.KeepAlive(this);
        }

        /// Повернуть на 90 градусов (перпендикулярное направление)
        unsafe public void Perpendicular()
        {
            // Changes this direction in place instead of returning a new one.
            Module1.qhs(RootNPtr);
            GC.KeepAlive(this);
        }

        /// ==
        [return: MarshalAs(UnmanagedType.U1)]
        static unsafe public bool operator == (MbDirection left, MbDirection right)
        {
            // A null operand is compared by reference; otherwise native code decides.
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return ReferenceEquals(left, right);
            // Both operands are non-null here, so their pointers go straight to qhr.
            return
                Module1.qhr(
                    left.RootNPtr
                    , right.RootNPtr
                );
        }

        /// Равно
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool Equal(MbDirection other)
        {
            // Equal has no null guard, so other must be non-null or reading other.RootNPtr throws.
            bool sharpResult = default;
            sharpResult = Module1.qhq(RootNPtr, other.RootNPtr);
            GC.KeepAlive(this);
            return sharpResult;
        }

        /// !=
        [return: MarshalAs(UnmanagedType.U1)]
        static unsafe public bool operator != (MbDirection left, MbDirection right)
        {
            // Mirrors operator ==: a null operand compares unequal unless both are null. For
            // example, null != x gives true and null != null gives false; otherwise qhp decides.
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return !ReferenceEquals(left, right);
            return
                Module1.qhp(
                    left.RootNPtr
                    , right.RootNPtr
                );
        }

        /// Инвертировать
        unsafe public void Invert()
        {
            Module1.qhm(RootNPtr);
            GC.KeepAlive(this);
        }

        /// Скалярное произведение
        static unsafe public double operator * (MbDirection left, MbDirection right)
        {
            // No null guard here: both operands must be non-null, because reading RootNPtr from a
            // null reference throws NullReferenceException.
            return
                Module1.qhl(
                    left.RootNPtr
                    , right.RootNPtr
                );
        }

        /// Векторное произведение
        static unsafe public double operator | (MbDirection left, MbDirection right)
        {
            // Returns the double from qhk and has the same non-null requirement on both operands.
            return
                Module1.qhk(
                    left.RootNPtr
                    , right.RootNPtr
                );
        }

        /// Инициализация
        unsafe public void Init(MbDirection source)
        {
            // Copies from source's native object, so source must be non-null.
            Module1.qhj(RootNPtr, source.RootNPtr);
            GC.KeepAlive(this);
        }

        unsafe public void Init(double xx, double yy)
        {
            // Same native name as the copy overload, given two raw components instead of another
            // direction.
            Module1.qhj(RootNPtr, xx, yy);
            GC.KeepAlive(this);
        }

        /// Установить из абсолютного угла
        unsafe public void Set(double angle)
        {
            // The angle is passed unchanged; native code decides how it is read.
            Module1.qhi(RootNPtr, angle);
            GC.KeepAlive(this);
        }

        /// взаимное положение двух направлений В плоскости XY
        unsafe public int Relative(MbDirection other)
        {
            int sharpResult = default;
            // The int from qhh is returned as it is, with no mapping to named values.
            sharpResult = Module1.qhh(RootNPtr, other.RootNPtr);
            GC.KeepAlive(this);
            return sharpResult;
        }

        /// Сравнение с точностью
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool IsSame(MbDirection other, double accuracy)
        {
            bool sharpResult = default;
            // accuracy is forwarded unchanged as the tolerance of the comparison.
            sharpResult = Module1.qhd(RootNPtr, other.RootNPtr, accuracy);
            GC.KeepAlive(this);
            return sharpResult;
        }
    }
}
