/*
 * Exposes a native 3D polyline to managed code: each instance holds a pointer to a native polyline
 * in m_pUmObj and forwards nearly every call to Module1 functions on it. The public constructors
 * build a fresh native object in a 24-byte block and own it. The internal pointer constructors
 * either wrap an existing object under a given delete flag or pass it to Module1.ijn with a new
 * one. Vertices, Segments and Points hand out lightweight views that keep a reference to the
 * polyline and query the native object on every access. Each view has a forward enumerator driven
 * by its Count and indexer, and PolylineOffsetData holds offset settings and results.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;


using Pelvira.Runtime;
using Pelvira.Symbology;
using Pelvira.DatabaseServices;


using Pelvira;
using Pelvira.GsMarshal;
using Pelvira.SysVars;

using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.Geometry
{
	[SerializableAttribute()]
	public partial class Polyline3d : Curve3d, System.ICloneable, IMcStreamSerializable
	{
		/// <summary>
		/// Returns the stored native pointer typed as a polyline, and getImpObj returns the same
		/// pointer.
		/// </summary>
		internal unsafe mcsPline3d* op_Implicit()
		{
			return (mcsPline3d*)this.m_pUmObj;
		}
		/// <summary>
		/// Deserialization goes through the Curve3d constructor, tagged with the polyline entity
		/// id.
		/// </summary>
		public Polyline3d(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context, Pelvira.Geometry.GeEntityId.geMcPolyline)
		{
		}
		/// <summary>
		/// Takes a 24-byte block from Module1.ijq and, if it is non-null, has Module1.iao build the
		/// native polyline in it with num_verts; the pointer iao returns is what the wrapper stores
		/// and owns.
		/// </summary>
		public unsafe Polyline3d(uint num_verts)
			: base(Pelvira.Geometry.GeEntityDelFlag.kOwnIt)
		{
			bool initialized = false;
			try
			{
				mcsPline3d* memory = (mcsPline3d*)Module1.ijq(24UL);
				mcsPline3d* pline = null;
				bool constructed = false;
				try
				{
					if (memory != null)
					{
						pline = Module1.iao(memory, num_verts);
					}
					constructed = true;
				}
				finally
				{
					// If iao throws, constructed stays false, so the unwind helper runs
					// Module1.ijp on the block before the exception reaches the outer finally,
					// which then disposes the base.
					if (!constructed)
					{
						Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&Module1.ijp), memory);
					}
				}
				this.m_pUmObj = pline;
				// Keeps this wrapper reachable until the native work above is done, so it cannot
				// be collected while only the raw pointer is in use; the same call follows the
				// native calls below.
				GC.KeepAlive(this);
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}
		/// <summary>
		/// Builds an empty native polyline exactly as the parameterless constructor does, then
		/// passes it and extPl's native object to Module1.ijn; with a null extPl the new polyline
		/// stays as iao built it.
		/// </summary>
		public unsafe Polyline3d(Polyline3d extPl)
			: base(Pelvira.Geometry.GeEntityDelFlag.kOwnIt)
		{
			bool initialized = false;
			try
			{
				mcsPline3d* memory = (mcsPline3d*)Module1.ijq(24UL);
				mcsPline3d* pline = null;
				bool constructed = false;
				try
				{
					if (memory != null)
					{
						pline = Module1.iao(memory);
					}
					constructed = true;
				}
				finally
				{
					if (!constructed)
					{
						Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&Module1.ijp), memory);
					}
				}
				this.m_pUmObj = pline;
				if (extPl != null)
				{
					Module1.ijn(pline, (mcsPline3d*)extPl.m_pUmObj);
				}
				GC.KeepAlive(this);
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}
		/// <summary>
		/// Same allocation and unwind handling as above, but iao is called without a vertex count.
		/// </summary>
		public unsafe Polyline3d()
			: base(Pelvira.Geometry.GeEntityDelFlag.kOwnIt)
		{
			bool initialized = false;
			try
			{
				mcsPline3d* memory = (mcsPline3d*)Module1.ijq(24UL);
				mcsPline3d* pline = null;
				bool constructed = false;
				try
				{
					if (memory != null)
					{
						pline = Module1.iao(memory);
					}
					constructed = true;
				}
				finally
				{
					if (!constructed)
					{
						Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&Module1.ijp), memory);
					}
				}
				this.m_pUmObj = pline;
				GC.KeepAlive(this);
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}
		/// <summary>
		/// Wraps the given native polyline directly, with atDel going to the base unchanged; on
		/// null, the finally disposes the base before the exception leaves.
		/// </summary>
		internal unsafe Polyline3d(mcsPline3d* extPln, Pelvira.Geometry.GeEntityDelFlag atDel)
			: base(atDel)
		{
			bool initialized = false;
			try
			{
				bool isNull = extPln == null;
				if (isNull)
				{
					throw new NullReferenceException("extPln was a null reference");
				}
				this.m_pUmObj = extPln;
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}
		/// <summary>
		/// Unlike the two-argument constructor, this one builds its own native polyline and passes
		/// extPln to Module1.ijn with it, so the wrapper stores and owns the new pointer, never
		/// extPln itself.
		/// </summary>
		internal unsafe Polyline3d(mcsPline3d* extPln)
			: base(Pelvira.Geometry.GeEntityDelFlag.kOwnIt)
		{
			bool initialized = false;
			try
			{
				mcsPline3d* memory = (mcsPline3d*)Module1.ijq(24UL);
				mcsPline3d* pline = null;
				bool constructed = false;
				try
				{
					if (memory != null)
					{
						pline = Module1.iao(memory);
					}
					constructed = true;
				}
				finally
				{
					if (!constructed)
					{
						Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&Module1.ijp), memory);
					}
				}
				this.m_pUmObj = pline;
				if (extPln != null)
				{
					Module1.ijn(pline, extPln);
				}
				GC.KeepAlive(this);
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}
		internal unsafe mcsPline3d* getImpObj()
		{
			return (mcsPline3d*)this.m_pUmObj;
		}
		/// <summary>
		/// Hands the native polyline and the stream's native handle to Module1.igp and returns its
		/// hresult unchanged; read mirrors this with igo.
		/// </summary>
		public unsafe virtual hresult write(Pelvira.McStream stream)
		{
			hresult res = Module1.igp((mcsPline3d*)this.m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public unsafe virtual hresult read(Pelvira.McStream stream)
		{
			hresult res = Module1.igo((mcsPline3d*)this.m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		/// <summary>
		/// Returns true for every instance, so write and read are offered for any polyline.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}
		public unsafe void Set(uint num_verts)
		{
			Module1.ign((mcsPline3d*)this.m_pUmObj, num_verts);
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Starts from an empty polyline built by the parameterless constructor and lets SetToRect
		/// fill it from the two corner points.
		/// </summary>
		public static Polyline3d CreateRectangle(Pelvira.Geometry.Point3d leftBottom_2d, Pelvira.Geometry.Point3d rightTop_2d)
		{
			Polyline3d result = new Polyline3d();
			result.SetToRect(leftBottom_2d, rightTop_2d);
			return result;
		}
		/// <summary>
		/// Each get returns a new view bound to this polyline; the views copy no data, so they show
		/// the native state at the time of each access.
		/// </summary>
		public Polyline3d.VertexDataOfPolyline Vertices
		{
			get
			{
				return new Polyline3d.VertexDataOfPolyline(this);
			}
		}
		public Polyline3d.SegmentDataOfPolyline Segments
		{
			get
			{
				return new Polyline3d.SegmentDataOfPolyline(this);
			}
		}
		public Polyline3d.PointDataOfPolyline Points
		{
			get
			{
				return new Polyline3d.PointDataOfPolyline(this);
			}
		}
		public unsafe void SetClosed([MarshalAs(UnmanagedType.U1)] bool fClosed, [MarshalAs(UnmanagedType.U1)] bool fCloseByNURB)
		{
			Module1.iei((mcsPline3d*)this.m_pUmObj, fClosed, fCloseByNURB);
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Shortcut that passes false for fCloseByNURB.
		/// </summary>
		public unsafe void SetClosed([MarshalAs(UnmanagedType.U1)] bool fClosed)
		{
			Module1.iei((mcsPline3d*)this.m_pUmObj, fClosed, false);
			GC.KeepAlive(this);
		}
		public unsafe void SetThickness(double thickness)
		{
			Module1.ieh((mcsPline3d*)this.m_pUmObj, thickness);
			GC.KeepAlive(this);
		}
		/// <summary>
		/// The native value is widened to a pointer-sized unsigned integer, and the setter hands it
		/// back as a raw pointer; nothing here interprets it.
		/// </summary>
		public unsafe nuint UserData
		{
			get
			{
				UIntPtr uintPtr = new UIntPtr(Module1.ief((mcsPline3d*)this.m_pUmObj));
				UIntPtr result = uintPtr;
				GC.KeepAlive(this);
				return result;
			}
			set
			{
				Module1.iee((mcsPline3d*)this.m_pUmObj, (void*)value);
				GC.KeepAlive(this);
			}
		}
		public unsafe double Thickness
		{
			get
			{
				double result = Module1.ieb((mcsPline3d*)this.m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
		}
		public unsafe bool ClosedLogically
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = Module1.idq((mcsPline3d*)this.m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
		}
		public unsafe double Length
		{
			get
			{
				double result = Module1.ido((mcsPline3d*)this.m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
		}
		public override BoundBlock boundBlock(Interval intrv)
		{
			// The block around the vertices (no vertex: none).
			return Points.Count == 0 ? null : BoundBlock.Around(Points);
		}
		public override BoundBlock OrthoBoundBlock(Interval intrv)
		{
			return null;
		}
		/// <summary>
		/// Only the base class's data is written here.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
		public partial class PolylineOffsetData : IDisposable
		{
			/// <summary>
			/// Per-index distances; the IndexesToDistances setter keeps this dictionary when given
			/// null.
			/// </summary>
			internal Dictionary<int, double> m_IndexesToDistances;
			internal double m_Distance;
			internal Vector3d m_Normal;
			internal Tolerance m_Tolerance;
			internal GeOffsetCrvExtType m_ExtensionType;
			internal List<Polyline3d> m_Result;
			/// <summary>
			/// Maps an int key to arrays of CurveIndex pairs and is exposed read-only through
			/// ResultAssoc.
			/// </summary>
			internal Dictionary<int, Polyline3d.PolylineOffsetData.CurveIndex[]> m_ResultAssoc;
			internal bool m_bLockExternalAlgorithms;
			public double Distance
			{
				get
				{
					return this.m_Distance;
				}
				set
				{
					this.m_Distance = value;
				}
			}
			public Vector3d Normal
			{
				get
				{
					return this.m_Normal;
				}
				set
				{
					this.m_Normal = value;
				}
			}
			public Tolerance Tolerance
			{
				get
				{
					return this.m_Tolerance;
				}
				set
				{
					this.m_Tolerance = value;
				}
			}
			public bool _LockExternalAlgorithms
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					return this.m_bLockExternalAlgorithms;
				}
				[param: MarshalAs(UnmanagedType.U1)]
				set
				{
					this.m_bLockExternalAlgorithms = value;
				}
			}
			public GeOffsetCrvExtType ExtensionType
			{
				get
				{
					return this.m_ExtensionType;
				}
				set
				{
					this.m_ExtensionType = value;
				}
			}
			public Dictionary<int, double> IndexesToDistances
			{
				get
				{
					return this.m_IndexesToDistances;
				}
				set
				{
					// A null value is skipped, so the previous dictionary stays in place and this
					// property cannot clear it.
					bool hasValue = value != null;
					if (hasValue)
					{
						this.m_IndexesToDistances = value;
					}
				}
			}
			public List<Polyline3d> Result
			{
				get
				{
					return this.m_Result;
				}
				set
				{
					this.m_Result = value;
				}
			}
			public Dictionary<int, Polyline3d.PolylineOffsetData.CurveIndex[]> ResultAssoc
			{
				get
				{
					return this.m_ResultAssoc;
				}
			}
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			/// <summary>
			/// Standard dispose pattern: runs the virtual Dispose(true), then suppresses
			/// finalization; the views and enumerators below repeat it.
			/// </summary>
			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}
			/// <summary>
			/// Index pair stored in the arrays of ResultAssoc.
			/// </summary>
			public struct CurveIndex
			{
				public int IdxCurve;
				public int IdxSubCurve;
			}
		}
		public partial class VertexDataOfPolyline : IDisposable, IEnumerable<Pline3dVertex>
		{
			internal Polyline3d owner;
			internal VertexDataOfPolyline(Polyline3d own)
			{
				this.owner = own;
			}
			/// <summary>
			/// idx is cast to uint before it reaches native code, so -1 arrives as 4294967295. Each
			/// get builds a new Pline3dVertex over the native vertex pointer, so two reads of one
			/// index give two separate wrappers.
			/// </summary>
			public unsafe virtual Pline3dVertex this[int idx]
			{
				get
				{
					Pline3dVertex v = new Pline3dVertex { m_pUmObj = NativeMethods.mcsPline3d_vertexAt((mcsPline3d*)this.owner.m_pUmObj, (uint)idx) };
					GC.KeepAlive(this);
					return v;
				}
				set
				{
					// A null vertex makes no native call, so the polyline is left as it was.
					bool hasValue = value != null;
					if (hasValue)
					{
						Module1.igj((mcsPline3d*)this.owner.m_pUmObj, (uint)idx, value.m_pUmObj);
						GC.KeepAlive(this);
					}
				}
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool RemoveVertexAt(uint index)
			{
				bool result = Module1.igg((mcsPline3d*)this.owner.m_pUmObj, index);
				GC.KeepAlive(this);
				return result;
			}
			/// <summary>
			/// The Reset overloads call Module1.igf with defaults of reuse = false and numVerts =
			/// 0.
			/// </summary>
			public unsafe void Reset()
			{
				Module1.igf((mcsPline3d*)this.owner.m_pUmObj, false, 0U);
				GC.KeepAlive(this);
			}
			public unsafe void Reset([MarshalAs(UnmanagedType.U1)] bool reuse)
			{
				Module1.igf((mcsPline3d*)this.owner.m_pUmObj, reuse, 0U);
				GC.KeepAlive(this);
			}
			public unsafe void Reset([MarshalAs(UnmanagedType.U1)] bool reuse, uint numVerts)
			{
				Module1.igf((mcsPline3d*)this.owner.m_pUmObj, reuse, numVerts);
				GC.KeepAlive(this);
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool SetVertexData(uint index, nuint dwpData)
			{
				// Passes ulong.MaxValue, with all bits set, as the mask that the next overload
				// takes from the caller as dwMask.
				bool result = Module1.ige((mcsPline3d*)this.owner.m_pUmObj, index, (void*)dwpData, ulong.MaxValue);
				GC.KeepAlive(this);
				return result;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool SetVertexData(uint index, nuint dwpData, nuint dwMask)
			{
				bool result = Module1.ige((mcsPline3d*)this.owner.m_pUmObj, index, (void*)dwpData, (void*)dwMask);
				GC.KeepAlive(this);
				return result;
			}
			public unsafe nuint GetVertexData(uint index)
			{
				UIntPtr uintPtr = new UIntPtr(Module1.igd((mcsPline3d*)this.owner.m_pUmObj, index));
				UIntPtr result = uintPtr;
				GC.KeepAlive(this);
				return result;
			}
			public unsafe void ResetVertexData(nuint dwMask)
			{
				Module1.igc((mcsPline3d*)this.owner.m_pUmObj, (void*)dwMask);
				GC.KeepAlive(this);
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool SetRVertexData(uint index, double rData)
			{
				bool result = Module1.igb((mcsPline3d*)this.owner.m_pUmObj, index, rData);
				GC.KeepAlive(this);
				return result;
			}
			public unsafe double GetRVertexData(uint index)
			{
				double result = Module1.iga((mcsPline3d*)this.owner.m_pUmObj, index);
				GC.KeepAlive(this);
				return result;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool SetVertexPersistentData(uint idxVert, long i64data)
			{
				bool result = Module1.ifz((mcsPline3d*)this.owner.m_pUmObj, idxVert, i64data);
				GC.KeepAlive(this);
				return result;
			}
			public unsafe long GetVertexPersistentData(uint idxVert)
			{
				long result = Module1.ify((mcsPline3d*)this.owner.m_pUmObj, idxVert);
				GC.KeepAlive(this);
				return result;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool MakeFilletAtVertex(int idxVert, double r)
			{
				bool result = Module1.ifx((mcsPline3d*)this.owner.m_pUmObj, idxVert, r);
				GC.KeepAlive(this);
				return result;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool MakeChamferAtVertex(int idxVert, double dist1, double dist2)
			{
				bool result = Module1.ifw((mcsPline3d*)this.owner.m_pUmObj, idxVert, dist1, dist2);
				GC.KeepAlive(this);
				return result;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool MakeChamferAtVertex(int idxVert, double dist)
			{
				// Passes -1.0 as the second distance that the other overload takes as dist2.
				bool result = Module1.ifw((mcsPline3d*)this.owner.m_pUmObj, idxVert, dist, -1.0);
				GC.KeepAlive(this);
				return result;
			}
			/// <summary>
			/// Read from the native object on each access; PointDataOfPolyline.Count uses the same
			/// call, ifv, so both views report the same number.
			/// </summary>
			public unsafe int Count
			{
				get
				{
					int result = Module1.ifv((mcsPline3d*)this.owner.m_pUmObj);
					GC.KeepAlive(this);
					return result;
				}
			}
			/// <summary>
			/// Write-only, because there is no getter.
			/// </summary>
			public unsafe double ConstantWidth
			{
				set
				{
					Module1.ift((mcsPline3d*)this.owner.m_pUmObj, value);
					GC.KeepAlive(this);
				}
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool SetWidthsAt(uint index, double startWidth, double endWidth)
			{
				bool result = Module1.ifs((mcsPline3d*)this.owner.m_pUmObj, index, startWidth, endWidth);
				GC.KeepAlive(this);
				return result;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool IsValid(uint idx)
			{
				bool result = Module1.ifq((mcsPline3d*)this.owner.m_pUmObj, idx);
				GC.KeepAlive(this);
				return result;
			}
			public virtual IEnumerator<Pline3dVertex> GetEnumerator()
			{
				return new Polyline3d.VertexDataOfPolyline.VertexPlineEnumerator(this);
			}
			/// <summary>
			/// The non-generic IEnumerable path goes through GetEnumerator2, which builds the same
			/// enumerator type.
			/// </summary>
			public virtual System.Collections.IEnumerator GetEnumerator2()
			{
				return new Polyline3d.VertexDataOfPolyline.VertexPlineEnumerator(this);
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator2();
			}
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}
			/// <summary>
			/// Forward-only cursor over the vertex view; position starts at -1, before the first
			/// item.
			/// </summary>
			internal class VertexPlineEnumerator : IEnumerator<Pline3dVertex>
			{
				internal Polyline3d.VertexDataOfPolyline owner;
				internal int position;
				public VertexPlineEnumerator(Polyline3d.VertexDataOfPolyline inOwner)
				{
					this.owner = inOwner;
					this.position = -1;
				}
				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					// Count is re-read on every step, so removing vertices mid-loop shortens the
					// run. For example, with Count 3 the calls return true at positions 0, 1 and 2
					// and false at 3.
					this.position++;
					return this.position < this.owner.Count;
				}
				public virtual void Reset()
				{
					this.position = -1;
				}
				object System.Collections.IEnumerator.Current
				{
					get
					{
						// Fetched through the indexer on each read, so every read is a fresh
						// wrapper, and it only points at a vertex after MoveNext returned true.
						return this.owner[this.position];
					}
				}
				public virtual Pline3dVertex Current
				{
					get
					{
						return this.owner[this.position];
					}
				}
				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}
				public void Dispose()
				{
					this.Dispose(true);
					GC.SuppressFinalize(this);
				}
			}
		}
		public partial class SegmentDataOfPolyline : IDisposable, IEnumerable<Curve3d>
		{
			internal Polyline3d owner;
			internal SegmentDataOfPolyline(Polyline3d own)
			{
				this.owner = own;
			}
			/// <summary>
			/// Same as GetSegAt(idx, true): the native segment is wrapped with kReference and, when
			/// the result is not null, SetSourceGeomOwner is given this view.
			/// </summary>
			public unsafe virtual Curve3d this[int idx]
			{
				get
				{
					Curve3d curve3d = Curve3d.convertFromNativeCurve(Module1.ifm((mcsPline3d*)this.owner.m_pUmObj, (uint)idx, true), Pelvira.Geometry.GeEntityDelFlag.kReference);
					bool hasCurve = curve3d != null;
					if (hasCurve)
					{
						curve3d.SetSourceGeomOwner(this);
					}
					GC.KeepAlive(this);
					return curve3d;
				}
			}
			/// <summary>
			/// Segments are wrapped with GeEntityDelFlag.kReference, not the kOwnIt that the
			/// polyline's public constructors use.
			/// </summary>
			public unsafe Curve3d GetSegAt(uint index, [MarshalAs(UnmanagedType.U1)] bool fAcceptNURBAutoTangents)
			{
				Curve3d curve3d = Curve3d.convertFromNativeCurve(Module1.ifm((mcsPline3d*)this.owner.m_pUmObj, index, fAcceptNURBAutoTangents), Pelvira.Geometry.GeEntityDelFlag.kReference);
				bool hasCurve = curve3d != null;
				if (hasCurve)
				{
					curve3d.SetSourceGeomOwner(this);
				}
				GC.KeepAlive(this);
				return curve3d;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool HasBulges()
			{
				bool result = Module1.ifh((mcsPline3d*)this.owner.m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool HasEllipses()
			{
				bool result = Module1.ifg((mcsPline3d*)this.owner.m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool HasSplines()
			{
				bool result = Module1.iff((mcsPline3d*)this.owner.m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool IsOnlyLines()
			{
				bool result = Module1.ife((mcsPline3d*)this.owner.m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
			/// <summary>
			/// Read through ifd, a separate native call from the vertex count ifv.
			/// </summary>
			public unsafe int Count
			{
				get
				{
					int result = Module1.ifd((mcsPline3d*)this.owner.m_pUmObj);
					GC.KeepAlive(this);
					return result;
				}
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool RemoveLastSegment()
			{
				bool result = Module1.iez((mcsPline3d*)this.owner.m_pUmObj);
				GC.KeepAlive(this);
				return result;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public unsafe bool SetBulgeAt(uint index, double bulge)
			{
				bool result = Module1.iey((mcsPline3d*)this.owner.m_pUmObj, index, bulge);
				GC.KeepAlive(this);
				return result;
			}
			public virtual IEnumerator<Curve3d> GetEnumerator()
			{
				return new Polyline3d.SegmentDataOfPolyline.SegmentPlineEnumerator(this);
			}
			public virtual System.Collections.IEnumerator GetEnumerator2()
			{
				return new Polyline3d.SegmentDataOfPolyline.SegmentPlineEnumerator(this);
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator2();
			}
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}
			/// <summary>
			/// Works like VertexPlineEnumerator: it re-reads Count on each step and gets each
			/// Current through the indexer, which passes true for fAcceptNURBAutoTangents.
			/// </summary>
			internal class SegmentPlineEnumerator : IEnumerator<Curve3d>
			{
				internal Polyline3d.SegmentDataOfPolyline owner;
				internal int position;
				public SegmentPlineEnumerator(Polyline3d.SegmentDataOfPolyline inOwner)
				{
					this.owner = inOwner;
					this.position = -1;
				}
				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					this.position++;
					return this.position < this.owner.Count;
				}
				public virtual void Reset()
				{
					this.position = -1;
				}
				object System.Collections.IEnumerator.Current
				{
					get
					{
						return this.owner[this.position];
					}
				}
				public virtual Curve3d Current
				{
					get
					{
						return this.owner[this.position];
					}
				}
				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}
				public void Dispose()
				{
					this.Dispose(true);
					GC.SuppressFinalize(this);
				}
			}
		}
		public partial class PointDataOfPolyline : IDisposable, IEnumerable<Pelvira.Geometry.Point3d>
		{
			internal Polyline3d owner;
			internal PointDataOfPolyline(Polyline3d own)
			{
				this.owner = own;
			}
			/// <summary>
			/// The point enumerator below runs up to this value, which matches the vertex count.
			/// </summary>
			public unsafe int Count
			{
				get
				{
					int result = Module1.ifv((mcsPline3d*)this.owner.m_pUmObj);
					GC.KeepAlive(this);
					return result;
				}
			}
			/// <summary>
			/// The shorter grip overloads supply StartEnd_OnePointOnly as the mode and forward to
			/// overloads that take a mode.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public bool GetGripPoints(out List<Pelvira.Geometry.Point3d> gripPoints)
			{
				return this.GetGripPoints(out gripPoints, Polyline3d.GripPointsMode.StartEnd_OnePointOnly);
			}
			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveGripPointsAt(int[] gripIndices, Pelvira.Geometry.Vector3d offset)
			{
				return this.MoveGripPointsAt(gripIndices, offset, Polyline3d.GripPointsMode.StartEnd_OnePointOnly);
			}
			/// <summary>
			/// Chains to the four-argument overload with the default mode.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveGripPointsAt(int[] gripIndices, Pelvira.Geometry.Vector3d offset, [MarshalAs(UnmanagedType.U1)] bool fStretchMode)
			{
				return this.MoveGripPointsAt(gripIndices, offset, fStretchMode, Polyline3d.GripPointsMode.StartEnd_OnePointOnly);
			}
			public virtual IEnumerator<Pelvira.Geometry.Point3d> GetEnumerator()
			{
				return new Polyline3d.PointDataOfPolyline.PointPlineEnumerator(this);
			}
			public virtual System.Collections.IEnumerator GetEnumerator2()
			{
				return new Polyline3d.PointDataOfPolyline.PointPlineEnumerator(this);
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator2();
			}
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}
			/// <summary>
			/// Follows the same cursor rules as the other enumerators, and each Current reads
			/// owner[position] again.
			/// </summary>
			internal class PointPlineEnumerator : IEnumerator<Pelvira.Geometry.Point3d>
			{
				internal Polyline3d.PointDataOfPolyline owner;
				internal int position;
				public PointPlineEnumerator(Polyline3d.PointDataOfPolyline inOwner)
				{
					this.owner = inOwner;
					this.position = -1;
				}
				[return: MarshalAs(UnmanagedType.U1)]
				public virtual bool MoveNext()
				{
					this.position++;
					return this.position < this.owner.Count;
				}
				public virtual void Reset()
				{
					this.position = -1;
				}
				object System.Collections.IEnumerator.Current
				{
					get
					{
						return this.owner[this.position];
					}
				}
				public virtual Pelvira.Geometry.Point3d Current
				{
					get
					{
						return this.owner[this.position];
					}
				}
				protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
				{
				}
				public void Dispose()
				{
					this.Dispose(true);
					GC.SuppressFinalize(this);
				}
			}
		}
		/// <summary>
		/// StartEnd_OnePointOnly has value 0 and is the mode that the shorter grip overloads pass
		/// by default.
		/// </summary>
		public enum GripPointsMode
		{
			StartEnd_OnePointOnly,
			StartEnd_AllowTwoPoints
		}
	}
}
