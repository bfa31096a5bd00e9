/*
 * Managed wrappers around native topology objects. Each holds its native pointer in MPtr and gives
 * other internal code a typed unmanaged view of it through NPtr, NRef and SysIntPtr. Every Dispose
 * override passes its flag straight to the base Dispose. Nine classes override DestroyNativeObject
 * and release the native object through MbTopology.delete with a per-class constant; six of them
 * first test for null and make one more MbTopology call on the same pointer. Methods that call
 * into native code end with GC.KeepAlive, so the wrapper cannot be finalized while that call is
 * still using its pointer.
 */
namespace BelneNor {
	using System.Runtime.InteropServices;
	using System;

	/// <summary>
	/// Wraps a native EdgesAroundVertexBegEndPair; its DestroyNativeObject deletes the pointer
	/// without a null test.
	/// </summary>
	public class EdgesAroundVertexBegEndPair : WrappedObject
	{
		/// <summary>
		/// The autodelete flag goes unchanged to the WrappedObject constructor, and that
		/// constructor decides what it means.
		/// </summary>
		public EdgesAroundVertexBegEndPair (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		/// <summary>
		/// Leaves the autodelete choice to the single-argument WrappedObject constructor.
		/// </summary>
		public EdgesAroundVertexBegEndPair (IntPtr ptr) : base(ptr) { }
		unsafe private void __dummy__ () {  }

		/// <summary>
		/// Casts MPtr to an untyped pointer and passes it, with the constant 16, to
		/// MbTopology.delete; unlike the iterator classes below, it makes no null test first.
		/// </summary>
		unsafe protected override void DestroyNativeObject ()
		{
		    void *ptr = this.MPtr.ToPointer();
            MbTopology.delete(ptr, 16);
            // Keeps this wrapper reachable until delete has returned, so a finalizer cannot run on
            // it while the native call is still in progress.
            GC.KeepAlive(this);
		}

		/// <summary>
		/// Reinterprets MPtr as the native type with no check, so its result is only as valid as
		/// the pointer held at that moment.
		/// </summary>
		internal unsafe global::EdgesAroundVertexBegEndPair* NPtr {
			get { return (global::EdgesAroundVertexBegEndPair*)this.MPtr.ToPointer(); }
		}
		/// <summary>
		/// Returns exactly the same cast as NPtr; callers may use either one.
		/// </summary>
		internal unsafe global::EdgesAroundVertexBegEndPair* NRef {
			get { return (global::EdgesAroundVertexBegEndPair*)this.MPtr.ToPointer(); }
		}
		/// <summary>
		/// Exposes the raw handle untyped for base-class code that works through the WrappedObject
		/// level.
		/// </summary>
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		/// <summary>
		/// Boxes the typed pointer into an IntPtr and hands it, with both flags unchanged, to the
		/// base ReplaceNPtr. The typed signature means callers can only pass a pointer of this
		/// class's native type.
		/// </summary>
		internal unsafe void ReplaceNPtr (global::EdgesAroundVertexBegEndPair* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		/// <summary>
		/// Both branches forward the same flag value, so disposal behaves exactly like the base
		/// Dispose. The attribute lets runtimes that honor it deliver corrupted-state exceptions to
		/// handlers for this method.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Derives from EdgeVertexConstIterator instead of WrappedObject, so it inherits that class's
	/// members and overrides its DestroyNativeObject and SysIntPtr.
	/// </summary>
	public class VertexVertexConstIterator : EdgeVertexConstIterator
	{
		/// <summary>
		/// The only constructor here; callers must always state autodelete.
		/// </summary>
		public VertexVertexConstIterator(IntPtr ptr, bool autodelete) : base(ptr, autodelete) { }
		
		unsafe private void __dummy__ () {  }

		/// <summary>
		/// Deletes with the constant 32 and no null test, replacing the DestroyNativeObject it
		/// would otherwise inherit.
		/// </summary>
		unsafe protected override void DestroyNativeObject ()
		{
		    void *ptr = this.MPtr.ToPointer();
            MbTopology.delete(ptr, 32);
            GC.KeepAlive(this);
		}

		/// <summary>
		/// The new modifier hides the base iterator's NPtr instead of overriding it. Code that
		/// holds this object through an EdgeVertexConstIterator reference therefore gets the
		/// base-typed pointer; both views read the same MPtr.
		/// </summary>
		new internal unsafe global::VertexVertexConstIterator* NPtr {
			get { return (global::VertexVertexConstIterator*)this.MPtr.ToPointer(); }
		}
		/// <summary>
		/// Hides the base NRef in the same way as NPtr.
		/// </summary>
		new internal unsafe global::VertexVertexConstIterator* NRef {
			get { return (global::VertexVertexConstIterator*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::VertexVertexConstIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Same shape as EdgesAroundVertexBegEndPair: it deletes with the constant 16 and makes no null
	/// test.
	/// </summary>
	public class VerticesAroundVertexBegEndPair : WrappedObject
	{
		public VerticesAroundVertexBegEndPair (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		public VerticesAroundVertexBegEndPair (IntPtr ptr) : base(ptr) { }
		unsafe private void __dummy__ () {  }

		/// <summary>
		/// Passes MPtr to MbTopology.delete with no extra MbTopology call before it.
		/// </summary>
		unsafe protected override void DestroyNativeObject ()
		{
		    void *ptr = this.MPtr.ToPointer();
            MbTopology.delete(ptr, 16);
            GC.KeepAlive(this);
		}

		internal unsafe global::VerticesAroundVertexBegEndPair* NPtr {
			get { return (global::VerticesAroundVertexBegEndPair*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::VerticesAroundVertexBegEndPair* NRef {
			get { return (global::VerticesAroundVertexBegEndPair*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::VerticesAroundVertexBegEndPair* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Declares no DestroyNativeObject override, so native teardown is whatever WrappedObject
	/// supplies.
	/// </summary>
	public class MbHalfedge : WrappedObject
	{
		public MbHalfedge (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		public MbHalfedge (IntPtr ptr) : base(ptr) { }
		unsafe private void __dummy__ () {  }

		internal unsafe global::MbHalfedge* NPtr {
			get { return (global::MbHalfedge*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::MbHalfedge* NRef {
			get { return (global::MbHalfedge*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::MbHalfedge* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Wraps a native EdgeFanIterator whose teardown makes two native calls.
	/// </summary>
	public class EdgeFanIterator : WrappedObject
	{
		public EdgeFanIterator (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		public EdgeFanIterator (IntPtr ptr) : base(ptr) { }
		unsafe private void __dummy__ () {  }

		unsafe protected override void DestroyNativeObject ()
		{
		    // The pointer is typed here because mkc takes an EdgeFanIterator pointer.
		    global::EdgeFanIterator* ptr = (global::EdgeFanIterator*)this.MPtr.ToPointer();
            // When MPtr is null, both native calls are skipped, and only KeepAlive still runs.
            if (ptr != null)
            {
                // mkc must come before delete; after delete, the pointer no longer refers to a
                // live object.
                MbTopology.mkc(ptr);
                MbTopology.delete(ptr, 40);
            }
            GC.KeepAlive(this);
		}

		internal unsafe global::EdgeFanIterator* NPtr {
			get { return (global::EdgeFanIterator*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::EdgeFanIterator* NRef {
			get { return (global::EdgeFanIterator*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::EdgeFanIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Wraps a native EdgeFacetIterator; teardown follows the same null test, extra call and delete
	/// pattern as EdgeFanIterator.
	/// </summary>
	public class EdgeFacetIterator : WrappedObject
	{
		public EdgeFacetIterator (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		public EdgeFacetIterator (IntPtr ptr) : base(ptr) { }
		unsafe private void __dummy__ () {  }

		unsafe protected override void DestroyNativeObject ()
		{
		    global::EdgeFacetIterator* ptr = (global::EdgeFacetIterator*)this.MPtr.ToPointer();
            // A null pointer skips mkk and delete together. A non-null pointer goes to mkk first,
            // then to delete with the constant 32.
            if (ptr != null)
            {
                MbTopology.mkk(ptr);
                MbTopology.delete(ptr, 32);
            }
            GC.KeepAlive(this);
		}

		internal unsafe global::EdgeFacetIterator* NPtr {
			get { return (global::EdgeFacetIterator*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::EdgeFacetIterator* NRef {
			get { return (global::EdgeFacetIterator*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::EdgeFacetIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Wraps a native EdgeLoopIterator, released through mna and then delete.
	/// </summary>
	public class EdgeLoopIterator : WrappedObject
	{
		public EdgeLoopIterator (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		public EdgeLoopIterator (IntPtr ptr) : base(ptr) { }
		unsafe private void __dummy__ () {  }

		unsafe protected override void DestroyNativeObject ()
		{
		    global::EdgeLoopIterator* ptr = (global::EdgeLoopIterator*)this.MPtr.ToPointer();
            // mna is called on the pointer before it is deleted with the constant 40, and neither
            // call happens when the pointer is null.
            if (ptr != null)
            {
                MbTopology.mna(ptr);
                MbTopology.delete(ptr, 40);
            }
            GC.KeepAlive(this);
		}

		internal unsafe global::EdgeLoopIterator* NPtr {
			get { return (global::EdgeLoopIterator*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::EdgeLoopIterator* NRef {
			get { return (global::EdgeLoopIterator*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::EdgeLoopIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Wraps a native EdgeEdgesIterator, released through mnd and then delete.
	/// </summary>
	public class EdgeEdgesIterator : WrappedObject
	{
		public EdgeEdgesIterator (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		public EdgeEdgesIterator (IntPtr ptr) : base(ptr) { }
		unsafe private void __dummy__ () {  }

		unsafe protected override void DestroyNativeObject ()
		{
		    global::EdgeEdgesIterator* ptr = (global::EdgeEdgesIterator*)this.MPtr.ToPointer();
            // The same guarded order: mnd first, then delete with 40, and both calls are skipped
            // on null.
            if (ptr != null)
            {
                MbTopology.mnd(ptr);
                MbTopology.delete(ptr, 40);
            }
            GC.KeepAlive(this);
		}

		internal unsafe global::EdgeEdgesIterator* NPtr {
			get { return (global::EdgeEdgesIterator*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::EdgeEdgesIterator* NRef {
			get { return (global::EdgeEdgesIterator*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::EdgeEdgesIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Wraps a native SubregionRegionIterator, released through mng and then delete.
	/// </summary>
	public class SubregionRegionIterator : WrappedObject
	{
		public SubregionRegionIterator (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		public SubregionRegionIterator (IntPtr ptr) : base(ptr) { }
		unsafe private void __dummy__ () {  }

		unsafe protected override void DestroyNativeObject ()
		{
		    global::SubregionRegionIterator* ptr = (global::SubregionRegionIterator*)this.MPtr.ToPointer();
            // mng runs before delete with the constant 16; a null pointer skips both calls.
            if (ptr != null)
            {
                MbTopology.mng(ptr);
                MbTopology.delete(ptr, 16);
            }
            GC.KeepAlive(this);
		}

		internal unsafe global::SubregionRegionIterator* NPtr {
			get { return (global::SubregionRegionIterator*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::SubregionRegionIterator* NRef {
			get { return (global::SubregionRegionIterator*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::SubregionRegionIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Wraps a native LoopSubregionIterator, released through mnj and then delete.
	/// </summary>
	public class LoopSubregionIterator : WrappedObject
	{
		public LoopSubregionIterator (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		public LoopSubregionIterator (IntPtr ptr) : base(ptr) { }
		unsafe private void __dummy__ () {  }

		unsafe protected override void DestroyNativeObject ()
		{
		    global::LoopSubregionIterator* ptr = (global::LoopSubregionIterator*)this.MPtr.ToPointer();
            // mnj runs before delete with the constant 16; a null pointer skips both calls.
            if (ptr != null)
            {
                MbTopology.mnj(ptr);
                MbTopology.delete(ptr, 16);
            }
            GC.KeepAlive(this);
		}

		internal unsafe global::LoopSubregionIterator* NPtr {
			get { return (global::LoopSubregionIterator*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::LoopSubregionIterator* NRef {
			get { return (global::LoopSubregionIterator*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::LoopSubregionIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Unlike the other classes, derives from MbRefItem and can create its own native object, not
	/// only wrap an existing pointer.
	/// </summary>
	public class MbPolymeshTopo : MbRefItem
	{
		/// <summary>
		/// Wraps an existing MbRefItemPtr through the base constructor and makes no native call
		/// here.
		/// </summary>
		public unsafe MbPolymeshTopo (MbRefItemPtr ptr) : base(ptr) { }
		/// <summary>
		/// Wraps a raw native MbRefItem pointer through the base constructor.
		/// </summary>
		public unsafe MbPolymeshTopo (global::MbRefItem* ptr) : base(ptr) { }
		/// <summary>
		/// Calls the base constructor with a zero long first; the body then builds the native
		/// object and binds it.
		/// </summary>
		public unsafe MbPolymeshTopo ()
		: base(default(long))
		{
			// Stays false until every step below has finished, so the finally block can tell
			// success from an exception.
			bool ___mcall_success = false;
			try
			{
				// Obtains the new native object from MbTopology.mvm.
				global::MbPolymeshTopo* ___mcall_ptr = MbTopology.mvm();
				// msr is skipped when mvm returns null; ChangeNPtr still receives the pointer,
				// null or not.
				if (___mcall_ptr != null)
					MbTopology.msr((global::MbRefItem*)___mcall_ptr);
				// Binds the new pointer, cast to its MbRefItem base type, as this wrapper's native
				// object.
				this.ChangeNPtr((global::MbRefItem*)___mcall_ptr);
				// Keeps the half-built wrapper alive until the native calls above have completed.
				GC.KeepAlive (this);
				___mcall_success = true;
			}
			finally
			{
				// If mvm, msr or ChangeNPtr throws, the flag is still false, so base.Dispose(true)
				// runs before the exception leaves the constructor. On success, nothing extra
				// happens here.
				if (!___mcall_success)
					base.Dispose (true);
			}
		}
		unsafe private void __dummy__ () {  }

		/// <summary>
		/// Forwards the flag unchanged to the MbRefItem Dispose.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Base wrapper for the half-edge attribute classes below. It has no DestroyNativeObject
	/// override and so keeps the WrappedObject teardown.
	/// </summary>
	public class MbHalfedgeAttrBase : WrappedObject
	{
		public MbHalfedgeAttrBase (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		public MbHalfedgeAttrBase (IntPtr ptr) : base(ptr) { }
		unsafe private void __dummy__ () {  }

		internal unsafe global::MbHalfedgeAttrBase* NPtr {
			get { return (global::MbHalfedgeAttrBase*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::MbHalfedgeAttrBase* NRef {
			get { return (global::MbHalfedgeAttrBase*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::MbHalfedgeAttrBase* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Adds the abstract ValuesCount to the attribute base; each concrete subclass below implements
	/// it with the same native call.
	/// </summary>
	public abstract class MbHalfedgeAttrEdgeDependentVertexBase : MbHalfedgeAttrBase
	{
		/// <summary>
		/// Returns the number of attribute values as a SizeT.
		/// </summary>
		abstract public SizeT ValuesCount ();

		unsafe private void __dummy__ () {  }

		/// <summary>
		/// The constructor is protected because the class is abstract; only subclasses can call it.
		/// </summary>
		protected MbHalfedgeAttrEdgeDependentVertexBase (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		/// <summary>
		/// Declared without new, it still hides MbHalfedgeAttrBase.NPtr. The pointer type callers
		/// get depends on the static type of their reference.
		/// </summary>
		internal unsafe global::MbHalfedgeAttrEdgeDependentVertexBase* NPtr {
			get { return (global::MbHalfedgeAttrEdgeDependentVertexBase*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::MbHalfedgeAttrEdgeDependentVertexBase* NRef {
			get { return (global::MbHalfedgeAttrEdgeDependentVertexBase*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::MbHalfedgeAttrEdgeDependentVertexBase* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Derives directly from MbHalfedgeAttrBase, so unlike the other attribute classes it has no
	/// ValuesCount.
	/// </summary>
	public class MbHalfedgeAttrPoint3D : MbHalfedgeAttrBase
	{
		unsafe private void __dummy__ () {  }

		/// <summary>
		/// The only constructor; callers must always state autodelete.
		/// </summary>
		public MbHalfedgeAttrPoint3D (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		internal unsafe global::MbHalfedgeAttrPoint3D* NPtr {
			get { return (global::MbHalfedgeAttrPoint3D*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::MbHalfedgeAttrPoint3D* NRef {
			get { return (global::MbHalfedgeAttrPoint3D*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::MbHalfedgeAttrPoint3D* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Concrete edge-dependent vertex attribute; ValuesCount is its only member beyond the pointer
	/// plumbing.
	/// </summary>
	public class MbHalfedgeAttrNormalsVertex : MbHalfedgeAttrEdgeDependentVertexBase
	{
		unsafe private void __dummy__ () {  }

		public MbHalfedgeAttrNormalsVertex (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		/// <summary>
		/// Inside this class, NPtr resolves to this class's own property, so the pointer is cast
		/// back to the abstract base's native type before the call to Module1. The native count is
		/// widened to ulong and then wrapped in SizeT.
		/// </summary>
		public unsafe override SizeT ValuesCount () { SizeT n = new SizeT((ulong)Module1.HalfedgeAttrValuesCount((global::MbHalfedgeAttrEdgeDependentVertexBase*)NPtr)); GC.KeepAlive(this); return n; }
		internal unsafe global::MbHalfedgeAttrNormalsVertex* NPtr {
			get { return (global::MbHalfedgeAttrNormalsVertex*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::MbHalfedgeAttrNormalsVertex* NRef {
			get { return (global::MbHalfedgeAttrNormalsVertex*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::MbHalfedgeAttrNormalsVertex* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Adds native access to curvature data on top of the shared ValuesCount.
	/// </summary>
	public class MbHalfedgeAttrCurvaturesVertex : MbHalfedgeAttrEdgeDependentVertexBase
	{
		/// <summary>
		/// <para>ÐÐ… mbhatrcurvatvert.h</para>
		/// <para>MbHalfedgeAttrCurvaturesVertex</para>
		/// <para>&lt;en&gt; Get attribute data as array (for read-write). \n
		/// &lt;ru&gt; Получить данные атрибута в виде массива (для чтения и записи).&lt;/ru&gt;</para>
		/// <para>Returns a reference of the C++ object.  ※ MbCurvature_StdVector* ― Result</para>
		/// </summary>
		unsafe public MbCurvature_StdVector GetCurvatures ()
		{
		    // Reads MPtr directly rather than through NPtr; the cast yields the same pointer.
		    global::MbHalfedgeAttrCurvaturesVertex* ptr = (global::MbHalfedgeAttrCurvaturesVertex*)this.MPtr.ToPointer();
			MbCurvature_StdVector ___i_result = 
			new MbCurvature_StdVector(MbTopology.myk(ptr));
			// Keeps the wrapper alive until after myk has returned, though the returned vector may
			// still refer into native memory.
			GC.KeepAlive (this);
			return ___i_result;
		}
		unsafe private void __dummy__ () {  }

		public MbHalfedgeAttrCurvaturesVertex (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		/// <summary>
		/// Identical to the NormalsVertex implementation; only the static type NPtr is cast from
		/// differs.
		/// </summary>
		public unsafe override SizeT ValuesCount () { SizeT n = new SizeT((ulong)Module1.HalfedgeAttrValuesCount((global::MbHalfedgeAttrEdgeDependentVertexBase*)NPtr)); GC.KeepAlive(this); return n; }
		internal unsafe global::MbHalfedgeAttrCurvaturesVertex* NPtr {
			get { return (global::MbHalfedgeAttrCurvaturesVertex*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::MbHalfedgeAttrCurvaturesVertex* NRef {
			get { return (global::MbHalfedgeAttrCurvaturesVertex*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::MbHalfedgeAttrCurvaturesVertex* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// A third edge-dependent vertex attribute whose ValuesCount uses the same shared native count
	/// function.
	/// </summary>
	public class MbHalfedgeAttrParamByEdge : MbHalfedgeAttrEdgeDependentVertexBase
	{
		unsafe private void __dummy__ () {  }

		public MbHalfedgeAttrParamByEdge (IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
		/// <summary>
		/// Returns HalfedgeAttrValuesCount for this object as a SizeT, the same way as the two
		/// sibling classes.
		/// </summary>
		public unsafe override SizeT ValuesCount () { SizeT n = new SizeT((ulong)Module1.HalfedgeAttrValuesCount((global::MbHalfedgeAttrEdgeDependentVertexBase*)NPtr)); GC.KeepAlive(this); return n; }
		internal unsafe global::MbHalfedgeAttrParamByEdge* NPtr {
			get { return (global::MbHalfedgeAttrParamByEdge*)this.MPtr.ToPointer(); }
		}
		internal unsafe global::MbHalfedgeAttrParamByEdge* NRef {
			get { return (global::MbHalfedgeAttrParamByEdge*)this.MPtr.ToPointer(); }
		}
		internal override IntPtr SysIntPtr { get { return this.MPtr; } }

		internal unsafe void ReplaceNPtr (global::MbHalfedgeAttrParamByEdge* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}
		/// <summary>
		/// Like every Dispose override in the namespace, it passes the flag through unchanged.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				base.Dispose(true);
			} else {
				base.Dispose(false);
			}
		}
	}

}
