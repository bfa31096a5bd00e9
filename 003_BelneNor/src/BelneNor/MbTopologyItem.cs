/*
 * Managed topology item over a native MbRefItem, built from either an MbRefItemPtr or a raw
 * pointer, that hands construction and disposal to MbTopItem; MbFace derives from it.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public partial class MbTopologyItem : MbTopItem, IMbAttributeContainer
    {
        public MbTopologyItem(MbRefItemPtr ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// The raw-pointer form takes an MbRefItem pointer and passes it to the matching MbTopItem
        /// constructor.
        /// </summary>
        public unsafe MbTopologyItem(global::MbRefItem* ptr)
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
