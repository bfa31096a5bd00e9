/*
 * Holds a native rich-edit control pointer for a callback object. Disposing only sets that pointer
 * to null, without calling any release routine, and then suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace Pelvira.Symbols
{
    public class McTTRichEditControlCallback : IDisposable
    {
        internal unsafe McTTRichEditControl* m_pNative;
        internal unsafe McTTRichEditControlCallback(McTTRichEditControl* pNative)
        {
            m_pNative = pNative;
        }

        /// <summary>
        /// Both branches set m_pNative to null, so explicit and non-explicit disposal behave the
        /// same.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.I1)] bool A_0)
        {
            if (A_0)
            {
                m_pNative = null;
            }
            else
            {
                m_pNative = null;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
