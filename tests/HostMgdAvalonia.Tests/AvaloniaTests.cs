/*
 * Tests of the Avalonia side of the host, all run on one UI thread of their own. The first call to
 * Ui.Run starts that thread, which loads the API assembly through CommandTable.Load so that its
 * Starter sets Avalonia up, and then runs the dispatcher loop. Each test passes a lambda to
 * Ui.Run, which runs it on that thread, waits for it, and returns its result; the assertions run
 * afterwards on the test's thread. ResultWindow stands for a dialog the user confirms at once.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Avalonia.Controls;
using Avalonia.Styling;
using Avalonia.Threading;
using HostMgdAvalonia.ApplicationServices;
using HostMgdAvalonia.Windows;
using Teigha.Runtime;
using Exception = System.Exception;
using Xunit;
using DialogResult = System.Windows.Forms.DialogResult;
using AvApplication = Avalonia.Application;
using AvWindow = Avalonia.Controls.Window;

namespace HostMgdAvalonia.Tests
{
    /// <summary>
    /// The host's UI thread: it loads the part as the host does (NETLOAD, so Starter.Initialize sets
    /// Avalonia up on it) and then runs Avalonia's loop; tests run their code on it.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Lazy starts the UI thread only on the first call; later calls reuse the thread that is
        /// already running.
        /// </summary>
        private static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            var ready = new ManualResetEventSlim();
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    // No display here: Starter sets Avalonia up headless.
                    Environment.SetEnvironmentVariable("DISPLAY", null);
                    CommandTable.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hostMgdAvaloniaApi.dll"));
                }
                catch (Exception e) { error = e; }
                // Signals even after a failure, so the waiting caller wakes up and rethrows the
                // error instead of hanging.
                ready.Set();
                // The loop runs only once loading has succeeded; it blocks this thread for the
                // rest of the run, and IsBackground lets the test process exit anyway.
                if (error == null)
                    Dispatcher.UIThread.MainLoop(CancellationToken.None);
            }) { IsBackground = true };
            thread.Start();
            ready.Wait();
            if (error != null)
                throw error;
            return true;
        });

        public static T Run<T>(Func<T> func)
        {
            // Reading the value makes sure the thread and Avalonia are up before anything is sent
            // to the dispatcher.
            _ = s_started.Value;
            // Invoke runs the function on the UI thread and blocks until it returns, so objects
            // created inside stay on the thread that owns them.
            return Dispatcher.UIThread.Invoke(func);
        }
    }

    // The dialog names its own settings section, as the host's dialogs may.
    [HostMgd.ApplicationServices.ConfigurationSectionName("HostMgdAvalonia.Tests.ResultWindow")]
    internal sealed class ResultWindow : AvWindow, IAvaloniaDialog
    {
        /// <summary>
        /// The test expects ShowModalDialog to return this value once the window closes.
        /// </summary>
        public DialogResult Result { get; private set; }

        public ResultWindow()
        {
            // The user presses OK as soon as the dialog is open.
            Opened += (s, e) => Dispatcher.UIThread.Post(() => { Result = DialogResult.OK; Close(); });
        }
    }

    public class AvaloniaTests
    {
        [Fact]
        public void StarterSetsAvaloniaUpWhenTheHostLoadsThePart()
        {
            // Starter must have installed its own App as Avalonia's application and added styles
            // to it.
            Assert.True(Ui.Run(() => AvApplication.Current is Platform.App && AvApplication.Current.Styles.Count > 0));
        }

        [Fact]
        public void PaletteSetHoldsAnAvaloniaControl()
        {
            var (name, setName, shown) = Ui.Run(() =>
            {
                var set = new PaletteSet("Properties");
                var control = new AvWindow { Content = new TextBlock { Text = "x" } };
                Palette palette = set.Add("General", control);
                // The control is expected to be visible once it has been added to the set.
                return (palette.Name, palette.PaletteSet.Name, control.IsVisible);
            });
            Assert.Equal("General", name);
            Assert.Equal("Properties", setName);
            Assert.True(shown);
        }

        [Fact]
        public void RemovedStateChangedHandlerIsNoLongerCalled()
        {
            int calls = Ui.Run(() =>
            {
                var set = new PaletteSet("Properties");
                int count = 0;
                PaletteSetStateEventHandler handler = (s, e) => count++;
                set.StateChanged += handler;
                set.StateChanged += handler;
                // The handler was added twice and removed once, so one subscription is left and
                // the state change counts 1.
                set.StateChanged -= handler;
                // The host reports the set shown, as its native palette set does.
                object native = typeof(PaletteSet).GetField("_paletteSetNative", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(set);
                native.GetType().GetMethod("FireStateChange", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(native, new object[] { HostMgd.Windows.StateEventIndexAvalonia.Show });
                return count;
            });
            Assert.Equal(1, calls);
        }

        [Fact]
        public void DarkThemeChangesTheWindowStyles()
        {
            var (variant, dark, light) = Ui.Run(() =>
            {
                var darkWindow = new AvWindow();
                var lightWindow = new AvWindow();
                // Both windows are shown the same way and differ only in isDark, so a difference
                // in the brush comes from the theme.
                ApplicationServices.Application.ShowModalWindow(null, darkWindow, false, isDark: true);
                ApplicationServices.Application.ShowModalWindow(null, lightWindow, false);
                // Each brush is looked up under its own window's actual theme variant, so the dark
                // and light lookups are expected to resolve to different brushes.
                darkWindow.TryFindResource("SystemControlBackgroundAltHighBrush", darkWindow.ActualThemeVariant, out object d);
                lightWindow.TryFindResource("SystemControlBackgroundAltHighBrush", lightWindow.ActualThemeVariant, out object l);
                darkWindow.Close();
                lightWindow.Close();
                return (darkWindow.ActualThemeVariant, d?.ToString(), l?.ToString());
            });
            Assert.Equal(ThemeVariant.Dark, variant);
            Assert.NotNull(dark);
            Assert.NotEqual(light, dark);
        }

        [Fact]
        public void ModalDialogReturnsItsResult()
        {
            Assert.Equal(DialogResult.OK, Ui.Run(() => ApplicationServices.Application.ShowModalDialog(new ResultWindow())));
        }

        [Fact]
        public void WindowFollowsTheAvaloniaWindowItWraps()
        {
            var (shown, titleAfterClose) = Ui.Run(() =>
            {
                var avaloniaWindow = new AvWindow { Title = "Layers" };
                var window = new HostMgdAvalonia.Windows.Window(avaloniaWindow);
                // The wrapper has to report the Avalonia window's own state, not a copy taken when
                // it was made.
                avaloniaWindow.Show();
                bool visible = window.Visible;
                // Closed by its own title bar, not through the wrapper.
                avaloniaWindow.Close();
                return (visible, window.Text);
            });
            Assert.True(shown);
            // Once the wrapped window has closed, the wrapper's Text is an empty string rather
            // than the old title.
            Assert.Equal(string.Empty, titleAfterClose);
        }

        [Fact]
        public void VisibleWindowCannotBeShownModal()
        {
            Assert.IsType<InvalidOperationException>(Ui.Run(() =>
            {
                var window = new AvWindow();
                window.Show();
                // Record.Exception captures the throw so it comes back as a value, and the finally
                // closes the window so it does not stay open on the shared UI thread.
                try { return Record.Exception(() => ApplicationServices.Application.ShowModalWindow(window)); }
                finally { window.Close(); }
            }));
        }
    }
}
