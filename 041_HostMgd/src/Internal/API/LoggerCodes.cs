// The AEC wrappers (035) report through this layer's Logger.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("hostAecBaseMgd")]

namespace HostMgd
{
    /// <summary>
    /// Source codes that the callers of Logger.Report name: the application object, a data type,
    /// a runtime error.
    /// </summary>
    internal enum Top { AcadApp = 1 }

    internal enum DataType { TYPE = 2 }

    internal enum AcRxError { eNotApplicable = 3 }
}
