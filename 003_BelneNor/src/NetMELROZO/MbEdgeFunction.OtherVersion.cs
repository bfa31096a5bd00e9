/*
 * Managed wrapper for a native MbEdgeFunction whose pointer is kept as MPtr by WrappedObject; the
 * typed accessors cast MPtr back to the native type.
 */
namespace NetMELROZO {
  using System;
  using System.Runtime.ConstrainedExecution;
  using System.Runtime.ExceptionServices;
  
  
  /// <summary>
  /// MbEdgeFunction
  /// </summary>
  public class MbEdgeFunction : WrappedObject {
    
    /// <summary>
    /// autodelete is handed to WrappedObject, which decides whether the native object is destroyed.
    /// </summary>
    public MbEdgeFunction(global::System.IntPtr ptr, bool autodelete) : 
        base(ptr, autodelete) {
    }

    public MbEdgeFunction(global::System.IntPtr ptr) : 
        base(ptr) {
    }

    /// <summary>
    /// Runs nrh and frees 24 bytes only for a non-null pointer.
    /// </summary>
    unsafe protected override void DestroyNativeObject() {
      global::MbEdgeFunction* nativeObject = ((global::MbEdgeFunction*)(MPtr.ToPointer()));
      if ((nativeObject == null) == false) {
        Module1.nrh(nativeObject);
        Module1.delete(((void*)(nativeObject)), 24);
      }
      GC.KeepAlive(this);
    }

    internal unsafe global::MbEdgeFunction* NPtr {
      get {
        return ((global::MbEdgeFunction*)(MPtr.ToPointer()));
      }
    }

    internal unsafe global::MbEdgeFunction* NRef {
      get {
        return ((global::MbEdgeFunction*)(MPtr.ToPointer()));
      }
    }

    internal override global::System.IntPtr SysIntPtr {
      get {
        return MPtr;
      }
    }

    /// <summary>
    /// Wraps the typed pointer as an IntPtr and passes both flags unchanged to the base class.
    /// </summary>
    internal unsafe void ReplaceNPtr(global::MbEdgeFunction* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      IntPtr param0 = new global::System.IntPtr(((void*)(ptr)));
      base.ReplaceNPtr(param0, isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      // Passes the same disposing value through to the base class.
      if (disposing) {
        base.Dispose(true);
      }
      else {
        base.Dispose(false);
      }
    }
  }
}
