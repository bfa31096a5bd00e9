/*
 * Names common IFC entity and building-element kinds in two forms: lowercase string constants and
 * the nested IfcCommonType enum.
 */
namespace SeldaRia
{
    public class IfcCommonTypeMapping
    {
        #region const values

        public const string IfcProject = "ifcproject";
        public const string IfcSite = "ifcsite";
        public const string IfcBuilding = "ifcbuilding";
        /// <summary>
        /// IfcStorey holds the full entity name "ifcbuildingstorey", which does not match the
        /// constant's own name.
        /// </summary>
        public const string IfcStorey = "ifcbuildingstorey";
        public const string IfcSpace = "ifcspace";
        public const string IfcSpaceBoundary = "ifcrelspaceboundary";
        public const string IfcOpeningElement = "ifcopeningelement";
        public const string Window = "window";
        public const string Door = "door";
        public const string Column = "column";
        public const string Slab = "slab";
        public const string Wall = "wall";
        public const string Stair = "stair";
        public const string Space = "space";
        public const string Roof = "roof";

        #endregion

        #region enums

        public enum IfcCommonType
        {
            /// <summary>
            /// IfcDefault comes first, so it takes value 0 and is what default(IfcCommonType)
            /// yields. The other members follow alphabetically, so inserting a member renumbers
            /// every member after it.
            /// </summary>
            IfcDefault,
            IfcBuilding,
            IfcColumn,
            IfcDoor,
            IfcProject,
            IfcRoof,
            IfcSite,
            IfcSlab,
            IfcSpace,
            IfcStair,
            IfcStorey,
            IfcWall,
            IfcWindow,
        }

        #endregion
    }
}
