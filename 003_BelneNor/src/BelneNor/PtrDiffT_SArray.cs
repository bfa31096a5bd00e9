/*
 * Managed wrappers that expose native objects and standard containers through `Module1` calls.
 * Each wrapper keeps a raw native pointer and an ownership flag, and its Dispose path decides from
 * these whether native memory is released or left to its real owner. The container wrappers
 * forward size, reserve, resize, push and pop to native functions. Their enumerators walk by index
 * and re-read `Size` on every `MoveNext`, so the count is always the live one. The parameter
 * classes split into a base that holds the pointer and ownership, and a derived class that exposes
 * `NPtr`, `NRef`, `MPtr` and the native operations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TelvoVel;
using BelneNor;

namespace BelneNor
{
	public sealed partial class PtrDiffT_SArray : global::System.Collections.Generic.IEnumerable<TelvoVel.PtrDiffT>, global::System.IDisposable
	{
		/// <summary>
		/// Raw address of the native array; every member of this wrapper passes it straight to
		/// `Module1`, so it must stay valid for as long as the wrapper is used.
		/// </summary>
		unsafe private global::NativeBlock40Part75* m_na; // pointer to unmanaged array
		/// <summary>
		/// Set only by the constructor in this code; it records whether the native array belongs to
		/// this wrapper when release code runs.
		/// </summary>
		private bool m_pointerOwner;

		/// <summary>
		/// Wraps an existing native array without copying it; the caller decides through
		/// `pointerOwner` whether this wrapper becomes responsible for releasing it.
		/// </summary>
		internal unsafe PtrDiffT_SArray(global::NativeBlock40Part75* src, /*in*/ bool pointerOwner)
		{
			m_na = src;
			m_pointerOwner = pointerOwner;
		}

		internal unsafe global::NativeBlock40Part75* PtrDiffT_SArrayNPtr()
		{
			return m_na;
		}

		/// <summary>
		/// Returns the same pointer as `PtrDiffT_SArrayNPtr`; the two accessors are interchangeable
		/// here.
		/// </summary>
		internal unsafe global::NativeBlock40Part75* PtrDiffT_SArrayNRef()
		{
			return m_na;
		}

		/// <summary>
		/// Each call builds a fresh `Enumerator` positioned before the first element, so separate
		/// loops never share a position.
		/// </summary>
		public IEnumerator<TelvoVel.PtrDiffT> GetEnumerator()
		{
			return new Enumerator(this);
		}

		// default implementation of GetEnumerator
		internal IEnumerator __GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// The non-generic interface is routed through `__GetEnumerator` to the same generic
		/// enumerator, so both `foreach` forms behave alike.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.__GetEnumerator();
		}

		/// <summary>
		/// Write-only: assigning a count forwards it to the native reserve, and there is no getter
		/// to read capacity back.
		/// </summary>
		public unsafe SizeT Reserve
		{
			set
			{
				SizeT __arg1 = value;
				Module1.reserve(m_na, __arg1.Value, false);
				// Keeps the wrapper reachable until the native call has returned, so the collector
				// cannot treat it as dead while its pointer is still in use.
				global::System.GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Together with `IEnumerable`, this `Add` lets the type be filled with C#
		/// collection-initializer syntax; it only forwards to `PushBack`.
		/// </summary>
		public void Add(TelvoVel.PtrDiffT v)
		{
			PushBack(v);
		}

		public unsafe void PopBack()
		{
			Module1.pop_back(m_na);
			global::System.GC.KeepAlive(this);
		}

		public unsafe void Resize(SizeT newSize, TelvoVel.PtrDiffT iniVal)
		{
			TelvoVel.PtrDiffT __arg1 = iniVal;
			SizeT __arg2 = newSize;
			// The native resize takes the new size first and the fill value second, the reverse of
			// this method's parameter order.
			Module1.resize(m_na, __arg2.Value, __arg1.Value);
			global::System.GC.KeepAlive(this);
		}

		public unsafe void Resize(SizeT newSize)
		{
			SizeT __arg1 = newSize;
			// New slots are filled with 0L; e.g. resizing a 2-element array to 5 adds three zero
			// entries.
			Module1.resize(m_na, __arg1.Value, 0L);
			global::System.GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FillZero(SizeT fillCount, SizeT startIndex)
		{
			// Arguments go to the native side as count, then start index, matching this method's
			// own order; the native boolean result is returned unchanged.
			bool __ret = Module1.fill_zero(m_na, fillCount.Value, startIndex.Value);
			global::System.GC.KeepAlive(this);
			return __ret;
		}

		#region IDisposable

		/// <summary>
		/// The `disposing` flag is ignored; both explicit disposal and any other route release the
		/// native array the same way.
		/// </summary>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected void Dispose(/*in*/ bool disposing)
		{
			ReleaseNative();
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}

		#endregion

		public sealed partial class Enumerator : global::System.Collections.Generic.IEnumerator<TelvoVel.PtrDiffT>
		{
			private PtrDiffT_SArray m_a;
			/// <summary>
			/// True between `Reset` and the first `MoveNext`, so that first call stays on index 0
			/// instead of advancing past it.
			/// </summary>
			private bool m_resetState;
			private ulong m_index;

			internal Enumerator(PtrDiffT_SArray a)
			{
				m_a = a;
				Reset();
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveNext()
			{
				if (m_index >= m_a.Size.Value)
				{
					return false;
				}
				if (m_resetState)
				{
					m_resetState = false;
				}
				else
				{
					m_index++;
				}

				return (m_index < m_a.Size.Value);
			}

			/// <summary>
			/// Returns to the pre-start state; because `Size` is re-read on each step, items added
			/// since creation are seen after a reset.
			/// </summary>
			public void Reset()
			{
				m_resetState = true;
				m_index = 0;
			}

			/// <summary>
			/// The non-generic `Current` forwards to the typed `Current`.
			/// </summary>
			object System.Collections.IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}

			#region IDisposable

			/// <summary>
			/// Nothing to release: the enumerator holds only a managed reference to its array and
			/// an index.
			/// </summary>
			[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
			protected void Dispose(/*in*/ bool disposing)
			{
			}

			public void Dispose()
			{
				Dispose(true);
				global::System.GC.SuppressFinalize(this);
			}

			#endregion
		}
	}
}

namespace BelneNor
{
	/// <summary>
	/// NetC3D managed type: MeshSurfaceValues
	/// </summary>
	public class MeshSurfaceValues : WrappedObject
	{
		/// <summary>
		/// `autodelete` is handed to the base class and governs whether the native object is
		/// destroyed along with this wrapper.
		/// </summary>
		public MeshSurfaceValues(IntPtr ptr, /*_in_*/ [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
		{

		}

		public MeshSurfaceValues(IntPtr ptr) : base(ptr)
		{

		}

		/// <summary>
		/// Runs the native destructor first and then frees the memory through the sized delete; a
		/// null pointer skips both steps.
		/// </summary>
		protected override unsafe void DestroyNativeObject()
		{
			global::MeshSurfaceValues* ptr = (global::MeshSurfaceValues*)MPtr.ToPointer();
			if (ptr != default(global::MeshSurfaceValues*))
			{
				Module1.@dtor(ptr);
				Module1.@delete(ptr, 336UL);
			}
			global::System.GC.KeepAlive(this);
		}

		internal unsafe global::MeshSurfaceValues* NPtr
		{
			get
			{
				return (global::MeshSurfaceValues*)MPtr.ToPointer();
			}
		}

		/// <summary>
		/// Same value as `NPtr`; both reinterpret `MPtr` as the native type.
		/// </summary>
		internal unsafe global::MeshSurfaceValues* NRef
		{
			get
			{
				return (global::MeshSurfaceValues*)MPtr.ToPointer();
			}
		}

		internal override IntPtr SysIntPtr
		{
			get
			{
				return MPtr;
			}
		}

		/// <summary>
		/// Converts the typed pointer to an `IntPtr` so that the base class can apply its own
		/// replace-and-ownership logic.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MeshSurfaceValues* ptr, /*in*/ bool isPointerOwner, /*in*/ bool needDeleteExistingObj)
		{
			IntPtr ptrIP = new IntPtr(ptr);
			base.ReplaceNPtr(ptrIP, isPointerOwner, needDeleteExistingObj);
		}

		#region IDisposable

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(/*in*/ bool disposing)
		{
			if (disposing)
			{
				try
				{
					return;
				}
				finally
				{
					base.Dispose(/*true*/ true);
				}
			}
			base.Dispose(/*false*/ false);
		}

		#endregion
	}
}

namespace BelneNor
{
	public abstract partial class ExtensionValuesBase : global::System.IDisposable
	{
		unsafe private global::ExtensionValues* m_ptr; // pointer to unmanaged object
		private bool m_pointerOwner; // the flag, which raised only for the owner of unmanaged pointer.

		/// <summary>
		/// `RootNPtr` and `RootNRef` return the same field, and derived classes reach the native
		/// object only through them.
		/// </summary>
		protected unsafe global::ExtensionValues* RootNPtr
		{
			get
			{
				return m_ptr;
			}
		}

		protected unsafe global::ExtensionValues* RootNRef
		{
			get
			{
				return m_ptr;
			}
		}

		internal bool IsPointerOwner
		{
			get
			{
				return m_pointerOwner;
			}
		}

		protected unsafe ExtensionValuesBase(global::ExtensionValues* ptr, /*in*/ bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		/// <summary>
		/// True when no native object is attached, for example after `MPtr` is set to
		/// `IntPtr.Zero`.
		/// </summary>
		public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

		/// <summary>
		/// The existing object goes to `TryDeleteNObj` before the pointer is overwritten; once the
		/// field changes, that object can no longer be reached through this wrapper.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::ExtensionValues* newPtr, /*in*/ bool isPointerOwner, /*in*/ bool needDeleteExistingObj)
		{
			if (needDeleteExistingObj)
			{
				TryDeleteNObj();
			}
			m_ptr = newPtr;
			m_pointerOwner = isPointerOwner;
		}

		#region IDisposable

		/// <summary>
		/// Virtual so that subclasses can add their own cleanup; the base step always hands the
		/// native object to `TryDeleteNObj`.
		/// </summary>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(/*in*/ bool disposing)
		{
			TryDeleteNObj();
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}

		#endregion
	}

	/// <summary>
	/// managed type: ExtensionValues
	/// </summary>
	public class ExtensionValues : ExtensionValuesBase
	{
		internal unsafe global::ExtensionValues* NPtr
		{
			get
			{
				return RootNPtr;
			}
		}

		internal unsafe global::ExtensionValues* NRef
		{
			get
			{
				return RootNPtr;
			}
		}

		/// <summary>
		/// managed property to get value of unmanaged native property: IntPtr
		/// </summary>
		public unsafe IntPtr MPtr
		{
			get
			{
				IntPtr res = new IntPtr(RootNPtr);
				return res;
			}
			set
			{
				ReplaceNPtr((global::ExtensionValues*)value.ToPointer(), false, false);
			}
		}

		internal unsafe ExtensionValues(global::ExtensionValues* ptr, /*in*/ bool pointerOwner) : base(ptr, pointerOwner)
		{

		}

		/// <summary>
		/// The managed enum values are cast to the native enums by number, so both sides must keep
		/// identical member values. A null `v` throws when its `NPtr` is read.
		/// </summary>
		public unsafe void InitByDistance(ExtensionValues.ExtensionType t, ExtensionValues.LateralKind k, MbVector3D v, double d)
		{
			global::MbVector3D* __arg1 = v.NPtr;
			Module1.InitByDistance(RootNPtr, (global::ExtensionValues.ExtensionType)t, (global::ExtensionValues.LateralKind)k, __arg1, d);
			global::System.GC.KeepAlive(this);
		}

		public unsafe void InitByVertex(ExtensionValues.ExtensionType t, ExtensionValues.LateralKind k, MbCartPoint3D v)
		{
			global::MbCartPoint3D* __arg1 = v.NPtr;
			Module1.InitByVertex(RootNPtr, (global::ExtensionValues.ExtensionType)t, (global::ExtensionValues.LateralKind)k, __arg1);
			global::System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Native pointers are read from both arguments before the call, so a null argument throws
		/// `NullReferenceException` before anything changes on the native side.
		/// </summary>
		public unsafe void Transform(MbMatrix3D matr, MbRegTransform ireg)
		{
			global::MbRegTransform* __arg2 = ireg.NPtr;
			global::MbMatrix3D* __arg1 = matr.NPtr;
			Module1.Transform(RootNPtr, __arg1, __arg2);
			global::System.GC.KeepAlive(this);
		}

		public unsafe void Move(MbVector3D to, MbRegTransform ireg)
		{
			global::MbRegTransform* __arg2 = ireg.NPtr;
			global::MbVector3D* __arg1 = to.NPtr;
			Module1.Move(RootNPtr, __arg1, __arg2);
			global::System.GC.KeepAlive(this);
		}

		/// <summary>
		/// `ang` passes through unchanged; its unit is whatever the native `Rotate` expects.
		/// </summary>
		public unsafe void Rotate(MbAxis3D axis, double ang, MbRegTransform ireg)
		{
			global::MbRegTransform* __arg3 = ireg.NPtr;
			global::MbAxis3D* __arg1 = axis.NPtr;
			Module1.Rotate(RootNPtr, __arg1, ang, __arg3);
			global::System.GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsSame(ExtensionValues other, double accuracy)
		{
			global::ExtensionValues* __arg1 = other.RootNPtr;
			bool __ret = Module1.IsSame(RootNPtr, __arg1, accuracy);
			global::System.GC.KeepAlive(this);
			return __ret;
		}

		/// <summary>
		/// managed type: ExtensionValues.ExtensionType
		/// </summary>
		public enum ExtensionType : int
		{
			/// <summary>
			/// same
			/// </summary>
			et_same = 0,

			/// <summary>
			/// tangent
			/// </summary>
			et_tangent = 1,

			/// <summary>
			/// direction
			/// </summary>
			et_direction = 2

		}

		/// <summary>
		/// managed type: ExtensionValues.ExtensionWay
		/// </summary>
		public enum ExtensionWay : int
		{
			/// <summary>
			/// ExtensionViaDistance
			/// </summary>
			ew_distance = -2,

			/// <summary>
			/// ExtensionViaVertex
			/// </summary>
			ew_vertex = -1,

			/// <summary>
			/// ExtensionViaShell
			/// </summary>
			ew_shell = 0

		}

		/// <summary>
		/// managed type: ExtensionValues.LateralKind
		/// </summary>
		public enum LateralKind : int
		{
			/// <summary>
			/// LateralKindNormal
			/// </summary>
			le_normal = 0,

			/// <summary>
			/// LateralKindProlong
			/// </summary>
			le_prolong = 1

		}
	}
}

namespace BelneNor
{
	/// <summary>
	/// managed type: MbShellStitchParams
	/// </summary>
	public abstract partial class ShellStitchParamsBase : global::System.IDisposable
	{
		/// <summary>
		/// Same pointer-plus-owner layout as `ExtensionValuesBase`, so replacement and disposal
		/// follow the same rules.
		/// </summary>
		unsafe private global::MbShellStitchParams* m_ptr; // pointer to unmanaged object
		private bool m_pointerOwner; // the flag, which raised only for the owner of unmanaged pointer.

		protected unsafe global::MbShellStitchParams* RootNPtr
		{
			get
			{
				return m_ptr;
			}
		}

		protected unsafe global::MbShellStitchParams* RootNRef
		{
			get
			{
				return m_ptr;
			}
		}

		internal bool IsPointerOwner
		{
			get
			{
				return m_pointerOwner;
			}
		}

		public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

		/// <summary>
		/// Deletion of the old object, when requested, happens before the new pointer and owner
		/// flag are stored.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbShellStitchParams* newPtr, /*in*/ bool isPointerOwner, /*in*/ bool needDeleteExistingObj)
		{
			if (needDeleteExistingObj)
			{
				TryDeleteNObj();
			}
			m_ptr = newPtr;
			m_pointerOwner = isPointerOwner;
		}

		#region IDisposable

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(/*in*/ bool disposing)
		{
			TryDeleteNObj();
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}

		#endregion

		/// <summary>
		/// Stores the pointer and ownership flag as given; no native allocation takes place here.
		/// </summary>
		protected unsafe ShellStitchParamsBase(global::MbShellStitchParams* ptr, /*in*/ bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}
	}

	/// <summary>
	/// NetC3D managed type: MbShellStitchParams
	/// </summary>
	public partial class MbShellStitchParams : ShellStitchParamsBase
	{
		internal unsafe global::MbShellStitchParams* NPtr
		{
			get
			{
				return RootNPtr;
			}
		}

		internal unsafe global::MbShellStitchParams* NRef
		{
			get
			{
				return RootNPtr;
			}
		}

		/// <summary>
		/// managed property to get value of unmanaged native property: IntPtr
		/// </summary>
		public unsafe IntPtr MPtr
		{
			get
			{
				IntPtr res = new IntPtr(RootNPtr);
				return res;
			}
			// Assigning marks the wrapper as a non-owner and does not delete the object it held
			// before.
			set
			{
				ReplaceNPtr((global::MbShellStitchParams*)value.ToPointer(), false, false);
			}
		}
	}
}

namespace BelneNor
{
	public sealed class MbFloatPoint3D_StdVector : global::System.Collections.Generic.IEnumerable<BelneNor.MbFloatPoint3D>, global::System.IDisposable
	{
		/// <summary>
		/// Points to a 24-byte native block that holds the vector itself; the elements live in
		/// storage managed by that vector.
		/// </summary>
		unsafe private global::NativeStdLayouts.NativeBlock53* m_nv; // pointer to std::vector<MbFloatPoint3D>
		private bool m_pointerOwner;

		/// <summary>
		/// Allocates and constructs a new native vector, reserves `c.Count` slots, then appends
		/// each element's native value in enumeration order. The wrapper owns the result.
		/// </summary>
		public unsafe MbFloatPoint3D_StdVector(ICollection<BelneNor.MbFloatPoint3D> c)
		{
			m_nv = (global::NativeStdLayouts.NativeBlock53*)Module1.@new(24UL);

			{
				global::NativeStdLayouts.NativeBlock53* __rett = default(global::NativeStdLayouts.NativeBlock53*);
				// If the raw allocation returned null, construction is skipped and `m_nv` stays
				// null instead of being handed to `new_vector`.
				if (m_nv != default(global::NativeStdLayouts.NativeBlock53*))
				{
					__rett = Module1.new_vector(m_nv);
				}
				else
				{
					__rett = m_nv;
				}
				m_nv = __rett;
			}

			m_pointerOwner = true;
			global::MbFloatPoint3D* target;
			Module1.reserve(m_nv, (ulong)c.Count);
			IEnumerator<BelneNor.MbFloatPoint3D> e = c.GetEnumerator();
			while (e.MoveNext())
			{
				// Each source element contributes its native pointer to `push_back`; an element
				// whose `NPtr` is null is passed through as it is.
				target = e.Current.NPtr;
				Module1.push_back(m_nv, target);
			}
			global::System.GC.KeepAlive(this);
		}

		// public MbFloatPoint3D_StdVector() - default constructor
		public unsafe MbFloatPoint3D_StdVector()
		{
			m_nv = (global::NativeStdLayouts.NativeBlock53*)Module1.@new(24UL);

			{
				global::NativeStdLayouts.NativeBlock53* __rett = default(global::NativeStdLayouts.NativeBlock53*);
				if (m_nv != default(global::NativeStdLayouts.NativeBlock53*))
				{
					__rett = Module1.new_vector(m_nv);
				}
				else
				{
					__rett = m_nv;
				}
				m_nv = __rett;
			}

			m_pointerOwner = true;
			global::System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Wraps a vector that lives elsewhere; with the owner flag false, disposal never frees it.
		/// </summary>
		internal unsafe MbFloatPoint3D_StdVector(global::NativeStdLayouts.NativeBlock53* src)
		{
			m_nv = src;
			m_pointerOwner = false;
		}

		internal unsafe global::NativeStdLayouts.NativeBlock53* MbFloatPoint3D_StdVectorNPtr()
		{
			return m_nv;
		}

		internal unsafe global::NativeStdLayouts.NativeBlock53* MbFloatPoint3D_StdVectorNRef()
		{
			return m_nv;
		}

		/// <summary>
		/// Acts only for an owned, non-null vector: it destroys the vector, frees its 24-byte
		/// block, then clears both the pointer and the flag, so a second call does nothing.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			if (m_pointerOwner)
			{
				if (m_nv != default(global::NativeStdLayouts.NativeBlock53*))
				{
					Module1.delete_vector(m_nv);
					Module1.@delete(m_nv, 24UL);
					m_nv = default(global::NativeStdLayouts.NativeBlock53*);
					m_pointerOwner = false;
				}
			}
			global::System.GC.KeepAlive(this);
		}

		public IEnumerator<MbFloatPoint3D> GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// Returns the concrete `Enumerator` type, which gives access to `MoveTo`; the
		/// interface-typed `GetEnumerator` does not.
		/// </summary>
		public Enumerator GetEnumeratorEx()
		{
			return new Enumerator(this);
		}

		// default implementation of GetEnumerator
		internal IEnumerator __GetEnumerator()
		{
			return this.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.__GetEnumerator();
		}

		/// <summary>
		/// std::vector<MbFloatPoint3D>::Empty
		/// </summary>
		public unsafe bool Empty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool __ret = Module1.Empty(m_nv);
				global::System.GC.KeepAlive(this);
				return __ret;
			}
		}

		/// <summary>
		/// std::vector<MbFloatPoint3D>::Size
		/// </summary>
		public unsafe SizeT Size
		{
			get
			{
				SizeT __ret = (SizeT)Module1.size(m_nv);
				global::System.GC.KeepAlive(this);
				return __ret;
			}
		}

		/// <summary>
		/// std::vector<MbFloatPoint3D>::MaxSize
		/// </summary>
		public unsafe SizeT MaxSize
		{
			get
			{
				SizeT __ret = (SizeT)Module1.max_size(m_nv);
				global::System.GC.KeepAlive(this);
				return __ret;
			}
		}

		/// <summary>
		/// std::vector<MbFloatPoint3D>::Reserve
		/// </summary>
		public unsafe SizeT Reserve
		{
			set
			{
				SizeT __arg1 = value;
				Module1.reserve(m_nv, __arg1.Value);
				global::System.GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// std::vector<MbFloatPoint3D>::Capacity
		/// </summary>
		public unsafe SizeT Capacity
		{
			get
			{
				SizeT __ret = (SizeT)Module1.capacity(m_nv);
				global::System.GC.KeepAlive(this);
				return __ret;
			}
		}

		public unsafe void ShrinkToFit()
		{
			Module1.shrink_to_fit(m_nv);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// std::vector<MbFloatPoint3D>::Clear
		/// </summary>
		public unsafe void Clear()
		{
			Module1.clear(m_nv);
			global::System.GC.KeepAlive(this);
		}

		/// <summary>
		/// std::vector<MbFloatPoint3D>::PushBack
		/// </summary>
		public unsafe void PushBack(BelneNor.MbFloatPoint3D v)
		{
			global::MbFloatPoint3D* target = v.NPtr;
			Module1.push_back(m_nv, target);
			global::System.GC.KeepAlive(this);
		}

		public void Add(BelneNor.MbFloatPoint3D v)
		{
			PushBack(v);
		}

		/// <summary>
		/// std::vector<MbFloatPoint3D>::PopBack
		/// </summary>
		public unsafe void PopBack()
		{
			Module1.pop_back(m_nv);
			global::System.GC.KeepAlive(this);
		}

		/// <summary>
		/// std::vector<MbFloatPoint3D>::Resize
		/// </summary>
		public unsafe void Resize(SizeT newSize, BelneNor.MbFloatPoint3D value)
		{
			global::MbFloatPoint3D* __arg1 = value.NPtr;
			SizeT __arg2 = newSize;
			Module1.resize(m_nv, __arg2.Value, __arg1);
			global::System.GC.KeepAlive(this);
		}

		/// <summary>
		/// std::vector<MbFloatPoint3D>::Resize
		/// </summary>
		public unsafe void Resize(SizeT newSize)
		{
			SizeT __arg1 = newSize;
			Module1.resize(m_nv, __arg1.Value);
			global::System.GC.KeepAlive(this);
		}

		#region IDisposable

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected void Dispose(/*in*/ bool disposing)
		{
			ReleaseNative();
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}

		#endregion

		/// <summary>
		/// managed type: MbFloatPoint3D_StdVector.Enumerator
		/// enumerator
		/// </summary>
		public sealed class Enumerator : global::System.Collections.Generic.IEnumerator<BelneNor.MbFloatPoint3D>
		{
			/// <summary>
			/// `m_v` is the vector being walked; `m_item` is a single reusable wrapper that
			/// `Current` re-points at each element.
			/// </summary>
			private MbFloatPoint3D_StdVector m_v;
			private MbFloatPoint3D m_item;
			private bool m_resetState;
			private ulong m_index;

			internal unsafe Enumerator(MbFloatPoint3D_StdVector v)
			{
				m_v = v;

				// construct item in advance
				m_item = new BelneNor.MbFloatPoint3D(default(global::MbFloatPoint3D*), false);
				Reset();
			}

			/// <summary>
			/// std::vector<MbFloatPoint3D>::MoveNext
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public bool MoveNext()
			{
				// Same stepping rule as the array enumerator: the first call after `Reset` stays
				// on 0, and later calls advance before comparing with `Size`.
				if (m_index >= m_v.Size.Value)
				{
					return false;
				}
				if (m_resetState)
				{
					m_resetState = false;
				}
				else
				{
					m_index++;
				}

				return (m_index < m_v.Size.Value);
			}

			/// <summary>
			/// std::vector<MbFloatPoint3D>::MoveTo
			/// </summary>
			public void MoveTo(SizeT index)
			{
				if (index.Value >= m_v.Size.Value)
				{
					throw new IndexOutOfRangeException();
				}
				m_index = index.Value;
				m_resetState = false;
			}

			/// <summary>
			/// std::vector<MbFloatPoint3D>::Reset
			/// </summary>
			public void Reset()
			{
				m_resetState = true;
				m_index = 0;
			}

			/// <summary>
			/// std::vector<MbFloatPoint3D>::Current
			/// </summary>
			public unsafe BelneNor.MbFloatPoint3D Current
			{
				get
				{
					BelneNor.MbFloatPoint3D __ret = m_item;
					global::NativeStdLayouts.NativeBlock53* __arg0 = m_v.MbFloatPoint3D_StdVectorNRef();
					global::MbFloatPoint3D* __wrap = Module1.index(__arg0, m_index);
					// Attached as a non-owner without deleting anything, so disposing the returned
					// item leaves the vector's storage intact.
					__ret.ReplaceNPtr(__wrap, /*isPointerOwner:*/false, /*needDeleteExistingObj:*/false);
					global::System.GC.KeepAlive(this);
					return m_item;
				}
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}

			#region IDisposable

			[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
			protected void Dispose(/*in*/ bool disposing)
			{
			}

			public void Dispose()
			{
				Dispose(true);
				global::System.GC.SuppressFinalize(this);
			}

			#endregion

		}
	}
}

namespace BelneNor
{
	/// <summary>
	/// managed type: MbShellCuttingParams
	/// </summary>
	public abstract partial class ShellCuttingParamsBase : global::System.IDisposable
	{
		/// <summary>
		/// Holds the native pointer under the same ownership rules as the other parameter bases.
		/// </summary>
		unsafe private global::MbShellCuttingParams* m_ptr; // pointer to unmanaged object
		private bool m_pointerOwner; // the flag, which raised only for the owner of unmanaged pointer.

		protected unsafe global::MbShellCuttingParams* RootNPtr
		{
			get
			{
				return m_ptr;
			}
		}

		protected unsafe global::MbShellCuttingParams* RootNRef
		{
			get
			{
				return m_ptr;
			}
		}

		internal bool IsPointerOwner
		{
			get
			{
				return m_pointerOwner;
			}
		}

		public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

		/// <summary>
		/// With `needDeleteExistingObj` false, the old object is simply dropped from this wrapper
		/// and not deleted.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbShellCuttingParams* newPtr, /*in*/ bool isPointerOwner, /*in*/ bool needDeleteExistingObj)
		{
			if (needDeleteExistingObj)
			{
				TryDeleteNObj();
			}
			m_ptr = newPtr;
			m_pointerOwner = isPointerOwner;
		}

		#region IDisposable

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(/*in*/ bool disposing)
		{
			TryDeleteNObj();
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}

		#endregion

		/// <summary>
		/// Stores the pointer and ownership flag as passed in; no native work is done.
		/// </summary>
		protected unsafe ShellCuttingParamsBase(global::MbShellCuttingParams* ptr, /*in*/ bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}
	}
}

namespace BelneNor
{
	public abstract partial class NativeObjectBase : global::System.IDisposable
	{
		/// <summary>
		/// Points to the native list of const item pointers that `ConstMbItem_StdList` operates on.
		/// </summary>
		unsafe private global::NativeStdLayouts.NativeItemList* m_ptr; // pointer to unmanaged object
		private bool m_pointerOwner; // the flag, which raised only for the owner of unmanaged pointer.

		protected unsafe global::NativeStdLayouts.NativeItemList* RootNPtr
		{
			get
			{
				return m_ptr;
			}
		}

		protected unsafe global::NativeStdLayouts.NativeItemList* RootNRef
		{
			get
			{
				return m_ptr;
			}
		}

		internal bool IsPointerOwner
		{
			get
			{
				return m_pointerOwner;
			}
		}

		protected unsafe NativeObjectBase(global::NativeStdLayouts.NativeItemList* ptr, /*in*/ bool pointerOwner)
		{
			m_ptr = ptr;
			m_pointerOwner = pointerOwner;
		}

		/// <summary>
		/// True when the wrapper has no native list attached.
		/// </summary>
		public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

		#region IDisposable

		/// <summary>
		/// Every disposal route calls `TryDeleteNObj`, regardless of `disposing`.
		/// </summary>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(/*in*/ bool disposing)
		{
			TryDeleteNObj();
		}

		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}

		#endregion
	}

	public sealed partial class ConstMbItem_StdList : global::BelneNor.NativeObjectBase
	{
		internal unsafe global::NativeStdLayouts.NativeItemList* NPtr
		{
			get
			{
				return RootNPtr;
			}
		}

		/// <summary>
		/// Exposes the list address as an `IntPtr` for callers that work with untyped handles.
		/// </summary>
		internal unsafe IntPtr GetNativeIntPtr()
		{
			IntPtr __ret = new IntPtr(RootNPtr);
			return __ret;
		}

		internal unsafe global::NativeStdLayouts.NativeItemList* NRef
		{
			get
			{
				return RootNPtr;
			}
		}

		/// <summary>
		/// Adopts an existing native list; `pointerOwner` decides whether the base releases it on
		/// disposal.
		/// </summary>
		internal unsafe ConstMbItem_StdList(global::NativeStdLayouts.NativeItemList* src, /*in*/ bool pointerOwner) : base(src, pointerOwner)
		{

		}

		/// <summary>
		/// std::list<MbItem const*,std::allocator<MbItem const*> >::empty
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool empty()
		{
			bool __ret = Module1.empty(RootNPtr);
			global::System.GC.KeepAlive(this);
			return __ret;
		}

		/// <summary>
		/// std::list<MbItem const*,std::allocator<MbItem const*> >::size
		/// </summary>
		public unsafe SizeT size()
		{
			SizeT __ret = (SizeT)Module1.size(RootNPtr);
			global::System.GC.KeepAlive(this);
			return __ret;
		}

		/// <summary>
		/// std::list<MbItem const*,std::allocator<MbItem const*> >::clear
		/// </summary>
		public unsafe void clear()
		{
			Module1.clear(RootNPtr);
			global::System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Each call creates a new iterator that holds its own native iterator block; dispose it to
		/// release that block.
		/// </summary>
		public ConstMbItem_StdList.Iterator GetIterator()
		{
			return new Iterator(this);
		}

		/// <summary>
		/// managed type: ConstMbItem_StdList.Iterator
		/// </summary>
		public sealed partial class Iterator : global::System.IDisposable
		{
			unsafe private global::NativeStdLayouts.NativeItemList* m_v;
			/// <summary>
			/// An 8-byte native list iterator that `ToNext` moves forward and `Current` reads.
			/// </summary>
			unsafe private global::NativeStdLayouts.OpaqueBlock8_129* m_current; // the unmanaged list iterator

			/// <summary>
			/// Frees the iterator block and nulls the field.
			/// </summary>
			unsafe private void ReleaseNative()
			{
				Module1.@delete(m_current, 8UL);
				m_current = default(global::NativeStdLayouts.OpaqueBlock8_129*);
				global::System.GC.KeepAlive(this);
			}

			/// <summary>
			/// std::list<MbItem const*,std::allocator<MbItem const*> >::Iterator::ToNext
			/// </summary>
			public unsafe void ToNext()
			{
				Module1.inc(m_current);
				global::System.GC.KeepAlive(this);
			}

			/// <summary>
			/// std::list<MbItem const*,std::allocator<MbItem const*> >::Iterator::Current
			/// managed property to get MbItem object from unmanaged MbItem const*
			/// </summary>
			public unsafe MbItem Current
			{
				get
				{
					// Reads the stored element as a 64-bit value and asks `ActualTypeObjFactory`
					// for the matching managed object; the cast throws `InvalidCastException` if
					// that object is not an `MbItem`.
					MbItem __ret = (MbItem)ActualTypeObjFactory.GetActualObject(*(long*)(Module1.getConstPtr(m_current)));
					global::System.GC.KeepAlive(this);
					return __ret;
				}
			}

			#region IDisposable

			[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
			protected void Dispose(/*in*/ bool disposing)
			{
				ReleaseNative();
			}

			public void Dispose()
			{
				Dispose(true);
				global::System.GC.SuppressFinalize(this);
			}

			#endregion

		}
	}
}
