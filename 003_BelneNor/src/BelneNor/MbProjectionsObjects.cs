/*
 * Public sealed face over ProjectionsObjectsBase. NPtr and NRef give internal code the typed root
 * pointer, and MPtr exposes it as an IntPtr. Only the internal constructor creates instances, and
 * its caller decides ownership.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
    /// <summary>
    /// Враппер объектов проецирования
    /// </summary>
    public sealed class MbProjectionsObjects : ProjectionsObjectsBase
    {
        internal unsafe global::MbProjectionsObjects* NPtr
        {
            get
            {
                return base.RootNPtr;
            }
        }

        internal unsafe global::MbProjectionsObjects* NRef
        {
            get
            {
                return base.RootNPtr;
            }
        }

        public unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(base.RootNPtr);
            }
            set
            {
                // Assigning MPtr adopts the address as non-owning and does not delete the previous
                // object, so a later disposal will not free the new one.
                base.ReplaceNPtr((global::MbProjectionsObjects*)((void*)value), false, false);
            }
        }

        internal unsafe MbProjectionsObjects(global::MbProjectionsObjects* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
            : base(ptr, pointerOwner)
        {
        }
    }
}
