/*
 * Sealed MbAutoRegDuplicate wrapper that exposes the base class's native pointer as typed internal
 * properties and as a public IntPtr.
 */
using System;

namespace BelneNor
{
    sealed public partial class MbAutoRegDuplicate : AutoRegDuplicateWrapper
    {
        internal unsafe MbAutoRegDuplicate(global::MbAutoRegDuplicate* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        unsafe internal global::MbAutoRegDuplicate* NPtr { get { return RootNPtr; } }

        unsafe internal global::MbAutoRegDuplicate* NRef { get { return RootNPtr; } }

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
                    // Assigning MPtr attaches a non-owning pointer and does not free the one held
                    // before, so disposal never frees an object set this way.
                    ReplaceNPtr((global::MbAutoRegDuplicate*)value.ToPointer(), false, false);
                }
            }
        }
    }
}
