/*
 * Wraps native geometry objects that are reached through raw pointers: an interval, a B-spline
 * knot vector and a base 3D entity with a factory for its subclasses. GeomKnotVector allocates
 * native memory with Module1.@new and initializes it in place through a native call. If that call
 * throws, the block is freed and the exception is rethrown. Its public methods pass m_pUmObj to
 * Module1 routines and then call GC.KeepAlive(this), so the object cannot be finalized while
 * native code is still using the pointer. Dispose(true) releases the native side and then
 * suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Pelvira
{
	namespace Geometry
	{
		/// <summary>
		/// Класс интервал представляет два числа:
		/// верхнее и нижнее значение. 
		/// Верхнее и нижнее значения могут
		/// принимать любые действительные значения. 
		/// Является границей для кривых 
		/// </summary>
		/// <remarks>
		/// Класс соответствует Pelvira.Geometry.CInterval 
		/// Соответствия C++:
		/// McGeInterval
		/// </remarks>
		[Serializable]
		public partial class Interval : IDisposable, Pelvira.IMcSerializable, System.Runtime.Serialization.ISerializable
		{
			/// <summary>
			/// Pointer to the native interval; op_Implicit hands it to native calls unchanged.
			/// </summary>
			internal unsafe McGeInterval* m_pUmObj;

			#region native implementation operators
			[System.Runtime.CompilerServices.SpecialName]
			internal unsafe McGeInterval* op_Implicit()
			{
				return m_pUmObj;
			}
			#endregion native implementation operators

			#region public operators
			/// <summary>
			/// Defined as the negation of ==, so the two operators cannot disagree.
			/// </summary>
			public static bool operator !=(Interval left, Interval right)
			{
				return !(left == right);
			}
			#endregion public operators

			#region class_specific
			private static int _MinorVersion = 1;
			private static int _MajorVersion = 1;
			#endregion
			#region implementation_IDisposable
			/// <remarks>
			/// Если освобождение памяти вызвано напрямую пользователем,
			/// то параметр bManual должен быть true.
			/// </remarks>
			protected virtual void Dispose(bool bManual)
			{
				// Both branches call the same release routine, so the outcome does not depend on
				// whether the call came from Dispose or from finalization.
				if (bManual)
				{
					iye();
				}
				else
				{
					iye();
				}
			}
			public void Dispose()
			{
				Dispose( true );
				// Dispose(true) has already released the native side, so finalization is
				// suppressed to avoid a second release.
				GC.SuppressFinalize( this );
			}

			#endregion implementation_IDisposable
		}

		/// <summary>
		/// Класс задает внутренний вектор кривой (b-сплайна). 
		/// Помогает рассчитывать интервалы B-сплайновой кривой,
		/// определять к какому сегменту или интервалу относится знач.
		/// параметра и какую степень B-сплайна использовать для расчета кривой
		/// </summary>
		/// <remarks>
		/// Класс соответствует Pelvira.Geometry.CKnotVector
		/// Соответствия C++:
		/// McGeKnotVector
		/// </remarks>
		[Serializable]
		public partial class GeomKnotVector :
			System.Collections.Generic.IEnumerable<Double>,
			IDisposable, Pelvira.IMcSerializable, System.Runtime.Serialization.ISerializable
		{
			/// <summary>
			/// Native knot vector owned by this wrapper; it is freed only in ReleaseNative, which
			/// also resets it to null.
			/// </summary>
			internal unsafe McGeKnotVector* m_pUmObj;

			#region constructors
			/// <summary>
			/// GeomKnotVector(GeomKnotVector src) - Конструктор копирования
			/// </summary>
			/// <remarks>
			/// Если исходник не задан то создаем по умолчанию Может содержать NULL указатель
			/// </remarks>
			public unsafe GeomKnotVector(GeomKnotVector src)
			{
				// Casting to object skips the overloaded == below, so this is a plain
				// null-reference test.
				if ((object)src != null)
				{
					// Raw memory of the native struct's size; the same size is passed to delete in
					// the catch block and in ReleaseNative.
					McGeKnotVector* retval1 = (McGeKnotVector*)Module1.@new((ulong)sizeof(McGeKnotVector));
					McGeKnotVector* retval = null;
					try
					{
						// When allocation returns null the native call is skipped and m_pUmObj
						// stays null.
						if (retval1 != null)
							retval = src.op_Implicit(retval1);
					}
					catch
					{
						Module1.delete(retval1, (ulong)sizeof(McGeKnotVector));
						throw;
					}
					m_pUmObj = retval;
				}
				else
				{
					// A null source gets the same default initialization as the parameterless
					// constructor, with eps 1E-09.
					McGeKnotVector* retval1 = (McGeKnotVector*)Module1.@new((ulong)sizeof(McGeKnotVector));
					McGeKnotVector* retval = null;
					try
					{
						if (retval1 != null)
							retval = Module1.ikt(retval1, 1E-09);
					}
					catch
					{
						Module1.delete(retval1, (ulong)sizeof(McGeKnotVector));
						throw;
					}
					m_pUmObj = retval;
				}
				// Keeps this object reachable until construction has finished.
				GC.KeepAlive(this);
			}
			/// <summary>
			/// size and growSize are passed to the native initializer together with the caller's
			/// eps.
			/// </summary>
			public unsafe GeomKnotVector(int size, int growSize, double eps)
			{
				McGeKnotVector* retval1 = (McGeKnotVector*)Module1.@new((ulong)sizeof(McGeKnotVector));
				McGeKnotVector* retval = null;
				try
				{
					if (retval1 != null)
						retval = Module1.ikt(retval1, size, growSize, eps);
				}
				catch
				{
					Module1.delete(retval1, (ulong)sizeof(McGeKnotVector));
					throw;
				}
				m_pUmObj = retval;

				GC.KeepAlive(this);
			}
			/// <summary>
			/// Same as the three-argument constructor, with the default eps of 1E-09 that the other
			/// constructors also use.
			/// </summary>
			public unsafe GeomKnotVector(int size, int growSize)
			{
				McGeKnotVector* retval1 = (McGeKnotVector*)Module1.@new((ulong)sizeof(McGeKnotVector));
				McGeKnotVector* retval = null;
				try
				{
					if (retval1 != null)
						retval = Module1.ikt(retval1, size, growSize, 1E-09);
				}
				catch
				{
					Module1.delete(retval1, (ulong)sizeof(McGeKnotVector));
					throw;
				}
				m_pUmObj = retval;

				GC.KeepAlive(this);
			}
			public unsafe GeomKnotVector(double eps)
			{
				McGeKnotVector* retval1 = (McGeKnotVector*)Module1.@new((ulong)sizeof(McGeKnotVector));
				McGeKnotVector* retval = null;
				try
				{
					if (retval1 != null)
						retval = Module1.ikt(retval1, eps);
				}
				catch
				{
					Module1.delete(retval1, (ulong)sizeof(McGeKnotVector));
					throw;
				}
				m_pUmObj = retval;

				GC.KeepAlive(this);
			}
			public unsafe GeomKnotVector()
			{
				McGeKnotVector* retval1 = (McGeKnotVector*)Module1.@new((ulong)sizeof(McGeKnotVector));
				McGeKnotVector* retval = null;
				try
				{
					if (retval1 != null)
						retval = Module1.ikt(retval1, 1E-09);
				}
				catch
				{
					Module1.delete(retval1, (ulong)sizeof(McGeKnotVector));
					throw;
				}
				m_pUmObj = retval;

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Builds its own default vector and, if the pointer is non-null, hands both pointers
			/// to ikv. The incoming pointer is never stored, so this wrapper owns and frees only
			/// its own block.
			/// </summary>
			internal unsafe GeomKnotVector(McGeKnotVector* unmanagedPointer)
			{
				McGeKnotVector* retval1 = (McGeKnotVector*)Module1.@new((ulong)sizeof(McGeKnotVector));
				McGeKnotVector* retval = null;
				try
				{
					if (retval1 != null)
						retval = Module1.ikt(retval1, 1E-09);
				}
				catch
				{
					Module1.delete(retval1, (ulong)sizeof(McGeKnotVector));
					throw;
				}
				m_pUmObj = retval;

				if (unmanagedPointer != null)
				{
					Module1.ikv(retval, unmanagedPointer);
				}
				GC.KeepAlive(this);
			}

			/// <summary>
			/// Frees the native object and nulls the field, so a second call finds null and does
			/// nothing.
			/// </summary>
			private unsafe void ReleaseNative()
			{
				McGeKnotVector* m_pUmObj = this.m_pUmObj;
				if (m_pUmObj != null)
				{
					Module1.iku(m_pUmObj);
					Module1.delete(m_pUmObj, (ulong)sizeof(McGeKnotVector));
				}
				this.m_pUmObj = null;
				GC.KeepAlive(this);
			}

			#endregion constructors
			#region implicit casts
			/// <summary>
			/// Lets a double[] be used wherever a GeomKnotVector is expected, through the double[]
			/// constructor.
			/// </summary>
			public static implicit operator GeomKnotVector(double[] extArr)
			{
				return new GeomKnotVector(extArr);
			}
			#endregion implicit casts
			#region implementation_IEnumerable<double>

			#region implementation_IEnumerable
			public virtual System.Collections.Generic.IEnumerator<double> GetEnumerator()
			{
				return new KnotVectorEnumerator(this);
			}
			public virtual System.Collections.IEnumerator GetEnumerator2()
			{
				return new KnotVectorEnumerator(this);
			}
			/// <summary>
			/// The non-generic interface is routed through GetEnumerator2, which returns the same
			/// enumerator type as the generic version.
			/// </summary>
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator2();
			}
			#endregion implementation_IEnumerable
			/// <summary>
			/// Reads the live vector through Length and the indexer on every step, with no
			/// snapshot, so edits made during enumeration are seen at once.
			/// </summary>
			internal class KnotVectorEnumerator : System.Collections.Generic.IEnumerator<double>
			{
				internal GeomKnotVector owner;
				internal int position;
				#region constructors
				public KnotVectorEnumerator(GeomKnotVector inOwner)
				{
					owner = inOwner;
					// At start we are before first item, so next take us to the first item
					position = -1;
				}
				#endregion

				#region implementation_IEnumerator
				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					position++;
					// Example: with Length 3, MoveNext returns true for positions 0, 1 and 2, then
					// false at 3.
					return (position < owner.Length);
				}
				public virtual void Reset()
				{
					// Back to before the first item, so the next MoveNext starts again at index 0.
					position = -1;
				}
				#endregion
				#region implementation_IEnumerator<double>
				object System.Collections.IEnumerator.Current
				{
					get { return owner[position]; }
				}
				public virtual double Current
				{
					// Indexes owner directly; read before MoveNext, position is -1.
					get { return owner[position]; }
				}
				#endregion
				#region implementation_IDisposable
				/// <summary>
				/// Holds no native resource, so there is nothing to release.
				/// </summary>
				protected virtual void Dispose(bool bManual)
				{
				}
				public void Dispose()
				{
					Dispose( true );
					GC.SuppressFinalize( this );
				}
				#endregion implementation_IDisposable
			}
			#endregion implementation_IEnumerable

			#region public methods
			public unsafe double StartParam
			{
				get
				{
					double retval = Module1.ikr(m_pUmObj);
					GC.KeepAlive(this);
					return retval;
				}
			}
			public unsafe double EndParam
			{
				get
				{
					double retval = Module1.ikq(m_pUmObj);
					GC.KeepAlive(this);
					return retval;
				}
			}
			public unsafe int MultiplicityAt(int i)
			{
				int retval = Module1.ikp(m_pUmObj, i);
				GC.KeepAlive(this);
				return retval;
			}
			public unsafe int NumIntervals()
			{
				int retval = Module1.iko(m_pUmObj);
				GC.KeepAlive(this);
				return retval;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool Contains(double param)
			{
				bool retval = Module1.ikl(m_pUmObj, param);
				GC.KeepAlive(this);
				return retval;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool IsOn(double knot)
			{
				bool retval = Module1.ikk(m_pUmObj, knot);
				GC.KeepAlive(this);
				return retval;
			}
			/// <summary>
			/// Mutates the native vector in place and returns this, so calls can be chained, e.g.
			/// v.Reverse().RemoveAt(0).
			/// </summary>
			public unsafe GeomKnotVector Reverse()
			{
				Module1.ikj(m_pUmObj);
				GC.KeepAlive(this);
				return this;
			}
			public unsafe GeomKnotVector RemoveAt(int k)
			{
				Module1.iki(m_pUmObj, k);
				GC.KeepAlive(this);
				return this;
			}
			public unsafe GeomKnotVector RemoveSubVector(int startIndex, int endIndex)
			{
				Module1.ikh(m_pUmObj, startIndex, endIndex);
				GC.KeepAlive(this);
				return this;
			}
			/// <summary>
			/// Shortcut for the three-argument overload with multiplicity 1.
			/// </summary>
			public unsafe GeomKnotVector InsertAt(int indx, double u)
			{
				Module1.ikg(m_pUmObj, indx, u, 1);
				GC.KeepAlive(this);
				return this;
			}
			public unsafe GeomKnotVector InsertAt(int indx, double u, int multiplicity)
			{
				Module1.ikg(m_pUmObj, indx, u, multiplicity);
				GC.KeepAlive(this);
				return this;
			}
			public unsafe GeomKnotVector Insert(double u)
			{
				Module1.ikf(m_pUmObj, u);
				GC.KeepAlive(this);
				return this;
			}
			public unsafe GeomKnotVector Append(GeomKnotVector tail)
			{
				// Uses the overloaded ==, which is true here only when tail is null; in that case
				// the vector is left unchanged and null is returned instead of this.
				if (null == tail)
				{
					return null;
				}
				// knotRatio 0 is passed when the caller gives none.
				Module1.ike(m_pUmObj, tail.m_pUmObj, 0);
				GC.KeepAlive(this);
				return this;
			}
			public unsafe GeomKnotVector Append(GeomKnotVector tail, double knotRatio)
			{
				if (null == tail)
				{
					return null;
				}
				Module1.ike(m_pUmObj, tail.m_pUmObj, knotRatio);
				GC.KeepAlive(this);
				return this;
			}
			/// <summary>
			/// Unlike the other Append overloads, this returns the native call's int result rather
			/// than this, so it cannot be chained.
			/// </summary>
			public unsafe int Append(double val)
			{
				int retval = Module1.ike(m_pUmObj, val);
				GC.KeepAlive(this);
				return retval;
			}
			public unsafe GeomKnotVector SetRange(double lower, double upper)
			{
				Module1.ikd(m_pUmObj, lower, upper);
				GC.KeepAlive(this);
				return this;
			}
			#endregion public methods

			#region public properties
			public unsafe int Length
			{
				get
				{
					// Each read asks the native object, so the value reflects the latest edit.
					int retval = Module1.ikb(m_pUmObj);
					GC.KeepAlive(this);
					return retval;
				}
			}
			public unsafe bool IsEmpty
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					bool retval = Module1.ika(m_pUmObj);
					GC.KeepAlive(this);
					return retval;
				}
			}
			public unsafe int LogicalLength
			{
				get
				{
					int retval = Module1.ijz(m_pUmObj);
					GC.KeepAlive(this);
					return retval;
				}
				set
				{
					// Passed straight to native code with no managed range check.
					Module1.ijy(m_pUmObj, value);
					GC.KeepAlive(this);
				}
			}
			public unsafe int PhysicalLength
			{
				get
				{
					int retval = Module1.ijx(m_pUmObj);
					GC.KeepAlive(this);
					return retval;
				}
				set
				{
					Module1.ijw(m_pUmObj, value);
					GC.KeepAlive(this);
				}
			}
			public unsafe int GrowLength
			{
				get
				{
					int retval = Module1.ijv(m_pUmObj);
					GC.KeepAlive(this);
					return retval;
				}
				set
				{
					Module1.iju(m_pUmObj, value);
					GC.KeepAlive(this);
				}
			}
			#endregion
			#region public operators
			[return: MarshalAs(UnmanagedType.U1)]
			public static unsafe bool operator ==(GeomKnotVector left, GeomKnotVector right)
			{
				// Covers the case where both sides are the same object or both are null.
				if (Object.ReferenceEquals(left, right))
				{
					return true;
				}
				// Casts avoid recursion into this operator. If exactly one side is null the result
				// is false; otherwise the native iks decides. Example: (v, null) gives false and
				// (null, null) gives true.
				if ((object)left != null && (object)right != null)
				{
					return Module1.iks(left.m_pUmObj, right.m_pUmObj);
				}
				else
				{
					return false;
				}
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public static bool operator !=(GeomKnotVector left, GeomKnotVector right)
			{
				return !(left == right);
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public sealed override unsafe bool Equals(object obj)
			{
				if (obj == null)
				{
					return false;
				}
				Type expectedType = typeof(GeomKnotVector);
				Type objType = obj.GetType();
				// Any GeomKnotVector or subclass passes; other types give false before the native
				// compare runs.
				if (!(expectedType.IsAssignableFrom(objType)))
				{
					return false;
				}
				GeomKnotVector vectorObj = obj as GeomKnotVector;
				if (null == vectorObj)
				{
					return false;
				}
				bool retval = Module1.iks(m_pUmObj, vectorObj.m_pUmObj);
				GC.KeepAlive(this);
				return retval;
			}
			#endregion public operators
			#region implementation_IDisposable
			/// <remarks>
			/// Если освобождение памяти вызвано напрямую пользователем,
			/// то параметр bManual должен быть true.
			/// </remarks>
			protected virtual void Dispose(bool bManual)
			{
				// Finalizer and manual paths both run ReleaseNative, which nulls the pointer, so
				// the release happens at most once.
				if (bManual)
				{
					ReleaseNative();
				}
				else
				{
					ReleaseNative();
				}
			}
			public void Dispose()
			{
				Dispose( true );
				GC.SuppressFinalize( this );
			}
			#endregion implementation_IDisposable
			#region class_specific
			private static int _MinorVersion = 1;
			private static int _MajorVersion = 1;
			#endregion
		}

		/// <summary>
		/// GeEntity3d класс базового объекта
		/// </summary>
		[Serializable]
		public partial class GeEntity3d :
			Pelvira.IMcSerializable, System.Runtime.Serialization.ISerializable, System.ICloneable, IDisposable
		{
			/// <summary>
			/// Untyped pointer to the native entity; subclasses store their own native type here
			/// and op_Implicit casts it to McGeEntity3d*.
			/// </summary>
			internal unsafe void* m_pUmObj;
			/// <summary>
			/// Ownership flag given at construction; the deserialization constructor sets kOwnIt.
			/// </summary>
			internal GeEntityDelFlag m_bAutoDelete;
			/// <summary>
			/// Set through SetSourceGeomOwner; holding the reference keeps that object reachable
			/// for as long as this entity is.
			/// </summary>
			protected internal Object m_pExtGeomCnt;
			#region constructors
			/// <summary>
			/// Deserialization starts with no native object: the pointer is null and the entity is
			/// marked as owned.
			/// </summary>
			protected unsafe GeEntity3d(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			{
				m_bAutoDelete = GeEntityDelFlag.kOwnIt;
				m_pUmObj = null;
			}
			internal unsafe GeEntity3d(McGeEntity3d* pOutObj, GeEntityDelFlag atDel)
			{
				m_bAutoDelete = atDel;
				m_pExtGeomCnt = null;
				// A null native pointer is rejected at once, and the message names the concrete
				// runtime type.
				if (null == pOutObj)
					throw new System.NullReferenceException("Исключение в конструкторе объекта типа " + this.GetType().ToString());
				m_pUmObj = pOutObj;
			}
			/// <summary>
			/// Leaves the pointer null so that a subclass can attach its native object later.
			/// </summary>
			internal unsafe GeEntity3d(GeEntityDelFlag atDel)
			{
				m_bAutoDelete = atDel;
				m_pExtGeomCnt = null;
				m_pUmObj = null;
			}
			#endregion
			// $$$ Формально - abstract, но тогда Entity не сериализуется 
			internal static unsafe GeEntity3d CreateFromNative(GeEntityId GeomEntType, void* pvImpl, GeEntityDelFlag DelFlag)
			{
				// Maps each type id to its wrapper subclass, casting the untyped pointer to the
				// matching native type. Any id not listed returns null.
				if (GeomEntType == GeEntityId.geLineSeg3d)
				{
					return new LineSeg3d((McGeLineSeg3d*)pvImpl, DelFlag);
				}
				if (GeomEntType == GeEntityId.gePosition3d)
				{
					return new Position3d((McGePosition3d*)pvImpl, DelFlag);
				}
				if (GeomEntType == GeEntityId.gePointOnCurve3d)
				{
					return new Point3dOnCurvEnt((McGePointEnt3d*)pvImpl, DelFlag);
				}
				if (GeomEntType == GeEntityId.geCircArc3d)
				{
					return new CircArc3d((McGeCircArc3d*)pvImpl, DelFlag);
				}
				if (GeomEntType == GeEntityId.geEllipArc3d)
				{
					return new EllipArc3d((McGeEllipArc3d*)pvImpl, DelFlag);
				}
				if (GeomEntType == GeEntityId.geLine3d)
				{
					return new Line3d((McGeLine3d*)pvImpl, DelFlag);
				}
				if (GeomEntType == GeEntityId.gePlane)
				{
					return new Plane3d((McGePlane*)pvImpl, DelFlag);
				}
				if (GeomEntType == GeEntityId.geNurbCurve3d)
				{
					return new NurbCurve3d((McGeNurbCurve3d*)pvImpl, DelFlag);
				}
				if (GeomEntType == GeEntityId.geOffsetCurve3d)
				{
					// An offset curve is wrapped only when owned. Its constructor takes no flag,
					// so any other flag returns null.
					if (DelFlag != GeEntityDelFlag.kOwnIt)
					{
						return null;
					}
					return new OffsetCurve3d((McGeOffsetCurve3d*)pvImpl);
				}
				if (GeomEntType == GeEntityId.geMcPolyline)
				{
					return new Polyline3d((mcsPline3d*)pvImpl, DelFlag);
				}
				return null;
			}
			internal void SetSourceGeomOwner(Object obj)
			{
				m_pExtGeomCnt = obj;
			}
			#region native implementation operators
			[System.Runtime.CompilerServices.SpecialName]
			internal unsafe McGeEntity3d* op_Implicit()
			{
				return (McGeEntity3d*)m_pUmObj;
			}
			#endregion native implementation operators
			#region public operators
			public static bool operator !=(GeEntity3d left, GeEntity3d right)
			{
				return !(left == right);
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public override bool Equals(Object obj)
			{
				// A null argument or an unrelated type gives false; otherwise the result comes
				// from the == operator on GeEntity3d.
				if (null != obj)
				{
					Type expectedType = typeof(GeEntity3d);
					Type objType = obj.GetType();
					if (expectedType.IsAssignableFrom(objType))
					{
						GeEntity3d other = obj as GeEntity3d;
						if (null == other)
							return false;
						return ((this) == other);
					}
				}
				return false;
			}
			#endregion public operators
			#region implementation_IDisposable
			/// <remarks>
			/// Если освобождение памяти вызвано напрямую пользователем,
			/// то параметр bManual должен быть true.
			/// </remarks>
			protected virtual void Dispose(bool bManual)
			{
				// Both paths run the same release routine, so finalizer and manual disposal behave
				// alike.
				if (bManual)
				{
					iyk();
				}
				else
				{
					iyk();
				}
			}
			public void Dispose()
			{
				Dispose( true );
				GC.SuppressFinalize( this );
			}
			#endregion implementation_IDisposable
			#region class_specific
			private static int _MinorVersion = 1;
			private static int _MajorVersion = 1;
			#endregion
		}
	}
};
