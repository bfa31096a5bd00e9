/*
 * Holds the settings for a colour dialog: which tabs to show, whether ByBlock and ByLayer are
 * offered, and the chosen Color. ShowModal logs the call and returns false, and ShowDialog turns
 * that result into a Windows Forms result. Both therefore end as a cancel and leave Color as it
 * was.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Teigha.DatabaseServices;
using Teigha.Colors;
using HostMgd.Internal.API;

namespace HostMgd.Windows
{
    /// <summary>
    /// Wrapper Class for the Color Dialog
    /// </summary>
    
    public sealed class ColorDialog
    {
        /// <summary>
        /// Flags for tabs in color dialog.
        /// </summary>
        [Flags()]
        public enum ColorTabs
        {
            /// <summary>
            /// ACI tab
            /// </summary>
            ACITab = 0x0001,

            /// <summary>
            /// RGB (true color) tab
            /// </summary>
            TrueColorTab = 0x0002
        }

        private ColorTabs     m_tabs;
        private bool          m_includeByBlockByLayer;
        private Color m_color;

        public ColorDialog()
        {
            // Defaults to both tabs (combined flag value 3), with ByBlock and ByLayer included and
            // no colour chosen.
            m_tabs                  = ColorTabs.ACITab | ColorTabs.TrueColorTab ;
            m_includeByBlockByLayer = true;
            m_color                 = null;
        }

        /// <summary>
        /// The value is only stored, and no member of this class reads m_tabs back.
        /// </summary>
        public void SetDialogTabs(ColorTabs value)
        {
            m_tabs = value;
        }

        public bool  IncludeByBlockByLayer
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

        public Color Color
        {
            get
            {
                return m_color;
            }

            set
            {
                m_color = value;
            }
        }

        public bool? ShowModal()
        {
            Logger.Report(Top.AcadApp, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
            return false;
        }

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            // Only a true result maps to OK; false and null both map to Cancel.
            return ShowModal() == true ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
        }
    }
}
