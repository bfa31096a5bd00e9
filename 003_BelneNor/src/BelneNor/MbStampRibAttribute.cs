/*
 * Stamp-rib attribute that extends MbGeomAttribute, is built only from an MbRefItemPtr, and adds
 * no members.
 */
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbStampRibAttribute : MbGeomAttribute
    {
        public MbStampRibAttribute(MbRefItemPtr ptr) : base(ptr) { }
        private void ReleaseManagedResources()
        {
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // finally guarantees the MbGeomAttribute Dispose(true) runs after the empty local
            // step. With disposing false, only the base is called.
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
