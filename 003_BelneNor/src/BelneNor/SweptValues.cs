/*
 * Wraps native swept-body value sets in a small hierarchy: SweptValues covers shell checks and
 * merge options, SweptValuesAndSides adds transforms and two supporting surfaces, and
 * ExtrusionValues only narrows the pointer type. Every level keeps the single SweptValues pointer
 * from SweptValuesBase and casts it to its own native type on each call, so a wrapper must sit on
 * an object of at least that native type. The MPtr setters rebind to an outside pointer without
 * taking ownership.
 */
using System;

namespace BelneNor
{
	/// <summary>
	/// Исходные массивы для построения базового тела заметания.
	/// </summary>
	public class SweptValues : SweptValuesBase
	{
		unsafe internal global::SweptValues* NPtr
		{
			get
			{
				return RootNPtr;
			}
		}

		unsafe internal global::SweptValues* NRef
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
			{ReplaceNPtr((global::SweptValues*)value.ToPointer(), false, false);
			}
		}

		unsafe internal SweptValues(global::SweptValues* ptr, bool pointerOwner): base(ptr, pointerOwner)
		{
		}

		/// <summary>
		/// Init by init.
		/// <param name="other">
		/// средний (source).
		/// </param>
		/// </summary>
		public unsafe void Init(SweptValues other)
		{
			// Reads other's raw pointer directly, so a null other throws before any native call;
			// this object and other are passed in that order.
			global::SweptValues* otherPtr = other.RootNPtr;
			Module1.lzx(
			RootNPtr, otherPtr);
			
		}

		/// <summary>
		/// Образующие оболочки замкнуты?
		/// <returns></returns>
		/// </summary>
		public unsafe bool IsShellClosed()
		{
			// GC.KeepAlive after the native call keeps this wrapper reachable until the call
			// returns.
			bool retval =  Module1.lzw(
			RootNPtr);
			GC.KeepAlive(this);
			
			return retval;
		}


		/// <summary>
		/// Getter and setter go to separate native calls, so the flag lives only in the native
		/// object and no managed copy can go stale.
		/// </summary>
		public unsafe bool checkSelfInt
		{
			get
			{
				bool retval =  Module1.lzv(
				RootNPtr);
				GC.KeepAlive(this);
				
				return retval;
			}
			set
			{
				Module1.lzu(
				RootNPtr, value);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Объединять смежные грани, если это возможно.
		/// <returns></returns>
		/// </summary>
		public unsafe bool MergeFaces()
		{
			bool retval =  Module1.lzt(
			RootNPtr);
			GC.KeepAlive(this);
			
			return retval;
		}


		/// <summary>
		/// Write-only; each assignment goes straight to the native object.
		/// </summary>
		public unsafe bool mergingFaces
		{
			set
			{
				Module1.lzs(
				RootNPtr, value);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Объединять смежные ребра, если это возможно.
		/// <returns></returns>
		/// </summary>
		public unsafe bool MergeEdges()
		{
			bool retval =  Module1.SweptValuesMergeEdges(
			RootNPtr);
			GC.KeepAlive(this);
			
			return retval;
		}


		public unsafe bool mergeEdges
		{
			set
			{
				Module1.lzr(
				RootNPtr, value);
				GC.KeepAlive(this);
			}
		}


		public unsafe MbMergingFlags mergingFlags
		{
			set
			{
				// The flags wrapper's NPtr is read first, so value must be non-null.
				global::MbMergingFlags* valuePtr = value.NPtr;
				Module1.mqe(
				RootNPtr, valuePtr);
				GC.KeepAlive(this);
				
			}
		}
	}

	/// <summary>
	/// Исходные массивы для построения тела заметания.
	/// </summary>
	public class SweptValuesAndSides : SweptValues
	{
	    /// <summary>
	    /// Sits on the same SweptValues pointer as its base; NPtr and NRef reinterpret it as the
	    /// native values-and-sides type.
	    /// </summary>
	    internal unsafe SweptValuesAndSides(global::SweptValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		unsafe internal global::SweptValuesAndSides* NPtr
		{
			get
			{
				return (global::SweptValuesAndSides*)RootNPtr;
			}
		}

		unsafe internal global::SweptValuesAndSides* NRef
		{
			get
			{
				return (global::SweptValuesAndSides*)RootNPtr;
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
		/// Both the matrix and the registrar are read through NPtr, so neither may be null.
		/// </summary>
		public unsafe void Transform(MbMatrix3D matr, MbRegTransform iReg)
		{
			global::MbMatrix3D* matrPtr = matr.NPtr;
			Module1.mqd(
			(global::SweptValuesAndSides*)RootNPtr, matrPtr, iReg.NPtr);
			GC.KeepAlive(this);
			
		}
		public unsafe void Move(MbVector3D to, MbRegTransform iReg)
		{
			global::MbVector3D* toPtr = to.NPtr;
			Module1.mqc(
			(global::SweptValuesAndSides*)RootNPtr, toPtr, iReg.NPtr);
			GC.KeepAlive(this);
			
		}
		public unsafe void Rotate(MbAxis3D axis, double angle, MbRegTransform iReg)
		{
			global::MbAxis3D* axisPtr = axis.NPtr;
			Module1.mqb(
			(global::SweptValuesAndSides*)RootNPtr, axisPtr, angle, iReg.NPtr);
			GC.KeepAlive(this);
			
		}

		/// <summary>
		/// Продублировать опорные поверхности Left и Right.
		/// <param name="ireg">
		/// регистратор преобразования.
		/// <returns></returns>
		/// </param>
		/// </summary>
		public unsafe bool DuplicateSurfaces(MbRegDuplicate ireg)
		{
			// The result comes straight from native code; ireg must be non-null because its NPtr
			// is read.
			bool retval =  Module1.mqa(
			(global::SweptValuesAndSides*)RootNPtr, ireg.NPtr);
			GC.KeepAlive(this);
			
			return retval;
		}

		/// <summary>
		/// Замена опорных поверхностей местами.
		/// </summary>
		public unsafe void ExchangeSurfaces()
		{
			Module1.lzp(
			(global::SweptValuesAndSides*)RootNPtr);
			GC.KeepAlive(this);
			
		}

		/// <summary>
		/// Левая поверхность - поверхность запасного.
		/// <returns></returns>
		/// </summary>
		public unsafe MbSurface surface1
		{
			get
			{
				// Each read calls native code afresh and passes the result through
				// ActualTypeObjFactory, so nothing is cached on the managed side.
				MbSurface retval =  (MbSurface)ActualTypeObjFactory.wjl(Module1.mpz(
				(global::SweptValuesAndSides*)RootNPtr));
				GC.KeepAlive(this);
				
				return retval;
			}
		}

		/// <summary>
		/// Правая поверхность - поверхность объекта.
		/// <returns></returns>
		/// </summary>
		public unsafe MbSurface surface2
		{
			get
			{
				MbSurface retval =  (MbSurface)ActualTypeObjFactory.wjl(Module1.mpx(
				(global::SweptValuesAndSides*)RootNPtr));
				GC.KeepAlive(this);
				
				return retval;
			}
		}
	}

	/// <summary>
	/// Исходные массивы для построения тела выдавливания.
	/// </summary>
	public sealed class ExtrusionValues : SweptValuesAndSides
	{
		/// <summary>
		/// Adds no members beyond pointer views cast to the extrusion native type.
		/// </summary>
		internal unsafe ExtrusionValues(global::SweptValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		unsafe internal global::ExtrusionValues* NPtr
		{
			get
			{
				return (global::ExtrusionValues*)RootNPtr;
			}
		}

		unsafe internal global::ExtrusionValues* NRef
		{
			get
			{
				return (global::ExtrusionValues*)RootNPtr;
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

	}

}
