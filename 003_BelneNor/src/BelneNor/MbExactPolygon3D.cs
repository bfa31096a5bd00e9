namespace BelneNor {
  public partial class MbExactPolygon3D : MbPolygon3D {
    /// <summary>
    /// Both constructors pass the reference item to MbPolygon3D, which governs the native lifetime.
    /// </summary>
    public MbExactPolygon3D(MbRefItemPtr ptr) : base(ptr) {
    }//public MbExactPolygon3D(MbRefItemPtr ptr)
    unsafe public MbExactPolygon3D(global::MbRefItem* ptr) : base(ptr) {
    }//public MbExactPolygon3D(global::MbRefItem* ptr)

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }//protected override void Dispose(bool disposing)
  }//public partial class MbExactPolygon3D : MbPolygon3D
}//NetC3D
