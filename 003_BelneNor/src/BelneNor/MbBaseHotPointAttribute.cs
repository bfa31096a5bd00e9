/*
 * Hot-point attribute wrapper that adds the MbeHotPointType enumeration; it hands both pointer
 * forms to MbCommonAttribute and chains disposal to it.
 */
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbBaseHotPointAttribute : MbCommonAttribute
    {
        /// <summary>
        /// Stored as ushort: undefinedHP is 0, the named kinds run from 1 to 6, and endHP is 32767.
        /// C# still allows casting other numbers to this type, so a switch over it can meet values
        /// outside these members.
        /// </summary>
        public enum MbeHotPointType : ushort
        {
            undefinedHP = 0,
            draftHP = 1,
            conicSectionHP = 2,
            DMFilletRadiusSetHP = 3,
            elementaryHP = 4,
            DMReplaceFacesHP = 5,
            DMOffsetFacesHP = 6,
            endHP = 32767
        }

        public MbBaseHotPointAttribute(MbRefItemPtr ptr)
            : base(ptr)
        {
        }

        public unsafe MbBaseHotPointAttribute(global::MbRefItem* ptr)
            : base(ptr)
        {
        }

        private void ReleaseManagedResources()
        {
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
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
