using CLI;

namespace HostMgd.Internal.API;

/// <summary>
/// Simple logger class to "report" managed audits regarding the compatibility of the managed interface
/// and its actual implementation.
/// </summary>
class Logger
{
    /// <summary>
    /// Instances carry no state.
    /// </summary>
    public Logger() { }

    public const int Error = 3;
    public const int MsgNotImplemented = 255;

    public enum Severity { NotImplemented = 3 }

    public enum TraceLevel { Trace = 3 }

    /// <summary>
    /// Writes one trace line naming the member that the host layer does not carry out.
    /// </summary>
    public static void Report(int level, string member, int message = MsgNotImplemented)
    {
        System.Diagnostics.Trace.WriteLine(string.Format("HostMgd [{0}/{1}]: {2} is not implemented", level, message, member));
    }

    public static void Report(System.Enum level, string member, int message = MsgNotImplemented)
    {
        Report(System.Convert.ToInt32(level), member, message);
    }

    public static void ReportNIE(string member)
    {
        Report(Error, member, MsgNotImplemented);
    }
}
