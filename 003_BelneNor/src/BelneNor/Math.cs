/*
 * Exposes library-wide settings of a native library as static members. Each member forwards
 * straight to an entry point of Module1, and nothing is stored on the managed side. Boolean
 * setters mark their value as a one-byte boolean. Enum members convert between the managed and
 * native enum types by numeric cast. The nested structs hold a native pointer fixed at
 * construction and query Module1 on every read, so a value seen through them is current rather
 * than cached.
 */
using System.Runtime.InteropServices;

namespace BelneNor
{
	#region Дополнительные определения


	public class Action
	{
		public Action()
		{
		}
	}





	public static class Math
	{
		public static void SetDefaultValues()
		{
			global::Module1.nyj();
		}
		/// <summary>
		/// The index and value go to the native side unchanged, and no range check is made here.
		/// </summary>
		public static void SetUserValue(int index, double value)
		{
			global::Module1.nyi(index, value);
		}
		public static unsafe VersionContainer DefaultVersion()
		{
			VersionContainer __retval;
			global::VersionContainer* __tmp__retval;
			__tmp__retval = global::Module1.omq();
			// A null native result gives null rather than a wrapper around a null pointer, so
			// callers must check the return.
			if (__tmp__retval != null)
			{
				System.IntPtr __wrapptr = new System.IntPtr(__tmp__retval);
				__retval = new VersionContainer(__wrapptr, false);
			}
			else
			{
				__retval = null;
			}
			return __retval;
		}
		public static uint DefaultMathVersion()
		{
			uint __retval;
			__retval = global::Module1.lyh();
			return __retval;
		}
		public static bool NamesComplete
		{
			get { return global::Module1.nyb(); }
			[param: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set { global::Module1.nya(value); }
		}
		public static bool SupressCreators
		{
			get { return global::Module1.nxz(); }
			[param: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set { global::Module1.nxy(value); }
		}
		public static bool Multithreaded
		{
			get { return global::Module1.nxx(); }
			[param: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set { global::Module1.nxw(value); }
		}
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool CheckMultithreadedMode(BelneNor.MbeMultithreadedMode mode)
		{
			bool __retval;
			global::MbeMultithreadedMode nativeMode;
			// The cast keeps the numeric value and does not check it, so the managed and native
			// enums must share their values. An undefined value passes through as it is.
			nativeMode = (global::MbeMultithreadedMode)mode;
			__retval = global::Module1.omn(nativeMode);
			return __retval;
		}
		public static MbeMultithreadedMode MultithreadedMode
		{
			get
			{
				MbeMultithreadedMode __retval;
				__retval = (MbeMultithreadedMode)global::Module1.omp();
				return __retval;
			}
			set
			{
				global::MbeMultithreadedMode __cs_value;
				__cs_value = (global::MbeMultithreadedMode)value;
				global::Module1.omo(__cs_value);
			}
		}
		public static AssertViolationNotify AssertNotify
		{
			get
			{
				AssertViolationNotify __retval;
				__retval = (AssertViolationNotify)global::Module1.nxv();
				return __retval;
			}
			set
			{
				// The setter converts to the native enum by numeric cast, the same way the getter
				// converts back.
				global::Native3D.eAssertViolationNotify __cs_value;
				__cs_value = (global::Native3D.eAssertViolationNotify)value;
				global::Module1.nxu(__cs_value);
			}
		}
		public struct GroupVariable
		{
			/// <summary>
			/// Only the internal constructor sets this field, so a default instance holds a null
			/// pointer that would be handed to the native reader.
			/// </summary>
			unsafe private readonly global::Math.GroupVariable* m_ptr;

			unsafe internal GroupVariable(global::Math.GroupVariable* ptr)
			{
				this.m_ptr = ptr;
			}
			unsafe public static implicit operator double(GroupVariable v)
			{
				return global::Module1.mbi(v.m_ptr);
			}
			unsafe public double Value
			{
				get
				{
					return global::Module1.mbi(this.m_ptr);
				}
			}
		}
		public struct DoubleVariable
		{
			unsafe private readonly global::Math.DoubleVariable* m_ptr;

			unsafe internal DoubleVariable(global::Math.DoubleVariable* ptr)
			{
				this.m_ptr = ptr;
			}
			/// <summary>
			/// Writes through the native variable, so every copy of this struct that wraps the same
			/// pointer sees the new value on its next read.
			/// </summary>
			unsafe public void SetVarValue(double v)
			{
				global::Module1.nyh(this.m_ptr, v);
			}
			unsafe public void RestoreVarValue()
			{
				global::Module1.nyg(this.m_ptr);
			}
			unsafe public static implicit operator double(DoubleVariable v)
			{
				return global::Module1.nyf(v.m_ptr);
			}
			unsafe public double Value
			{
				get
				{
					return global::Module1.nyf(this.m_ptr);
				}
			}
		}
		public struct SizeVariable
		{
			unsafe private readonly global::Math.SizeVariable* m_ptr;

			unsafe internal SizeVariable(global::Math.SizeVariable* ptr)
			{
				this.m_ptr = ptr;
			}
			unsafe public void SetVarValue(SizeT v)
			{
				SizeT __cs_v;
				__cs_v = v;
				global::Module1.nye(this.m_ptr, __cs_v.Value);
			}
			unsafe public void RestoreVarValue()
			{
				global::Module1.nyd(this.m_ptr);
			}
			/// <summary>
			/// The implicit conversion gives the native result as a double, while Value wraps the
			/// same result in SizeT.
			/// </summary>
			unsafe public static implicit operator double(SizeVariable v)
			{
				return global::Module1.nyc(v.m_ptr);
			}
			unsafe public SizeT Value
			{
				get
				{
					return new SizeT(global::Module1.nyc(this.m_ptr));
				}
			}
		}
	}
	#endregion Дополнительные определения
} // namespace NetC3D
