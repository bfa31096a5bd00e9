/*
 * Wraps a native MbFilletBundle, either adopting a given pointer or building a native copy of
 * another wrapper's bundle, which this wrapper then owns.
 */
using System;

namespace BelneNor
{
    public class MbFilletBundle : FilletBundleWrapperBase
    {
        internal unsafe global::MbFilletBundle* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbFilletBundle* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbFilletBundle*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
        /// <summary>
        /// Starts empty but owning, allocates raw memory with Module1.@new, constructs the copy
        /// into it from other's bundle and iReg's pointer (null when iReg is null), then stores the
        /// result with ReplaceNPtr.
        /// </summary>
        public unsafe MbFilletBundle(MbFilletBundle other, MbRegDuplicate iReg) : base((global::MbFilletBundle*)null, true)
        {
            bool constructed = false;
            try
            {
                global::MbFilletBundle* source = Module1.GetFilletBundlePointer(other);
                global::MbRegDuplicate* regPtr = ReferenceEquals(iReg, null) ? (global::MbRegDuplicate*)null : iReg.NPtr;
                global::MbFilletBundle* memory = (global::MbFilletBundle*)Module1.@new(96ul);
                global::MbFilletBundle* created = null;
                bool allocated = false;
                try
                {
                    // If allocation returned null, no copy is built and the wrapper stays empty;
                    // if the copy constructor throws, allocated stays false and the finally block
                    // returns the memory with the same size.
                    if (memory != null)
                    {
                        created = Module1.ConstructFilletBundleCopy(memory, source, regPtr);
                    }
                    allocated = true;
                }
                finally
                {
                    if (!allocated)
                    {
                        Module1.delete(memory, 96ul);
                    }
                }
                ReplaceNPtr(created, true, false);
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                // An exception before constructed is set disposes the partly built wrapper.
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }
        internal unsafe MbFilletBundle(global::MbFilletBundle* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
}
