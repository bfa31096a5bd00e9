/*
 * Declares, for the SysVarResourceMngr partial class, a static sorted dictionary that maps a
 * variable name to its SysVarData record. It also imports the AutoCAD runtime, database, editor,
 * interop and graphics namespaces, plus several aliases for them.
 */
using System;
using System.Collections.Generic;
using System.Resources;

using IntPtr = System.IntPtr;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.LayerManager;
using LMAN = Autodesk.AutoCAD.LayerManager;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD;
using AcRx = Autodesk.AutoCAD.Runtime;
using ADS = Autodesk.AutoCAD.Internal;
using Drawing = System.Drawing;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcEd = Autodesk.AutoCAD.EditorInput;
using AcGe = Autodesk.AutoCAD.Geometry;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using AcGs = Autodesk.AutoCAD.GraphicsSystem;

namespace SysVarMngr
{
    partial class SysVarResourceMngr
    {
        #region Class Members

        /// <summary>
        /// This field has no initializer, so it stays null until assigned. Its keys are ordered by
        /// the default string comparer.
        /// </summary>
        private static SortedDictionary<string, SysVarData> listSysVarData;

        #endregion
    }
}
