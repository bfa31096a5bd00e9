/*
 * Declares six identical internal attribute classes named CppInlineNamespaceAttribute, one in each
 * of six namespaces under vc.cppcli.attributes. Each is limited to assembly targets and may be
 * applied more than once.
 */
using System;
using System.Runtime.CompilerServices;

namespace vc.cppcli.attributes.so
{
    /// <summary>
    /// The constructor discards its string, so instances carry no state. The argument survives only
    /// in assembly metadata, where reflection through CustomAttributeData can still read it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string s)
        {
        }
    }
}

namespace vc.cppcli.attributes.cd
{
    /// <summary>
    /// Same as the class above; separate namespaces keep the six same-named types distinct.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string s)
        {
        }
    }
}

namespace vc.cppcli.attributes.cx
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string s)
        {
        }
    }
}

namespace vc.cppcli.attributes.ox
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string s)
        {
        }
    }
}

namespace vc.cppcli.attributes.qw
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string s)
        {
        }
    }
}

namespace vc.cppcli.attributes.se
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string s)
        {
        }
    }
}
