// Stand-in for the native geometry kernel behind 003_BelneNor: its process-wide settings read and
// written by ExceptionMode and FatalErrorHandler, kept here in managed fields.
#pragma warning disable
internal partial class Module1
{
    private static bool s_exceptionsEnabled;
    private static global::MbResultType s_fatalError;

    internal static bool ExceptionMode_GetEnable() => s_exceptionsEnabled;
    internal static void ExceptionMode_SetEnable(bool on) { s_exceptionsEnabled = on; }
    internal static global::BelneNor.MbResultType FatalErrorHandler_GetError() => (global::BelneNor.MbResultType)s_fatalError;
    internal static void FatalErrorHandler_SetError(global::MbResultType e) { s_fatalError = e; }
    internal static bool FatalErrorHandler_HasError() => s_fatalError != 0;
    internal static bool FatalErrorHandler_Init() { s_fatalError = 0; return true; }
    internal static void FatalErrorHandler_Recover() { s_fatalError = 0; }
}
