using HostMgd.EditorInput;
using HostMgd.Internal.API;
using System;
using System.Reflection;

namespace HostMgd.ApplicationServices
{
    /// <summary>
    /// Defines a structure to hold data that is marshaled between managed and
    /// unmanaged code.
    /// </summary>
    public class Marshaler
    {
        /// <summary>
        /// Both conversions only log the call. No set is built from the pointer, and nothing is
        /// written to it, so results are null or absent.
        /// </summary>
        public static SelectionSet AdsNameToSelectionSet(IntPtr pointerToAdsName)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return null;
        }

        public static void SelectionSetToAdsName(SelectionSet selectionSet, IntPtr pointerToAdsName)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }
    }
}
