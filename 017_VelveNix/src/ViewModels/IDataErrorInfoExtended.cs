/*
 * Extends IDataErrorInfo with one read-only IsValid flag alongside its error strings.
 */
using System.ComponentModel;

namespace VelveNix.ViewModels
{
    internal interface IDataErrorInfoExtended : IDataErrorInfo
    {
        bool IsValid { get; }
    }
}
