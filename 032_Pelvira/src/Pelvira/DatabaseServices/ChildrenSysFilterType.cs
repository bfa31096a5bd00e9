/*
 * Filter codes 0, 1, 2 and 4; the values are bit-shaped but carry no Flags attribute.
 */
namespace Pelvira.DatabaseServices
{
    public enum ChildrenSysFilterType
    {
        ChildrenSysFilter_All = 0,
        ChildrenSysFilter_ChildSolids = 1,
        ChildrenSysFilter_AlienSolidData = 2,
        Visible = 4,
    }
}
