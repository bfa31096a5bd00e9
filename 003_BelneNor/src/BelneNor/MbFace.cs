/*
 * Exposes a native face as an MbTopologyItem; both constructors and Dispose(bool) pass straight
 * through to the base, so all lifetime handling lives there.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public partial class MbFace : MbTopologyItem
    {
        public MbFace(MbRefItemPtr ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// Takes a raw MbRefItem pointer instead of an MbRefItemPtr and hands it to the matching
        /// base constructor.
        /// </summary>
        public unsafe MbFace(global::MbRefItem* ptr)
            : base(ptr)
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
