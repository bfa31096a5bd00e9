/*
 * Gives typed and IntPtr access to the pointer held by NativeWrapperBase, and maps
 * useRelativeTolerance onto the native object's first byte.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbMeshProcessorValues : NativeWrapperBase
	{
		internal unsafe global::MbMeshProcessorValues* NPtr => RootNPtr;

		internal unsafe global::MbMeshProcessorValues* NRef => RootNPtr;

		public unsafe IntPtr MPtr
		{
			get
			{
				return (IntPtr)RootNPtr;
			}
			// Setting MPtr makes the wrapper a non-owner of the new pointer and does not free the
			// previous object.
			set
			{
				ReplaceNPtr((global::MbMeshProcessorValues*)(void*)value, false, false);
			}
		}

		public unsafe bool useRelativeTolerance
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return *(byte*)RootNPtr != 0;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				*(bool*)RootNPtr = value;
			}
		}
	}
}
