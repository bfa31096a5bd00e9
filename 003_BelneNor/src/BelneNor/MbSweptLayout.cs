/*
 * Wraps native swept-layout objects: abstract MbSweptLayout exposes point classification and the
 * supporting surface, while the extrusion and revolution subclasses supply the native destructor
 * that SweptLayoutBase calls when an owned wrapper is disposed. All of them store one
 * MbSweptLayout pointer and cast it to their concrete native type, so a wrapper is only usable
 * when built around an object of that kind.
 */
using System;

namespace BelneNor
{
	/// <summary>
	/// Положение точки относительно ломанной линии.
	/// </summary>
	public abstract class MbSweptLayout : SweptLayoutBase
	{

		/// <summary>
		/// Members are signed: the minus variants negative, both zero, the plus variants positive,
		/// so the sign alone gives the side.
		/// </summary>
		public enum Direction /// Выбор направления смещения.
		{
			minus_minus = -2,
			minus = -1,
			both = 0,
			plus = 1,
			plus_plus = 2
		}

		/// <summary>
		/// Re-declared abstract so each concrete layout must name its own native destructor.
		/// </summary>
		protected abstract override void DeleteNObj();

		unsafe internal global::MbSweptLayout* NPtr
		{
			get
			{
				return RootNPtr;
			}
		}

		unsafe internal global::MbSweptLayout* NRef
		{
			get
			{
				return RootNPtr;
			}
		}
		public unsafe IntPtr MPtr
		{
			get
			{var retval =  new IntPtr(RootNPtr);
				return retval;
			}
			set
			{ReplaceNPtr((global::MbSweptLayout*)value.ToPointer(), false, false);
			}
		}

		unsafe protected MbSweptLayout(global::MbSweptLayout* ptr, bool pointerOwner): base(ptr, pointerOwner)
		{
		}

		/// <summary>
		/// Положение точки.
		/// <param name="p">
		/// positiona point p.
		/// <returns></returns>
		/// </param>
		/// </summary>
		public unsafe MbeItemLocation PointRelative(MbCartPoint3D p)
		{
			global::MbCartPoint3D* pPtr = p.NPtr;
			// The native location enum is cast directly to the managed MbeItemLocation, so the two
			// enums must keep matching values.
			global::MbeItemLocation retval =  Module1.mpo(
			RootNPtr, pPtr);
			GC.KeepAlive(this);
			
			return (BelneNor.MbeItemLocation)retval;
		}

		/// <summary>
		/// Функция возвращает указатель на опорную поверхность, содержащую полилинию контура.
		/// <returns></returns>
		/// </summary>
		public unsafe MbSurface surface
		{
			get
			{
				// The factory result is cast to MbSurface, so the factory must produce a surface
				// wrapper for this pointer or the cast throws.
				MbSurface retval =  (MbSurface)ActualTypeObjFactory.wjl(Module1.mpn(
				RootNPtr));
				GC.KeepAlive(this);
				
				return retval;
			}
		}
	}

	/// <summary>
	/// Намечает образ тела выдавливания.
	/// </summary>
	public class MbExtrusionLayout : MbSweptLayout
	{
	    internal unsafe MbExtrusionLayout(global::MbSweptLayout* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		unsafe internal global::MbExtrusionLayout* NPtr
		{
			get
			{
				return (global::MbExtrusionLayout*)RootNPtr;
			}
		}

		/// <summary>
		/// Reached from TryDeleteNObj only when this wrapper owns a non-null pointer.
		/// </summary>
		protected override unsafe void DeleteNObj() { Module1.ExtrusionLayoutDestructor(NPtr); }

		unsafe internal global::MbExtrusionLayout* NRef
		{
			get
			{
				return (global::MbExtrusionLayout*)RootNPtr;
			}
		}
		/// <summary>
		/// Hides the base MPtr with identical behaviour; the setter still makes the wrapper
		/// non-owning and leaves the previous object undeleted.
		/// </summary>
		public unsafe new IntPtr MPtr
		{
			get
			{var retval =  new IntPtr(RootNPtr);
				return retval;
			}
			set
			{ReplaceNPtr((global::MbSweptLayout*)value.ToPointer(), false, false);
			}
		}

	}

	/// <summary>
	/// Намечает образ тела вращение.
	/// </summary>
	public class MbRevolutionLayout : MbSweptLayout
	{
	    internal unsafe MbRevolutionLayout(global::MbSweptLayout* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		unsafe internal global::MbRevolutionLayout* NPtr
		{
			get
			{
				return (global::MbRevolutionLayout*)RootNPtr;
			}
		}

		unsafe internal global::MbRevolutionLayout* NRef
		{
			get
			{
				return (global::MbRevolutionLayout*)RootNPtr;
			}
		}

		protected override unsafe void DeleteNObj() { Module1.RevolutionLayoutDestructor(NPtr); }
		public unsafe new IntPtr MPtr
		{
			get
			{var retval =  new IntPtr(RootNPtr);
				return retval;
			}
			set
			{ReplaceNPtr((global::MbSweptLayout*)value.ToPointer(), false, false);
			}
		}

	}

}
