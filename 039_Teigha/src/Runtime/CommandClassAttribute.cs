/*
 * Assembly-level attribute, allowed several times per assembly and not inherited; each instance
 * records the Type given to its constructor and returns it unchanged through Type.
 */
namespace Teigha.Runtime {
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true, Inherited=false)]
    public sealed class CommandClassAttribute : Attribute {
        private System.Type _type;
        public CommandClassAttribute(Type name) {
            this._type = name;
        }
        public Type Type {
            get {
                return this._type;
            }
        }
    }
}
