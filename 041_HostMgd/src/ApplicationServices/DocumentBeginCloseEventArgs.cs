using System;
using System.Runtime.CompilerServices;
using Teigha.Runtime;
using System.Runtime.InteropServices;

namespace HostMgd.ApplicationServices
{
    /// <summary>
    /// It is passed into Document.BeginDocumentClose.
    /// </summary>
    public sealed class DocumentBeginCloseEventArgs : EventArgs
    {
        /// <summary>
        /// Starts false, and Veto can only set it. Once one handler vetoes, later handlers cannot
        /// undo it.
        /// </summary>
        private bool isVeto;

        /// <summary>
        /// Marshalled as a one-byte bool.
        /// </summary>
        internal bool IsVetoed {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isVeto; }
        }

        /// <summary>
        /// Constructs a new DocumentBeginCloseEventArgs object
        /// </summary>
        public DocumentBeginCloseEventArgs()
        {
            isVeto = false;
        }

        public void Veto()
        {
            isVeto = true;
        }
    }
}
