/*
 * Declares native-layout value types; exception_ptr is a 16-byte block whose copy and destroy
 * helpers forward to Module1 routines.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct exception_ptr
{
	private long value;

	[SpecialName]
	public unsafe static void CopyFrom(exception_ptr* target, exception_ptr* source)
	{
		// A null target skips the copy entirely, while Destroy passes its pointer on without this
		// check.
		if (target != null)
		{
			global::Module1.__ExceptionPtrCopy(target, source);
		}
	}

	[SpecialName]
	public unsafe static void Destroy(exception_ptr* target)
	{
		global::Module1.__ExceptionPtrDestroy(target);
	}
}

[NativeCppClass]
internal struct NativeOpaqueValue
{
	[SpecialName]
	public unsafe static void AssignFrom(NativeOpaqueValue* target, NativeOpaqueValue* source)
	{
	}

}
