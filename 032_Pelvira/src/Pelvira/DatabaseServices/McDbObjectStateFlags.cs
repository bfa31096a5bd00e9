using Pelvira;
using Pelvira.CustomObjectBase;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using System;
using System.ComponentModel;
using System.CodeDom.Compiler;
using Pelvira.Drawing;

namespace Pelvira.DatabaseServices
{
    /// <summary>
    /// Bits 0x8, 0x80, 0x400 and 0x800 are unused; a new flag must not clash with stored
    /// combinations.
    /// </summary>
    [Flags]
    public enum McDbObjectStateFlags
    {
        Changed = 0x1,
        UndoSaved = 0x2,
        Erased = 0x4,
        Highlighted = 0x10,
        Editing = 0x20,
        Doc3d = 0x40,
        NeedRebuildBound = 0x100,
        ReadOnly = 0x200,
        CustomPropChanged = 0x1000,
        NecessaryObj = 0x2000,
        ExtFileIncapsulate = 0x4000,
        ExIndependent = 0x8000,
        ReactorsModified = 0x10000,
        Updating = 0x20000,
        ForceUpdate = 0x40000,
        BlockMenuEdit = 0x80000,
        HyperlinkChanged = 0x100000,
        CallOnEraseAlways = 0x200000,
        GraphicsOnlyUpdate = 0x400000,
        WAS_NEW = 0x800000, // the name 012 uses: set while an object is new in its transaction
        IS_NESTED = 0x800, // 019's: the object stands in a nested (external) document
    }
}
