// Stand-in for the application's AvaloniaLoader.dll: 029's Starter loads it from beside itself and
// sets Avalonia up only when Load answers true.
using System;
using System.IO;
using System.Reflection;

namespace AvaloniaLoader.AvaloniaLoader
{
    public static class AvaloniaLoader
    {
        /// <summary>
        /// Lets the Avalonia assemblies beside this one be found from any load context, and answers
        /// whether Avalonia can be loaded.
        /// </summary>
        public static bool Load()
        {
            string dir = Path.GetDirectoryName(typeof(AvaloniaLoader).Assembly.Location);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string path = Path.Combine(dir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            };
            try
            {
                Assembly.Load("Avalonia.Base");
                return true;
            }
            catch (Exception e) when (e is FileNotFoundException || e is FileLoadException || e is BadImageFormatException)
            {
                return false;
            }
        }
    }
}
