/*
 * Managed face of a native MbFunctionFactory held by FunctionFactoryHandleBase. Each method passes
 * RootNPtr to a Module1 entry point. Any returned native function is wrapped by
 * ActualTypeObjFactory.wkf and cast to MbFunction. A finally block calls GC.KeepAlive(this) so the
 * wrapper stays reachable until the native call returns.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MbFunctionFactory : FunctionFactoryHandleBase
	{
		internal unsafe global::MbFunctionFactory* NPtr
		{
			get
			{
				return RootNPtr;
			}
		}

		internal unsafe global::MbFunctionFactory* NRef
		{
			get
			{
				return RootNPtr;
			}
		}

		/// <summary>
		/// Setting MPtr installs a non-owned pointer without deleting the previous object, so
		/// Dispose will not free a pointer assigned this way.
		/// </summary>
		public unsafe nint MPtr
		{
			get
			{
				IntPtr handle = new IntPtr((void*)RootNPtr);
				return handle;
			}
			set
			{
				ReplaceNPtr((global::MbFunctionFactory*)((IntPtr)value).ToPointer(), false, false);
			}
		}

		/// <summary>
		/// The native result is cast to the managed MbResultType by numeric value, so the two enums
		/// need matching values.
		/// </summary>
		public unsafe MbResultType Status()
		{
			try
			{
				global::MbResultType result = Module1.mkm(RootNPtr);
				return (MbResultType)result;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe MbFunction CreateConstFunction(double value)
		{
			try
			{
				// The cast throws InvalidCastException if wkf yields a wrapper that is not an
				// MbFunction.
				MbFunction mbFunction = (MbFunction)ActualTypeObjFactory.wkf(Module1.mkl(RootNPtr, value));
				return mbFunction;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe MbFunction CreateLineFunction(double v1, double v2, double t1, double t2)
		{
			try
			{
				MbFunction mbFunction = (MbFunction)ActualTypeObjFactory.wkf(Module1.mkk(RootNPtr, v1, v2, t1, t2));
				return mbFunction;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// The three CreateCubicFunction overloads differ only in how many Double_SArray inputs
		/// they pass to mkj by native reference; closed is forwarded in all of them.
		/// </summary>
		public unsafe MbFunction CreateCubicFunction(Double_SArray values, Double_SArray firsts, Double_SArray @params, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
			try
			{
				MbFunction mbFunction = (MbFunction)ActualTypeObjFactory.wkf(Module1.mkj(RootNPtr, values.Double_SArrayNRef(), firsts.Double_SArrayNRef(), @params.Double_SArrayNRef(), closed));
				return mbFunction;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe MbFunction CreateCubicFunction(Double_SArray values, Double_SArray @params, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
			try
			{
				MbFunction mbFunction = (MbFunction)ActualTypeObjFactory.wkf(Module1.mkj(RootNPtr, values.Double_SArrayNRef(), @params.Double_SArrayNRef(), closed));
				return mbFunction;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe MbFunction CreateCubicFunction(Double_SArray values, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
			try
			{
				MbFunction mbFunction = (MbFunction)ActualTypeObjFactory.wkf(Module1.mkj(RootNPtr, values.Double_SArrayNRef(), closed));
				return mbFunction;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}
	}
}
