/*
 * Wraps a text style. The native IMcTextStyle pointer is cached lazily through a TextStyleHandle
 * and cleared in mcs_reset. FromNative builds a wrapper around a pointer that already exists.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira.Runtime;

namespace Pelvira.DatabaseServices
{
    public partial class McTextStyle : McObject
    {
        [System.NonSerialized]
        internal unsafe IMcTextStyle* m_pClass;

        internal unsafe IMcTextStyle* GetImpObj()
        {
            if (m_pClass == null)
            {
                // The pointer is read before the handle's Dispose runs Release at the end of the
                // using block.
                using (TextStyleHandle pUnk = new TextStyleHandle((IUnknown*)GetIntPtr()))
                {
                    m_pClass = pUnk.Pointer;
                }
            }

            return m_pClass;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }

        unsafe public static McTextStyle FromNative(IntPtr pNativeTextStyle)
        {
            // Turns the IntPtr into a typed pointer with ToPointer and hands it to the
            // constructor. No null check is made here.
            return new McTextStyle((IMcTextStyle*)pNativeTextStyle.ToPointer());
        }
    }
}
