/*
 * WPF user control holding the IFC property grid, with the WinForms wrapper that hosts it exposed
 * through PanelWrapper. On Loaded it adds a Win32 message hook to its HwndSource, and on Unloaded
 * it removes that hook. While keyboard focus is inside the control, the hook answers WM_GETDLGCODE
 * so that arrow keys, characters and all other keys reach the grid instead of the host dialog. On
 * every WM_PAINT the hook makes propertyGrid.SelectedObject match the shared CTD in
 * Initializer.IfcSharedPanelsData, or the empty CTD when there is no active DocRep. Releasing the
 * right mouse button over a property row builds a one-time context menu that copies the property's
 * full name to the clipboard.
 */
using Pelvira.Wpf.Controls.PropertyGrid;
using DalmeDex.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace DalmeDex.IFC
{
  /// <summary>
  /// Панель IFC свойств.
  /// </summary>
  public partial class IfcPropertiesWindow : UserControl
  {
    /// <summary>
    /// Панель WinForms-обертка.
    /// </summary>
    public System.Windows.Forms.UserControl PanelWrapper
    {
      get { return m_panelWrapper; }
    }

    private System.Windows.Forms.UserControl m_panelWrapper = null;
    private HwndSource m_hwndSource = null;

    /// <summary>
    /// Win32 message asking a window which keys it wants to handle itself.
    /// </summary>
    private readonly int WM_GETDLGCODE = 0x0087;

    /// <summary>
    /// Win32 paint message; it is used here as a regular moment to sync the grid with shared state.
    /// </summary>
    private readonly int WM_PAINT = 0x000F;

    /// <summary>
    /// Bit flags that are OR-ed together into the WM_GETDLGCODE reply.
    /// </summary>
    [FlagsAttribute]
    enum DLGCODE : uint
    {
      None = 0x00000000u,
      DLGC_WANTARROWS = 0x00000001u,
      DLGC_WANTTAB = 0x00000002u,
      DLGC_WANTALLKEYS = 0x00000004u,
      DLGC_HASSETSEL = 0x00000008u,
      DLGC_WANTCHARS = 0x00000080u
    }

    public IfcPropertiesWindow(System.Windows.Forms.UserControl panelWrapper)
    {
      InitializeComponent();
      m_panelWrapper = panelWrapper;

      this.Loaded += IfcPropertiesWindow_Loaded;
      this.Unloaded += IfcPropertiesWindow_Unloaded;
    }

    /// <summary>
    /// Обработчик события - окно загружено.
    /// </summary>
    private void IfcPropertiesWindow_Loaded(object sender, RoutedEventArgs e)
    {
      // The source is looked up only while the cached value is null; Unloaded clears it, so the
      // next Loaded looks it up again.
      if (m_hwndSource == null)
      {
        m_hwndSource =
          (HwndSource)PresentationSource.FromVisual(sender as Visual);
      }
      if (m_hwndSource != null)
        m_hwndSource.AddHook(new HwndSourceHook(ChildHwndSourceHook));

      // Blocks until the dispatcher has run this empty action, queued at Normal priority.
      this.Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.Normal);
    }

    /// <summary>
    /// Обработчик события - окно выгружено.
    /// </summary>
    private void IfcPropertiesWindow_Unloaded(object sender, RoutedEventArgs e)
    {
      if (m_hwndSource != null)
        m_hwndSource.RemoveHook(new HwndSourceHook(ChildHwndSourceHook));
      m_hwndSource = null;
    }

    #region Help

    /// <summary>
    /// Функция обработки сообщения ОС.
    /// </summary>
    private IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam,
      IntPtr lParam, ref bool handled)
    {
      if (msg == WM_GETDLGCODE)
      {
        // Outside focus the message is not marked handled, so the default dialog key handling
        // applies.
        if (this.IsKeyboardFocusWithin)
        {
          handled = true;
          return (IntPtr)(DLGCODE.DLGC_WANTARROWS | DLGCODE.DLGC_WANTALLKEYS |
            DLGCODE.DLGC_HASSETSEL | DLGCODE.DLGC_WANTCHARS);
        }
      }
      else
      {
        if (msg == WM_PAINT)
        {
          if (propertyGrid != null)
          {
            if (Initializer.IfcSharedPanelsData.ActiveDocRep != null)
            {
              bool bNeedUpdate = false;

              // The empty CTD counts as null, so a change between null and the empty CTD never
              // triggers an update.
              bool bPgSelectedObjectIsNull =
                (propertyGrid.SelectedObject == null ||
                propertyGrid.SelectedObject ==
                  Initializer.IfcSharedPanelsData.IfcPropertiesPanelEmptyCTD);

              bool bSharedCtdIsNull =
                (Initializer.IfcSharedPanelsData.IfcPropertiesPanelCTD == null ||
                Initializer.IfcSharedPanelsData.IfcPropertiesPanelCTD ==
                  Initializer.IfcSharedPanelsData.IfcPropertiesPanelEmptyCTD);

              // An update happens when exactly one side is empty, or when both are set and differ.
              // For example, if the grid shows the empty CTD and the shared CTD is object A, the
              // grid is set to A.
              if (bPgSelectedObjectIsNull)
              {
                if (!bSharedCtdIsNull)
                  bNeedUpdate = true;
              }
              else
              {
                if (bSharedCtdIsNull)
                  bNeedUpdate = true;
                else
                  if (propertyGrid.SelectedObject !=
                    Initializer.IfcSharedPanelsData.IfcPropertiesPanelCTD)
                    bNeedUpdate = true;
              }

              if (bNeedUpdate)
                propertyGrid.SelectedObject =
                  Initializer.IfcSharedPanelsData.IfcPropertiesPanelCTD;
            }
            else
              propertyGrid.SelectedObject =
                Initializer.IfcSharedPanelsData.IfcPropertiesPanelEmptyCTD;
          }
        }
      }
      // Returning zero with handled left false lets the window go on with its own processing of
      // the message.
      return IntPtr.Zero;
    }

    #endregion

    #region PropertyGrid Members

    private void PropertyGrid_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // Acts only when the click target is a FrameworkElement whose DataContext is a
        // PropertyItem; any other target gets no menu.
        if (e == null || e.Device == null || e.Device.Target is not FrameworkElement element ||
            element.DataContext is not PropertyItem propItem)
        {
          return;
        }

        var cm = new ContextMenu();
        // The menu is attached for this one click and removed when it closes, so each right-click
        // builds a fresh menu.
        propertyGrid.ContextMenu = cm;
        cm.Closed += (object sen, RoutedEventArgs ev) =>
        {
          try
          {
            propertyGrid.ContextMenu = null;
          }
          catch (Exception ex)
          {
            Pelvira.AplicationServices.McContext.DebugOutputMessage(ex);
          }
        };
        var menuItem =
          new MenuItem
          {
            Header = DalmeDex.Properties.Resources.IDS_COPY_PROPERTY_FULL_NAME,
            Icon = new Image { Source = ImageStore.Copy }
          };
        menuItem.Click += (object sen, RoutedEventArgs ev) =>
        {
          try
          {
            if (propItem != null)
            {
              var category = string.Empty;
              if (propItem.Category != null)
                category = propItem.Category;
              var displayName = string.Empty;
              if (propItem.DisplayName != null)
                displayName = propItem.DisplayName;
              var separator = string.Empty;
              // Category "Geometry" with DisplayName "Width" gives "Geometry.Width"; if either
              // part is empty the dot is left out, so only "Width" would be copied.
              if (!string.IsNullOrEmpty(category) && !string.IsNullOrEmpty(displayName))
                separator = ".";
              System.Windows.Clipboard.SetText(category + separator + displayName);
            }
          }
          catch (Exception ex)
          {
            Pelvira.AplicationServices.McContext.DebugOutputMessage(ex);
          }
        };

        propertyGrid.ContextMenu.Items.Add(menuItem);
      }
      catch (Exception exc)
      {
        Pelvira.AplicationServices.McContext.DebugOutputMessage(exc);
      }
    }

    #endregion
  }
}
