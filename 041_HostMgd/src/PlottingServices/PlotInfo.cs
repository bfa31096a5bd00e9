/*
 * Plot information for one layout. Layout is the only property that keeps a value. The device
 * override, override settings, validated config and validated settings getters return null, and
 * their setters discard what they are given. IsValidated and IsCompatibleDocument return false,
 * and MergeStatus reports to Logger and returns 0.
 */
using System;
using System.Reflection;
using Teigha.Runtime;
using Teigha.DatabaseServices;
using HostMgd.Internal.API;

namespace HostMgd.PlottingServices
{
    [Wrapper("AcPlPlotInfo")]
    public sealed class PlotInfo : RXObject
    {

        /// <summary>
        /// This holds the default ObjectId until the Layout setter is used.
        /// </summary>
        private ObjectId m_Layout;

        /// <summary>
        /// The result is false for any argument, even this same instance.
        /// </summary>
        public bool IsCompatibleDocument(PlotInfo info)
        {
            return false;
        }

        public PlotConfig DeviceOverride
        {
            get
            {

                return null;

            }
            set
            {
            }
        }

        public bool IsValidated
        {
            get
            {
                return false;
            }
        }

        public ObjectId Layout
        {
            get
            {
                return m_Layout;
            }
            set
            {
                m_Layout = value;
            }
        }

        public PlotSettings OverrideSettings
        {
            get
            {
                return null;

            }
            set
            {
            }
        }

        public PlotConfig ValidatedConfig
        {
            get
            {

                return null;
            }
            set
            {
            }
        }

        public PlotSettings ValidatedSettings
        {
            get
            {
                return null;

            }
            set
            {
            }
        }

        public int MergeStatus
        {
            get
            {
               Logger.Report(DataType.TYPE, MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// This reinterprets the wrapped UnmanagedObject pointer as a CPrintInfo pointer.
        /// </summary>
        private unsafe CPrintInfo* printInfo()
        {
            return (CPrintInfo*)this.UnmanagedObject.ToPointer();
        }
    }
}
