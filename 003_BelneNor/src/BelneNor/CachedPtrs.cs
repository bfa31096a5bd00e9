/*
 * Wraps a raw native item pointer in a value struct that converts implicitly from typed pointers
 * and IntPtr and explicitly back, so callers can pass any of these where the holder is taken. Also
 * declares a factory whose static constructor records the running assembly's name and creates an
 * empty thread-safe map from names to constructors, shared by all instances.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 1591

namespace BelneNor
{
    public struct MbRefItemPtr
    {
        private unsafe global::MbRefItem* m_ptr;
        public unsafe MbRefItemPtr(global::MbRefItem* ptr)
        {
            m_ptr = ptr;
        }
        public unsafe global::MbRefItem* ToPointer()
        {
            return m_ptr;
        }
        [SpecialName]
        unsafe public global::MbRefItem* op_Implicit()
        {
            return m_ptr;
        }
        // The callers hand a raw item pointer (or its address) where the holder is taken, and cast the holder back.
        public static unsafe implicit operator MbRefItemPtr(global::MbRefItem* ptr) => new MbRefItemPtr(ptr);
        /// <summary>
        /// No check is made; IntPtr.Zero yields a holder of null.
        /// </summary>
        public static unsafe implicit operator MbRefItemPtr(System.IntPtr ptr) => new MbRefItemPtr((global::MbRefItem*)ptr);
        public static unsafe explicit operator global::MbRefItem*(MbRefItemPtr ptr) => ptr.m_ptr;
        // 025 names the item pointer by the wrapper's class (under `using BelneNor`).
        public unsafe MbRefItemPtr(BelneNor.MbRefItem* ptr) : this((global::MbRefItem*)ptr) { }
        public static unsafe implicit operator MbRefItemPtr(BelneNor.MbRefItem* ptr) => new MbRefItemPtr(ptr);
    }

    internal sealed partial class ActualTypeObjFactory
    {
        private static readonly string m_assemblyName;

        private static readonly ConcurrentDictionary<string, ConstructorInfo> m_constructors;

        static ActualTypeObjFactory()
        {
            m_assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            m_constructors = new ConcurrentDictionary<string, ConstructorInfo>();
        }

        public ActualTypeObjFactory()
        {
        }
    }
}
