/*
 * Part of IfcWindow. After IFC files or folders have been dropped in from the file explorer, it
 * starts the "IfcView3D" command. It also declares a set of dialog-code bit flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Linq;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using Pelvira.BimControls;
using Pelvira.DataServices;
using Pelvira.Geometry;
using DalmeDex.IFC.TreeViewClasses;
using DalmeDex.IFC.IfcStructureClasses;
using DalmeDex.IFC.GD;
using DalmeDex.Properties;
using BrilaZa.IO.IFC;
using BrilaZa.IO.IFC.Events;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.Kernel;

namespace DalmeDex.IFC
{
    public partial class IfcWindow : System.Windows.Controls.UserControl, IWpfNetBimTreeView
    {
        #region public methods

        /// <summary>
        /// The command runs if either dropped-path collection has at least one entry. The
        /// collections are only read here, so they are not emptied.
        /// </summary>
        private void PanelIfcUpdateContent()
        {
            // Если была сделана вставка ifc-фала или папки ifc-файлов из проводника, то запустить команду IfcView3D
            if (m_importedByDropIfcFolderPaths.Any() || m_importedByDropIfcFilePaths.Any())
            {
                McContext.ExecuteCommand("IfcView3D");
            }
        }

        #endregion

        /// <summary>
        /// Marked as flags so the values can be combined, for example DLGC_WANTARROWS together with
        /// DLGC_WANTTAB gives 0x3.
        /// </summary>
        [Flags]
        private enum DLGCODE : uint
        {
            None = 0,
            DLGC_WANTARROWS = 0x1,
            DLGC_WANTTAB = 0x2,
            DLGC_WANTALLKEYS = 0x4,
            DLGC_HASSETSEL = 0x8,
            DLGC_WANTCHARS = 0x80
        }

    }
}
