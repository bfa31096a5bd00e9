/*
 * Wraps a signed 64-bit pointer difference in a value struct that converts to and from int and
 * long and compares against long, int, uint and itself. All operators work on the public Value
 * field. The long constructor rejects values above a limit read from a native routine, and
 * narrowing to int checks only the upper bound.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace TelvoVel
{
    /// <summary>
    /// Value is public and mutable; a default instance holds zero.
    /// </summary>
    public struct PtrDiffT
    {
        public Int64 Value;

        /// <summary>
        /// Any int fits, so no check is made.
        /// </summary>
        public PtrDiffT(int v)
        {
            Value = v;
        }
        public PtrDiffT(Int64 v)
        {
            Value = 0L;
            // The limit comes from Module1.LongMaxValue at each call, not from long.MaxValue; an
            // argument above it throws before Value is set.
            if (v > Module1.LongMaxValue())
            {
                throw new System.OverflowException("The argument exceeds Int32.MaxValue");
            }
            Value = v;
        }
        /// <summary>
        /// These report the full long range, independent of the native limit used by the
        /// constructor.
        /// </summary>
        public static long MinValue
        {
            get
            {
                return long.MinValue;
            }
        }

        public static long MaxValue
        {
            get
            {
                return long.MaxValue;
            }
        }

        /// <summary>
        /// A fixed 8 matching the long field.
        /// </summary>
        public static ushort SizeInBytes
        {
            get
            {
                return 8;
            }
        }
        /// <summary>
        /// Only the upper bound is checked: 3000000000 throws. -3000000000 is below int.MinValue
        /// yet passes, and in the default unchecked context it keeps its low 32 bits and becomes
        /// 1294967296.
        /// </summary>
        static public implicit operator int(PtrDiffT v)
        {
            Int64 w = v.Value;
            if (w > int.MaxValue)
            {
                throw new System.OverflowException("The argument exceeds Int32.MaxValue");
            }
            return (int)w;
        }
        /// <summary>
        /// Goes through the long constructor, so the native upper limit applies to implicit
        /// conversions from long too.
        /// </summary>
        static public implicit operator PtrDiffT(Int64 v)
        {
            if (v > long.MaxValue)
            {
                throw new System.OverflowException("The argument exceeds Int32.MaxValue");
            }
            return new PtrDiffT(v);
        }
        /// <summary>
        /// Sets the field directly, skipping the constructor's check.
        /// </summary>
        static public implicit operator PtrDiffT(int v)
        {
            PtrDiffT retval;
            retval.Value = v;
            return retval;
        }
        static public implicit operator long(PtrDiffT v)
        {
            return v.Value;
        }
        /// <summary>
        /// Results are marshaled as one-byte bools; each comparison is a plain signed 64-bit
        /// comparison.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(PtrDiffT l, long rv)
        {
            return l.Value == rv;
        }
        /// <summary>
        /// The uint operand widens to long, so every uint compares exactly: 4000000000u equals a
        /// PtrDiffT holding 4000000000.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(UInt32 lv, PtrDiffT r)
        {
            return lv == r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(PtrDiffT l, int rv)
        {
            return l.Value == rv;
        }
        /// <summary>
        /// Two PtrDiffT values compare by Value alone.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(PtrDiffT l, PtrDiffT r)
        {
            return l.Value == r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(PtrDiffT l, long rv)
        {
            return l.Value != rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(UInt32 lv, PtrDiffT r)
        {
            return lv != r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(PtrDiffT l, int rv)
        {
            return l.Value != rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(PtrDiffT l, PtrDiffT r)
        {
            return l.Value != r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(PtrDiffT l, long rv)
        {
            return l.Value < rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(UInt32 lv, PtrDiffT r)
        {
            return lv < r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(PtrDiffT l, int rv)
        {
            return l.Value < rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(PtrDiffT l, PtrDiffT r)
        {
            return l.Value < r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(PtrDiffT l, long rv)
        {
            return l.Value <= rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(UInt32 lv, PtrDiffT r)
        {
            return lv <= r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(PtrDiffT l, int rv)
        {
            return l.Value <= rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(PtrDiffT l, PtrDiffT r)
        {
            return l.Value <= r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(PtrDiffT l, long rv)
        {
            return l.Value > rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(UInt32 lv, PtrDiffT r)
        {
            return lv > r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(PtrDiffT l, int rv)
        {
            return l.Value > rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(PtrDiffT l, PtrDiffT r)
        {
            return l.Value > r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >=(PtrDiffT l, long rv)
        {
            return l.Value >= rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >=(UInt32 lv, PtrDiffT r)
        {
            return lv >= r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >=(PtrDiffT l, int rv)
        {
            return l.Value >= rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >=(PtrDiffT l, PtrDiffT r)
        {
            return l.Value >= r.Value;
        }
    }
}
