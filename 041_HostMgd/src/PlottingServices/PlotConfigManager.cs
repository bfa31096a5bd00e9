/*
 * Static access to plot configurations. SetCurrentConfig stores a new PlotConfig in a static
 * field, and CurrentConfig returns that field, which is null until the first call. Devices builds
 * a new collection on every read by classifying each name from
 * PlotSettingsValidator.Current.GetPlotDeviceList(). The exact name "None" becomes NonePrinter; a
 * name that PrinterSettings accepts becomes SystemPrinter; a remaining name ending in .PC3 (in any
 * case) becomes PC3File; everything else becomes EmbeddedPrinter. The plot style lists come from
 * listFiles with the extensions "ctb" and "stb".
 */
using System;
using System.Drawing.Printing;
using System.Collections.Specialized;
using Teigha.Runtime;
using Teigha.DatabaseServices;
using HostMgd.Internal.API;

namespace HostMgd.PlottingServices
{
    [Wrapper("AcPlPlotConfigManager")]
    public sealed partial class PlotConfigManager
    {
        private static PlotConfig m_currentConfig;

        public static PlotConfig SetCurrentConfig(string deviceName)
        {
            // The assigned object is also returned, so the caller and CurrentConfig hold the same
            // instance; each call replaces the previous one.
            return m_currentConfig = new PlotConfig(deviceName);
        }

        public static StringCollection ColorDependentPlotStyles
        {
            get
            {
                return listFiles("ctb");
            }
        }

        public static PlotConfig CurrentConfig
        {
            get
            {
                return m_currentConfig;
            }
        }

        public static PlotConfigInfoCollection Devices
        {
            get
            {
                StringCollection devNames = PlotSettingsValidator.Current.GetPlotDeviceList();
                string strDevName;
                PlotConfigInfo tmp;
                PlotConfigInfoCollection res = new PlotConfigInfoCollection();
                for (int i = 0; i < devNames.Count; i++)
                {
                    // A fresh PrinterSettings for each name keeps one name's PrinterName from
                    // carrying over to the next check.
                    PrinterSettings pSettings = new PrinterSettings();
                    strDevName = devNames[i];
                    // The comparison is case-sensitive and skips the printer check, so "none"
                    // would go on to be classified like any other name.
                    if (strDevName == "None")
                    {
                        tmp = new PlotConfigInfo(DeviceType.NonePrinter, strDevName);
                        res.Add(tmp);
                        continue;
                    }
                    pSettings.PrinterName = strDevName;
                    // IsValid is true when PrinterName matches an installed printer; the stored
                    // path is then pSettings.PrinterName.
                    if (pSettings.IsValid == true)
                        tmp = new PlotConfigInfo(DeviceType.SystemPrinter, pSettings.PrinterName);
                    else
                    {
                        // ToUpper makes the test case-insensitive; for example, "plot.pc3" gives
                        // PC3File and "Plotter" gives EmbeddedPrinter.
                        if (strDevName.ToUpper().EndsWith(".PC3") == false)
                            tmp = new PlotConfigInfo(DeviceType.EmbeddedPrinter, strDevName);
                        else
                            tmp = new PlotConfigInfo(DeviceType.PC3File, strDevName);
                    }
                    res.Add(tmp);
                }
                return res;
            }
        }

        public static StringCollection NamedPlotStyles
        {
            get
            {
                return listFiles("stb");
            }
        }

        /// <summary>
        /// The call only reports to Logger; the device list is rebuilt on every read of Devices
        /// anyway.
        /// </summary>
        public static void RefreshList(RefreshCode refreshCode)
        {
            Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }

        /// <summary>
        /// The getter reports to Logger and returns null rather than a list of names.
        /// </summary>
        public static string StdConfigNames
        {
            get
            {
                Logger.Report(DataType.TYPE, System.Reflection.MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
                {
                    return null;
                }
            }
        }
    }
}
