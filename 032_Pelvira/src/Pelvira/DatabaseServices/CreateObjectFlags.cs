/*
 * Bit flags that control how an object is created. Several members are aliases of one value, so
 * Enum.ToString may show any of the alias names for the same bits.
 */
using System;
using Pelvira;
using Pelvira.CustomObjectBase;
using Pelvira.DataServices;
using Pelvira.Geometry;
using System.Runtime.InteropServices;
using Pelvira.Symbols;
using System.Windows.Forms;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DatabaseServices.CustomObjects;
using Pelvira.Drawing;
using Pelvira.Constants.ObjectOverlays;
using static Pelvira.DatabaseServices.McEditorReactor;
using Pelvira.DatabaseServices.StandardObjects.Markers;
using System.ComponentModel.Design;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Symbols.SystemVariables;
using Pelvira.Symbols.WorkVariables;
using Pelvira.Runtime;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.Constraints.Dimensional;
using Pelvira.Constants.UnitsTables;
using Pelvira.Script.Functions;
using Pelvira.Constants.Settings;
using Pelvira.DatabaseServices.StandardObjects.Markers.MarkerStyles;
using Pelvira.Ifc.IfcViewer;
using Pelvira.DatabaseServices.StandardObjects.Markers.Steels;

namespace Pelvira.DatabaseServices
{
    [Flags]
    public enum CreateObjectFlags
    {
        Default = 0,
        WithoutDbProperties = 1,
        NoDefaultParams = 2,
        NoDefaultParameters = NoDefaultParams
,
/// <summary>
/// None, eNone, kDefault and createDefault all equal Default (0), and HasFlag with any of them is
/// always true.
/// </summary>
None = Default,
eNone = Default,
kDefault = Default,
createDefault = Default,
/// <summary>
/// createForRestore (4), eDbClone (8), kUndoing (16), DBREAD (32) and OPENING (64) each hold a
/// single bit.
/// </summary>
createForRestore = 4,
eDbClone = 8,
kUndoing = 16,
DBREAD = 32,
OPENING = 64
    , Cloned = eDbClone, RestoredFromXref = createForRestore | 256, // names 012 uses: restored from an xref is a restore, with a bit (256) of its own
    /// <summary>
    /// RestoredFromXref above is 260 (4|256), so a test such as (flags &amp; createForRestore) != 0
    /// also holds for it; with NoDBObject at 128, each bit from 1 to 256 belongs to one value.
    /// </summary>
    NoDBObject = 128
}
}
