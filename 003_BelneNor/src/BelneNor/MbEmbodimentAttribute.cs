namespace BelneNor {
  unsafe public partial class MbEmbodimentAttribute : MbElementaryAttribute {
    /// <summary>
    /// Wraps a kernel reference item; lifetime handling comes from the MbElementaryAttribute base.
    /// </summary>
    public MbEmbodimentAttribute(global::MbRefItem* ptr) : base(ptr) {
    }//public MbEmbodimentAttribute(global::MbRefItem* ptr)

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }//protected override void Dispose(bool disposing)
  }//public unsafe partial class MbEmbodimentAttribute : MbElementaryAttribute
}//NetC3D
