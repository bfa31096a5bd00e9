/*
 * Wraps native objects for half-edge edges, facets, iterators and begin/end pairs as managed
 * classes that each hold a raw address in MPtr. Each class exposes that address in two ways: typed
 * as its native counterpart through NPtr and NRef, and untyped through SysIntPtr. Each also
 * forwards typed ReplaceNPtr calls, with their ownership flags, to the IntPtr overload, and sends
 * both Dispose paths to its base. The iterator and pair classes also override DestroyNativeObject
 * to free the native block through Module1.delete, each with its own constant. Several iterators
 * derive from EdgeConstIterator, so their members hide or override those of their base.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace BelneNor
{

public partial class MbHalfedgeEdge : MbHalfedgeElement
{
 /// <summary>
 /// The body is empty and the method is private, so each class's copy is separate and editing one
 /// affects only that class.
 /// </summary>
 void initECDelegates() {
}

 /// <summary>
 /// Reinterprets MPtr as a typed pointer without any check; if MPtr is zero the result is a null
 /// pointer, and dereferencing is only valid while the address really holds a native
 /// MbHalfedgeEdge.
 /// </summary>
 internal  unsafe global::MbHalfedgeEdge* NPtr
 => ((global::MbHalfedgeEdge*)MPtr.ToPointer());

 /// <summary>
 /// Performs the same cast as NPtr, so the two properties always yield the same address.
 /// </summary>
 internal  unsafe global::MbHalfedgeEdge* NRef
 => ((global::MbHalfedgeEdge*)MPtr.ToPointer());

 /// <summary>
 /// Returns MPtr unchanged, so callers that need an untyped handle get the same address that NPtr
 /// reinterprets.
 /// </summary>
 internal override IntPtr SysIntPtr
 => MPtr;

 /// <summary>
 /// Both flags pass through untouched; what owning or deleting means is decided entirely by the
 /// IntPtr overload.
 /// </summary>
 internal  unsafe  void ReplaceNPtr
 (global::MbHalfedgeEdge* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// The explicit cast to IntPtr is what selects the other overload; a typed pointer never converts
// to IntPtr implicitly, and without the cast the call would resolve back to this method and
// recurse.
ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

/// <summary>
/// This attribute lets corrupted-state exceptions reach the method on .NET Framework; later .NET
/// runtimes ignore it.
/// </summary>
[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    // Both branches end in base.Dispose and differ only in the flag, so explicit disposal and
    // finalization take the same route through the base.
    if (fDisposing) {
        // The try block is empty, so the finally always runs and base cleanup is reached
        // unconditionally.
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class MbHalfedgeFacet : MbHalfedgeElement
{
 void initECDelegates() {
}

 /// <summary>
 /// Reinterprets MPtr as a facet pointer with the same lack of checks as the edge class; this class
 /// declares no DestroyNativeObject, so freeing the native facet is decided outside it.
 /// </summary>
 internal  unsafe global::MbHalfedgeFacet* NPtr
 => ((global::MbHalfedgeFacet*)MPtr.ToPointer());

 internal  unsafe global::MbHalfedgeFacet* NRef
 => ((global::MbHalfedgeFacet*)MPtr.ToPointer());

 /// <summary>
 /// Returns MPtr unchanged, matching the address that NPtr and NRef reinterpret.
 /// </summary>
 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::MbHalfedgeFacet* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// The IntPtr cast routes the call to the untyped overload instead of back into this method.
ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    // Both branches end in base.Dispose; the empty try only guarantees the finally runs.
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class ActiveEdgeConstIterator : WrappedObject
{
 /// <summary>
 /// Hands the address and the autodelete flag straight to WrappedObject; nothing else is
 /// initialised here.
 /// </summary>
 public ActiveEdgeConstIterator(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base (ptr, autodelete) {
}

 /// <summary>
 /// Leaves the ownership choice to WrappedObject's single-argument constructor.
 /// </summary>
 public ActiveEdgeConstIterator(IntPtr ptr) : base (ptr) {
}

 unsafe  void initECDelegates()
 {
}

 /// <summary>
 /// Frees the native block by passing MPtr's address and a fixed constant to Module1.delete. Each
 /// class in this file passes its own value (16 here, 8 for the pair classes, 24 or 32 for the
 /// EdgeConstIterator family), so copying this override into another class means checking that
 /// constant.
 /// </summary>
 protected override unsafe void DestroyNativeObject()
 {
Module1.delete(MPtr.ToPointer(), 16ul);
// Calling KeepAlive after the delete keeps this wrapper reachable until Module1.delete returns, so
// the collector cannot treat it as dead and finalize it while its address is still in use.
System.GC.KeepAlive(this);
}

 /// <summary>
 /// Performs an unchecked cast of MPtr, valid only before DestroyNativeObject has released the
 /// block.
 /// </summary>
 internal  unsafe global::ActiveEdgeConstIterator* NPtr
 => ((global::ActiveEdgeConstIterator*)MPtr.ToPointer());

 internal  unsafe global::ActiveEdgeConstIterator* NRef
 => ((global::ActiveEdgeConstIterator*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 /// <summary>
 /// The ownership flags are forwarded exactly as given.
 /// </summary>
 internal  unsafe  void ReplaceNPtr
 (global::ActiveEdgeConstIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// Calling through this with an IntPtr argument binds to the untyped overload, not to this typed
// one.
this.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    // Explicit disposal and finalization both reach base.Dispose; only the flag differs.
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class ActiveEdgesBegEndPair : WrappedObject
{
 /// <summary>
 /// Passes the address and autodelete flag through to WrappedObject unchanged.
 /// </summary>
 public ActiveEdgesBegEndPair(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base (ptr, autodelete) {
}

 public ActiveEdgesBegEndPair(IntPtr ptr) : base (ptr) {
}

 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Uses 8 as the constant, the value all three BegEndPair classes for active elements pass, unlike
// the 16 of their iterator counterparts.
Module1.delete(MPtr.ToPointer(), 8ul);
// Keeps the wrapper alive until the native delete has returned.
System.GC.KeepAlive(this);
}

 internal  unsafe global::ActiveEdgesBegEndPair* NPtr
 => ((global::ActiveEdgesBegEndPair*)MPtr.ToPointer());

 internal  unsafe global::ActiveEdgesBegEndPair* NRef
 => ((global::ActiveEdgesBegEndPair*)MPtr.ToPointer());

 /// <summary>
 /// Returns the same address as NPtr, untyped.
 /// </summary>
 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::ActiveEdgesBegEndPair* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
this.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    // The empty try means base.Dispose(true) always runs on the explicit path.
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class ActiveVertexConstIterator : WrappedObject
{
 /// <summary>
 /// Takes the same two-constructor shape as the other active iterators; autodelete is forwarded to
 /// WrappedObject.
 /// </summary>
 public ActiveVertexConstIterator(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base (ptr, autodelete) {
}

 public ActiveVertexConstIterator(IntPtr ptr) : base (ptr) {
}

 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Passes 16 to Module1.delete, the same constant as the other two active iterator classes.
Module1.delete(MPtr.ToPointer(), 16ul);
// Keeps this reachable until the delete call finishes.
System.GC.KeepAlive(this);
}

 internal  unsafe global::ActiveVertexConstIterator* NPtr
 => ((global::ActiveVertexConstIterator*)MPtr.ToPointer());

 internal  unsafe global::ActiveVertexConstIterator* NRef
 => ((global::ActiveVertexConstIterator*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::ActiveVertexConstIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// The cast selects the IntPtr overload; the flags are passed through untouched.
this.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    // Both branches end in base.Dispose, so cleanup order is decided by the base.
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class ActiveVerticesBegEndPair : WrappedObject
{
 /// <summary>
 /// Forwards both arguments to WrappedObject.
 /// </summary>
 public ActiveVerticesBegEndPair(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base (ptr, autodelete) {
}

 public ActiveVerticesBegEndPair(IntPtr ptr) : base (ptr) {
}

 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Passes 8 to Module1.delete, like the other active BegEndPair classes.
Module1.delete(MPtr.ToPointer(), 8ul);
System.GC.KeepAlive(this);
}

 internal  unsafe global::ActiveVerticesBegEndPair* NPtr
 => ((global::ActiveVerticesBegEndPair*)MPtr.ToPointer());

 internal  unsafe global::ActiveVerticesBegEndPair* NRef
 => ((global::ActiveVerticesBegEndPair*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::ActiveVerticesBegEndPair* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// The IntPtr overload does the replacement; this overload only converts the pointer type.
this.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class ActiveFacetConstIterator : WrappedObject
{
 /// <summary>
 /// Forwards the address and autodelete flag to WrappedObject unchanged.
 /// </summary>
 public ActiveFacetConstIterator(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base (ptr, autodelete) {
}

 public ActiveFacetConstIterator(IntPtr ptr) : base (ptr) {
}

 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Passes 16 to Module1.delete, matching the other active iterators.
Module1.delete(MPtr.ToPointer(), 16ul);
System.GC.KeepAlive(this);
}

 internal  unsafe global::ActiveFacetConstIterator* NPtr
 => ((global::ActiveFacetConstIterator*)MPtr.ToPointer());

 internal  unsafe global::ActiveFacetConstIterator* NRef
 => ((global::ActiveFacetConstIterator*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::ActiveFacetConstIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// The explicit IntPtr conversion keeps this from calling itself.
this.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class ActiveFacetsBegEndPair : WrappedObject
{
 /// <summary>
 /// Passes both arguments straight to WrappedObject.
 /// </summary>
 public ActiveFacetsBegEndPair(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base (ptr, autodelete) {
}

 public ActiveFacetsBegEndPair(IntPtr ptr) : base (ptr) {
}

 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Passes 8 to Module1.delete, matching the other active pair classes.
Module1.delete(MPtr.ToPointer(), 8ul);
System.GC.KeepAlive(this);
}

 internal  unsafe global::ActiveFacetsBegEndPair* NPtr
 => ((global::ActiveFacetsBegEndPair*)MPtr.ToPointer());

 internal  unsafe global::ActiveFacetsBegEndPair* NRef
 => ((global::ActiveFacetsBegEndPair*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::ActiveFacetsBegEndPair* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
this.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class EdgeConstIterator : WrappedObject
{
 /// <summary>
 /// This is the base of EdgeFacetConstIterator, OutgoingEdgeConstIterator and
 /// EdgeVertexConstIterator, and through them of two further classes; their constructors all chain
 /// back to this one.
 /// </summary>
 public EdgeConstIterator(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base (ptr, autodelete) {
}

 public EdgeConstIterator(IntPtr ptr) : base (ptr) {
}

 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Derived classes override this with their own constant, so for an object of a derived class only
// that class's value is passed, even when the call comes through an EdgeConstIterator reference.
Module1.delete(MPtr.ToPointer(), 24ul);
System.GC.KeepAlive(this);
}

 /// <summary>
 /// NPtr is not virtual, and each derived iterator declares its own NPtr under the same name, which
 /// hides this one, so the static type of the reference decides which typed pointer is returned.
 /// </summary>
 internal  unsafe global::EdgeConstIterator* NPtr
 => ((global::EdgeConstIterator*)MPtr.ToPointer());

 internal  unsafe global::EdgeConstIterator* NRef
 => ((global::EdgeConstIterator*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::EdgeConstIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// An IntPtr argument cannot bind to any typed-pointer overload here or in derived classes, so this
// always reaches the untyped overload.
this.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    // Both branches end in base.Dispose; only the flag differs.
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class EdgeFacetConstIterator : EdgeConstIterator
{
    /// <summary>
    /// Only the two-argument constructor exists, so callers must always state autodelete
    /// explicitly.
    /// </summary>
    public EdgeFacetConstIterator(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
 unsafe  void initECDelegates()
 {
}

 /// <summary>
 /// Overrides EdgeConstIterator's version with the same constant, 24.
 /// </summary>
 protected override unsafe void DestroyNativeObject()
 {
Module1.delete(MPtr.ToPointer(), 24ul);
// Keeps the wrapper reachable until the delete has returned.
System.GC.KeepAlive(this);
}

 /// <summary>
 /// Hides EdgeConstIterator.NPtr without the new keyword, so code holding this object as an
 /// EdgeConstIterator gets the base-typed pointer to the same address.
 /// </summary>
 internal  unsafe global::EdgeFacetConstIterator* NPtr
 => ((global::EdgeFacetConstIterator*)MPtr.ToPointer());

 internal  unsafe global::EdgeFacetConstIterator* NRef
 => ((global::EdgeFacetConstIterator*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::EdgeFacetConstIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// The IntPtr argument skips both this overload and EdgeConstIterator's typed one.
this.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class EdgesAroundFacetBegEndPair : WrappedObject
{
 /// <summary>
 /// Forwards the address and ownership flag to WrappedObject.
 /// </summary>
 public EdgesAroundFacetBegEndPair(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base (ptr, autodelete) {
}

 public EdgesAroundFacetBegEndPair(IntPtr ptr) : base (ptr) {
}

 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Passes 16, which differs from the 8 used by the active-element pair classes.
Module1.delete(MPtr.ToPointer(), 16ul);
System.GC.KeepAlive(this);
}

 internal  unsafe global::EdgesAroundFacetBegEndPair* NPtr
 => ((global::EdgesAroundFacetBegEndPair*)MPtr.ToPointer());

 internal  unsafe global::EdgesAroundFacetBegEndPair* NRef
 => ((global::EdgesAroundFacetBegEndPair*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::EdgesAroundFacetBegEndPair* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
this.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class VertexFacetConstIterator : EdgeFacetConstIterator
{
    /// <summary>
    /// Sits two levels below EdgeConstIterator; ptr and autodelete pass through
    /// EdgeFacetConstIterator and EdgeConstIterator before reaching WrappedObject.
    /// </summary>
    public VertexFacetConstIterator(IntPtr ptr, bool autodelete) : base(ptr, autodelete) { }
 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Passes 24, the same constant as both of its base classes.
Module1.delete(MPtr.ToPointer(), 24ul);
System.GC.KeepAlive(this);
}

 /// <summary>
 /// Hides EdgeFacetConstIterator.NPtr in turn, so three differently typed NPtr properties exist for
 /// one object, depending on the reference type used.
 /// </summary>
 internal  unsafe global::VertexFacetConstIterator* NPtr
 => ((global::VertexFacetConstIterator*)MPtr.ToPointer());

 internal  unsafe global::VertexFacetConstIterator* NRef
 => ((global::VertexFacetConstIterator*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::VertexFacetConstIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// Binds to the IntPtr overload because of the cast, even without this.
ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class VerticesAroundFacetBegEndPair : WrappedObject
{
 /// <summary>
 /// Forwards both arguments to WrappedObject.
 /// </summary>
 public VerticesAroundFacetBegEndPair(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base (ptr, autodelete) {
}

 public VerticesAroundFacetBegEndPair(IntPtr ptr) : base (ptr) {
}

 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Passes 16 to Module1.delete, like the other around-facet and around-vertex pair classes.
Module1.delete(MPtr.ToPointer(), 16ul);
System.GC.KeepAlive(this);
}

 internal  unsafe global::VerticesAroundFacetBegEndPair* NPtr
 => ((global::VerticesAroundFacetBegEndPair*)MPtr.ToPointer());

 internal  unsafe global::VerticesAroundFacetBegEndPair* NRef
 => ((global::VerticesAroundFacetBegEndPair*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::VerticesAroundFacetBegEndPair* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
this.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class OutgoingEdgeConstIterator : EdgeConstIterator
{
    /// <summary>
    /// Has only the two-argument constructor, which chains to EdgeConstIterator.
    /// </summary>
    public OutgoingEdgeConstIterator(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Overrides EdgeConstIterator's version with the same constant, 24.
Module1.delete(MPtr.ToPointer(), 24ul);
System.GC.KeepAlive(this);
}

 /// <summary>
 /// Hides EdgeConstIterator.NPtr; the static type of the reference picks which one applies.
 /// </summary>
 internal  unsafe global::OutgoingEdgeConstIterator* NPtr
 => ((global::OutgoingEdgeConstIterator*)MPtr.ToPointer());

 internal  unsafe global::OutgoingEdgeConstIterator* NRef
 => ((global::OutgoingEdgeConstIterator*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::OutgoingEdgeConstIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// The cast to IntPtr keeps this from recursing into itself.
ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class FacetVertexConstIterator : OutgoingEdgeConstIterator
{
    /// <summary>
    /// Derives from OutgoingEdgeConstIterator, so construction chains through it and
    /// EdgeConstIterator to WrappedObject.
    /// </summary>
    public FacetVertexConstIterator(IntPtr ptr, bool autodelete) : base(ptr, autodelete) { }
 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Passes 24, the same constant as its base classes.
Module1.delete(MPtr.ToPointer(), 24ul);
System.GC.KeepAlive(this);
}

 internal  unsafe global::FacetVertexConstIterator* NPtr
 => ((global::FacetVertexConstIterator*)MPtr.ToPointer());

 internal  unsafe global::FacetVertexConstIterator* NRef
 => ((global::FacetVertexConstIterator*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::FacetVertexConstIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// Forwards to the IntPtr overload; the flags are passed through unchanged.
ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class FacetsAroundVertexBegEndPair : WrappedObject
{
 /// <summary>
 /// Passes the address and ownership flag to WrappedObject.
 /// </summary>
 public FacetsAroundVertexBegEndPair(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base (ptr, autodelete) {
}

 public FacetsAroundVertexBegEndPair(IntPtr ptr) : base (ptr) {
}

 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Passes 16 to Module1.delete.
Module1.delete(MPtr.ToPointer(), 16ul);
System.GC.KeepAlive(this);
}

 internal  unsafe global::FacetsAroundVertexBegEndPair* NPtr
 => ((global::FacetsAroundVertexBegEndPair*)MPtr.ToPointer());

 internal  unsafe global::FacetsAroundVertexBegEndPair* NRef
 => ((global::FacetsAroundVertexBegEndPair*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::FacetsAroundVertexBegEndPair* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
this.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

public partial class EdgeVertexConstIterator : EdgeConstIterator
{
    /// <summary>
    /// Only the two-argument constructor exists; it chains to EdgeConstIterator.
    /// </summary>
    public EdgeVertexConstIterator(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete) { }
 unsafe  void initECDelegates()
 {
}

 protected override unsafe void DestroyNativeObject()
 {
// Passes 32, the largest constant in this file. It overrides the 24 that EdgeConstIterator passes,
// so objects of this class always use 32.
Module1.delete(MPtr.ToPointer(), 32ul);
// Keeps the wrapper alive until the native delete has returned.
System.GC.KeepAlive(this);
}

 internal  unsafe global::EdgeVertexConstIterator* NPtr
 => ((global::EdgeVertexConstIterator*)MPtr.ToPointer());

 internal  unsafe global::EdgeVertexConstIterator* NRef
 => ((global::EdgeVertexConstIterator*)MPtr.ToPointer());

 internal override IntPtr SysIntPtr
 => MPtr;

 internal  unsafe  void ReplaceNPtr
 (global::EdgeVertexConstIterator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
 {
// The IntPtr cast selects the untyped overload instead of this one.
ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing) {
    // As in every class here, both disposal paths end in base.Dispose, with only the flag
    // differing.
    if (fDisposing) {
        try {
        }
        finally {
            base.Dispose(true);
        }
    } else {
        base.Dispose(false);
    }
}
}

}
