/*
 * Keeps a line weight and a ByBlock/ByLayer flag for a line weight dialog. Both show methods log
 * the call and report a cancel, as Cancel or false, and leave LineWeight as it was set.
 */
using System.Reflection;
using System.Windows.Forms;
using Teigha.DatabaseServices;
using HostMgd.Internal.API;

namespace HostMgd.Windows
{
    public sealed class LineWeightDialog
    {

        /// <summary>
        /// Holds the enum's default value until LineWeight is set, because the constructor does not
        /// assign it.
        /// </summary>
        private LineWeight m_LineWeight;
        private bool m_includeByBlockByLayer;

        public LineWeightDialog()
        {
            // ByBlock and ByLayer are offered unless a caller turns this off.
            m_includeByBlockByLayer = true;
        }

        public LineWeight LineWeight
        {
            get
            {
                return m_LineWeight;
            }

            set
            {
                m_LineWeight = value;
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
