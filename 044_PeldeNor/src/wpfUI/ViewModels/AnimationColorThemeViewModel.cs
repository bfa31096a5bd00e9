/*
 * Holds the set of color brushes a WPF user interface binds to, and rebuilds them whenever the
 * palette style changes. One lazily created instance subscribes to GlobalEvents.CustomEvent and
 * calls UpdateBrushes with ThemeProvider.Current once at construction and again on each
 * PaletteStyleChange event. UpdateBrushes decides whether the theme is light or dark by comparing
 * how white and black contrast with the control background. It then loads one of two fixed accent
 * palettes and derives most panel, edit, scroll bar, button and tooltip brushes by blending the
 * main background toward the text color with CalculateBrush. With no current theme it falls back
 * to a fixed light palette instead.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Wpf;
using Pelvira.Wpf.Media;
using Pelvira.Wpf.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PeldeNor.wpfUI.ViewModels
{
	/// <summary>
	/// Every brush property has a private setter, so only the theme methods below change them.
	/// Bindings learn of a change through NotifyPropertyChanged from ViewModelBase.
	/// </summary>
	public class AnimationColorThemeViewModel : ViewModelBase
	{
		#region Singleton
		/// <summary>
		/// Backing field for Instance; it stays null until the first read of Instance creates the
		/// object.
		/// </summary>
		private static AnimationColorThemeViewModel m_Instance;

		/// <summary>
		/// Private, so the only way to get an object is through Instance. Construction subscribes
		/// to palette changes and fills every brush from the current theme, so the properties hold
		/// values before any view reads them.
		/// </summary>
		private AnimationColorThemeViewModel() 
		{
			// The handler is attached here and nowhere else in this class, so the single instance
			// hears palette changes for as long as GlobalEvents keeps the subscription.
			GlobalEvents.CustomEvent += GlobalEvents_CustomEvent;
			// Runs after the subscription, so a theme is applied at once even if no
			// PaletteStyleChange event ever arrives. A null ThemeProvider.Current leads to the
			// fixed light palette.
			UpdateBrushes(ThemeProvider.Current);
		}

		/// <summary>
		/// Creates the instance on first access and returns that same object on every later access.
		/// </summary>
		public static AnimationColorThemeViewModel Instance
		{
			get
			{
				if (m_Instance is null)
				{
					m_Instance = new AnimationColorThemeViewModel();
				}
				return m_Instance;
			}
		}
		#endregion

		/// <summary>
		/// Starts as true to match the light default; UpdateBrushes and SetDefaultLightTheme
		/// overwrite it.
		/// </summary>
		private bool m_bUseDarkIcons = true;

		#region Theme Properties

		/// <summary>
		/// True when the theme is judged light, because UpdateBrushes copies the light or dark
		/// result straight into this flag.
		/// </summary>
		public bool UseDarkIcons
		{
			get { return m_bUseDarkIcons; }
			private set
			{
				// Setters in this class compare references, not colors. A newly created brush with
				// the same color as the old one still counts as a change and raises a
				// notification.
				if (value != m_bUseDarkIcons)
				{
					m_bUseDarkIcons = value;
					NotifyPropertyChanged(() => UseDarkIcons);
				}
			}
		}

		#region Main Area

		private SolidColorBrush m_Background_MainArea_Brush;
		/// <summary>
		/// Typed as SolidColorBrush because UpdateBrushes reads its Color through CalculateBrush
		/// and hands it on to ToolTipForeground_Brush. It is null when the theme's
		/// ControlBackgroundBrush is not a SolidColorBrush.
		/// </summary>
		public SolidColorBrush Background_MainArea_Brush
		{
			get { return m_Background_MainArea_Brush; }
			private set
			{
				if (value != m_Background_MainArea_Brush)
				{
					m_Background_MainArea_Brush = value;
					NotifyPropertyChanged(() => Background_MainArea_Brush);
				}
			}
		}

		#endregion
		/// <summary>
		/// Declared as Brush, but every value UpdateBrushes or SetDefaultLightTheme assigns is a
		/// SolidColorBrush. In UpdateBrushes it comes from CalculateBrush at ratio 0.04, which is
		/// 4% of the way from the main background to the text color.
		/// </summary>
		private Brush m_Background_LeftRightPanel_Brush;
		public Brush Background_LeftRightPanel_Brush
		{
			get { return m_Background_LeftRightPanel_Brush; }
			private set
			{
				if (value != m_Background_LeftRightPanel_Brush)
				{
					m_Background_LeftRightPanel_Brush = value;
					NotifyPropertyChanged(() => Background_LeftRightPanel_Brush);
				}
			}
		}
		/// <summary>
		/// Blended at 0.08 in UpdateBrushes, so it sits slightly further from the background than
		/// the side panel brush.
		/// </summary>
		private Brush m_Background_TopBotToolbar_Brush;
		public Brush Background_TopBotToolbar_Brush
		{
			get { return m_Background_TopBotToolbar_Brush; }
			private set
			{
				if (value != m_Background_TopBotToolbar_Brush)
				{
					m_Background_TopBotToolbar_Brush = value;
					NotifyPropertyChanged(() => Background_TopBotToolbar_Brush);
				}
			}
		}
		/// <summary>
		/// UpdateBrushes sets this only when both the background and the text brush are solid
		/// colors, and SetDefaultLightTheme never sets it. On the fallback path it keeps its
		/// previous value.
		/// </summary>
		private Brush m_Background_ContextMenu_Brush;
		public Brush Background_ContextMenu_Brush
		{
			get { return m_Background_ContextMenu_Brush; }
			private set
			{
				if (value != m_Background_ContextMenu_Brush)
				{
					m_Background_ContextMenu_Brush = value;
					NotifyPropertyChanged(() => Background_ContextMenu_Brush);
				}
			}
		}

		private Brush m_Splitter_Light_Brush;
		public Brush Splitter_Light_Brush
		{
			get { return m_Splitter_Light_Brush; }
			private set
			{
				if (value != m_Splitter_Light_Brush)
				{
					m_Splitter_Light_Brush = value;
					NotifyPropertyChanged(() => Splitter_Light_Brush);
				}
			}
		}
		private Brush m_Splitter_Dark_Brush;
		public Brush Splitter_Dark_Brush
		{
			get { return m_Splitter_Dark_Brush; }
			private set
			{
				if (value != m_Splitter_Dark_Brush)
				{
					m_Splitter_Dark_Brush = value;
					NotifyPropertyChanged(() => Splitter_Dark_Brush);
				}
			}
		}

		/// <summary>
		/// Also reused as PlayerSliderNotPlayedFill_Brush, so both properties hold the same brush
		/// instance.
		/// </summary>
		private Brush m_TimeLine_Lines_Brush;
		public Brush TimeLine_Lines_Brush
		{
			get { return m_TimeLine_Lines_Brush; }
			private set
			{
				if (value != m_TimeLine_Lines_Brush)
				{
					m_TimeLine_Lines_Brush = value;
					NotifyPropertyChanged(() => TimeLine_Lines_Brush);
				}
			}
		}


		private Brush m_TimeLine_Text_Brush;
		public Brush TimeLine_Text_Brush
		{
			get { return m_TimeLine_Text_Brush; }
			private set
			{
				if (value != m_TimeLine_Text_Brush)
				{
					m_TimeLine_Text_Brush = value;
					NotifyPropertyChanged(() => TimeLine_Text_Brush);
				}
			}
		}

		private Brush m_EditContolBorder_Brush;
		public Brush EditContolBorder_Brush
		{
			get { return m_EditContolBorder_Brush; }
			private set
			{
				if (value != m_EditContolBorder_Brush)
				{
					m_EditContolBorder_Brush = value;
					NotifyPropertyChanged(() => EditContolBorder_Brush);
				}
			}
		}

		private Brush m_EditBackground_Brush;
		public Brush EditBackground_Brush
		{
			get { return m_EditBackground_Brush; }
			private set
			{
				if (value != m_EditBackground_Brush)
				{
					m_EditBackground_Brush = value;
					NotifyPropertyChanged(() => EditBackground_Brush);
				}
			}
		}
		private Brush m_EditReadOnlyBackground_Brush;
		public Brush EditReadOnlyBackground_Brush
		{
			get { return m_EditReadOnlyBackground_Brush; }
			private set
			{
				if (value != m_EditReadOnlyBackground_Brush)
				{
					m_EditReadOnlyBackground_Brush = value;
					NotifyPropertyChanged(() => EditReadOnlyBackground_Brush);
				}
			}
		}
		private Brush m_EditReadOnlyText_Brush;
		public Brush EditReadOnlyText_Brush
		{
			get { return m_EditReadOnlyText_Brush; }
			private set
			{
				if (value != m_EditReadOnlyText_Brush)
				{
					m_EditReadOnlyText_Brush = value;
					NotifyPropertyChanged(() => EditReadOnlyText_Brush);
				}
			}
		}
		private Brush m_FocusedEditBorder_Brush;
		public Brush FocusedEditBorder_Brush
		{
			get { return m_FocusedEditBorder_Brush; }
			private set
			{
				if (value != m_FocusedEditBorder_Brush)
				{
					m_FocusedEditBorder_Brush = value;
					NotifyPropertyChanged(() => FocusedEditBorder_Brush);
				}
			}
		}

		/// <summary>
		/// Built as a copy of SelectedGeometryFill_Brush's color at 70% opacity. It is a separate
		/// brush so that changing the opacity leaves the selection fill untouched.
		/// </summary>
		private SolidColorBrush m_ComboBoxSelectedItemBackground_Brush;
		public SolidColorBrush ComboBoxSelectedItemBackground_Brush
		{
			get { return m_ComboBoxSelectedItemBackground_Brush; }
			private set
			{
				if (value != m_ComboBoxSelectedItemBackground_Brush)
				{
					m_ComboBoxSelectedItemBackground_Brush = value;
					NotifyPropertyChanged(() => ComboBoxSelectedItemBackground_Brush);
				}
			}
		}
		private SolidColorBrush m_MouseOverButtonBackground_Brush;
		public SolidColorBrush MouseOverButtonBackground_Brush
		{
			get { return m_MouseOverButtonBackground_Brush; }
			private set
			{
				if (value != m_MouseOverButtonBackground_Brush)
				{
					m_MouseOverButtonBackground_Brush = value;
					NotifyPropertyChanged(() => MouseOverButtonBackground_Brush);
				}
			}
		}
		private SolidColorBrush m_MouseOverButtonBorder_Brush;
		public SolidColorBrush MouseOverButtonBorder_Brush
		{
			get { return m_MouseOverButtonBorder_Brush; }
			private set
			{
				if (value != m_MouseOverButtonBorder_Brush)
				{
					m_MouseOverButtonBorder_Brush = value;
					NotifyPropertyChanged(() => MouseOverButtonBorder_Brush);
				}
			}
		}
		/// <summary>
		/// Shares its instance with SelectedGeometryFill_Brush and FocusedEditBorder_Brush after
		/// UpdateBrushes runs.
		/// </summary>
		private SolidColorBrush m_FocusedButtonBorder_Brush;
		public SolidColorBrush FocusedButtonBorder_Brush
		{
			get { return m_FocusedButtonBorder_Brush; }
			private set
			{
				if (value != m_FocusedButtonBorder_Brush)
				{
					m_FocusedButtonBorder_Brush = value;
					NotifyPropertyChanged(() => FocusedButtonBorder_Brush);
				}
			}
		}

		/// <summary>
		/// UpdateBrushes takes this from the theme's ControlContrastTextBrush. It is the blend
		/// target for every CalculateBrush call, and those calls are skipped when it is not a
		/// SolidColorBrush.
		/// </summary>
		private Brush m_Text_Brush;
		public Brush Text_Brush
		{
			get { return m_Text_Brush; }
			private set
			{
				if (value != m_Text_Brush)
				{
					m_Text_Brush = value;
					NotifyPropertyChanged(() => Text_Brush);
				}
			}
		}
		/// <summary>
		/// Only UpdateBrushes sets this, choosing a darker red for light themes and a lighter red
		/// for dark ones.
		/// </summary>
		private SolidColorBrush m_ErrorText_Brush;
		public SolidColorBrush ErrorText_Brush
		{
			get { return m_ErrorText_Brush; }
			private set
			{
				if (value != m_ErrorText_Brush)
				{
					m_ErrorText_Brush = value;
					NotifyPropertyChanged(() => ErrorText_Brush);
				}
			}
		}

		/// <summary>
		/// A new brush with the selection color at opacity 0.2 on light themes and 0.3 on dark
		/// ones. SetDefaultLightTheme instead assigns a fixed opaque color.
		/// </summary>
		private Brush m_TreeViewItemSelectedItemBackground_Brush;
		public Brush TreeViewItemSelectedItemBackground_Brush
		{
			get { return m_TreeViewItemSelectedItemBackground_Brush; }
			private set
			{
				if (value != m_TreeViewItemSelectedItemBackground_Brush)
				{
					m_TreeViewItemSelectedItemBackground_Brush = value;
					NotifyPropertyChanged(() => TreeViewItemSelectedItemBackground_Brush);
				}
			}
		}
		private Brush m_TreeViewItemSelectedItemForeground_Brush;
		public Brush TreeViewItemSelectedItemForeground_Brush
		{
			get { return m_TreeViewItemSelectedItemForeground_Brush; }
			private set
			{
				if (value != m_TreeViewItemSelectedItemForeground_Brush)
				{
					m_TreeViewItemSelectedItemForeground_Brush = value;
					NotifyPropertyChanged(() => TreeViewItemSelectedItemForeground_Brush);
				}
			}
		}

		private Brush m_ScrollBarTrackBackground_Brush;
		public Brush ScrollBarTrackBackground_Brush
		{
			get { return m_ScrollBarTrackBackground_Brush; }
			private set
			{
				if (value != m_ScrollBarTrackBackground_Brush)
				{
					m_ScrollBarTrackBackground_Brush = value;
					NotifyPropertyChanged(() => ScrollBarTrackBackground_Brush);
				}
			}
		}
		private Brush m_ScrollBarFill_Brush;
		public Brush ScrollBarFill_Brush
		{
			get { return m_ScrollBarFill_Brush; }
			private set
			{
				if (value != m_ScrollBarFill_Brush)
				{
					m_ScrollBarFill_Brush = value;
					NotifyPropertyChanged(() => ScrollBarFill_Brush);
				}
			}
		}
		private Brush m_ScrollBarMouseOverFill_Brush;
		public Brush ScrollBarMouseOverFill_Brush
		{
			get { return m_ScrollBarMouseOverFill_Brush; }
			private set
			{
				if (value != m_ScrollBarMouseOverFill_Brush)
				{
					m_ScrollBarMouseOverFill_Brush = value;
					NotifyPropertyChanged(() => ScrollBarMouseOverFill_Brush);
				}
			}
		}
		private Brush m_ScrollBarArrow_Brush;
		public Brush ScrollBarArrow_Brush
		{
			get { return m_ScrollBarArrow_Brush; }
			private set
			{
				if (value != m_ScrollBarArrow_Brush)
				{
					m_ScrollBarArrow_Brush = value;
					NotifyPropertyChanged(() => ScrollBarArrow_Brush);
				}
			}
		}
		private Brush m_ScrollBarArrowMouseOver_Brush;
		public Brush ScrollBarArrowMouseOver_Brush
		{
			get { return m_ScrollBarArrowMouseOver_Brush; }
			private set
			{
				if (value != m_ScrollBarArrowMouseOver_Brush)
				{
					m_ScrollBarArrowMouseOver_Brush = value;
					NotifyPropertyChanged(() => ScrollBarArrowMouseOver_Brush);
				}
			}
		}
		private Brush m_ButtonBackground_Brush;
		public Brush ButtonBackground_Brush
		{
			get { return m_ButtonBackground_Brush; }
			private set
			{
				if (value != m_ButtonBackground_Brush)
				{
					m_ButtonBackground_Brush = value;
					NotifyPropertyChanged(() => ButtonBackground_Brush);
				}
			}
		}
		private SolidColorBrush m_ToolTipBackground_Brush;
		public SolidColorBrush ToolTipBackground_Brush
		{
			get { return m_ToolTipBackground_Brush; }
			private set
			{
				if (value != m_ToolTipBackground_Brush)
				{
					m_ToolTipBackground_Brush = value;
					NotifyPropertyChanged(() => ToolTipBackground_Brush);
				}
			}
		}
		private SolidColorBrush m_ToolTipForeground_Brush;
		public SolidColorBrush ToolTipForeground_Brush
		{
			get { return m_ToolTipForeground_Brush; }
			private set
			{
				if (value != m_ToolTipForeground_Brush)
				{
					m_ToolTipForeground_Brush = value;
					NotifyPropertyChanged(() => ToolTipForeground_Brush);
				}
			}
		}

		/// <summary>
		/// Set by SetTheme_AnimationControl before the other theme code runs. The focus borders,
		/// the combo box selection and the tree view selection are all derived from it.
		/// </summary>
		private SolidColorBrush m_SelectedGeometryFill_Brush;
		public SolidColorBrush SelectedGeometryFill_Brush
		{
			get { return m_SelectedGeometryFill_Brush; }
			private set
			{
				if (value != m_SelectedGeometryFill_Brush)
				{
					m_SelectedGeometryFill_Brush = value;
					NotifyPropertyChanged(() => SelectedGeometryFill_Brush);
				}
			}
		}
		private SolidColorBrush m_MouseOverGeometryFill_Brush;
		public SolidColorBrush MouseOverGeometryFill_Brush
		{
			get { return m_MouseOverGeometryFill_Brush; }
			private set
			{
				if (value != m_MouseOverGeometryFill_Brush)
				{
					m_MouseOverGeometryFill_Brush = value;
					NotifyPropertyChanged(() => MouseOverGeometryFill_Brush);
				}
			}
		}
		private SolidColorBrush m_KeyFrameFill_Brush;
		public SolidColorBrush KeyFrameFill_Brush
		{
			get { return m_KeyFrameFill_Brush; }
			private set
			{
				if (value != m_KeyFrameFill_Brush)
				{
					m_KeyFrameFill_Brush = value;
					NotifyPropertyChanged(() => KeyFrameFill_Brush);
				}
			}
		}
		private SolidColorBrush m_KeyFrameBorder_Brush;
		public SolidColorBrush KeyFrameBorder_Brush
		{
			get { return m_KeyFrameBorder_Brush; }
			private set
			{
				if (value != m_KeyFrameBorder_Brush)
				{
					m_KeyFrameBorder_Brush = value;
					NotifyPropertyChanged(() => KeyFrameBorder_Brush);
				}
			}
		}

		private SolidColorBrush m_RectangleFill_Brush;
		public SolidColorBrush RectangleFill_Brush
		{
			get { return m_RectangleFill_Brush; }
			private set
			{
				if (value != m_RectangleFill_Brush)
				{
					m_RectangleFill_Brush = value;
					NotifyPropertyChanged(() => RectangleFill_Brush);
				}
			}
		}

		/// <summary>
		/// The light and dark palettes share the same fill and border colors for these NotSupported
		/// brushes. Only the rectangle fill differs between them.
		/// </summary>
		private SolidColorBrush m_NotSupported_KeyFrameFill_Brush;
		public SolidColorBrush NotSupported_KeyFrameFill_Brush
		{
			get { return m_NotSupported_KeyFrameFill_Brush; }
			private set
			{
				if (value != m_NotSupported_KeyFrameFill_Brush)
				{
					m_NotSupported_KeyFrameFill_Brush = value;
					NotifyPropertyChanged(() => NotSupported_KeyFrameFill_Brush);
				}
			}
		}
		private SolidColorBrush m_NotSupported_KeyFrameBorder_Brush;
		public SolidColorBrush NotSupported_KeyFrameBorder_Brush
		{
			get { return m_NotSupported_KeyFrameBorder_Brush; }
			private set
			{
				if (value != m_NotSupported_KeyFrameBorder_Brush)
				{
					m_NotSupported_KeyFrameBorder_Brush = value;
					NotifyPropertyChanged(() => NotSupported_KeyFrameBorder_Brush);
				}
			}
		}
		private SolidColorBrush m_NotSupported_RectangleFill_Brush;
		public SolidColorBrush NotSupported_RectangleFill_Brush
		{
			get { return m_NotSupported_RectangleFill_Brush; }
			private set
			{
				if (value != m_NotSupported_RectangleFill_Brush)
				{
					m_NotSupported_RectangleFill_Brush = value;
					NotifyPropertyChanged(() => NotSupported_RectangleFill_Brush);
				}
			}
		}

		private SolidColorBrush m_Snap_Brush;
		public SolidColorBrush Snap_Brush
		{
			get { return m_Snap_Brush; }
			private set
			{
				if (value != m_Snap_Brush)
				{
					m_Snap_Brush = value;
					NotifyPropertyChanged(() => Snap_Brush);
				}
			}
		}

		/// <summary>
		/// Holds the same color as SelectedGeometryFill_Brush, but as a separate instance.
		/// </summary>
		private Brush m_PlayerSliderPlayedFill_Brush;
		public Brush PlayerSliderPlayedFill_Brush
		{
			get { return m_PlayerSliderPlayedFill_Brush; }
			private set
			{
				if (value != m_PlayerSliderPlayedFill_Brush)
				{
					m_PlayerSliderPlayedFill_Brush = value;
					NotifyPropertyChanged(() => PlayerSliderPlayedFill_Brush);
				}
			}
		}
		/// <summary>
		/// Shares its instance with TimeLine_Lines_Brush.
		/// </summary>
		private Brush m_PlayerSliderNotPlayedFill_Brush;
		public Brush PlayerSliderNotPlayedFill_Brush
		{
			get { return m_PlayerSliderNotPlayedFill_Brush; }
			private set
			{
				if (value != m_PlayerSliderNotPlayedFill_Brush)
				{
					m_PlayerSliderNotPlayedFill_Brush = value;
					NotifyPropertyChanged(() => PlayerSliderNotPlayedFill_Brush);
				}
			}
		}
		private SolidColorBrush m_PlayerThumbFill_Brush;
		public SolidColorBrush PlayerThumbFill_Brush
		{
			get { return m_PlayerThumbFill_Brush; }
			private set
			{
				if (value != m_PlayerThumbFill_Brush)
				{
					m_PlayerThumbFill_Brush = value;
					NotifyPropertyChanged(() => PlayerThumbFill_Brush);
				}
			}
		}
		private SolidColorBrush m_PlayerThumbBorder_Brush;
		public SolidColorBrush PlayerThumbBorder_Brush
		{
			get { return m_PlayerThumbBorder_Brush; }
			private set
			{
				if (value != m_PlayerThumbBorder_Brush)
				{
					m_PlayerThumbBorder_Brush = value;
					NotifyPropertyChanged(() => PlayerThumbBorder_Brush);
				}
			}
		}


		#endregion



		/// <summary>
		/// Reacts only to PaletteStyleChange and ignores every other custom event. The new theme is
		/// always read from ThemeProvider.Current, not from the event arguments.
		/// </summary>
		private void GlobalEvents_CustomEvent(object sender, CustomEventEventArgs e)
		{
			if (e.Event == CustomEventEventArgs.CustomEventEnum.PaletteStyleChange)
			{
				UpdateBrushes(ThemeProvider.Current);
			}
		}

		/// <summary>
		/// Returns false only when the control background contrasts less with black than with
		/// white. A null theme or any exception during the calculation yields true, which means
		/// light.
		/// </summary>
		private bool IsItLightTheme(ThemeProvider currTheme)
		{
			if (currTheme is null) return true; 
			try
			{

				System.Windows.Media.Color colorlight =
							   (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFF");
				System.Windows.Media.Color colordark =
							   (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000");
				// Reads the background color from ThemeProvider.Current rather than from the
				// currTheme argument. The argument is used only for the null check above.
				System.Windows.Media.Color colorcontrol = ThemeProvider.Current.ControlBackgroundColor;

				var LumencyColorLight = ThemeProvider._CalcLuminance(colorlight);
				var LumencyColorDark = ThemeProvider._CalcLuminance(colordark);
				var LumencyColorControl = ThemeProvider._CalcLuminance(colorcontrol);

				// Both ratios are measured against the same control background, so comparing them
				// shows whether white or black text stands out more on it.
				var DarkLightContrast = ThemeProvider._CalcContrastRatio(LumencyColorLight, LumencyColorControl);
				var DarkDarkContrast = ThemeProvider._CalcContrastRatio(LumencyColorDark, LumencyColorControl);

				// When Util.FLT holds for the black contrast against the white contrast, the
				// background is treated as dark. Otherwise it counts as light, which includes the
				// case where both are equal.
				if (Util.FLT(DarkDarkContrast,DarkLightContrast))
					return false;
				else
					return true;
			}
			catch
			{
				// light theme
			}
			// Reached only through the empty catch, so a failure in parsing or in the
			// ThemeProvider helpers lands on the light theme.
			return true; // light theme

		}

		/// <summary>
		/// Order matters here. SetTheme_AnimationControl must run first because the focus, combo
		/// box and tree view brushes copy or clone SelectedGeometryFill_Brush.
		/// Background_MainArea_Brush and Text_Brush must be set before the blend block reads them
		/// as srcBrush and dstBrush.
		/// </summary>
		private void UpdateBrushes(ThemeProvider currTheme)
		{
			// Without a theme there is nothing to blend from, so the fixed light palette is
			// applied and none of the derived brushes below are computed.
			if (currTheme is null)
			{
				SetDefaultLightTheme();
				return;
			}
			bool bLight = IsItLightTheme(currTheme);
			// Dark icons go with a light theme, so the flag mirrors bLight directly.
			UseDarkIcons = bLight;
			SetTheme_AnimationControl(bLight);

			// The as cast gives null for non-solid brushes, such as gradients. That null then
			// makes the blend block below skip.
			Background_MainArea_Brush = currTheme.ControlBackgroundBrush as SolidColorBrush;
			Text_Brush = currTheme.ControlContrastTextBrush;

			// Assigns the same brush instance, not a copy, so these borders always match the
			// current selection color.
			FocusedEditBorder_Brush = SelectedGeometryFill_Brush;
			FocusedButtonBorder_Brush = SelectedGeometryFill_Brush;

			if (SelectedGeometryFill_Brush != null)
			{
				// A new brush is needed because changing Opacity on the shared
				// SelectedGeometryFill_Brush would also change the selection fill and the focus
				// borders. The new brush is not frozen, so its Opacity can still be set after
				// assignment.
				ComboBoxSelectedItemBackground_Brush = new SolidColorBrush(SelectedGeometryFill_Brush.Color);
				ComboBoxSelectedItemBackground_Brush.Opacity = 0.7;
			}

			if (bLight)
			{
				ErrorText_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#B30000"));
			}
			else
			{
				ErrorText_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF9F9F"));
			}


			// There is no null check here because SetTheme_AnimationControl has just assigned
			// SelectedGeometryFill_Brush on both of its branches.
			TreeViewItemSelectedItemBackground_Brush = new SolidColorBrush(SelectedGeometryFill_Brush.Color);
			if (bLight)
			{
				(TreeViewItemSelectedItemBackground_Brush as SolidColorBrush).Opacity = 0.2;
			}
			else
			{
				(TreeViewItemSelectedItemBackground_Brush as SolidColorBrush).Opacity = 0.3;

			}

			TreeViewItemSelectedItemForeground_Brush = Text_Brush;


			// All blends below run from the main background toward the text color. A ratio of 0
			// would give the background and a ratio of 1 would give the text color.
			SolidColorBrush srcBrush = Background_MainArea_Brush;
			SolidColorBrush dstBrush = Text_Brush as SolidColorBrush;
			// If either brush is not solid, none of the panel, splitter, scroll bar, edit, button
			// or tooltip brushes are recomputed, and they keep their earlier values.
			if (srcBrush != null && dstBrush != null)
			{
				// Worked example with a white background and black text: red becomes ceil(255 +
				// 0.04 × (0 − 255)) = ceil(244.8) = 245, giving #F5F5F5. At 0.08 the value is
				// ceil(234.6) = 235, giving #EBEBEB.
				Background_LeftRightPanel_Brush = CalculateBrush(srcBrush, dstBrush, 0.04);
				Background_TopBotToolbar_Brush = CalculateBrush(srcBrush, dstBrush, 0.08);

				Splitter_Light_Brush = CalculateBrush(srcBrush, dstBrush, 0.2);
				Splitter_Dark_Brush = CalculateBrush(srcBrush, dstBrush, 0.25);
				// Dark themes use a larger ratio for several brushes, moving them further toward
				// the light text so that they stay visible against a dark background.
				if (bLight)
				{
					Background_ContextMenu_Brush = CalculateBrush(srcBrush, dstBrush, 0.2);
				}
				else
				{
					Background_ContextMenu_Brush = CalculateBrush(srcBrush, dstBrush, 0.3);
				}

				TimeLine_Lines_Brush = CalculateBrush(srcBrush, dstBrush, 0.3);
				PlayerSliderNotPlayedFill_Brush = TimeLine_Lines_Brush;

				if (bLight)
				{
					TimeLine_Text_Brush = CalculateBrush(srcBrush, dstBrush, 0.4);
				}
				else
				{
					TimeLine_Text_Brush = CalculateBrush(srcBrush, dstBrush, 0.6);
				}

				if (bLight)
				{
					ScrollBarTrackBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.1);
					ScrollBarFill_Brush = CalculateBrush(srcBrush, dstBrush, 0.2);
					ScrollBarMouseOverFill_Brush = CalculateBrush(srcBrush, dstBrush, 0.35);
					ScrollBarArrow_Brush = CalculateBrush(srcBrush, dstBrush, 0.6);
					// Assigns the text brush itself, so the arrow under the mouse takes the full
					// text color.
					ScrollBarArrowMouseOver_Brush = dstBrush;
				}
				else
				{
					ScrollBarTrackBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.1);
					ScrollBarFill_Brush = CalculateBrush(srcBrush, dstBrush, 0.25);
					ScrollBarMouseOverFill_Brush = CalculateBrush(srcBrush, dstBrush, 0.4);
					ScrollBarArrow_Brush = CalculateBrush(srcBrush, dstBrush, 0.8);
					ScrollBarArrowMouseOver_Brush = dstBrush;
				}


				if (bLight)
				{
					EditBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.03);
				}
				else
				{
					EditBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.2);

				}

				// This border ratio and the 0.7 for the button border below are the same on light
				// and dark themes.
				EditContolBorder_Brush = CalculateBrush(srcBrush, dstBrush, 0.35);
				MouseOverButtonBorder_Brush = CalculateBrush(srcBrush, dstBrush, 0.7);

				if (bLight)
				{
					EditReadOnlyBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.15);
				}
				else
				{
					// On dark themes the read-only background stays closer to the main background
					// than the editable one at 0.2, which is the reverse of the light case.
					EditReadOnlyBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.03);
				}
				EditReadOnlyText_Brush = CalculateBrush(srcBrush, dstBrush, 0.5);
				if (bLight)
				{
					ButtonBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.15);
					MouseOverButtonBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.2);
				}
				else
				{
					ButtonBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.2);
					MouseOverButtonBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.25);
				}
				// The tooltip swaps colors: its text uses the main background, and its background
				// is a blend far toward the text color, 0.6 on light themes and 0.95 on dark ones.
				ToolTipForeground_Brush = Background_MainArea_Brush;
				if (bLight)
				{
					ToolTipBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.6);
				}
				else
				{
					ToolTipBackground_Brush = CalculateBrush(srcBrush, dstBrush, 0.95);
				}
			}
		}

		/// <summary>
		/// Blends each RGB channel linearly from sourceBrush toward targetBrush by ratio, rounds
		/// up, and clamps the result to 0..255. The result is opaque, because Color.FromRgb ignores
		/// both brushes' alpha and opacity.
		/// </summary>
		private SolidColorBrush CalculateBrush(SolidColorBrush sourceBrush, SolidColorBrush targetBrush, double ratio)
		{
			// A null source gives null. A null target, or a ratio that hits either end check,
			// returns the given source or target instance itself, which this method does not
			// freeze.
			if (sourceBrush == null) return null;
			if (targetBrush == null) return sourceBrush;
			if (Util.FLE(ratio, 0))
				return sourceBrush;
			if (Util.FGE(ratio, 1))
				return targetBrush;


			Color srcColor = sourceBrush.Color;
			Color trgColor = targetBrush.Color;

			// The difference can be negative, for example −255 when blending from white toward
			// black, which moves the channel downward.
			double rDiff = (double)(trgColor.R - srcColor.R);
			// Math.Ceiling rounds up, so for example 178.5 at ratio 0.3 from white toward black
			// becomes 179. The clamp keeps the value in byte range before the cast.
			byte newR = (byte)Math.Max(0, Math.Min(Math.Ceiling(srcColor.R + ratio * rDiff), 255));
			double gDiff = (double)(trgColor.G - srcColor.G);
			byte newG = (byte)Math.Max(0, Math.Min(Math.Ceiling(srcColor.G + ratio * gDiff), 255));
			double bDiff = (double)(trgColor.B - srcColor.B);
			byte newB = (byte)Math.Max(0, Math.Min(Math.Ceiling(srcColor.B + ratio * bDiff), 255));

			// Each call that blends creates a new brush. The property setters therefore see a new
			// reference and raise notifications even when the color has not changed.
			var newbrush = new SolidColorBrush(Color.FromRgb(newR, newG, newB));
			// Freezing makes the blended brush read-only, so code holding it cannot change its
			// color or opacity afterwards.
			if (newbrush.CanFreeze)
				newbrush.Freeze();
			return newbrush;
		}
		#region Theme Color

		/// <summary>
		/// The fallback used when there is no current theme, with fixed colors for a white
		/// background and black text. Brushes it does not assign, such as ErrorText_Brush, the
		/// tooltip brushes, the combo box selection and the button hover brushes, keep their
		/// previous values, which are null on first use.
		/// </summary>
		private void SetDefaultLightTheme()
		{
			try
			{
				// Colors
				UseDarkIcons = true;
				// Called first so that FocusedEditBorder_Brush, set further down, can copy
				// SelectedGeometryFill_Brush.
				SetTheme_AnimationControl(true);
				Background_MainArea_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFF"));
				Text_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
				EditReadOnlyText_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));

				TreeViewItemSelectedItemBackground_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f1eff1"));

				Background_LeftRightPanel_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#F1F1F1"));
				Background_TopBotToolbar_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#D9D9D9"));
				Splitter_Light_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#CCCCCC"));
				Splitter_Dark_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#BFBFBF"));

				TimeLine_Lines_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#B3B3B3"));
				TimeLine_Text_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#999999"));
				// As in UpdateBrushes, the unplayed slider part shares the timeline line brush.
				PlayerSliderNotPlayedFill_Brush = TimeLine_Lines_Brush;

				ScrollBarTrackBackground_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#F0F0F0"));
				ScrollBarFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#CCCCCC"));
				ScrollBarMouseOverFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#A6A6A6"));
				ScrollBarArrow_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#646464"));
				// Shares the text brush instance, the same as in the themed path.
				ScrollBarArrowMouseOver_Brush = Text_Brush;

				EditContolBorder_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#a6a6a6"));
				EditBackground_Brush = new SolidColorBrush(Colors.White);
				EditReadOnlyBackground_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#F9F9F9"));
				// Shares the selection fill instance, as in UpdateBrushes.
				// FocusedButtonBorder_Brush is not set on this path.
				FocusedEditBorder_Brush = SelectedGeometryFill_Brush;

				ButtonBackground_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#DDDDDD"));
			}
			catch
			{

			}


		}

		/// <summary>
		/// Assigns the accent brushes from one of two fixed palettes, regardless of the theme's own
		/// colors. These brushes are not frozen, and every call creates new instances.
		/// </summary>
		private void SetTheme_AnimationControl(bool bLight)
		{
			if (bLight)
			{
				SelectedGeometryFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#00AECD"));
				MouseOverGeometryFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#E67300"));
				KeyFrameBorder_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#839A00"));
				KeyFrameFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#98B300"));
				RectangleFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#AECD00"));
				Snap_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#00E673"));
				PlayerThumbFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#CD1F00"));
				PlayerThumbBorder_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#CD1F00"));
				PlayerSliderPlayedFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#00AECD"));

				// The NotSupported brushes use fixed grays that do not depend on the accent
				// colors.
				NotSupported_KeyFrameFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#D3D3D3"));
				NotSupported_KeyFrameBorder_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#696969"));
				NotSupported_RectangleFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#A9A9A9"));

			}
			else
			{
				// The dark palette uses somewhat lighter accents than the light one, but a darker
				// rectangle fill.
				SelectedGeometryFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#20b8d3"));
				MouseOverGeometryFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#e16e20"));
				KeyFrameBorder_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#b8d320"));
				KeyFrameFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#aecd00"));
				RectangleFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#6d8000"));
				Snap_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#20e16e"));
				PlayerThumbFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f04242"));
				PlayerThumbBorder_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f04242"));
				PlayerSliderPlayedFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#20b8d3"));

				NotSupported_KeyFrameFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#D3D3D3"));
				NotSupported_KeyFrameBorder_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#696969"));
				// The only NotSupported color that differs from the light palette.
				NotSupported_RectangleFill_Brush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#B0B0B0"));
			}
		}

		#endregion


	}
}
