/*
 * Looks up a localized string by resource key, using the inherited ResourceManager and Culture.
 */
namespace SystemVariable
{
    using SysVarMonitor;

    public class Localization : SystemVariableLocalization
    {
        public static string GetString(string value)
        {
            return ResourceManager.GetString(value, Culture);
        }
    }
}
