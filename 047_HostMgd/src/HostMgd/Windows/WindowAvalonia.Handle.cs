/*
 * Builds a window wrapper over a native pointer, handed to the base class, and exposes that
 * pointer as Handle.
 */
using System;

namespace HostMgd.Windows
{
    public partial class WindowAvalonia
    {
        protected internal WindowAvalonia(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete)
        {
        }

        /// <summary>The wrapped native window.</summary>
        public IntPtr Handle => UnmanagedObject;
    }
}
