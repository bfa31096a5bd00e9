// Stand-in for the native object-model export attributes (Pelvira.Polynom) that mark 022's material
// collections: plain markers, read by nothing here.
using System;

namespace Pelvira.Polynom
{
    public enum TypeAccess { Public, Internal }
    public enum ModelType { System, User }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class McNetTypeAttribute : Attribute
    {
        public McNetTypeAttribute(TypeAccess access, ModelType model) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class McNewAttribute : Attribute
    {
        public McNewAttribute(Type type, string guid) { }
    }
}
