/*
 * Assembly-level attribute that may appear several times, each taking a name that the constructor
 * does not store in any field.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace vc.cppcli.attributes.jl
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(String name)
        {
        }
    }
}
