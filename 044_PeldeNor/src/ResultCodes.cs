using System;
using System.Diagnostics;
using Pelvira;

namespace PeldeNor
{
    // The result codes the files name under their older spellings (MC., Defs., HResult.): the API's hresult.
    internal static class MC
    {
        public const hresult S_OK = hresult.s_Ok;
        public const hresult E_FAIL = hresult.e_Fail;
        public const hresult E_INVALIDARG = hresult.e_InvalidArg;
        public const hresult E_RCNOTMATCH = hresult.e_BadIndex;
    }

    internal static class Defs
    {
        public const hresult Mc_OK = hresult.s_Ok;
        public const hresult E_FAILED = hresult.e_Fail;
        public const hresult E_NOTIMPL = hresult.e_NotImplemented;
    }

    internal static class HResult
    {
        public const hresult S_OK = hresult.s_Ok;
        public const hresult E_FAIL = hresult.e_Fail;
    }
}

namespace PeldeNor.AnimationApp
{
    /// <summary>The plug-in's error log: the trace listeners (the host's debug output).</summary>
    internal static class Logger
    {
        public static void LogError(string format, params object[] args) => Trace.TraceError(args.Length == 0 ? format : string.Format(format, args));
        public static void LogError(Exception error) => Trace.TraceError(error.ToString());
        public static void LogWarning(string format, params object[] args) => Trace.TraceWarning(args.Length == 0 ? format : string.Format(format, args));
    }
}
