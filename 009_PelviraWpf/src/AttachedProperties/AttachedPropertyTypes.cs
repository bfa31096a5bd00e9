using System;

namespace Pelvira.Wpf.AttachedProperties
{
    // Option sets and the handler of the attached properties that their files name and no file
    // defines.

    /// <summary>What a button takes from its command.</summary>
    [Flags]
    public enum McButtonDecoration
    {
        None = 0,
        Text = 1,
        Image = 2,
        ToolTip = 4
    }

    /// <summary>What a menu item takes from its command.</summary>
    [Flags]
    public enum McMenuItemDecoration
    {
        None = 0,
        Header = 1,
        Icon = 2,
        InputGestureText = 4,
        IsCheckable = 8,
        IsChecked = 16,
        ItemsSource = 32,
        ToolTip = 64
    }

    /// <summary>The mouse action that runs MouseService's command.</summary>
    public enum McMouseEvent
    {
        LeftClick,
        LeftDoubleClick
    }

    public delegate void RegistryStorageOperationEventHandler(object sender, RegistryStorageOperationEventArgs e);
}
