/*
 * Pairs an 8-byte native value type MtGeomVariant, declared in the global namespace, with a
 * managed wrapper of the same name in BelneNor; code here writes global::MtGeomVariant to reach
 * the struct. The struct's static helpers forward copy and release to native routines. The
 * wrapper's DestroyNativeObject runs that same release routine before deleting the memory, and
 * otherwise follows the WrappedObject pattern.
 */
using BelneNor;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct MtGeomVariant
{
	private long value;

	[SpecialName]
	public unsafe static void CopyFrom(MtGeomVariant* target, MtGeomVariant* source)
	{
		// A null target makes the copy a no-op; source is passed on without a check.
		if (target != null)
		{
			Module1.aayy(target, source);
		}
	}

	[SpecialName]
	public unsafe static void Release(MtGeomVariant* ptr)
	{
		Module1.uol(ptr);
	}
}

namespace BelneNor
{
    public class MtGeomVariant : WrappedObject
    {
        public MtGeomVariant(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
        {
        }

        public MtGeomVariant(IntPtr ptr) : base(ptr)
        {
        }

        protected unsafe override void DestroyNativeObject()
        {
            // Skips both steps when MPtr is zero. Module1.uol, the routine Release calls, runs on
            // the object before delete, and the count 8 matches the struct's declared Size.
            global::MtGeomVariant* ptr = (global::MtGeomVariant*)MPtr.ToPointer();
            if (ptr != null)
            {
                Module1.uol(ptr);
                Module1.delete(ptr, 8uL);
            }
            GC.KeepAlive(this);
        }

        internal unsafe global::MtGeomVariant* NPtr
        {
            get
            {
                IntPtr ptr = MPtr;
                return (global::MtGeomVariant*)ptr.ToPointer();
            }
        }

        internal unsafe global::MtGeomVariant* NRef
        {
            get
            {
                IntPtr ptr = MPtr;
                return (global::MtGeomVariant*)ptr.ToPointer();
            }
        }

        internal override IntPtr SysIntPtr => MPtr;

        internal unsafe void ReplaceNPtr(global::MtGeomVariant* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
