using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace BelneNor
{
    /// <summary>
    /// Holds a native MbProperty pointer without owning or freeing it.
    /// </summary>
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

        /// <summary>
        /// Runs once per AppDomain; the cache can be read from several threads.
        /// </summary>
        static PropertyCreator()
        {
            m_assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            m_constructors = new ConcurrentDictionary<string, ConstructorInfo>();
        }

        public PropertyCreator()
        {
        }
    }
}
