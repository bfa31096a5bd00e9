/*
 * Assembly-level attribute allowed at most once per assembly and not inherited; it stores the Type
 * passed to its constructor and returns it unchanged through Type.
 */
namespace Teigha.Runtime {
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false, Inherited=false)]
    public sealed class ExtensionApplicationAttribute : Attribute {
        private System.Type _entryClass;
        public ExtensionApplicationAttribute(Type entryPointType) {
            this._entryClass = entryPointType;
        }
        public Type Type {
            get {
                return this._entryClass;
            }
        }
    }
}
