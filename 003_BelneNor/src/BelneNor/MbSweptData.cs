using System;
using System.Linq;

namespace BelneNor
{
	/// <summary>
	/// Исходные массивы данных для построения тел заметания.
	/// </summary>
	public sealed class MbSweptData : SweptDataBase
	{
	    internal unsafe MbSweptData(global::MbSweptData* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		unsafe internal global::MbSweptData* NPtr
		{
			get
			{
				return RootNPtr;
			}
		}

		unsafe internal global::MbSweptData* NRef
		{
			get
			{
				return RootNPtr;
			}
		}
		/// <summary>
		/// The setter stores the pointer with isPointerOwner false and without deleting the old
		/// object, so this wrapper never frees a pointer assigned this way.
		/// </summary>
		public unsafe IntPtr MPtr
		{
			get
			{var retval =  new IntPtr(RootNPtr);
				return retval;
			}
			set
			{ReplaceNPtr((global::MbSweptData*)value.ToPointer(), false, false);
			}
		}


		/// <summary>
		/// curvesCount() arrays count.
		/// <returns></returns>
		/// </summary>
		public unsafe uint CurvesCount()
		{
			// Count comes back from native code and is cast to uint.
			uint retval =  (uint)Module1.mam(
			RootNPtr);
			// KeepAlive after each native call stops the GC from finalizing this wrapper, and
			// freeing its native object, while the call is still running.
			GC.KeepAlive(this);
			
			return retval;
		}

		/// <summary>
		/// Массив поверхностных контуров (образующих примитивов).
		/// <returns></returns>
		/// </summary>
		public unsafe bool IsSurfaceCurvesData()
		{
			bool retval =  Module1.mal(
			RootNPtr);
			GC.KeepAlive(this);
			
			return retval;
		}

		/// <summary>
		/// Массив пространственных кривых (направляющих контуров).
		/// <returns></returns>
		/// </summary>
		public unsafe bool IsSpaceCurvesData()
		{
			bool retval =  Module1.mak(
			RootNPtr);
			GC.KeepAlive(this);
			
			return retval;
		}

		/// <summary>
		/// Массив тел (запасных и сечений).
		/// <returns></returns>
		/// </summary>
		public unsafe bool IsSolidData()
		{
			bool retval =  Module1.maj(
			RootNPtr);
			GC.KeepAlive(this);
			
			return retval;
		}
		/// <summary>
		/// The native result is passed through ActualTypeObjFactory, which picks the managed
		/// wrapper type, and is then cast to MbSurface.
		/// </summary>
		public unsafe MbSurface SetSurface()
		{
			MbSurface retval =  (MbSurface)ActualTypeObjFactory.wjl(Module1.mqv(
			RootNPtr));
			GC.KeepAlive(this);
			
			return retval;
		}
		public unsafe MbSolid SetSolid()
		{
			MbSolid retval =  (MbSolid)ActualTypeObjFactory.wjy(Module1.mqu(
			RootNPtr));
			GC.KeepAlive(this);
			
			return retval;
		}
		/// <summary>
		/// matr and iReg are dereferenced for NPtr, so both must be non-null; only this wrapper is
		/// kept alive, not the arguments.
		/// </summary>
		public unsafe void Transform(MbMatrix3D matr, MbRegTransform iReg)
		{
			global::MbMatrix3D* matrPtr = matr.NPtr;
			Module1.mqt(
			RootNPtr, matrPtr, iReg.NPtr);
			GC.KeepAlive(this);
			
		}
		public unsafe void Move(MbVector3D to, MbRegTransform iReg)
		{
			global::MbVector3D* toPtr = to.NPtr;
			Module1.mqs(
			RootNPtr, toPtr, iReg.NPtr);
			GC.KeepAlive(this);
			
		}
		public unsafe void Rotate(MbAxis3D axis, double angle, MbRegTransform iReg)
		{
			global::MbAxis3D* axisPtr = axis.NPtr;
			Module1.mqr(
			RootNPtr, axisPtr, angle, iReg.NPtr);
			GC.KeepAlive(this);
			
		}

		/// <summary>
		/// Параметры построения тела заметанию одинаковы.
		/// метод проверяет на эквивалентность все параметры, кроме направляющих контуров.
		/// <param name="other">
		/// построения тела 2.
		/// </param>
		/// <param name="accuracy">
		/// equality test precision.
		/// <returns></returns>
		/// </param>
		/// </summary>
		public unsafe bool IsSame(MbSweptData other, double accuracy)
		{
			// Only this object is kept alive after the call; other must stay referenced by the
			// caller until it returns.
			bool retval;
			global::MbSweptData* otherPtr = other.RootNPtr;
			retval = Module1.mai(
			RootNPtr, otherPtr, accuracy);
			GC.KeepAlive(this);
			
			return retval;
		}

		/// <summary>
		/// Параметры построения тела заметанию похожи.
		/// метод проверяет все параметры, кроме длин и направлений направляющих контуров.
		/// <param name="other">
		/// построения тела 2.
		/// <returns></returns>
		/// </param>
		/// </summary>
		public unsafe bool IsSimilar(MbSweptData other)
		{
			bool retval;
			global::MbSweptData* otherPtr = other.RootNPtr;
			retval = Module1.mah(
			RootNPtr, otherPtr);
			GC.KeepAlive(this);
			
			return retval;
		}

		/// <summary>
		/// Init by init.
		/// <param name="init">
		/// source values to get info from.
		/// <returns></returns>
		/// </param>
		/// </summary>
		public unsafe bool SetEqual(MbSweptData init)
		{
			bool retval;
			global::MbSweptData* initPtr = init.RootNPtr;
			// Copies the state of init into this object; the returned flag reports whether the
			// copy succeeded.
			retval = Module1.mag(
			RootNPtr, initPtr);
			GC.KeepAlive(this);
			
			return retval;
		}

		/// <summary>
		/// Призыв к построенной кривой curves[0].
		/// <returns></returns>
		/// </summary>
		public unsafe bool IsContoursClosed()
		{
			bool retval =  Module1.maf(
			RootNPtr);
			GC.KeepAlive(this);
			
			return retval;
		}

		/// <summary>
		/// Призыв для построенной кривой curves[0].
		/// <param name="eps">
		/// координат проверки связи.
		/// <returns></returns>
		/// </param>
		/// </summary>
		public unsafe bool CheckSurfaceContourConnection(double eps)
		{
			bool retval =  Module1.mae(
			RootNPtr, eps);
			GC.KeepAlive(this);
			
			return retval;
		}

		/// <summary>
		/// Призыв для построенной кривой curves[0].
		/// <param name="eps">
		/// координат проверки связи.
		/// <returns></returns>
		/// </param>
		/// </summary>
		public unsafe bool CheckSpaceContourConnection(double eps)
		{
			bool retval =  Module1.mad(
			RootNPtr, eps);
			GC.KeepAlive(this);
			
			return retval;
		}


		/// <summary>
		/// Each read builds a new managed wrapper over the native surface.
		/// </summary>
		public unsafe MbSurface surface
		{
			get
			{
				MbSurface retval =  (MbSurface)ActualTypeObjFactory.wjl(Module1.mqq(
				RootNPtr));
				GC.KeepAlive(this);
				
				return retval;
			}
		}

		public unsafe MbSolid solid
		{
			get
			{
				MbSolid retval =  (MbSolid)ActualTypeObjFactory.wjy(Module1.mqp(
				RootNPtr));
				GC.KeepAlive(this);
				
				return retval;
			}
		}
	}

}
