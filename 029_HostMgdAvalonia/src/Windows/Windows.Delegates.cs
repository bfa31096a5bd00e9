// The palette set's enums are 047's (hostMgdAvalonia); this API names them without the suffix.
global using DockSides = HostMgd.Windows.DockSidesAvalonia;
global using PaletteSetHostMgdStyles = HostMgd.Windows.PaletteSetHostMgdStylesAvalonia;
global using PaletteSetStyles = HostMgd.Windows.PaletteSetStylesAvalonia;
global using PaletteSetTitleBarLocation = HostMgd.Windows.PaletteSetTitleBarLocationAvalonia;
global using StateEventIndex = HostMgd.Windows.StateEventIndexAvalonia;

namespace HostMgdAvalonia.Windows
{
    /// <summary>
    /// These handlers carry the palette set's events. The global usings above let every file in
    /// this assembly use the enum names without the Avalonia suffix.
    /// </summary>
    public delegate void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e);

    public delegate void PaletteSetSizeEventHandler(object sender, PaletteSetSizeEventArgs e);

    public delegate void PaletteSetMoveEventHandler(object sender, PaletteSetMoveEventArgs e);

    public delegate void PaletteSetDestroyEventHandler(object sender, System.EventArgs e);

    public delegate void PaletteActivatedEventHandler(object sender, PaletteActivatedEventArgs e);

    public delegate void PressCloseButtonEventHandler(object sender, System.EventArgs e);
}
