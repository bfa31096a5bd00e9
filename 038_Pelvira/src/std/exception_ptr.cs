/*
 * A 16-byte value laid out to match a native class; copying and destroying it go through native
 * helpers rather than managed code.
 */
namespace std
{
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct exception_ptr
	{
		private long m_p;

		public static unsafe void Copy(exception_ptr* target, exception_ptr* source)
		{
			if (target != null)
				NativeMethods.__ExceptionPtrCopy(target, source);
		}

		public static unsafe void Destroy(exception_ptr* target)
		{
			NativeMethods.__ExceptionPtrDestroy(target);
		}
	}
}
