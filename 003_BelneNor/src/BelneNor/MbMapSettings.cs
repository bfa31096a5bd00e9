/*
 * Gives MapSettingsBase a public sealed face: typed NPtr and NRef views of the root pointer, and
 * an MPtr property that exposes or swaps that address as an IntPtr. Instances come only from the
 * internal constructor, whose caller chooses ownership.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// <summary>
    /// Урезаная обертка настроек визуализации.
    /// </summary>
    public sealed class MbMapSettings : MapSettingsBase
    {
        internal unsafe global::MbMapSettings* NPtr
        {
            get
            {
                return base.RootNPtr;
            }
        }

        internal unsafe global::MbMapSettings* NRef
        {
            get
            {
                return base.RootNPtr;
            }
        }

        public unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(base.RootNPtr);
            }
            set
            {
                // Assigning MPtr installs a non-owning pointer without deleting the old object, so
                // ownership stays with whoever created it.
                base.ReplaceNPtr((global::MbMapSettings*)((void*)value), false, false);
            }
        }

        internal unsafe MbMapSettings(global::MbMapSettings* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
            : base(ptr, pointerOwner)
        {
        }
    }
}
