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
}
