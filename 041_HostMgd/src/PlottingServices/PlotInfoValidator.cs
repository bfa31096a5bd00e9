/*
 * Validator for PlotInfo, built over IntPtr.Zero. Every int member reads 0, MediaMatchingPolicy
 * reads MatchDisabled, and every setter discards its value, so a weight set to 5 reads back 0.
 * Validate and IsCustomPossible only report to Logger, apart from the return value of
 * IsCustomPossible. Most members report their accessor name to Logger with MsgNotImplemented.
 * PrintableBoundsWeight, SheetDimensionalWeight and the MediaMatchingPolicy getter return without
 * any log entry.
 */
using System;
using Teigha.Runtime;
using HostMgd.Internal.API;


namespace HostMgd.PlottingServices
{
    public sealed class PlotInfoValidator : RXObject
    {

		/// <summary>
		/// IntPtr.Zero and true are passed to RXObject, so no native object is bound to this
		/// wrapper.
		/// </summary>
		public PlotInfoValidator() : base(IntPtr.Zero, true)
		{
		}

        /// <summary>
        /// The result is 0 for every info, including null.
        /// </summary>
        public int IsCustomPossible(PlotInfo info)
        {
            Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            {
                return 0;
            }
        }

        /// <summary>
        /// Validate does not change info, so PlotInfo.IsValidated reads false both before and after
        /// the call.
        /// </summary>
        public void Validate(PlotInfo info)
        {
            Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// The logged name is the accessor's, for example "get_DimensionalWeight" or
        /// "set_DimensionalWeight".
        /// </summary>
        public int DimensionalWeight
        {
            get
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                {
                    return 0;
                }
            }
            set
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public int MediaBoundsWeight
        {
            get
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                {
                    return 0;
                }
            }
            set
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public int MediaGroupWeight
        {
            get
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                {
                    return 0;
                }
            }
            set
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public MatchingPolicy MediaMatchingPolicy
        {
            get
            {
                // This getter returns without a log entry, unlike the setter below it.
                return MatchingPolicy.MatchDisabled;
            }
            set
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        public int MediaMatchingThreshold
        {
            get
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                {
                    return 0;
                }
            }
            set
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// Neither accessor logs, so reading or setting this weight leaves no trace in Logger.
        /// </summary>
        public int PrintableBoundsWeight
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Like PrintableBoundsWeight, this property reads 0 and discards values without logging.
        /// </summary>
        public int SheetDimensionalWeight
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int SheetMediaGroupWeight
        {
            get
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                {
                    return 0;
                }
            }
            set
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            }
        }
    }
}
