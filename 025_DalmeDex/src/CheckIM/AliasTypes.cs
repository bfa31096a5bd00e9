// Types that the aliases of CheckIMWindow.RulePreparation.cs name and no file defines; no member of them is called.

/// <summary>An IFC property a rule query asks for.</summary>
public class IfcPropertyForQuery
{
}

namespace DalmeDex.RulesEditor
{
    /// <summary>A brush the rules editor paints an object with for a while.</summary>
    public class TempBrushInfo
    {
    }
}

namespace OurBCFPanel
{
    /// <summary>Painter of the objects of a BCF viewpoint.</summary>
    public class class_objectPainterDO
    {
        /// <summary>Level of detail the painter draws with.</summary>
        public class LODClass
        {
        }
    }
}
