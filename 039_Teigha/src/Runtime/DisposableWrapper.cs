/*
 * Base for managed objects that wrap one native pointer, with equality and hashing based on that
 * pointer value. A zero pointer means detached, which IsDisposed reports. Detach zeroes the
 * pointer and turns AutoDelete off, suppressing finalization only if it was on. Both Dispose paths
 * end in wex.
 */
namespace Teigha.Runtime {
    using System;
    using System.Globalization;
    using System.Reflection;
    public abstract partial class DisposableWrapper : MarshalByRefObject, IDisposable {
        private bool m_autoDelete;
        private IntPtr nativePointer;
        protected abstract void DeleteUnmanagedObject();
        private void OnDisposing() {
            this.wex();
        }
        /// <summary>
        /// The order matters: finalization is suppressed only while m_autoDelete is still true, and
        /// the flag is cleared afterwards.
        /// </summary>
        internal void Detach() {
            this.nativePointer = IntPtr.Zero;
            if (this.m_autoDelete) {
                GC.SuppressFinalize(this);
            }
            this.m_autoDelete = false;
            GC.KeepAlive(this);
        }
        protected DisposableWrapper(IntPtr unmanagedPointer, bool autoDelete) {
            this.m_autoDelete = true;
            this.Attach(unmanagedPointer, autoDelete);
        }
        protected DisposableWrapper() {
            // m_autoDelete is set to true first so that Detach suppresses finalization; the new
            // object ends with a zero pointer, AutoDelete false and IsDisposed true.
            this.m_autoDelete = true;
            this.Detach();
        }
        /// <summary>
        /// ExactBinding requires a constructor taking exactly (IntPtr, bool), public or not;
        /// otherwise Activator throws MissingMethodException.
        /// </summary>
        public static DisposableWrapper Create(Type type, IntPtr unmanagedPointer, bool autoDelete) {
            object[] args = new object[] {unmanagedPointer, autoDelete};
            return (DisposableWrapper)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.ExactBinding, (Binder)null, args, (CultureInfo)null, (object[])null);
        }
        /// <summary>
        /// Wrappers of any derived types are equal when they hold the same pointer, and this
        /// includes two detached wrappers that both hold zero.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj is DisposableWrapper) {
                DisposableWrapper wrapper = ((DisposableWrapper)(obj));
                GC.KeepAlive(this);
                return (this.nativePointer == wrapper.nativePointer);
            }
            return false;
        }
        public static bool operator ==(DisposableWrapper a, DisposableWrapper b) {
            if ((object)a != null) {
                return a.Equals(b);
            }
            return (object)b == null;
        }
        public static bool operator !=(DisposableWrapper a, DisposableWrapper b) {
            return !(a==b);
        }
        public override int GetHashCode() {
            GC.KeepAlive(this);
            return this.nativePointer.GetHashCode();
        }
        public bool AutoDelete {
            get {
                return this.m_autoDelete;
            }
            internal set {
                this.m_autoDelete = value;
            }
        }
        public bool IsDisposed {
            get {
                return (this.nativePointer == IntPtr.Zero);
            }
        }
        public IntPtr UnmanagedObject {
            get {
                return this.nativePointer;
            }
        }
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                this.OnDisposing();
            } else {
                this.wex();
            }
        }
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
