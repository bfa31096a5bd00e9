/*
 * Supplies disposable helpers for passing strings between managed and native code.
 * GlobalUnicodeString copies a string into global memory and writes its address to a caller's
 * pointer slot, and NativeBufferHandle frees a native byte buffer. marshal_context keeps a list of
 * such objects and disposes each one when it is disposed. Reading a string back from a native
 * pointer goes through a native routine and uses no list entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace msclr.interop
{
    unsafe internal class NativeBufferHandle : context_node_base, IDisposable
    {
        private sbyte* _ptr;
        private void _Cleanup()
        {
            if (_ptr != null)
            {
                Module1.FreeNativeBuffer(_ptr);
                _ptr = null;
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Frees without a null check and leaves _ptr set; Dispose reaches it only with disposing
        /// false, while Dispose(true) takes the guarded _Cleanup path.
        /// </summary>
        private void _SafeDispose()
        {
            Module1.FreeNativeBuffer(_ptr);
            GC.KeepAlive(this);
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                _Cleanup();
            }
            else
            {
                _SafeDispose();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    internal class GlobalUnicodeString : context_node_base, IDisposable
    {
        private IntPtr _ip;
        /// <summary>
        /// The caller's pointer stays valid until this object is disposed; a null string yields
        /// IntPtr.Zero, so the caller receives null and disposal frees nothing.
        /// </summary>
        public unsafe GlobalUnicodeString(char** _to_object, String _from_object)
        {
            IntPtr ip = Marshal.StringToHGlobalUni(_from_object);
            _ip = ip;
            *_to_object = (char*)_ip.ToPointer();
        }
        private void _Cleanup()
        {
            _SafeDispose();
        }
        private void _SafeDispose()
        {
            // A zero handle is skipped. _ip is reset after freeing, so disposing twice frees it once.
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
                _ip = IntPtr.Zero;
            }
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            _SafeDispose();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    unsafe internal class marshal_context : IDisposable
    {
        /// <summary>
        /// Holds any object; only those implementing IDisposable are acted on during cleanup.
        /// </summary>
        internal readonly LinkedList<Object> _clean_up_list = new LinkedList<Object>();
        public marshal_context() {}
        /// <summary>
        /// Disposes entries in insertion order without removing them, so disposing the context
        /// twice disposes each entry twice; GlobalUnicodeString tolerates that by zeroing its
        /// handle.
        /// </summary>
        private void _Cleanup()
        {
            {
                LinkedList<Object>.Enumerator enumerator = _clean_up_list.GetEnumerator();
                if (enumerator.MoveNext())
                {
                    do
                    {
                        IDisposable casted_node = enumerator.Current as IDisposable;
                        if (casted_node != null)
                        {
                            casted_node.Dispose();
                        }
                    }
                    while (enumerator.MoveNext());
                }
            }
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                _Cleanup();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public partial class EmptyScope
        {
            public EmptyScope() { }
        }
        public partial class StringMarshaler
        {
            /// <summary>
            /// Ignores the cleanup list; the result comes straight from the native reader, as in
            /// MarshalString below.
            /// </summary>
            public static String marshal_as(char** _from, LinkedList<Object> _clean_up_list)
            {
                return Module1.ReadStringFromPointer(_from);
            }
            public StringMarshaler() { }
        }
        public String MarshalString(char** _from)
        {
            return Module1.ReadStringFromPointer(_from);
        }
    }
}
