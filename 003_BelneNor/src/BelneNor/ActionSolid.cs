namespace BelneNor {
  /// <summary>
  /// Operations that make solids.
  /// </summary>
  public partial class ActionSolid {
    /// <summary>
    /// Makes an elementary solid from the parameters; the kernel stores the solid in <paramref name="results"/>.
    /// </summary>
    public static MbResultType ElementarySolid(MbElementarySolidParams @params, MbElementarySolidResults results) {
      unsafe {
        global::MbResultType __result_ = Module1.ElementarySolid(@params.NPtr, results.NPtr);
        global::System.GC.KeepAlive(results);
        return (MbResultType)__result_;
      }
    }
}
  }
