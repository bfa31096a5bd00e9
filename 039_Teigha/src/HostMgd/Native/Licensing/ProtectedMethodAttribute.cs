/*
 * Method attribute that may appear several times on one method and is not inherited; each instance
 * keeps the key string it was constructed with, null included, and returns it through Key.
 */
namespace HostMgd.Native.Licensing {
    using System;
    using System.Runtime.CompilerServices;
    [AttributeUsage(AttributeTargets.Method, AllowMultiple=true, Inherited=false)]
    public sealed class ProtectedMethodAttribute : Attribute {
        private string m_key;
        public ProtectedMethodAttribute(string key) {
            this.m_key = key;
        }
        public string Key {
            get {
                return this.m_key;
            }
        }
    }
}
