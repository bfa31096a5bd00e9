/*
 * Layer between MbAttribute and the two product wrappers here, MbPersonOrganizationInfo and
 * MbProductInfo. It adds no members and forwards both constructors.
 */
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbProductAttribute : MbAttribute
    {
        public MbProductAttribute(MbRefItemPtr ptr)
            : base(ptr)
        {
        }

        public unsafe MbProductAttribute(global::MbRefItem* ptr)
            : base(ptr)
        {
        }

        private void ReleaseManagedResources()
        {
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The empty ReleaseManagedResources is guarded by finally, so MbAttribute's
            // Dispose(true) always follows it. The false branch skips straight to the base.
            if (disposing)
            {
                try
                {
                    ReleaseManagedResources();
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
