// Stand-in for native engine enums and namespaces that 038/004 name and that are defined nowhere:
// the members the code uses, in the order they are listed by the code.
#pragma warning disable

/// <summary>Native property-control kinds; 0, a property whose control is not set, is a plain edit box.</summary>
public enum MCS_CTRL
{
    CTRL_CHECKBOX = 1, CTRL_CHECKLIST, CTRL_COMBOBOX, CTRL_COMBOBOX_DIGIT, CTRL_COMBOBOX_DIGIT_IND, CTRL_COMBOBOX_IND,
    CTRL_LISTBOX, CTRL_LISTBOX_DIGIT, CTRL_LISTBOX_IND, CTRL_RADIO,
    mcsCheckedList, mcsColor, mcsLayer, mcsLineWeight, mcsLinetype
}

/// <summary>Native stream filer modes.</summary>
public enum McsStreamDwgFilerTypeEnum
{
    mcsStrDwgFileMode, mcsStrDwgCopy, mcsStrDwgCloneMode, mcsStrDwgEntRpl, mcsStrDwgObjNew, mcsStrDwgAnothContext
}

/// <summary>Native allocation kinds.</summary>
public enum AllocTypeEnum { }

/// <summary>Native BIM query condition filter.</summary>
public struct McJsConditionFilter
{
    public enum JsCondition { eEqual, eNotEqual, eLess, eLessOrEqual, eGreater, eGreaterOrEqual }
}

namespace McCore { }
namespace Pelvira.SysVars { }
namespace Pelvira.Symbology { }
namespace Pelvira.GsMarshal { }

/// <summary>Native enums the wrappers cast their managed counterparts to (values as the managed ones).</summary>
public enum McModSubentType { }
public enum McSubentTypeEnum { }
public enum McMatchPropEnum { }
public enum EntityGeometryTypeEnum { }
public enum ShellInternalEdgesHideMethod { }
