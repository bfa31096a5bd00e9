/*
 * Mirrors a 16-byte native exception handle as an opaque sequential struct, with static helpers
 * that copy into or destroy one through native routines.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace Native
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct exception_ptr
    {
        private Int64 _not_used;
        [SpecialName]
        public static unsafe void CopyFrom(exception_ptr* target, exception_ptr* source)
        {
            // A null target skips the native copy; source is passed on unchecked.
            if (target != null)
            {
                Module1.__ExceptionPtrCopy(target, source);
            }
        }
        [SpecialName]
        public static unsafe void Destroy(exception_ptr* target)
        {
            Module1.__ExceptionPtrDestroy(target);
        }   
    }
}
