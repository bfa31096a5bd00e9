/*
 * Builds an ordered list of property names, grouped by the order of the given prefixes and, within
 * each group, by descriptor order; prefixes match case-insensitively.
 */
using Renlelia.GUI.Controls.McsPropertyGrid.Secondary;
using System.ComponentModel;
using System.Collections.Generic;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    static class McsPropertySortingRuleBuilder
    {
        public static string[] BuildSortingRule(PropertyDescriptorCollection objInfo, string[] signs)
        {
            List<string> result = new List<string>();

            // A name matching several prefixes is added once per prefix; for example, signs
            // {"A","Ab"} and the name "Abc" give "Abc" twice.
            for (int i = 0; i < signs.Length; i++)
                for (int j = 0; j < objInfo.Count; j++)
                    if (objInfo[j].Name.StartsWith(signs[i], System.StringComparison.OrdinalIgnoreCase))
                        result.Add(objInfo[j].Name);

            return result.ToArray();
        }
    }
}
