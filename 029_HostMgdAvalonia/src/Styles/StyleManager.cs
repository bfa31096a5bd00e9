/*
 * Attaches styles to an Avalonia window taken from an assembly, and walks the call stack to find
 * the first assembly outside a name-based exclusion filter. ApplyStylesFromAssembly uses
 * reflection to find a static GlobalStyles class that exposes GetStyles.
 * ApplyAvaloniaResourceStyles adds the Fluent theme and then loads a Styles.axaml resource by
 * avares URI. Both methods report their outcome with Console.WriteLine and catch every exception,
 * so a failure leaves the window with whatever was added before it.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace HostMgdAvalonia.Styles
{
    /// <summary>
    /// Static class providing methods for managing Avalonia window styles
    /// </summary>
    public static class StyleManager
    {
        /// <summary>
        /// Gets the assembly that called the current method
        /// </summary>
        /// <returns>The calling assembly</returns>
        internal static Assembly GetCallingAssembly()
        {
            var stackTrace = new StackTrace();
            // Frames are read from the innermost outward, so the first frame whose assembly passes
            // IsSystemAssembly's filter is the closest caller outside the excluded assemblies.
            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                var frame = stackTrace.GetFrame(i);
                var method = frame?.GetMethod();
                var declaringAssembly = method?.DeclaringType?.Assembly;

                if (declaringAssembly != null && !IsSystemAssembly(declaringAssembly))
                {
                    return declaringAssembly;
                }
            }

            // When every frame is filtered out, this falls back to the assembly of whichever
            // method called this one.
            return Assembly.GetCallingAssembly();
        }

        internal static bool IsSystemAssembly(Assembly assembly)
        {
            string name = assembly.FullName;
            return name.Contains("Avalonia") ||
                   name.Contains("System") ||
                   name.Contains("MS") ||
                   name.Contains("WindowHelper") ||
                   name.StartsWith("System.");
        }

        /// <summary>
        /// Attempts to apply styles from the specified assembly
        /// </summary>
        /// <param name="window">The window to apply styles to</param>
        /// <param name="assembly">The assembly containing style information</param>
        internal static void ApplyStylesFromAssembly(Window window, Assembly assembly)
        {
            try
            {
                if (assembly == null)
                    return;
                foreach (var type in assembly.GetTypes())
                {
                    // Reflection sees a C# static class as both abstract and sealed; the name test
                    // ignores the namespace, so a GlobalStyles class in any namespace qualifies.
                    if (type.Name == "GlobalStyles" && type.IsClass && type.IsAbstract && type.IsSealed)
                    {
                        var method = type.GetMethod("GetStyles", BindingFlags.Public | BindingFlags.Static);
                        if (method != null)
                        {
                            // GetStyles is invoked with no arguments. A result that is not Styles
                            // is skipped and the search continues, while the first Styles result
                            // is added and ends the method.
                            var styles = method.Invoke(null, null) as Avalonia.Styling.Styles;
                            if (styles != null)
                            {
                                window.Styles.Add(styles);
                                Console.WriteLine($"Applied styles from: {assembly.GetName().Name}");
                                return;
                            }
                        }
                    }
                }

                Console.WriteLine($"No GlobalStyles found in: {assembly.GetName().Name}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error applying styles from {assembly?.GetName().Name}: {ex.Message}");
            }
        }

        /// <summary>
        /// Manually applies Avalonia resources from the specified assembly
        /// </summary>
        /// <param name="window">The window to apply resources to</param>
        /// <param name="assemblyName">The name of the assembly containing resources</param>
        internal static void ApplyAvaloniaResourceStyles(Window window, string assemblyName)
        {
            try
            {
                var possiblePaths = new[]
                {
                    $"avares://{assemblyName}/Styles.axaml",
                };

                // The Fluent theme is added before any resource is tried, so it stays on the
                // window even when every path fails.
                var theme = new Avalonia.Themes.Fluent.FluentTheme();
                window.Styles.Add(theme);

                foreach (var path in possiblePaths)
                {
                    try
                    {
                        // A failed load, or a root object that is not Styles, throws here and is
                        // logged by the inner catch, so the next path can be tried.
                        var resourceInclude = (Avalonia.Styling.Styles)AvaloniaXamlLoader.Load(new Uri(path));
                        window.Styles.Add(resourceInclude);
                        Console.WriteLine($"Applied Avalonia resources from: {path}");
                        return;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Failed to load {path}: {ex.Message}");
                    }
                }

                Console.WriteLine($"No Avalonia resources found in: {assemblyName}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error applying Avalonia resources: {ex.Message}");
            }
        }
    }
}
