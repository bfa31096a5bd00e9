using System;

namespace BelneNor
{
	/// <summary>
	/// Исходные массивы для построения кинематического тела.
	/// </summary>
	public sealed class EvolutionValues : SweptValues
	{
	    internal unsafe EvolutionValues(global::SweptValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		/// <summary>
		/// Cast down from the stored base pointer; correctness depends on the native object being
		/// an EvolutionValues.
		/// </summary>
		unsafe internal global::EvolutionValues* NPtr
		{
			get
			{
				return (global::EvolutionValues*)RootNPtr;
			}
		}

		unsafe internal global::EvolutionValues* NRef
		{
			get
			{
				return (global::EvolutionValues*)RootNPtr;
			}
		}
		public unsafe IntPtr MPtr
		{
			get
			{var retval =  new IntPtr(RootNPtr);
				return retval;
			}
			set
			{ReplaceNPtr((global::SweptValues*)value.ToPointer(), false, false);
			}
		}

		/// <summary>
		/// В режим параллельности.
		/// </summary>
		public unsafe void SetParallel()
		{
			Module1.lzl(
			(global::EvolutionValues*)RootNPtr);
			GC.KeepAlive(this);
			
		}

		/// <summary>
		/// В режим сохранения углов.
		/// </summary>
		public unsafe void SetKeepingAngle()
		{
			Module1.lzk(
			(global::EvolutionValues*)RootNPtr);
			GC.KeepAlive(this);
			
		}

		/// <summary>
		/// В режим ортогональности.
		/// </summary>
		public unsafe void SetOrthogonal()
		{
			Module1.lzj(
			(global::EvolutionValues*)RootNPtr);
			GC.KeepAlive(this);
			
		}

		/// <summary>
		/// Режим параллельности за счет нормали к плоскости базовых поверхностей.
		/// <param name="s">
		/// принимает значения 1 и 0.
		/// <returns></returns>
		/// </param>
		/// </summary>
		public unsafe bool SetBySurfaceNormal(bool s)
		{
			// Returns the native result, which reports whether the mode was applied.
			bool retval =  Module1.lzi(
			(global::EvolutionValues*)RootNPtr, s);
			GC.KeepAlive(this);
			
			return retval;
		}
	}

}
