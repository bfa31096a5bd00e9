// Stand-in for the application's palette sets: the native objects behind HostMgd.Windows.PaletteSet
// (its Module1 natives: count, show or hide, activate, remove) and the window that shows them. A set
// keeps its palettes (name and control); a visible set is one window, titled with the set's name,
// holding its palettes' controls (a tab a palette where there are several). The host's input
// (HostConsole.In) is read on another thread while this one handles the open windows' messages (the
// application's message loop), so the windows are painted and answer while the host waits at a prompt.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using HostMgd.Native;
using HostMgd.Windows;

internal sealed class PaletteSetWindow : IMessageFilter
{
    internal PaletteSet Owner;
    internal readonly List<KeyValuePair<string, Control>> Palettes = new List<KeyValuePair<string, Control>>();
    private Form window;
    private TabControl tabs;

    /// <summary>A new native palette set; its pointer is the handle that finds it again.</summary>
    internal static unsafe HWND__* New() => (HWND__*)GCHandle.ToIntPtr(GCHandle.Alloc(new PaletteSetWindow()));

    internal static unsafe PaletteSetWindow Of(void* set) => (PaletteSetWindow)GCHandle.FromIntPtr((IntPtr)set).Target;

    internal void Add(string name, Control control)
    {
        Palettes.Add(new KeyValuePair<string, Control>(name, control));
        if (window != null)
            Fill();
    }

    internal void Remove(int index)
    {
        Palettes.RemoveAt(index);
        if (window != null)
            Fill();
    }

    internal void Activate(int index)
    {
        if (tabs != null)
            tabs.SelectedIndex = index;
    }

    internal void Show(bool visible)
    {
        if (window == null && visible)
        {
            window = new Form { ClientSize = new Size(400, 600) };
            // The close button hides the set, as making it invisible does.
            window.FormClosing += (sender, e) => { e.Cancel = true; Owner.Visible = false; };
            Fill();
            Application.AddMessageFilter(this);
        }
        if (window == null)
            return;
        window.Text = Owner.Name;
        window.Visible = visible;
    }

    /// <summary>The palettes' controls fill the window, each on a tab of its own where there are several.</summary>
    private void Fill()
    {
        window.Controls.Clear();
        tabs = Palettes.Count > 1 ? new TabControl { Dock = DockStyle.Fill } : null;
        foreach (KeyValuePair<string, Control> palette in Palettes)
        {
            Control parent = tabs == null ? window : (Control)new TabPage(palette.Key);
            palette.Value.Dock = DockStyle.Fill;
            parent.Controls.Add(palette.Value);
            tabs?.Controls.Add(parent);
        }
        if (tabs != null)
            window.Controls.Add(tabs);
    }

    /// <summary>
    /// Windows paints a window's client area after its move and its frame, Mono may post those after
    /// the paint: a palette's control whose paint undoes what it does on them (010's ControlPanel
    /// raises its backing control on the ones and lowers it in OnPaint) is painted again after them.
    /// </summary>
    public bool PreFilterMessage(ref Message m)
    {
        const int WM_WINDOWPOSCHANGED = 0x0047, WM_NCPAINT = 0x0085;
        Control control = Control.FromHandle(m.HWnd);
        if ((m.Msg == WM_WINDOWPOSCHANGED || m.Msg == WM_NCPAINT) && Palettes.Exists(p => p.Value == control))
            control.BeginInvoke((Action)control.Invalidate);
        return false;
    }

    /// <summary>The host's input, each line read on another thread while this one handles the messages of the windows open.</summary>
    internal sealed class MessageLoopReader : TextReader
    {
        private readonly TextReader input;

        internal MessageLoopReader(TextReader input) => this.input = input;

        public override string ReadLine()
        {
            Task<string> line = Task.Run(() => input.ReadLine());
            while (!line.Wait(10))
                if (Application.OpenForms.Count > 0)
                    Application.DoEvents();
            return line.Result;
        }
    }
}

internal static unsafe partial class Module1
{
    internal static void bin(hostUiPaletteSet* set, int value) => PaletteSetWindow.Of(set).Show(value != 0);
    internal static void bim(hostUiPaletteSet* set, int index) => PaletteSetWindow.Of(set).Activate(index);
    internal static void bil(hostUiPaletteSet* set, int index) => PaletteSetWindow.Of(set).Remove(index);
    internal static int bik(hostUiPaletteSet* set) => PaletteSetWindow.Of(set).Palettes.Count;
}
