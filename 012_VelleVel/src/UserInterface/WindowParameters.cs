using Microsoft.Win32;
using System.Globalization;
using System.Windows;

namespace VelleVel.UserInterface
{
    /// <summary>
    /// The position and size of a feature dialog, kept in the user's registry under the dialog's own path
    /// (SolidFeatureWindow loads them when it opens and saves them when it closes).
    /// </summary>
    internal static class WindowParameters
    {
        private static readonly string[] Names = { "Left", "Top", "Width", "Height" };

        public static void LoadParameters(this Window window, string regPath)
        {
            var rs = new Renlelia.Settings.RegStorage(regPath, RegistryHive.CurrentUser);
            double Read(string name, double current) =>
                double.TryParse(rs[name] as string, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : current;
            window.Left = Read(Names[0], window.Left);
            window.Top = Read(Names[1], window.Top);
            window.Width = Read(Names[2], window.Width);
            window.Height = Read(Names[3], window.Height);
        }

        public static void SaveParameters(this Window window, string regPath)
        {
            var rs = new Renlelia.Settings.RegStorage(regPath, RegistryHive.CurrentUser);
            double[] values = { window.Left, window.Top, window.Width, window.Height };
            for (int i = 0; i < Names.Length; i++)
                rs[Names[i]] = values[i].ToString(CultureInfo.InvariantCulture);
        }
    }
}
