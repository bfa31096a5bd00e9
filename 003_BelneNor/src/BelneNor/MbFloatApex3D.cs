namespace BelneNor {
  public partial class MbFloatApex3D : MbApex3D {
    /// <summary>
    /// Both constructors pass the reference item to MbApex3D, which governs its lifetime.
    /// </summary>
    public MbFloatApex3D(MbRefItemPtr ptr) : base(ptr) {
    }//public MbFloatApex3D(MbRefItemPtr ptr)
    unsafe public MbFloatApex3D(global::MbRefItem* ptr) : base(ptr) {
    }//public MbFloatApex3D(global::MbRefItem* ptr)

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }//protected override void Dispose(bool disposing)
  }//public partial class MbFloatApex3D : MbApex3D
}//NetC3D
