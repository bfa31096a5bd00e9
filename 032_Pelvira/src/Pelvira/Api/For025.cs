// Pelvira API members that 025_DalmeDex (IFC / model-check panels) calls and the API did not hold.
namespace Pelvira.BimAccess
{
    /// <summary>Common IFC node kinds the IFC tree draws an image for.</summary>
    public enum IfcCommonType
    {
        DEFAULT, BUILDING, COLUMN, DOOR, PROJECT, ROOF, SITE, SLAB, SPACE, STAIR, STOREY, WALL, WINDOW,
    }
}
