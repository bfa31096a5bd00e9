/*
 * Wraps a native reference item as an MbItem, accepting either a managed MbRefItemPtr or a raw
 * native pointer and passing it straight to the base constructor. Dispose adds no cleanup of its
 * own and calls base.Dispose, placing the disposing call in a finally block behind an empty try.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace BelneNor
{
    public class MbInstance : MbItem
    {
        public              MbInstance(MbRefItemPtr item) : base(item)
        {
        }
        public unsafe       MbInstance(global::MbRefItem* item) : base(item)
        {
        }

        /// <summary> Standard Dispose method</summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (true == disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
