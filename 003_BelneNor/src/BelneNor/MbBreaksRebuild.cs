/*
 * Sealed wrapper over a native MbBreaksRebuild pointer that exposes it as typed internal
 * properties and a public IntPtr. On each access, baseNumbers builds a new SizeT_SArray from that
 * same pointer reinterpreted as Block40Record114*, passing false as the second argument.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;

namespace BelneNor
{
    sealed public partial class MbBreaksRebuild : BreaksRebuildWrapper
    {
        internal unsafe MbBreaksRebuild(global::MbBreaksRebuild* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        unsafe internal global::MbBreaksRebuild* NPtr { get { return RootNPtr; } }

        unsafe internal global::MbBreaksRebuild* NRef { get { return RootNPtr; } }

        public IntPtr MPtr
        {
            get
            {
                unsafe
                {
                    return (IntPtr)(void*)RootNPtr;
                }                
            }
            set
            {
                unsafe
                {
                    // The assigned pointer is stored as not owned, and the pointer held before is
                    // not released.
                    ReplaceNPtr((global::MbBreaksRebuild*)value.ToPointer(), false, false);
                }
            }
        }

        /// Номера базовых вершин из контура
        unsafe public SizeT_SArray baseNumbers { get { return new SizeT_SArray((Block40Record114*)RootNPtr, false); } }
    }
}
