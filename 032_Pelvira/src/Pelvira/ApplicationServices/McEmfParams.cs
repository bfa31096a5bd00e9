/*
 * Wraps a 64-byte native mcsEmfParams block that this object allocates and frees itself. Both
 * constructors allocate the block with Module1.@new, pass it through Module1.tic and store the
 * result in m_pUmObj. The internal constructor then also passes the new block and the caller's
 * block to Module1.tid. UseColor reads and writes the first byte of the block, and CopyTo passes a
 * target block and this one to Module1.tic.
 */
using System;
namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Параметры экспорта EMF
    /// </summary>
    public partial class McEmfParams : System.IDisposable
    {
        /// <summary>
        /// Owned by this object, released with size 64 in ReleaseNative and Dispose, and null if
        /// the allocation returned null.
        /// </summary>
        internal unsafe mcsEmfParams* m_pUmObj;
        /// <summary>
        /// Returns the same pointer a that was passed in, so the caller can keep using its own
        /// target block.
        /// </summary>
        internal unsafe mcsEmfParams* CopyTo(mcsEmfParams* a)
        {
            Module1.tic(a, m_pUmObj);
            return a;
        }
        public unsafe McEmfParams()
        {
            // If initialising the raw block throws, constructed stays false and the finally frees the 64
            // bytes before the exception propagates. A null allocation leaves m_pUmObj null.
            mcsEmfParams* @new = (mcsEmfParams*)Module1.@new(64uL);
            bool constructed = false;
            mcsEmfParams* ptr;
            try
            {
                if (@new != null)
                {
                    ptr = Module1.tic(@new);
                    constructed = true;
                }
                else
                {
                    ptr = null;
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(@new, 64uL);
                }
            }
            m_pUmObj = ptr;
            // Keeps this instance reachable until the native pointer has been stored in the field.
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Unlike the public constructor, extPars is handed to Module1.tid only after m_pUmObj is
        /// set, so the field already holds the new block if that call throws.
        /// </summary>
        internal unsafe McEmfParams(mcsEmfParams* extPars)
        {
            mcsEmfParams* result = null;
            mcsEmfParams* @new = (mcsEmfParams*)Module1.@new(64uL);
            bool constructed = false;
            try
            {
                if (@new != null)
                {
                    result = Module1.tic(@new);
                    constructed = true;
                }
                else
                {
                    result = null;
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(@new, 64uL);
                }
            }
            m_pUmObj = result;
            Module1.tid(result, extPars);
            GC.KeepAlive(this);
        }
        private unsafe void ReleaseNative()
        {
            Module1.delete(m_pUmObj, 64u);
            GC.KeepAlive(this);
        }
        public unsafe bool UseColor
        {
            get
            {
                // Any nonzero first byte reads as true; the setter writes only 1 or 0.
                return *(sbyte*)m_pUmObj != 0;
            }
            set
            {
                *(sbyte*)m_pUmObj = (value ? ((sbyte)1) : ((sbyte)0));
            }
        }

        /// <summary>
        /// Both branches free the same 64-byte block: the true branch does it inline and the false
        /// branch goes through ReleaseNative.
        /// </summary>
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                Module1.delete(m_pUmObj, 64u);
                GC.KeepAlive(this);
            }
            else
            {
                ReleaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
