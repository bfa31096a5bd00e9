/*
 * Wraps an unsigned 64-bit size in a value struct that converts to and from uint and ulong and
 * compares against int, uint, ulong and itself through overloaded operators. Every operator works
 * on the single public Value field, so two instances with equal Value behave alike. Narrowing to
 * uint throws when the value does not fit, while widening conversions never do. Comparisons with
 * int do not all treat negative numbers the same way, as the operators below show.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace BelneNor
{
    /// <summary>
    /// Value is public and mutable, and a default instance holds zero.
    /// </summary>
    public struct SizeT
    {
        public ulong Value;

        /// <summary>
        /// A negative int wraps to a large unsigned value: -1 becomes 18446744073709551615, with no
        /// exception in the default unchecked context.
        /// </summary>
        public SizeT(int v)
        {
            Value = (ulong)v;
        }
        public SizeT(uint v)
        {
            Value = v;
        }
        /// <summary>
        /// Stores the argument unchanged as Value.
        /// </summary>
        public SizeT(ulong v)
        {
            Value = 0ul;
            if (v > ulong.MaxValue)
            {
                throw new System.OverflowException("The argument exceeds UInt32.MaxValue");
            }
            Value = v;
        }
        /// <summary>
        /// The uint literal 0 widens to ulong, so this is simply zero.
        /// </summary>
        public static ulong MinValue
        {
            get
            {
                return 0u;
            }
        }

        public static ulong MaxValue
        {
            get
            {
                return ulong.MaxValue;
            }
        }

        /// <summary>
        /// A fixed 8 that matches the size of the ulong field; it is not measured at run time.
        /// </summary>
        public static ushort SizeInBytes
        {
            get
            {
                return 8;
            }
        }
        /// <summary>
        /// Throws OverflowException above uint.MaxValue: 4294967295 converts, 4294967296 throws.
        /// Because the conversion is implicit, the throw can come from an assignment with no
        /// visible cast.
        /// </summary>
        static public implicit operator uint(SizeT v)
        {
            ulong w = v.Value;
            if (w > uint.MaxValue)
            {
                throw new System.OverflowException("The argument exceeds UInt32.MaxValue");
            }
            return (uint)w;
        }
        /// <summary>
        /// Forwards to the ulong constructor, so converting a ulong stores it unchanged.
        /// </summary>
        static public implicit operator SizeT(ulong v)
        {
            if (v > ulong.MaxValue)
            {
                throw new System.OverflowException("The argument exceeds UInt32.MaxValue");
            }
            return new SizeT(v);
        }
        /// <summary>
        /// Sets the field directly without going through a constructor; any uint fits.
        /// </summary>
        static public implicit operator SizeT(uint v)
        {
            SizeT retval;
            retval.Value = v;
            return retval;
        }
        /// <summary>
        /// Widening back to ulong always succeeds and returns Value as is.
        /// </summary>
        static public implicit operator ulong(SizeT v)
        {
            return v.Value;
        }
        /// <summary>
        /// The attribute asks for the bool result to be marshaled as a single byte; the comparison
        /// itself is unaffected.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(int lv, SizeT r)
        {
            return lv == (long)r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(SizeT l, int rv)
        {
            return (long)l.Value == rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(ulong lv, SizeT r)
        {
            return lv == r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(SizeT l, ulong rv)
        {
            return l.Value == rv;
        }
        /// <summary>
        /// Mixed uint operators widen the uint, so every uint compares exactly with Value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(uint lv, SizeT r)
        {
            return lv == r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(SizeT l, uint rv)
        {
            return l.Value == rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(SizeT l, SizeT r)
        {
            return l.Value == r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(int lv, SizeT r)
        {
            return lv != (long)r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(SizeT l, int rv)
        {
            return (long)l.Value != rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(ulong lv, SizeT r)
        {
            return lv != r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(SizeT l, ulong rv)
        {
            return l.Value != rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(uint lv, SizeT r)
        {
            return lv != r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(SizeT l, uint rv)
        {
            return l.Value != rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(SizeT l, SizeT r)
        {
            return l.Value != r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(int lv, SizeT r)
        {
            return (ulong)lv < r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(SizeT l, int rv)
        {
            return l.Value < (ulong)rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(ulong lv, SizeT r)
        {
            return lv < r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(SizeT l, ulong rv)
        {
            return l.Value < rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(uint lv, SizeT r)
        {
            return lv < r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(SizeT l, uint rv)
        {
            return l.Value < rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(SizeT l, SizeT r)
        {
            return l.Value < r.Value;
        }
        /// <summary>
        /// Here too the int is cast to ulong: -1 &lt;= SizeT(0) is false and -1 &gt;= SizeT(0) is
        /// true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(int lv, SizeT r)
        {
            return (ulong)lv <= r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(SizeT l, int rv)
        {
            return l.Value <= (ulong)rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(ulong lv, SizeT r)
        {
            return lv <= r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(SizeT l, ulong rv)
        {
            return l.Value <= rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(uint lv, SizeT r)
        {
            return lv <= r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(SizeT l, uint rv)
        {
            return l.Value <= rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(SizeT l, SizeT r)
        {
            return l.Value <= r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(int lv, SizeT r)
        {
            return (ulong)lv > r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(SizeT l, int rv)
        {
            return l.Value > (ulong)rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(ulong lv, SizeT r)
        {
            return lv > r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(SizeT l, ulong rv)
        {
            return l.Value > rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(uint lv, SizeT r)
        {
            return lv > r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(SizeT l, uint rv)
        {
            return l.Value > rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >(SizeT l, SizeT r)
        {
            return l.Value > r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >=(int lv, SizeT r)
        {
            return (ulong)lv >= r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >=(SizeT l, int rv)
        {
            return l.Value >= (ulong)rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >=(ulong lv, SizeT r)
        {
            return lv >= r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >=(SizeT l, ulong rv)
        {
            return l.Value >= rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >=(uint lv, SizeT r)
        {
            return lv >= r.Value;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >=(SizeT l, uint rv)
        {
            return l.Value >= rv;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator >=(SizeT l, SizeT r)
        {
            return l.Value >= r.Value;
        }
    }
}
