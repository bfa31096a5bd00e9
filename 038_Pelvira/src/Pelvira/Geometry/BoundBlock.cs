/*
 * Wraps a native bounding block, reached through the m_pboundBlock pointer, and exposes its
 * queries, in-place edits, scaling operators, equality checks and stream serialization. Each
 * member hands the pointer to a Module1 routine and then calls GC.KeepAlive(this), so the wrapper
 * stays reachable until the native call has returned. Swell, Invalidate and MakeOrthogonal change
 * the native block in place and return this for chaining, while the * and / operators work on a
 * copy and leave their operand as it is. Dispose and MyFinalize both end in Dispose1, which
 * releases the block and clears the pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using McCore;

namespace Pelvira.Geometry
{
    /// \copydoc BoundBoxObjectBase
    [Serializable()]
    public sealed partial class BoundBlock : IDisposable, System.Runtime.Serialization.ISerializable, IMcSerializable, IMcStreamSerializable
    {
        static int _MajorVersion = 1;

        static int _MinorVersion = 1;

        /// <summary>
        /// Native block behind every member. It becomes null only in Dispose1, and members pass it
        /// to Module1 without checking it first.
        /// </summary>
        unsafe internal mcsBoundBlock* m_pboundBlock;

        public unsafe hresult write(McStream stream)
        {
            // The native status comes back as an int and is returned as an hresult unchanged; no
            // check is made here.
            int hr = Module1.iiv(this.m_pboundBlock, stream.m_pS);
            // Keeps this wrapper reachable until the native call has returned, so cleanup at
            // collection time cannot free the block while it is still in use.
            GC.KeepAlive(this);
            return (hresult)hr;
        }
        public unsafe hresult read(McStream stream)
        {
            // Reads into the block this wrapper already holds, with the same pointer pair as
            // write, and returns Module1.iiu's int result as an hresult.
            int hr = Module1.iiu(this.m_pboundBlock, stream.m_pS);
            GC.KeepAlive(this);
            return (hresult)hr;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SupportMcStreamSerialization()
        {
            // Always true, since the write and read pair above is implemented for this type.
            return true;
        }

        /// <summary>
        /// Sends cleanup at collection time through the same Dispose1 that Dispose uses.
        /// </summary>
        private void MyFinalize() => Dispose1();
        unsafe private void Dispose1()
        {
            mcsBoundBlock* pBlock = this.m_pboundBlock;
            if (pBlock != null)
            {
                Module1.fsz(pBlock, 1u);
            }
            // Clearing the pointer makes a second Dispose1 skip Module1.fsz, so repeated Dispose
            // calls release the block only once.
            this.m_pboundBlock = null;

            GC.KeepAlive(this);
        }

        /// \copydoc BoundBoxObjectBase.IsOrthogonal
        public unsafe bool IsOrthogonal
        {
            get
            {
                bool ret = Module1.iio(this.m_pboundBlock);
                GC.KeepAlive(this);
                return ret;
            }
        }

        /// \copydoc BoundBoxObjectBase.MakeOrthogonal
        public unsafe BoundBlock MakeOrthogonal()
        {
            // Changes the native block in place and returns this, so calls can be chained, as in
            // b.Swell(1.0).MakeOrthogonal().
            Module1.iin(this.m_pboundBlock);
            GC.KeepAlive(this);
            return this;
        }

        /// \copydoc BoundBoxObjectBase.BasePoint
        public unsafe Point3d BasePoint
        {
            get
            {
                Point3d ret = new Point3d(Module1.iim(this.m_pboundBlock));
                Point3d result = ret;
                GC.KeepAlive(this);
                return result;
            }
        }

        /// \copydoc BoundBoxObjectBase.Swell
        public unsafe BoundBlock Swell(double distance)
        {
            // The distance goes to Module1.iih unchanged; no sign or range check is made here.
            Module1.iih(this.m_pboundBlock, distance);
            GC.KeepAlive(this);
            return this;
        }

        /// \copydoc BoundBoxObjectBase.Invalidate
        public unsafe BoundBlock Invalidate()
        {
            Module1.iik(this.m_pboundBlock);
            GC.KeepAlive(this);
            return this;
        }

        /// \copydoc BoundBoxObjectBase.IsValid
        public unsafe bool IsValid
        {
            get
            {
                bool ret = Module1.iib(this.m_pboundBlock);
                GC.KeepAlive(this);
                return ret;
            }
        }


        /// \copydoc BoundBoxObject.MaxPoint
        public Point3d MaxPoint => GetMaximumPoint();

        /// \copydoc BoundBoxObject.MinPoint
        public Point3d MinPoint => GetMinimumPoint();

        /// \copydoc BoundBoxObject.Direction1
        public unsafe Vector3d Direction1
        {
            get
            {
                // Index 0 selects the first direction. Direction2 and Direction3 make the same
                // Module1.ihr call with 1 and 2.
                Vector3d ret = new Vector3d(Module1.ihr(this.m_pboundBlock, 0));
                Vector3d result;
                result = ret;
                GC.KeepAlive(this);
                return result;
            }
        }

        /// \copydoc BoundBoxObject.Direction2
        public unsafe Vector3d Direction2
        {
            get
            {
                Vector3d ret = new Vector3d(Module1.ihr(this.m_pboundBlock, 1));
                Vector3d result;
                result = ret;
                GC.KeepAlive(this);
                return result;
            }
        }

        /// \copydoc BoundBoxObject.Direction3
        public unsafe Vector3d Direction3
        {
            get
            {
                Vector3d ret = new Vector3d(Module1.ihr(this.m_pboundBlock, 2));
                Vector3d result;
                result = ret;
                GC.KeepAlive(this);
                return result;
            }
        }

        /// \copydoc BoundBoxObjectBase.SizeByX
        public unsafe double SizeByX
        {
            get
            {
                // SizeByX, SizeByY and SizeByZ each come from their own Module1 routine (ihp, iho,
                // ihn); none is derived here from the direction vectors.
                double ret = Module1.ihp(this.m_pboundBlock);
                GC.KeepAlive(this);
                return ret;
            }
        }

        /// \copydoc BoundBoxObjectBase.SizeByY
        public unsafe double SizeByY
        {
            get
            {
                double ret = Module1.iho(this.m_pboundBlock);
                GC.KeepAlive(this);
                return ret;
            }
        }

        /// \copydoc BoundBoxObjectBase.SizeByZ
        public unsafe double SizeByZ
        {
            get
            {
                double ret = Module1.ihn(this.m_pboundBlock);
                GC.KeepAlive(this);
                return ret;
            }
        }


        /// <summary>
        /// A copy of obj is made and scaled, so the left operand stays as it is. A null operand
        /// gives null.
        /// </summary>
        unsafe static public BoundBlock operator *(BoundBlock obj, double scale)
        {
            // The cast to object keeps the null test from calling this type's overloaded ==.
            if ((object)obj == null) { return null; }
            BoundBlock ret = new BoundBlock(obj);
            // The scale goes unchecked to Module1.ihk and is applied only to the copy's block.
            Module1.ihk(ret.m_pboundBlock, scale);
            return ret;
        }
        /// <summary>
        /// Like the multiply operator, this scales a new copy and leaves obj as it is; a null
        /// operand gives null.
        /// </summary>
        unsafe static public BoundBlock operator /(BoundBlock obj, double scale)
        {
            if ((object)obj == null) { return null; }
            BoundBlock ret = new BoundBlock(obj);
            // No zero check is made on scale here; what a zero divisor does is left to
            // Module1.ihj.
            Module1.ihj(ret.m_pboundBlock, scale);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        static public unsafe bool operator ==(BoundBlock left, BoundBlock right)
        {
            // True for the same instance and also when both operands are null, so null == null
            // gives true.
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            // The native comparison runs only when both sides are non-null; if just one side is
            // null, the method falls through to false.
            if ((object)left != null && (object)right != null)
            {
                return (Module1.ihi(left.m_pboundBlock, right.m_pboundBlock));
            }

            return false;
        }
        /// <summary>
        /// Defined as the negation of ==, so it follows the same null rules: null != null is false.
        /// </summary>
        static public bool operator !=(BoundBlock left, BoundBlock right) => (left == right) ? false : true;

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // BoundBlock is sealed, so only an exact BoundBlock passes this test.
            if (typeof(BoundBlock).IsAssignableFrom(obj.GetType()) == false)
            {
                return false;
            }

            BoundBlock b = obj as BoundBlock;
            if (Object.ReferenceEquals(b, null))
            {
                return false;
            }

            // Compares the two native blocks with the same Module1.ihi call that == uses.
            bool ret = (Module1.ihi(this.m_pboundBlock, b.m_pboundBlock));
            GC.KeepAlive(this);
            return ret;
        }

        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag is not read; both paths release the native block through
            // Dispose1.
            Dispose1();
        }

        public void Dispose()
        {
            Dispose(true);
            // The native block is already released, so finalization is suppressed for this object.
            GC.SuppressFinalize(this);
        }

    }
}
