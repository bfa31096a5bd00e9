/*
 * Wraps a plot device configuration as a Teigha RXObject whose base is built with IntPtr.Zero, so
 * no native object stands behind it, and keeps only the device name given to its internal
 * constructor. DeviceName and DriverName both return that stored name. Every member reports the
 * call through Logger.Report at error level. The remaining members then return fixed values: empty
 * strings, null for the media bounds and the media name list, false, zero or NoPlotToFile.
 * RefreshMediaNameList and SaveToPC3 only report.
 */
namespace HostMgd.PlottingServices
{
    using HostMgd.Internal.API;
    using System;
    using System.Collections.Specialized;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Teigha.Runtime;

    [Wrapper("AcPlPlotConfig")]
    public sealed class PlotConfig : RXObject
    {
        /// <summary>
        /// Written once by the constructor and read by both DeviceName and DriverName; a null
        /// deviceName is stored and returned as null.
        /// </summary>
        private string m_deviceName;

        /// <summary>
        /// Internal, so only this assembly creates instances. The constructed flag plus finally
        /// disposes the base object if the body throws before the flag is set, so no half-built
        /// wrapper is left behind; on success the flag skips that.
        /// </summary>
        internal PlotConfig(string deviceName) : base(IntPtr.Zero, true)
        {
            bool constructed = false;
            try
            {
                this.m_deviceName = deviceName;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Returns an empty string for any canonical name, including null; no lookup is performed.
        /// </summary>
        public string GetLocalMediaName(string canonicalMediaName)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return "";
        }

        /// <summary>
        /// Returns null for every name, so a caller must check for null before reading a
        /// MediaBounds from it.
        /// </summary>
        public MediaBounds GetMediaBounds(string canonicalMediaName)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return null;
        }

        public void RefreshMediaNameList()
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        public void SaveToPC3(string name)
        {
            Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Returns null rather than an empty StringCollection, so callers need a null check before
        /// iterating.
        /// </summary>
        public StringCollection CanonicalMediaNames
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return null;
            }
        }

        public string Comment
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return "";
            }
        }

        public string DefaultFileExtension
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return "";
            }
        }

        public string DeviceName
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return this.m_deviceName;
            }
        }

        /// <summary>
        /// Returns the same stored device name as DeviceName.
        /// </summary>
        public string DriverName
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return this.m_deviceName;
            }
        }

        public string FullPath
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return "";
            }
        }

        /// <summary>
        /// Reads false, which agrees with PlotToFileCapability reporting NoPlotToFile.
        /// </summary>
        public bool IsPlotToFile
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return false;
            }
        }

        public string LocationName
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return "";
            }
        }

        public PlotToFileCapability PlotToFileCapability
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return HostMgd.PlottingServices.PlotToFileCapability.NoPlotToFile;
            }
        }

        public string PortName
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return "";
            }
        }

        public string ServerName
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return "";
            }
        }

        public string TagLine
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return "";
            }
        }

        /// <summary>
        /// Reads 0 for every configuration, as does MaximumDeviceDotsPerInch.
        /// </summary>
        public int DeviceType
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return 0;
            }
        }

        public int MaximumDeviceDotsPerInch
        {
            get
            {
                Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                return 0;
            }
        }
    }
}
