namespace BelneNor {
  public partial class MbExactApex3D : MbApex3D {
    /// <summary>
    /// Both constructors pass the reference item to MbApex3D, which governs its lifetime.
    /// </summary>
    public MbExactApex3D(MbRefItemPtr ptr) : base(ptr) {
    }//public MbExactApex3D(MbRefItemPtr ptr)
    unsafe public MbExactApex3D(global::MbRefItem* ptr) : base(ptr) {
    }//public MbExactApex3D(global::MbRefItem* ptr)

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }//protected override void Dispose(bool disposing)
  }//public partial class MbExactApex3D : MbApex3D
}//NetC3D
