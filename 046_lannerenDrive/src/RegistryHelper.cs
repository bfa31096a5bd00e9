using Microsoft.Win32;

namespace lanneren.Drive
{
    /// <summary>
    /// Values under HKEY_CURRENT_USER\&lt;folder&gt;.
    /// </summary>
    public static class RegistryHelper
    {
        public static bool PathExists(RegistryKey root, string folder, string valueName)
        {
            using (var key = root.OpenSubKey(folder))
                return key?.GetValue(valueName) != null;
        }

        /// <summary>Deletes the value; true when it is gone afterwards.</summary>
        public static bool DeletePath(string folder, string valueName)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(folder, true))
            {
                if (key == null) return true;
                key.DeleteValue(valueName, false);
                return key.GetValue(valueName) == null;
            }
        }

        public static T ReadValue<T>(string valueName, string folder)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(folder))
                return key?.GetValue(valueName) is T value ? value : default;
        }

        public static void WriteValue<T>(string valueName, T value, string folder)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(folder))
                key.SetValue(valueName, value);
        }
    }
}
