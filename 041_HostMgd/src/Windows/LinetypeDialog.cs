/*
 * Keeps a linetype ObjectId and a ByBlock/ByLayer flag for a linetype dialog. Both show methods
 * log the call and report a cancel, as Cancel or false, and never change Linetype.
 */
using System.Reflection;
using System.Windows.Forms;
using Teigha.DatabaseServices;
using HostMgd.Internal.API;

namespace HostMgd.Windows
{
    public sealed class LinetypeDialog
    {
        /// <summary>
        /// Holds a default ObjectId until Linetype is set, because the constructor does not assign
        /// it.
        /// </summary>
        private ObjectId      m_IdLineType;
        private bool          m_includeByBlockByLayer;

        public LinetypeDialog()
        {
            // ByBlock and ByLayer are offered unless a caller turns this off.
            m_includeByBlockByLayer = true;
        }

        public ObjectId Linetype
        {
            get
            {
                return m_IdLineType;
            }

            set
            {
                m_IdLineType = value;
            }
        }

        public bool IncludeByBlockByLayer
        {
            get
            {
                return m_includeByBlockByLayer;
            }

            set
            {
                m_includeByBlockByLayer = value;
            }
        }

        public DialogResult ShowDialog()
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return DialogResult.Cancel;
        }

        public bool? ShowModal()
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return false;
        }
    }
}
