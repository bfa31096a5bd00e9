/*
 * Turns a native property address into a managed wrapper whose class is chosen at run time from a
 * name the native side reports. Each resolved constructor is cached by that name in a static
 * thread-safe map that fills on first use.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace BelneNor
{
    internal unsafe struct MbPropertyPtr
    {
        private global::MbProperty* m_ptr;
        public MbPropertyPtr(global::MbProperty* ptr)
        {
            m_ptr = ptr;
        }
        public global::MbProperty* NPtr()
        {
            return m_ptr;
        }
    }

    internal sealed class PropertyCreator
    {
        private static readonly string m_assemblyName;

        private static readonly ConcurrentDictionary<string, ConstructorInfo> m_constructors;

        static PropertyCreator()
        {
            m_assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            m_constructors = new ConcurrentDictionary<string, ConstructorInfo>();
        }

        public PropertyCreator()
        {
        }

        // Wraps a native property in the wrapper class the kernel names for it (constructor cached by name).
        public static unsafe MbProperty CreateObj(long ptr)
        {
            // A zero address gives null without asking for a class name.
            if (ptr == 0) return null;
            string name = new string(Module1.PropertyClassName((global::MbProperty*)ptr));
            // For a reported name Foo the lookup string is "BelneNor.Foo, " plus the assembly
            // name. GetType throws if no such type exists, and GetOrAdd may run this lookup more
            // than once under concurrent first calls but keeps one result.
            ConstructorInfo ctor = m_constructors.GetOrAdd(name, n => System.Type.GetType("BelneNor." + n + ", " + m_assemblyName, true)
                .GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(global::MbProperty*), typeof(bool) }, null));
            return (MbProperty)ctor.Invoke(new object[] { Pointer.Box((void*)ptr, typeof(global::MbProperty*)), false });
        }
    }
}
