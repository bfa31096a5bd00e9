/*
 * Declares the cone and taper option enums for a cone-angle symbol and caches its native pointer,
 * typed IMcGradient and obtained through a GradientHandle, until mcs_reset clears it.
 */
using Pelvira.CPrototypes;
using Pelvira.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.Symbols
{
    public partial class McConeAngle : McEntity
    {
        // Types
        public enum ConeType
        {
            /// <summary>
            /// Members take 0 to 3 in order, so ConeLeft is 0 and TaperRight is 3.
            /// </summary>
            ConeLeft,
            ConeRight,
            TaperLeft,
            TaperRight
        }

        public enum ConeView
        {
            /// <summary>
            /// Values step by 16, not by 1: casting an int matches a name only for these exact
            /// numbers, so (ConeView)48 is Percent while (ConeView)3 matches no member.
            /// </summary>
            Simple = 0,
            Division = 16,
            Decimal = 32,
            Percent = 48,
            Permille = 64,
            Angular = 80
        }

        // Fields
        [NonSerialized]
        internal unsafe IMcGradient* m_pClass;

        internal McGeomParam geoPar;

        internal unsafe IMcGradient* GetImpObj()
        {
            IntPtr ptr;
            GradientHandle handle;
            if (m_pClass == null)
            {
                ptr = (IntPtr)GetIntPtr();
                handle = new GradientHandle((IUnknown*)(void*)ptr);
                bool pointerTaken = false;
                try
                {
                    m_pClass = handle.Pointer;
                    pointerTaken = true;
                }
                finally
                {
                    if (!pointerTaken)
                    {
                        handle.Dispose();
                    }
                }
                handle.Dispose();
            }
            return m_pClass;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            // Cleared so the next GetImpObj wraps GetIntPtr again rather than reuse the old
            // pointer.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
