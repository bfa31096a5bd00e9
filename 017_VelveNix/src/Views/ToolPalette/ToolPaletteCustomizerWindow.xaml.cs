/*
 * Hosts a tool palette customizer inside an HwndSource supplied by the caller, with a new
 * ToolPaletteViewModel as its DataContext. The window ends by disposing that source, which happens
 * when a command starts in the active drawing, when another document becomes current, or when the
 * close button is clicked. Selected commands are dragged out as text, with their Intername values
 * joined by semicolons. A "CategoryChanged" messenger notification returns the list to its top,
 * and the messenger registration is removed in OnClosing.
 */
#region

using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using HostMgd.ApplicationServices;
using VelveNix.Helpers;
using VelveNix.ViewModels.Tools;
using VelveNix.ViewModels.ToolPalette;
using Application = HostMgd.ApplicationServices.Application;
using FrameworkElement = System.Windows.FrameworkElement;
using UserControl = System.Windows.Controls.UserControl;
using VisualTreeHelper = VelveNix.Helpers.VisualTreeHelper;

#endregion

namespace VelveNix.Views.ToolPalette;

/// <summary>
///     Interaction logic for ToolPaletteCustomizerWindow.xaml
/// </summary>
internal partial class ToolPaletteCustomizerWindow
{
    /// <summary>
    /// Source hosting this content; both document handlers and the close button end the window by
    /// disposing it.
    /// </summary>
    private readonly System.Windows.Interop.HwndSource _source;

    public ToolPaletteCustomizerWindow()
    {
        InitializeComponent();
        DataContext = new ToolPaletteViewModel();

        var tm = Application.DocumentManager;
        var doc = tm.MdiActiveDocument;
        // Declared as null first so the lambda can refer to itself and detach after its first
        // call.
        CommandEventHandler handler = null;
        handler = (s, e) =>
        {
            doc.CommandWillStart -= handler;
            // The field is read when the event fires, so it sees the source that the one-argument
            // constructor assigns after this() returns.
            _source.Dispose();
        };
        doc.CommandWillStart += handler;

        DocumentCollectionEventHandler handler2 = null;
        handler2 = (s, e) =>
        {
            Application.DocumentManager.DocumentBecameCurrent -= handler2;
            _source.Dispose();
        };
        Application.DocumentManager.DocumentBecameCurrent += handler2;
        // Ties NotificationReceived to this instance until OnClosing unregisters it.
        Messenger.Default.Register<NotificationMessage>(this, NotificationReceived);
    }

    /// <summary>
    /// The parameterless constructor runs first, so the view model, handlers and messenger
    /// registration all exist before _source is set.
    /// </summary>
    public ToolPaletteCustomizerWindow(System.Windows.Interop.HwndSource source) : this() => _source = source;

    private void FilterTextBox_OnGotFocus(object sender, RoutedEventArgs e)
    {
        // An empty filter box is filled with "*" on focus, and text already typed is kept.
        if (sender is TextBox { } textBox && string.IsNullOrEmpty(textBox.Text)) textBox.Text = "*";
    }

    private void ListBox_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        var pt = e.GetPosition(ToolListBox);
        var hit = ToolListBox.InputHitTest(pt) as FrameworkElement;
        // Marking a press on an already selected item as handled stops the ListBox from
        // reselecting, so a multi-item selection survives into the drag.
        if (VisualTreeHelper.FindParent<ListBoxItem>(hit) is { IsSelected: true })
        {
            e.Handled = true;
        }
    }

    private void ListBox_OnMouseMove(object sender, MouseEventArgs e)
    {
        // A drag starts only while the left button is held over a ListBoxItem.
        if (e.LeftButton == MouseButtonState.Released) return;
        var pt = e.GetPosition(ToolListBox);
        if (ToolListBox.InputHitTest(pt) is not FrameworkElement hit) return;
        if (VisualTreeHelper.FindParent<ListBoxItem>(hit) is not { }) return;

        var sb = new StringBuilder();
        // Items that are not CommandViewModel are skipped; selections with Interames X and Y build
        // "X;Y;".
        foreach (object item in ToolListBox.SelectedItems)
            if (item is CommandViewModel cvm)
            {
                sb.Append(cvm.Intername);
                sb.Append(";");
            }

        if (sb.Length > 0)
        {
            // Drops the trailing separator, giving "X;Y"; an empty builder starts no drag.
            sb.Length--;
            IDataObject dataObject = new DataObject(DataFormats.Text, sb.ToString());
            DragDrop.DoDragDrop(ToolListBox, dataObject, DragDropEffects.Copy);
        }
    }

    private void CloseButton_OnClick(object sender, RoutedEventArgs e) => _source.Dispose();

    private void NotificationReceived(NotificationMessage message)
    {
        if (message.Notification == "CategoryChanged")
        {
            ToolListBox.Items.MoveCurrentToFirst();
            VisualTreeHelper.GetVisualChild<ScrollViewer>(ToolListBox).ScrollToTop();
        }
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        Messenger.Default.Unregister(this);
        base.OnClosing(e);
    }
}
