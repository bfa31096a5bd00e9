/*
 * Event data for the start of a plot document: document name, output file name, plot info, copy
 * count and a plot-to-file flag. Both constructors call SetStart first, which sets "" for both
 * names, a new PlotInfo and 1 copy. The public constructor then replaces a default only when its
 * argument is usable. As a result, no property reads back null, and Copies is never below 1.
 */
using System;
using System.Runtime.InteropServices;

namespace HostMgd.PlottingServices
{
    public class BeginDocumentEventArgs : EventArgs
    {
        private string m_DocumentName;
        private string m_FileName;
        private PlotInfo m_PlotInfo;
        private bool m_PlotToFile;
        private int m_Copies;

        public BeginDocumentEventArgs(PlotInfo plotInfo, string documentName, int copies, [MarshalAs(UnmanagedType.U1)] bool plotToFile, string fileName)
        {
            // The defaults must be in place before the checks below, because each check that
            // rejects its argument keeps the default.
            SetStart();
            if (documentName != null)
                m_DocumentName = documentName;
            if (fileName != null)
                m_FileName = fileName;
            // A null plotInfo leaves the fresh PlotInfo created by SetStart in place.
            if ((PlotInfo)null != plotInfo)
                m_PlotInfo = plotInfo;
            m_PlotToFile = plotToFile;
            // Zero or negative counts are rejected; for example, copies = -3 gives Copies = 1, and
            // copies = 4 gives 4.
            if (copies > 0)
                m_Copies = copies;
        }

        /// <summary>
        /// This constructor still calls SetStart, so an instance made through it has the same
        /// non-null defaults.
        /// </summary>
        private BeginDocumentEventArgs()
        {
            SetStart();
        }

        private void SetStart()
        {
            m_DocumentName = "";
            m_FileName = "";
            m_PlotInfo = new PlotInfo();
            m_Copies = 1;
        }

        public int Copies
        {
            get
            {
                return m_Copies;
            }
        }
        public string DocumentName
        {
            get
            {
                return m_DocumentName;
            }
        }
        public string FileName
        {
            get
            {
                return m_FileName;
            }
        }
        public PlotInfo PlotInfo
        {
            get
            {
                return m_PlotInfo;
            }
        }
        public bool PlotToFile
        {
            // The U1 attribute marshals the returned bool as a single byte.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_PlotToFile;
            }
        }
    }
}
