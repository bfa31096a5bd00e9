/*
 * Defines the Avalonia application class, which loads its paired XAML markup when initialized.
 */
using Avalonia;
using Avalonia.Markup.Xaml;

namespace HostMgdAvalonia.Platform
{
    public class App : Application
    {
        public override void Initialize()
        {
            // Reads the paired markup into this instance.
            AvaloniaXamlLoader.Load(this);
        }

        public override void OnFrameworkInitializationCompleted()
        {
            base.OnFrameworkInitializationCompleted();
        }
    }
}
