/*
 * Boots Avalonia inside a host that loads extension applications. Initialize finds
 * AvaloniaLoader.dll beside this assembly and calls its public static Load method by reflection.
 * Only when Load returns true does it build the app and set it up without starting a run loop. The
 * platform is detected when a display exists, and headless drawing is used otherwise.
 */
using System.IO;
using System.Reflection;
using Teigha.Runtime;
using Avalonia;
using Avalonia.Headless;

namespace HostMgdAvalonia.Platform
{
    public class Starter : IExtensionApplication
    {
        public static void Start()
        {
            BuildAvaloniaApp().SetupWithoutStarting();
        }

        public static AppBuilder BuildAvaloniaApp()
            => HasDisplay
                ? AppBuilder.Configure<App>().UsePlatformDetect()
                // Headless where there is no display (the console host, a test run).
                : AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = true });

        /// <summary>
        /// Windows always counts as having a display; elsewhere the DISPLAY variable must be
        /// non-empty.
        /// </summary>
        internal static bool HasDisplay => System.Environment.OSVersion.Platform == System.PlatformID.Win32NT
            || !string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("DISPLAY"));

        public void Initialize()
        {
            var loaderPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AvaloniaLoader.dll");
            var load = Assembly.LoadFile(loaderPath)
                .GetType("AvaloniaLoader.AvaloniaLoader.AvaloniaLoader")
                .GetMethod("Load", BindingFlags.Static | BindingFlags.Public);
            // The unboxing cast throws unless Load returns a boxed bool.
            if ((bool)load.Invoke(null, null))
            {
                Start();
            }
        }
        public void Terminate() { }
    }
}
