/*
 * Declares a repeatable assembly-level attribute whose constructor accepts a name and keeps
 * nothing.
 */
using System;

namespace vc.cppcli.attributes.m
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string name)
        {
        }
    }
}
