/*
 * Supplies a set of bindable colour brushes for a WPF look, held in three shared instances: one
 * that follows the platform theme and two fixed light and dark defaults. Each instance is built
 * once, on the first read of its static property, and the private constructor decides how its
 * brushes are filled. The platform instance subscribes to GlobalEvents.CustomEvent and rebuilds
 * its brushes through UpdateBrushes whenever a ThemeChanged event arrives, reading colours from
 * McContext.GetTheme. Almost every brush comes from CalculateBrush, which blends the background
 * colour toward the text colour by a fixed ratio, so Background_Brush and Text_Brush must be set
 * before the rest. Each property setter raises a change notification only when it is given a
 * different brush object.
 */
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.Wpf.ViewModels;
using System;
using System.Linq;
using System.Windows.Media;

namespace Pelvira.Wpf.McOneUI
{
  // Просмотр Темы
  // --------------------------------------------------------------------------
  public class McOneUIThemeViewModel : ViewModelBase
  {
    #region Private Definitions
    // Перечисление типов тем
    // --------------------------------------------------------------------------
    private enum eTheme { ePlatform, eLight, eDark };
    // Простое поле
    // --------------------------------------------------------------------------
    private static McOneUIThemeViewModel m_PlatformThemeInstance;
    /// <summary>
    /// These backing fields stay null until the matching static property is first read; after that
    /// the property keeps returning the same object.
    /// </summary>
    private static McOneUIThemeViewModel m_LightThemeInstance;
    private static McOneUIThemeViewModel m_DarkThemeInstance;
    // bIsItLightTheme
    // ------------------------------------------------------------------------
    /// <summary>Признак Светлая ли тема</summary>
    private bool m_bIsItLightTheme = true;
    // Background_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_Background_Brush;
    // Background_96_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_Background_96_Brush;
    // Background_92_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_Background_92_Brush;
    // Background_88_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_Background_88_Brush;
    // Text_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_Text_Brush;
    // Text_Disabled_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_Text_Disabled_Brush;
    // Text_ReadOnly_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_Text_ReadOnly_Brush;
    // Text_Disabled_Light_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_Text_Disabled_Light_Brush;
    // Text_ReadOnly_Light_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_Text_ReadOnly_Light_Brush;
    // ControlBackground_ReadOnly_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ControlBackground_ReadOnly_Brush;
    // ControlBackground_Disabled_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ControlBackground_Disabled_Brush;
    // ClickControlBackground_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ClickControlBackground_Brush;
    // ClickControlBackground_MouseOver_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ClickControlBackground_MouseOver_Brush;
    // ClickControlBackground_Pressed_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ClickControlBackground_Pressed_Brush;
    // ControlBorder_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ControlBorder_Brush;
    // ControlBorder_UnfocusedMouseOver_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ControlBorder_UnfocusedMouseOver_Brush;
    // ControlBorder_Focused_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ControlBorder_Focused_Brush;
    // ControlBorder_Disabled_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ControlBorder_Disabled_Brush;
    // ItemBackground_UnselectedMouseOver_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ItemBackground_UnselectedMouseOver_Brush;
    // ItemBackground_Selected_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ItemBackground_Selected_Brush;
    // ItemBackground_SelectedMouseOver_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_ItemBackground_SelectedMouseOver_Brush;
    // PopupBackground_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_PopupBackground_Brush;
    // PopupBorder_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_PopupBorder_Brush;
    // ScrollBarTrackBackground_Brush
    // ------------------------------------------------------------------------
    private Brush m_ScrollBarTrackBackground_Brush;
    // ScrollBarFill_Brush
    // ------------------------------------------------------------------------
    private Brush m_ScrollBarFill_Brush;
    // ScrollBarMouseOverFill_Brush
    // ------------------------------------------------------------------------
    private Brush m_ScrollBarMouseOverFill_Brush;
    // ScrollBarArrow_Brush
    // ------------------------------------------------------------------------
    private Brush m_ScrollBarArrow_Brush;
    // ScrollBarArrowMouseOver_Brush
    // ------------------------------------------------------------------------
    private Brush m_ScrollBarArrowMouseOver_Brush;
    // Separator_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_Separator_Brush;
    // Separator_Dark_Brush
    // ------------------------------------------------------------------------
    private SolidColorBrush m_Separator_Dark_Brush;
    // Конструктор. Private если требуется singleton
    // --------------------------------------------------------------------------
    private McOneUIThemeViewModel(eTheme theme)
    {
      // The platform case hooks the event before computing brushes, so theme changes after
      // construction are picked up; the light and dark cases never subscribe, so nothing in this
      // class changes their colours afterwards.
      switch(theme)
      {
        // The handler stays attached to the static event, so the platform instance recalculates
        // its brushes on every ThemeChanged event from then on.
        case eTheme.ePlatform: GlobalEvents.CustomEvent += GlobalEvents_CustomEvent; UpdateBrushes(); break;
        // The fixed light and dark instances fill only IsItLightTheme, Background_Brush,
        // Text_Brush and the three Background_NN brushes; every other brush property of those
        // instances stays null, so a binding to it gets no brush.
        case eTheme.eLight: SetDefaultLightTheme(); break;
        case eTheme.eDark: SetDefaultDarkTheme(); break;
      }
    }
    #endregion

    #region Public Properties
    // Свойство Платформенная Тема
    // --------------------------------------------------------------------------
    public static McOneUIThemeViewModel PlatformThemeInstance
    {
      // The first read creates the instance, and its constructor runs UpdateBrushes, so the
      // brushes reflect whatever platform theme is current at that moment.
      get { if(m_PlatformThemeInstance == null) { m_PlatformThemeInstance = new McOneUIThemeViewModel(eTheme.ePlatform); } return m_PlatformThemeInstance; }
    }
    // Свойство Светлая Тема
    // ------------------------------------------------------------------------
    public static McOneUIThemeViewModel LightThemeInstance
    {
      // Built on first read and then reused; its colours come from SetDefaultLightTheme.
      get { if(m_LightThemeInstance == null) { m_LightThemeInstance = new McOneUIThemeViewModel(eTheme.eLight); } return m_LightThemeInstance; }
    }
    // Свойство Темная Тема
    // ------------------------------------------------------------------------
    public static McOneUIThemeViewModel DarkThemeInstance
    {
      // Built on first read and then reused; its colours come from SetDefaultDarkTheme.
      get { if(m_DarkThemeInstance == null) { m_DarkThemeInstance = new McOneUIThemeViewModel(eTheme.eDark); } return m_DarkThemeInstance; }
    }
    // Свойство IsItLightTheme
    // --------------------------------------------------------------------------
    public bool IsItLightTheme
    {
      // The field starts as true, so setting true on a fresh instance raises no notification,
      // while SetDefaultDarkTheme or a dark platform theme does raise one.
      get { return m_bIsItLightTheme; }
      private set
      {
        // A bool compares by value, so repeated updates with the same kind of theme stay silent.
        if(value != m_bIsItLightTheme)
        {
          m_bIsItLightTheme = value;
          NotifyPropertyChanged(() => IsItLightTheme);
        }
      }
    }
    // Свойство Background_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush Background_Brush
    {
      // This brush is the starting colour of almost every blend in UpdateBrushes and in the two
      // default setters.
      get { return m_Background_Brush; }
      private set
      {
        // Brushes are compared by reference, not by colour: UpdateBrushes and the default setters
        // create new brush objects each time, so every assignment from them raises PropertyChanged
        // even when the colour is unchanged.
        if(value != m_Background_Brush)
        {
          m_Background_Brush = value;
          NotifyPropertyChanged(() => Background_Brush);
        }
      }
    }
    // Свойство Background_96_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush Background_96_Brush
    {
      // The shade 4% of the way toward the text colour; with the light defaults each channel is
      // 255 − 0.04·255 = 244.8, rounded up to 245.
      get { return m_Background_96_Brush; }
      private set
      {
        if(value != m_Background_96_Brush)
        {
          m_Background_96_Brush = value;
          NotifyPropertyChanged(() => Background_96_Brush);
        }
      }
    }
    // Свойство Background_92_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush Background_92_Brush
    {
      // The shade 8% of the way toward text; light defaults give 255 − 20.4 = 234.6, rounded up to
      // 235 per channel.
      get { return m_Background_92_Brush; }
      private set
      {
        if(value != m_Background_92_Brush)
        {
          m_Background_92_Brush = value;
          NotifyPropertyChanged(() => Background_92_Brush);
        }
      }
    }
    // Свойство Background_88_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush Background_88_Brush
    {
      // The shade 12% of the way toward text; light defaults give 255 − 30.6 = 224.4, rounded up
      // to 225 per channel.
      get { return m_Background_88_Brush; }
      private set
      {
        if(value != m_Background_88_Brush)
        {
          m_Background_88_Brush = value;
          NotifyPropertyChanged(() => Background_88_Brush);
        }
      }
    }
    // Свойство Text_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush Text_Brush
    {
      // The target colour of the blends; in UpdateBrushes it comes from
      // ThemeProvider.GetContrastColor rather than straight from a theme element.
      get { return m_Text_Brush; }
      private set
      {
        if(value != m_Text_Brush)
        {
          m_Text_Brush = value;
          NotifyPropertyChanged(() => Text_Brush);
        }
      }
    }
    // Свойство Text_Disabled_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush Text_Disabled_Brush
    {
      // Set only by UpdateBrushes, at 55% of the way from background to text, so it lies nearer
      // the text colour than the background.
      get { return m_Text_Disabled_Brush; }
      private set
      {
        if(value != m_Text_Disabled_Brush)
        {
          m_Text_Disabled_Brush = value;
          NotifyPropertyChanged(() => Text_Disabled_Brush);
        }
      }
    }
    // Свойство Text_ReadOnly_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush Text_ReadOnly_Brush
    {
      // Set only by UpdateBrushes, at 65% toward text, a little nearer the text colour than the
      // disabled text.
      get { return m_Text_ReadOnly_Brush; }
      private set
      {
        if(value != m_Text_ReadOnly_Brush)
        {
          m_Text_ReadOnly_Brush = value;
          NotifyPropertyChanged(() => Text_ReadOnly_Brush);
        }
      }
    }
    // Свойство Text_Disabled_Light_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush Text_Disabled_Light_Brush
    {
      // The lighter disabled variant sits at 35% toward text, between the background and the plain
      // disabled text.
      get { return m_Text_Disabled_Light_Brush; }
      private set
      {
        if(value != m_Text_Disabled_Light_Brush)
        {
          m_Text_Disabled_Light_Brush = value;
          NotifyPropertyChanged(() => Text_Disabled_Light_Brush);
        }
      }
    }
    // Свойство Text_ReadOnly_Light_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush Text_ReadOnly_Light_Brush
    {
      // Set at 40% toward text, just above the light disabled variant.
      get { return m_Text_ReadOnly_Light_Brush; }
      private set
      {
        if(value != m_Text_ReadOnly_Light_Brush)
        {
          m_Text_ReadOnly_Light_Brush = value;
          NotifyPropertyChanged(() => Text_ReadOnly_Light_Brush);
        }
      }
    }
    // Свойство ControlBackground_ReadOnly_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ControlBackground_ReadOnly_Brush
    {
      // ControlBackground_ReadOnly, ControlBackground_Disabled and ControlBorder_Disabled are all
      // blended at 0.24, so they share a colour but are separate brush objects.
      get { return m_ControlBackground_ReadOnly_Brush; }
      private set
      {
        if(value != m_ControlBackground_ReadOnly_Brush)
        {
          m_ControlBackground_ReadOnly_Brush = value;
          NotifyPropertyChanged(() => ControlBackground_ReadOnly_Brush);
        }
      }
    }
    // Свойство ControlBackground_Disabled_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ControlBackground_Disabled_Brush
    {
      // Blended at 0.24, the same colour as the read-only control background.
      get { return m_ControlBackground_Disabled_Brush; }
      private set
      {
        if(value != m_ControlBackground_Disabled_Brush)
        {
          m_ControlBackground_Disabled_Brush = value;
          NotifyPropertyChanged(() => ControlBackground_Disabled_Brush);
        }
      }
    }
    // Свойство ClickControlBackground_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ClickControlBackground_Brush
    {
      // Blended at 0.16, the same ratio as the popup background and the scroll bar track.
      get { return m_ClickControlBackground_Brush; }
      private set
      {
        if(value != m_ClickControlBackground_Brush)
        {
          m_ClickControlBackground_Brush = value;
          NotifyPropertyChanged(() => ClickControlBackground_Brush);
        }
      }
    }
    // Свойство ClickControlBackground_MouseOver_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ClickControlBackground_MouseOver_Brush
    {
      // Mouse-over and pressed are both blended at 0.20, so these two states look the same.
      get { return m_ClickControlBackground_MouseOver_Brush; }
      private set
      {
        if(value != m_ClickControlBackground_MouseOver_Brush)
        {
          m_ClickControlBackground_MouseOver_Brush = value;
          NotifyPropertyChanged(() => ClickControlBackground_MouseOver_Brush);
        }
      }
    }
    // Свойство ClickControlBackground_Pressed_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ClickControlBackground_Pressed_Brush
    {
      // Blended at 0.20, equal to the mouse-over brush above.
      get { return m_ClickControlBackground_Pressed_Brush; }
      private set
      {
        if(value != m_ClickControlBackground_Pressed_Brush)
        {
          m_ClickControlBackground_Pressed_Brush = value;
          NotifyPropertyChanged(() => ClickControlBackground_Pressed_Brush);
        }
      }
    }
    // Свойство ControlBorder_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ControlBorder_Brush
    {
      // Blended at 0.4, the same ratio as PopupBorder_Brush and ScrollBarMouseOverFill_Brush.
      get { return m_ControlBorder_Brush; }
      private set
      {
        if(value != m_ControlBorder_Brush)
        {
          m_ControlBorder_Brush = value;
          NotifyPropertyChanged(() => ControlBorder_Brush);
        }
      }
    }
    // Свойство ControlBorder_UnfocusedMouseOver_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ControlBorder_UnfocusedMouseOver_Brush
    {
      // Blended at 0.60, stronger than the plain 0.4 border so hovering over an unfocused control
      // shows.
      get { return m_ControlBorder_UnfocusedMouseOver_Brush; }
      private set
      {
        if(value != m_ControlBorder_UnfocusedMouseOver_Brush)
        {
          m_ControlBorder_UnfocusedMouseOver_Brush = value;
          NotifyPropertyChanged(() => ControlBorder_UnfocusedMouseOver_Brush);
        }
      }
    }
    // Свойство ControlBorder_Focused_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ControlBorder_Focused_Brush
    {
      // Not blended: this holds the ThemeProvider's selected-item brush when that is a
      // SolidColorBrush, and null otherwise because of the as cast.
      get { return m_ControlBorder_Focused_Brush; }
      private set
      {
        if(value != m_ControlBorder_Focused_Brush)
        {
          m_ControlBorder_Focused_Brush = value;
          NotifyPropertyChanged(() => ControlBorder_Focused_Brush);
        }
      }
    }
    // Свойство ControlBorder_Disabled_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ControlBorder_Disabled_Brush
    {
      // Blended at 0.24 toward text.
      get { return m_ControlBorder_Disabled_Brush; }
      private set
      {
        if(value != m_ControlBorder_Disabled_Brush)
        {
          m_ControlBorder_Disabled_Brush = value;
          NotifyPropertyChanged(() => ControlBorder_Disabled_Brush);
        }
      }
    }
    // Свойство ItemBackground_UnselectedMouseOver_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ItemBackground_UnselectedMouseOver_Brush
    {
      // Blended at 0.25 toward text, one step above the 0.24 disabled shades.
      get { return m_ItemBackground_UnselectedMouseOver_Brush; }
      private set
      {
        if(value != m_ItemBackground_UnselectedMouseOver_Brush)
        {
          m_ItemBackground_UnselectedMouseOver_Brush = value;
          NotifyPropertyChanged(() => ItemBackground_UnselectedMouseOver_Brush);
        }
      }
    }
    // Свойство ItemBackground_Selected_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ItemBackground_Selected_Brush
    {
      // Computed before ItemBackground_SelectedMouseOver_Brush, which blends from the text colour
      // toward this brush.
      get { return m_ItemBackground_Selected_Brush; }
      private set
      {
        if(value != m_ItemBackground_Selected_Brush)
        {
          m_ItemBackground_Selected_Brush = value;
          NotifyPropertyChanged(() => ItemBackground_Selected_Brush);
        }
      }
    }
    // Свойство ItemBackground_SelectedMouseOver_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush ItemBackground_SelectedMouseOver_Brush
    {
      // Holds 15% text colour mixed into the selected colour, because the blend runs from text
      // toward the selected brush at 0.85.
      get { return m_ItemBackground_SelectedMouseOver_Brush; }
      private set
      {
        if(value != m_ItemBackground_SelectedMouseOver_Brush)
        {
          m_ItemBackground_SelectedMouseOver_Brush = value;
          NotifyPropertyChanged(() => ItemBackground_SelectedMouseOver_Brush);
        }
      }
    }
    // Свойство PopupBackground_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush PopupBackground_Brush
    {
      // Blended at 0.16 toward text.
      get { return m_PopupBackground_Brush; }
      private set
      {
        if(value != m_PopupBackground_Brush)
        {
          m_PopupBackground_Brush = value;
          NotifyPropertyChanged(() => PopupBackground_Brush);
        }
      }
    }
    // Свойство PopupBorder_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush PopupBorder_Brush
    {
      // Blended at 0.40 toward text.
      get { return m_PopupBorder_Brush; }
      private set
      {
        if(value != m_PopupBorder_Brush)
        {
          m_PopupBorder_Brush = value;
          NotifyPropertyChanged(() => PopupBorder_Brush);
        }
      }
    }
    // Свойство ScrollBarTrackBackground_Brush
    // ------------------------------------------------------------------------
    public Brush ScrollBarTrackBackground_Brush
    {
      // Typed as Brush, though UpdateBrushes only assigns the SolidColorBrush that CalculateBrush
      // returns.
      get { return m_ScrollBarTrackBackground_Brush; }
      private set
      {
        if(value != m_ScrollBarTrackBackground_Brush)
        {
          m_ScrollBarTrackBackground_Brush = value;
          NotifyPropertyChanged(() => ScrollBarTrackBackground_Brush);
        }
      }
    }
    // Свойство ScrollBarFill_Brush
    // ------------------------------------------------------------------------
    public Brush ScrollBarFill_Brush
    {
      // Blended at 0.24 toward text.
      get { return m_ScrollBarFill_Brush; }
      private set
      {
        if(value != m_ScrollBarFill_Brush)
        {
          m_ScrollBarFill_Brush = value;
          NotifyPropertyChanged(() => ScrollBarFill_Brush);
        }
      }
    }
    // Свойство ScrollBarMouseOverFill_Brush
    // ------------------------------------------------------------------------
    public Brush ScrollBarMouseOverFill_Brush
    {
      // Blended at 0.40, so the thumb darkens or lightens on hover relative to the 0.24 fill.
      get { return m_ScrollBarMouseOverFill_Brush; }
      private set
      {
        if(value != m_ScrollBarMouseOverFill_Brush)
        {
          m_ScrollBarMouseOverFill_Brush = value;
          NotifyPropertyChanged(() => ScrollBarMouseOverFill_Brush);
        }
      }
    }
    // Свойство ScrollBarArrow_Brush
    // ------------------------------------------------------------------------
    public Brush ScrollBarArrow_Brush
    {
      // Blended at 0.80, close to the text colour.
      get { return m_ScrollBarArrow_Brush; }
      private set
      {
        if(value != m_ScrollBarArrow_Brush)
        {
          m_ScrollBarArrow_Brush = value;
          NotifyPropertyChanged(() => ScrollBarArrow_Brush);
        }
      }
    }
    // Свойство ScrollBarArrowMouseOver_Brush
    // ------------------------------------------------------------------------
    public Brush ScrollBarArrowMouseOver_Brush
    {
      // UpdateBrushes assigns the Text_Brush object itself, so both properties refer to the same
      // brush.
      get { return m_ScrollBarArrowMouseOver_Brush; }
      private set
      {
        if(value != m_ScrollBarArrowMouseOver_Brush)
        {
          m_ScrollBarArrowMouseOver_Brush = value;
          NotifyPropertyChanged(() => ScrollBarArrowMouseOver_Brush);
        }
      }
    }
    // Свойство Separator_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush Separator_Brush
    {
      // Blended at 0.20 toward text.
      get { return m_Separator_Brush; }
      private set
      {
        if(value != m_Separator_Brush)
        {
          m_Separator_Brush = value;
          NotifyPropertyChanged(() => Separator_Brush);
        }
      }
    }
    // Свойство Separator_Dark_Brush
    // ------------------------------------------------------------------------
    public SolidColorBrush Separator_Dark_Brush
    {
      // Blended at 0.30, a stronger line than Separator_Brush.
      get { return m_Separator_Dark_Brush; }
      private set
      {
        if(value != m_Separator_Dark_Brush)
        {
          m_Separator_Dark_Brush = value;
          NotifyPropertyChanged(() => Separator_Dark_Brush);
        }
      }
    }
    #endregion

    #region Event Handlers
    // Глобальные события платформы
    // ------------------------------------------------------------------------
    private void GlobalEvents_CustomEvent(object sender, CustomEventEventArgs e)
    {
      // Only the ThemeChanged kind triggers a rebuild; every other custom event is ignored.
      if(CustomEventEventArgs.CustomEventEnum.ThemeChanged == e.Event)
      {
        UpdateBrushes();
      }
    }
    #endregion

    #region Private Functions
    // Обновление кистей цветов в соответствии с темой
    // ------------------------------------------------------------------------
    private void UpdateBrushes()
    {
      // A null or invalid theme falls back to the light defaults, which set only the background,
      // text and three background shades; the other brushes keep the values they had before, or
      // stay null on the first run.
      McTheme theme = McContext.GetTheme();
      if(null == theme || !theme.IsValid)
      {
        SetDefaultLightTheme();
        return;
      }
      // IsDark is inverted because the property records lightness.
      IsItLightTheme = !theme.IsDark;
      // The McTheme colour is converted to a WPF colour with its alpha kept, so a translucent
      // window colour stays translucent in Background_Brush.
      Color background_Color = GetColorFromMcTheme(theme, McTheme.ThemeElement.WinBackColor);
      Background_Brush = new SolidColorBrush(background_Color);
      Color text_Disabled_Color = GetColorFromMcTheme(theme, McTheme.ThemeElement.NoDataText);
      Color haloColor_Color = GetColorFromMcTheme(theme, McTheme.ThemeElement.WinForeColor);
      // GetContrastColor is given the window background, the WinForeColor colour and the
      // NoDataText colour; whatever it returns becomes the target of every blend below.
      Text_Brush = new SolidColorBrush(Wpf.Media.ThemeProvider.GetContrastColor(background_Color, haloColor_Color, text_Disabled_Color));
    if(null==Background_Brush || null == Text_Brush ) { return; }
      // Each remaining brush is CalculateBrush(background, text, ratio), where ratio is the
      // fraction of the way from background to text, so 0.04 gives a near-background shade and
      // 0.80 a near-text one.
      Text_Disabled_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.55);
      Text_ReadOnly_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.65);
      Text_Disabled_Light_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.35);
      Text_ReadOnly_Light_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.40);
      Background_96_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.04);
      Background_92_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.08);
      Background_88_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.12);
      ControlBorder_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.4);
      // The as cast yields null when the provider's brush is not a SolidColorBrush, and the setter
      // then stores null.
      ControlBorder_Focused_Brush = Pelvira.Wpf.Media.ThemeProvider.Current.SelectedItemBackgroundBrush as SolidColorBrush;
      ControlBorder_UnfocusedMouseOver_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.60);
      ControlBorder_Disabled_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.24);
      ControlBackground_Disabled_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.24);
      ControlBackground_ReadOnly_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.24);
      ClickControlBackground_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.16);
      ClickControlBackground_Pressed_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.20);
      ClickControlBackground_MouseOver_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.20);
      // If the selected-item brush is not a SolidColorBrush, CalculateBrush receives a null target
      // and returns Background_Brush itself.
      ItemBackground_Selected_Brush = CalculateBrush(Background_Brush, Pelvira.Wpf.Media.ThemeProvider.Current.SelectedItemBackgroundBrush as SolidColorBrush, 0.65);
      // Must stay after the line above; if ItemBackground_Selected_Brush is null, CalculateBrush
      // returns Text_Brush unchanged.
      ItemBackground_SelectedMouseOver_Brush = CalculateBrush(Text_Brush, ItemBackground_Selected_Brush, 0.85);
      ItemBackground_UnselectedMouseOver_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.25);
      PopupBackground_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.16);
      PopupBorder_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.40);
      ScrollBarTrackBackground_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.16);
      ScrollBarFill_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.24);
      ScrollBarMouseOverFill_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.40);
      ScrollBarArrow_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.80);
      // No blend: the arrow under the mouse takes the full text colour.
      ScrollBarArrowMouseOver_Brush = Text_Brush;
      Separator_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.20);
      Separator_Dark_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.30);
    }

    // GetColorFromMcTheme
    // ------------------------------------------------------------------------
    private Color GetColorFromMcTheme(McTheme theme, McTheme.ThemeElement themeElement)
    {
      // theme.GetColor returns a System.Drawing.Color, and its four channels are copied one by one
      // into a WPF Color.
      System.Drawing.Color color_WF = theme.GetColor(themeElement);
      return Color.FromArgb(color_WF.A, color_WF.R, color_WF.G, color_WF.B);
    }

    // Функция формирования кисти, цвет которой расчитывается по двум кистям и коэффициенту
    // ------------------------------------------------------------------------
    private SolidColorBrush CalculateBrush(SolidColorBrush sourceBrush, SolidColorBrush targetBrush, double ratio)
    {
      // A null source gives null and a null target gives the source brush unchanged, so a missing
      // target never throws here.
      if(null == sourceBrush) { return null; }
      if(null == targetBrush) { return sourceBrush; }
      // The Util checks against 0 and 1 return the caller's own source or target brush object, not
      // a new frozen copy.
      if(Util.FLE(ratio, 0)) { return sourceBrush; }
      if(Util.FGE(ratio, 1)) { return targetBrush; }
      Color sourceColor = sourceBrush.Color;
      Color targetColor = targetBrush.Color;
      // Each channel is a linear blend, source + ratio × (target − source), rounded up by
      // Math.Ceiling and clamped to 0–255 before the byte cast; white to black at 0.55 gives 255 −
      // 140.25 = 114.75, so 115.
      double r_delta = targetColor.R - sourceColor.R;
      byte r = (byte)Math.Max(0, Math.Min(Math.Ceiling(sourceColor.R + ratio * r_delta), 255));
      double g_delta = targetColor.G - sourceColor.G;
      byte g = (byte)Math.Max(0, Math.Min(Math.Ceiling(sourceColor.G + ratio * g_delta), 255));
      double b_delta = targetColor.B - sourceColor.B;
      byte b = (byte)Math.Max(0, Math.Min(Math.Ceiling(sourceColor.B + ratio * b_delta), 255));
      // Color.FromRgb makes a fully opaque colour, so any alpha in either input is dropped from
      // blended brushes.
      SolidColorBrush brush = new SolidColorBrush(Color.FromRgb(r, g, b));
      // A frozen brush can no longer be changed, and WPF allows frozen brushes to be used from
      // threads other than the one that made them.
      if(brush.CanFreeze) { brush.Freeze(); }
      return brush;
    }

  // SetDefaultLightTheme
  // --------------------------------------------------------------------------
  private void SetDefaultLightTheme()
      {
        // Any exception inside is caught and discarded, leaving the properties assigned before it
        // in place.
        try
        {
          IsItLightTheme = true;
          // ColorConverter parses the hex strings into opaque white and black, so the blends below
          // run from white toward black.
          Background_Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
          Text_Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
      if(null == Background_Brush || null == Text_Brush) { return; }
          // Only these three shades are blended here, at the same ratios UpdateBrushes uses for
          // them.
          Background_96_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.04);
          Background_92_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.08);
          Background_88_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.12);
        }
        catch { }
      }

  // SetDefaultDarkTheme
  // --------------------------------------------------------------------------
  private void SetDefaultDarkTheme()
      {
        // The light default turned round: an opaque black background and white text, blended with
        // the same ratios.
        try
        {
          // This raises an IsItLightTheme change, because the field starts as true.
          IsItLightTheme = false;
          // ColorConverter gives opaque black here and opaque white below, the reverse of the
          // light default.
          Background_Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
          Text_Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
      if(null == Background_Brush || null == Text_Brush) { return; }
          // Blending from black toward white rounds up, so these shades are 11, 21 and 31 on each
          // channel (10.2, 20.4 and 30.6 before rounding).
          Background_96_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.04);
          Background_92_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.08);
          Background_88_Brush = CalculateBrush(Background_Brush, Text_Brush, 0.12);
        }
        catch { }
      }
    #endregion
  }
}
