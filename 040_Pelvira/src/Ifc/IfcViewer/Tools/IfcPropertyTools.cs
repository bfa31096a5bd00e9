using System.Linq;
using System.Text;

namespace Pelvira.Ifc.IfcViewer.Tools
{
    /// <summary>
    /// Provides static helper methods to support managing IFC properties of a model entity.
    /// </summary>
    internal static class IfcPropertyTools
    {
        /// <summary>
        /// Name prefix used in IFC property handling.
        /// </summary>
        public const string IfcPropertyNamePrefix = @"Ifc";

        /// <summary>
        /// Gets "safe" name from a given <paramref name="name"/>.
        /// During the process of parsing *IFC files we retrieved cyrillic
        /// strings from Xbim assembly while program was running on RUSSIAN
        /// operations system and CYRILLIC string were normalized in "bad" form,
        /// making it impossible for PelviRa to read it.
        /// </summary>
        /// <param name="name">Name, being checked and normalized.</param>
        /// <returns>"Safe" ("normalized") name.</returns>
        public static string GetSafeName(string name)
        {
            // Only letters and digits are kept; dots, underscores, spaces and punctuation are
            // dropped. For example, "Ifc.Pset_WallCommon.IsExternal" becomes
            // "IfcPsetWallCommonIsExternal". Cyrillic letters count as letters and are kept. Null
            // or empty input gives "". Distinct inputs can collide, e.g. "A.B" and "AB".
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(name))
            {
                foreach (var ch in name)
                {
                    if (char.IsLetterOrDigit(ch))
                    {
                        sb.Append(ch);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Creates project name for IFC-property with set <paramref name="ifcPropertySetName"/> and property name <paramref name="ifcPropertyName"/>
        /// </summary>
        /// <param name="ifcPropertySetName">Name of the <see cref="IfcProperty"/> set.</param>
        /// <param name="ifcPropertyName">Name of the <see cref="IfcProperty"/>.</param>
        /// <returns>Project name given to an <see cref="IfcProperty"/> being attached to a model entity. This property will be queried by this name.</returns>
        public static string CreateProjectNameForAnIfcProperty(string ifcPropertySetName, string ifcPropertyName)
        {
            // For example, ("Pset_WallCommon", "IsExternal") gives
            // "Ifc.Pset_WallCommon.IsExternal".
            return string.Format("{0}.{1}.{2}", IfcPropertyNamePrefix, ifcPropertySetName, ifcPropertyName);
        }

        public static string CreateIfcPropertySetName(string ifcPropertySetName, int ifcPropertySetIndex)
        {
            // -1 marks a uniquely named set and adds no suffix. Any other index is appended as
            // index + 1, e.g. ("Pset", 0) gives "Pset1".
            if (ifcPropertySetIndex != -1)
            {
                ifcPropertySetName += ifcPropertySetIndex + 1;
            }

            return ifcPropertySetName;
        }
    }
}
