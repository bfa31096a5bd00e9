/*
 * Static entry points for four shell-building operations. Each one passes the native pointers of
 * its parameter and result objects to the matching Module1 routine, then casts the returned native
 * code to the managed MbResultType.
 */
namespace BelneNor {
  public partial class ActionShell {
    #region Methods
      /// <summary>
      /// The result's native pointer is read before the call, so the routine receives the object
      /// that result already wraps; no new result object is created here.
      /// </summary>
      public unsafe static MbResultType RuledShell(MbRuledShellParams @params, MbRuledShellResult result) {
        global::MbRuledShellResult* ptrResult = result.NPtr;
        return (MbResultType)Module1.RuledShell(@params.NPtr , ptrResult);
      }
      public unsafe static MbResultType JoinShell(MbJoinShellParams parameters, MbJoinShellResults result) {
        global::MbJoinShellResults* ptrResult = result.NPtr;
        return (MbResultType)Module1.JoinShell(parameters.NPtr , ptrResult);
      }
      public unsafe static MbResultType CutShellSilhouetteContour(MbCutShellSilhouetteParams @params, MbCutShellSilhouetteResult result) {
        global::MbCutShellSilhouetteResult* ptrResult = result.NPtr;
        return (MbResultType)Module1.CutShellSilhouetteContour(@params.NPtr , ptrResult);
      }
      public unsafe static MbResultType LatheCurves(MbLatheCurvesParams @params, MbLatheCurvesResult result) {
        global::MbLatheCurvesResult* ptrResult = result.NPtr;
        return (MbResultType)Module1.LatheCurves(@params.NPtr , ptrResult);
      }
    #endregion
  }
  }
