/*
 * Reads and writes named settings in a subsection of the current user profile named after the
 * palette. Each call opens that subsection afresh and disposes it before returning, so no section
 * stays open between calls.
 */
using HostMgd.ApplicationServices;

namespace SysVarMonitor
{
    /// <summary>
    /// The monitor's settings, kept in its section of the current user profile.
    /// </summary>
    public static class AppUtils
    {
        public static object ReadProfileProperty(string name, object defaultValue)
        {
            using (IConfigurationSection section = openSection())
                return section.ReadProperty(name, defaultValue);
        }

        public static void WriteProfileProperty(string name, object value)
        {
            using (IConfigurationSection section = openSection())
                section.WriteProperty(name, value);
        }

        private static IConfigurationSection openSection()
        {
            // Reads and writes use the same subsection name, so a value written here is read back
            // under the same name.
            return Application.UserConfigurationManager.OpenCurrentProfile().CreateSubsection(SysVarMonitor.PaletteName);
        }
    }
}
