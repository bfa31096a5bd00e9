/*
 * Holds a page size and the lower-left and upper-right corners of a printable area as three
 * Point2d values set by the constructor. The properties return those values, and every member
 * first reports the call through Logger.Report at Logger.Error level with the current method's
 * name. Equals and the == and != operators compare the three points field by field. GetHashCode
 * returns a constant, and both ToString forms return an empty string.
 */
namespace HostMgd.PlottingServices
{
    using HostMgd.Internal.API;
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Teigha.Geometry;

    public class MediaBounds
    {
        /// <summary>
        /// These three fields are written only by the constructor; the property setters below never
        /// assign them, so an instance keeps its construction values for life.
        /// </summary>
        private Point2d m_LowerLeftPrintableArea;
        private Point2d m_PageSize;
        private Point2d m_UpperRightPrintableArea;

        public MediaBounds(Point2d pageSize, Point2d lowerLeftPrintableArea, Point2d upperRightPrintableArea)
        {
            this.m_LowerLeftPrintableArea = lowerLeftPrintableArea;
            this.m_PageSize = pageSize;
            this.m_UpperRightPrintableArea = upperRightPrintableArea;
        }

        /// <summary>
        /// Both IsEqualTo overloads return false even for the same instance, so an
        /// object is never equal to itself through these members.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEqualTo(MediaBounds a)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEqualTo(MediaBounds a, Tolerance tolerance)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return false;
        }

        /// <summary>
        /// Reports first, then decides: a null argument, or one that is not a MediaBounds, fails
        /// the as-cast and gives false. The same reference gives true. Otherwise all three points
        /// must match through Point2d.Equals, with no Tolerance involved.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            MediaBounds other = obj as MediaBounds;
            if (ReferenceEquals(other, null))
                return false;
            return ReferenceEquals(this, other)
                || (this.m_PageSize.Equals(other.m_PageSize)
                    && this.m_LowerLeftPrintableArea.Equals(other.m_LowerLeftPrintableArea)
                    && this.m_UpperRightPrintableArea.Equals(other.m_UpperRightPrintableArea));
        }

        /// <summary>
        /// The constant 0 is the same for every instance, so any two objects that Equals calls
        /// equal still share a hash code, as hash-based collections require.
        /// </summary>
        public override int GetHashCode()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return 0;
        }

        /// <summary>
        /// Returns an empty string for any provider, including null.
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return "";
        }

        public override string ToString()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return "";
        }

        /// <summary>
        /// == compares like Equals (two nulls are equal), and != is the negation of ==.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(MediaBounds a, MediaBounds b)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            if (ReferenceEquals(a, b))
                return true;
            // Reached only when the references differ, so if either side is null here then exactly
            // one is, and the result is false.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Equals(b);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(MediaBounds a, MediaBounds b)
        {
            // Each != call logs its own report, then one from ==, and for two distinct non-null
            // operands a third from Equals.
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return !(a == b);
        }

        /// <summary>
        /// The getter returns the corner passed to the constructor; the setter only reports and the
        /// incoming value is dropped.
        /// </summary>
        public Point2d LowerLeftPrintableArea
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return this.m_LowerLeftPrintableArea;
            }
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// The getter returns the pageSize constructor argument; as with the other properties,
        /// assigning here leaves the stored point unchanged.
        /// </summary>
        public Point2d PageSize
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return this.m_PageSize;
            }
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// The getter returns the upperRightPrintableArea constructor argument; the setter only
        /// reports.
        /// </summary>
        public Point2d UpperRightPrintableArea
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return this.m_UpperRightPrintableArea;
            }
            set
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }
    }
}
