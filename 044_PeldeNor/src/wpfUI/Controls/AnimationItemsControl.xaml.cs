#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Pelvira;
using Pelvira.Wpf.Extensions;
using PeldeNor.AnimationCore;
using PeldeNor.wpfUI.Interfaces;
using PeldeNor.wpfUI.ViewModels;

#endregion // using

namespace PeldeNor.wpfUI.Controls {
	/// <summary>
	/// Declares the named template parts and their expected types; a template that lacks a part or
	/// uses another type leaves the matching field null, and the null checks throughout turn that
	/// feature off instead of throwing.
	/// </summary>
	[TemplatePart( Name = PART_Slider_ScrollViewer, Type = typeof( ScrollViewer ) )]
	[TemplatePart( Name = PART_RemoveBtn_TreeView, Type = typeof( TreeView ) )]
	[TemplatePart( Name = PART_DisplayName_TreeView, Type = typeof( TreeView ) )]
	[TemplatePart( Name = PART_PropTrack_ScrollViewer, Type = typeof( ScrollViewer ) )]
	[TemplatePart( Name = PART_AnimationPlayerSlider, Type = typeof( Slider ) )]
	[TemplatePart( Name = PART_PropTracks_TreeView, Type = typeof( TreeView ) )]
	[TemplatePart( Name = PART_ContentGrid, Type = typeof( Grid ) )]
	public class AnimationItemsControl : ItemsControl {
		#region Static

		/// <summary>
		/// Points the default style key at this type so WPF looks up the control's template by this
		/// type in the theme resources rather than using the ItemsControl style.
		/// </summary>
		static AnimationItemsControl() {
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( AnimationItemsControl ), new FrameworkPropertyMetadata( typeof( AnimationItemsControl ) ) );
		}

		#endregion // Static

		#region Constructor

		/// <summary>
		/// Sets up focus, the Loaded hook, the control-wide left-button handler and the auto-scroll
		/// timer before any template part exists.
		/// </summary>
		public AnimationItemsControl() {
			// Focus is needed so OnKeyDown receives Escape to cancel a drag in progress.
			Focusable = true;

			// Most template parts are resolved only once the control has loaded, since the tree
			// views' inner scroll viewers come from their own templates.
			Loaded += AnimationItemsControl_Loaded;

			// Registered with handledEventsToo set to true, so the selection and drag start logic
			// still runs when a child such as a tree view or the slider has already marked the
			// button press handled.
			AddHandler( UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler( On_MouseLeftButtonDown_Handler ), true );

			// Each tick scrolls the tracks by one fifth of the viewport, so 0.3 seconds sets the
			// auto-scroll speed while the cursor rests near an edge during a drag.
			m_TracksHorizScroll_Timer.Interval = TimeSpan.FromSeconds( 0.3 );
			m_TracksHorizScroll_Timer.Tick += TracksHorizScroll_Timer_Tick;
		}

		#endregion // Constructor

		#region Dependency Properties

		/// <summary>
		/// Template part names, matched by GetTemplateChild; PART_Slider_ScrollViewer and the other
		/// scroll viewer parts feed the scroll synchronization, PART_ContentGrid must have exactly
		/// two rows and four columns.
		/// </summary>
		public const string PART_Slider_ScrollViewer = "PART_Slider_ScrollViewer";
		public const string PART_RemoveBtn_TreeView = "PART_RemoveBtn_TreeView";
		public const string PART_DisplayName_TreeView = "PART_DisplayName_TreeView";
		public const string PART_PropTrack_ScrollViewer = "PART_PropTrack_ScrollViewer";
		public const string PART_AnimationPlayerSlider = "PART_AnimationPlayerSlider";
		public const string PART_PropTracks_TreeView = "PART_PropTracks_TreeView";
		public const string PART_ContentGrid = "PART_ContentGrid";

		/// <summary>
		/// Lower end of the time range in seconds; a change recomputes the time ticks, and coercion
		/// keeps the value non-negative.
		/// </summary>
		public static readonly DependencyProperty PlayerSliderMinValue_SecondsProperty =
			DependencyProperty.Register( "PlayerSliderMinValue_Seconds", typeof( double ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( ((double)(0)), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback( On_PlayerSliderMinValue_Seconds_Changed ), new CoerceValueCallback( Coerce_PlayerSliderMinValue_Seconds ) ) );

		public double PlayerSliderMinValue_Seconds {
			get { return (double)GetValue( PlayerSliderMinValue_SecondsProperty ); }
			set { SetValue( PlayerSliderMinValue_SecondsProperty, value ); }
		}

		static void On_PlayerSliderMinValue_Seconds_Changed( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			AnimationItemsControl ctrl = d as AnimationItemsControl;

			if ( null == ctrl ) {
				return;
			}

			ctrl.Update_TimeTicksPlacement();
		}

		/// <summary>
		/// NaN and negative values are coerced to 0, so for example -3.5 is stored as 0 while 2.0
		/// is kept.
		/// </summary>
		static object Coerce_PlayerSliderMinValue_Seconds( DependencyObject d, object value ) {

			double val = (double)value;

			if ( double.IsNaN( val ) ) {
				return ((double)(0));
			}

			if ( Util.FLT( val, ((double)(0)) ) ) {
				return ((double)(0));
			}

			return val;
		}

		// -------------------------------------------------

		public static readonly DependencyProperty PlayerSliderMaxValue_SecondsProperty =
			DependencyProperty.Register( "PlayerSliderMaxValue_Seconds", typeof( double ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( ((double)(0)), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback( On_PlayerSliderMaxValue_Seconds_Changed ), new CoerceValueCallback( Coerce_PlayerSliderMaxValue_Seconds ) ) );

		/// <summary>
		/// Upper end of the time range in seconds; CalcSecondsFromRatio, the tick sets and the snap
		/// area all use the difference between this and the minimum.
		/// </summary>
		public double PlayerSliderMaxValue_Seconds {
			get { return (double)GetValue( PlayerSliderMaxValue_SecondsProperty ); }
			set { SetValue( PlayerSliderMaxValue_SecondsProperty, value ); }
		}

		/// <summary>
		/// Only the ticks are recomputed here; the snap area is refreshed by UpdateTracksWidth,
		/// which runs on scale, scroll and size changes.
		/// </summary>
		static void On_PlayerSliderMaxValue_Seconds_Changed( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			AnimationItemsControl ctrl = d as AnimationItemsControl;

			if ( null == ctrl ) {
				return;
			}

			ctrl.Update_TimeTicksPlacement();
		}

		/// <summary>
		/// Same rule as the minimum: NaN or a negative value becomes 0. Nothing here keeps the
		/// maximum above the minimum, so callers that use the range check it themselves.
		/// </summary>
		static object Coerce_PlayerSliderMaxValue_Seconds( DependencyObject d, object value ) {

			double val = (double)value;

			if ( double.IsNaN( val ) ) {
				return ((double)(0));
			}

			if ( Util.FLT( val, ((double)(0)) ) ) {
				return ((double)(0));
			}

			return val;
		}

		// -------------------------------------------------

		public static readonly DependencyProperty PlayerSliderValue_SecondsProperty =
			DependencyProperty.Register( "PlayerSliderValue_Seconds", typeof( double ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( ((double)(0)), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback( OnPlayerSliderValue_SecondsChanged ) ) );

		/// <summary>
		/// Current playhead time in seconds; it is set by clicks on tracks or key frames in
		/// On_MouseLeftButtonDown_Handler and by dragging on the slider.
		/// </summary>
		public double PlayerSliderValue_Seconds {
			get { return (double)GetValue( PlayerSliderValue_SecondsProperty ); }
			set { SetValue( PlayerSliderValue_SecondsProperty, value ); }
		}

		static void OnPlayerSliderValue_SecondsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {

			AnimationItemsControl ctrl = d as AnimationItemsControl;

			if ( null == ctrl ) {
				return;
			}

			// Moving the playhead scrolls the zoomed tracks so the new position stays visible.
			ctrl.BringCurrSliderPosIntoView();
		}

		// -------------------------------------------------

		public static readonly DependencyProperty PlayerSliderValueSeconds_DigitsAfterPointProperty =
			DependencyProperty.Register( "PlayerSliderValueSeconds_DigitsAfterPoint", typeof( int ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( 1, FrameworkPropertyMetadataOptions.None ) );

		/// <summary>
		/// Number of decimal places used to round seconds computed from a click position; a
		/// negative value turns rounding off, and a value above 15 makes Math.Round throw, which
		/// RoundSecondsValue reports as a failure.
		/// </summary>
		public int PlayerSliderValueSeconds_DigitsAfterPoint {
			get { return (int)GetValue( PlayerSliderValueSeconds_DigitsAfterPointProperty ); }
			set { SetValue( PlayerSliderValueSeconds_DigitsAfterPointProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty SelectedTreeItemBackgroundBrushProperty =
			DependencyProperty.Register( "SelectedTreeItemBackgroundBrush", typeof( Brush ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( SystemColors.HighlightBrush ) );

		public Brush SelectedTreeItemBackgroundBrush {
			get { return (Brush)GetValue( SelectedTreeItemBackgroundBrushProperty ); }
			set { SetValue( SelectedTreeItemBackgroundBrushProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty SelectedTreeItemForegroundBrushProperty =
			DependencyProperty.Register( "SelectedTreeItemForegroundBrush", typeof( Brush ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( SystemColors.HighlightTextBrush ) );

		public Brush SelectedTreeItemForegroundBrush {
			get { return (Brush)GetValue( SelectedTreeItemForegroundBrushProperty ); }
			set { SetValue( SelectedTreeItemForegroundBrushProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty PlayerSliderNotPlayedFillBrushProperty =
			DependencyProperty.Register( "PlayerSliderNotPlayedFillBrush", typeof( Brush ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( SystemColors.ControlDarkBrush ) );

		public Brush PlayerSliderNotPlayedFillBrush {
			get { return (Brush)GetValue( PlayerSliderNotPlayedFillBrushProperty ); }
			set { SetValue( PlayerSliderNotPlayedFillBrushProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty PlayerSliderPlayedFillBrushProperty =
			DependencyProperty.Register( "PlayerSliderPlayedFillBrush", typeof( Brush ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( SystemColors.HighlightBrush ) );

		public Brush PlayerSliderPlayedFillBrush {
			get { return (Brush)GetValue( PlayerSliderPlayedFillBrushProperty ); }
			set { SetValue( PlayerSliderPlayedFillBrushProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty PlayerThumbFillBrushProperty =
			DependencyProperty.Register( "PlayerThumbFillBrush", typeof( Brush ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( Brushes.OrangeRed ) );

		public Brush PlayerThumbFillBrush {
			get { return (Brush)GetValue( PlayerThumbFillBrushProperty ); }
			set { SetValue( PlayerThumbFillBrushProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty PlayerThumbBorderBrushProperty =
			DependencyProperty.Register( "PlayerThumbBorderBrush", typeof( Brush ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( Brushes.Firebrick ) );

		public Brush PlayerThumbBorderBrush {
			get { return (Brush)GetValue( PlayerThumbBorderBrushProperty ); }
			set { SetValue( PlayerThumbBorderBrushProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty SnapLinesBrushProperty =
			DependencyProperty.Register( "SnapLinesBrush", typeof( Brush ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( SystemColors.HighlightBrush ) );

		public Brush SnapLinesBrush {
			get { return (Brush)GetValue( SnapLinesBrushProperty ); }
			set { SetValue( SnapLinesBrushProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty SnapLineThicknessProperty =
			DependencyProperty.Register( "SnapLineThickness", typeof( double ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( ((double)(1)), FrameworkPropertyMetadataOptions.None ) );

		public double SnapLineThickness {
			get { return (double)GetValue( SnapLineThicknessProperty ); }
			set { SetValue( SnapLineThicknessProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty TickLineBrushProperty =
			DependencyProperty.Register( "TickLineBrush", typeof( Brush ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( SystemColors.ControlDarkBrush ) );

		public Brush TickLineBrush {
			get { return (Brush)GetValue( TickLineBrushProperty ); }
			set { SetValue( TickLineBrushProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty TickLineThicknessProperty =
			DependencyProperty.Register( "TickLineThickness", typeof( double ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( ((double)(1)), FrameworkPropertyMetadataOptions.None ) );

		public double TickLineThickness {
			get { return (double)GetValue( TickLineThicknessProperty ); }
			set { SetValue( TickLineThicknessProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty TickTextBrushProperty =
			DependencyProperty.Register( "TickTextBrush", typeof( Brush ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( SystemColors.ControlDarkBrush ) );

		public Brush TickTextBrush {
			get { return (Brush)GetValue( TickTextBrushProperty ); }
			set { SetValue( TickTextBrushProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty TickTextFontSizeProperty =
			DependencyProperty.Register( "TickTextFontSize", typeof( double ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( (double)10.0, FrameworkPropertyMetadataOptions.None ) );

		public double TickTextFontSize {
			get { return (double)GetValue( TickTextFontSizeProperty ); }
			set { SetValue( TickTextFontSizeProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty AnimationSelectedItemProperty =
			DependencyProperty.Register( "AnimationSelectedItem", typeof( IAnimationSelectableItem ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( null, FrameworkPropertyMetadataOptions.None ) );

		/// <summary>
		/// Item picked by the last left-button press on a track; a press on empty track space sets
		/// it to null, while a press outside any track leaves it as it was.
		/// </summary>
		public IAnimationSelectableItem AnimationSelectedItem {
			get { return (IAnimationSelectableItem)GetValue( AnimationSelectedItemProperty ); }
			set { SetValue( AnimationSelectedItemProperty, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty PropertyTracksScaleProperty =
			DependencyProperty.Register( "PropertyTracksScale", typeof( double ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( ((double)(1.0)), FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback( OnScaleChanged ), new CoerceValueCallback( CoerceScale ) ) );

		/// <summary>
		/// Horizontal zoom of the property tracks, coerced to at least 1; the track width is this
		/// factor times the viewport width less a fixed 14.0, so 2.0 makes the tracks twice the
		/// visible width.
		/// </summary>
		public double PropertyTracksScale {
			get { return (double)GetValue( PropertyTracksScaleProperty ); }
			set { SetValue( PropertyTracksScaleProperty, value ); }
		}

		/// <summary>
		/// The width must be updated before the ticks are recomputed because the width change
		/// itself also triggers a tick update through its own callback.
		/// </summary>
		private static void OnScaleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			AnimationItemsControl ctrl = d as AnimationItemsControl;

			if ( null == ctrl ) {
				return;
			}

			ctrl.UpdateTracksWidth();
			ctrl.Update_TimeTicksPlacement();
		}

		/// <summary>
		/// NaN and anything below 1 become 1, so the tracks are never narrower than the viewport
		/// and the auto-scroll and bring-into-view code can treat a scale of 1 as "nothing to
		/// scroll".
		/// </summary>
		private static object CoerceScale( DependencyObject d, object value ) {

			double val = (double)value;

			if ( double.IsNaN( val ) ) {
				return ((double)(1));
			}

			if ( Util.FLT( val, ((double)(1)) ) ) {
				return ((double)(1));
			}

			return val;
		}

		// -------------------------------------------------

		public static readonly DependencyPropertyKey PropertyTracksWidthPropertyKey =
			DependencyProperty.RegisterReadOnly( "PropertyTracksWidth", typeof( double ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( (double)0.0, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback( On_PropertyTracksWidth_Changed ), null ) );

		/// <summary>
		/// Read-only width of the track content in pixels, written only by UpdateTracksWidth; the
		/// template can bind to it to size the track controls.
		/// </summary>
		public static readonly DependencyProperty PropertyTracksWidthProperty = PropertyTracksWidthPropertyKey.DependencyProperty;

		/// <summary>
		/// Private setter, so outside code can read but not set the width, because the snap area
		/// depends on it staying consistent with scale and viewport.
		/// </summary>
		public double PropertyTracksWidth {
			get { return (double)GetValue( PropertyTracksWidthProperty ); }
			private set { SetValue( PropertyTracksWidthPropertyKey, value ); }
		}

		static void On_PropertyTracksWidth_Changed( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			AnimationItemsControl ctrl = d as AnimationItemsControl;

			if ( null == ctrl ) {
				return;
			}

			ctrl.Update_TimeTicksPlacement();
		}

		// -------------------------------------------------

		public static readonly DependencyPropertyKey TimeTicksPlacementPropertyKey =
			DependencyProperty.RegisterReadOnly( "TimeTicksPlacement", typeof( eTimeTicksPlacement ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( eTimeTicksPlacement.dontDisplay, FrameworkPropertyMetadataOptions.None ) );

		public static readonly DependencyProperty TimeTicksPlacementProperty = TimeTicksPlacementPropertyKey.DependencyProperty;

		/// <summary>
		/// Chosen tick spacing, recomputed by Update_TimeTicksPlacement; dontDisplay means no ticks
		/// because the range is empty.
		/// </summary>
		public eTimeTicksPlacement TimeTicksPlacement {
			get { return (eTimeTicksPlacement)GetValue( TimeTicksPlacementProperty ); }
			private set { SetValue( TimeTicksPlacementPropertyKey, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyPropertyKey Major_TimeTicks_SetPropertyKey =
			DependencyProperty.RegisterReadOnly( "Major_TimeTicks_Set", typeof( HashSet<double> ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( null, FrameworkPropertyMetadataOptions.None ) );

		public static readonly DependencyProperty Major_TimeTicks_SetProperty = Major_TimeTicks_SetPropertyKey.DependencyProperty;

		/// <summary>
		/// Major tick positions, normalized to 0..1 along the track (0 and 1 are always included
		/// when ticks are shown); a new set is created on each update, so the property change fires
		/// and bindings refresh.
		/// </summary>
		public HashSet<double> Major_TimeTicks_Set {
			get { return (HashSet<double>)GetValue( Major_TimeTicks_SetProperty ); }
			private set { SetValue( Major_TimeTicks_SetPropertyKey, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyPropertyKey Minor_TimeTicks_SetPropertyKey =
			DependencyProperty.RegisterReadOnly( "Minor_TimeTicks_Set", typeof( HashSet<double> ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( null, FrameworkPropertyMetadataOptions.None ) );

		public static readonly DependencyProperty Minor_TimeTicks_SetProperty = Minor_TimeTicks_SetPropertyKey.DependencyProperty;

		/// <summary>
		/// Minor tick positions in the same 0..1 scale, leaving out any value that equals a major
		/// tick exactly.
		/// </summary>
		public HashSet<double> Minor_TimeTicks_Set {
			get { return (HashSet<double>)GetValue( Minor_TimeTicks_SetProperty ); }
			private set { SetValue( Minor_TimeTicks_SetPropertyKey, value ); }
		}

		// -------------------------------------------------

		public static readonly DependencyProperty KeyFrameHeightRatioProperty =
			DependencyProperty.Register( "KeyFrameHeightRatio", typeof( double ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( 0.5, FrameworkPropertyMetadataOptions.None, null, new CoerceValueCallback( Coerce_KeyFrameHeightRatio ) ) );

		/// <summary>
		/// Ratio for key frame height, coerced so NaN becomes the default 0.5 and anything under
		/// 0.1 becomes 0.1.
		/// </summary>
		public double KeyFrameHeightRatio {
			get { return (double)GetValue( KeyFrameHeightRatioProperty ); }
			set { SetValue( KeyFrameHeightRatioProperty, value ); }
		}

		static object Coerce_KeyFrameHeightRatio( DependencyObject d, object value ) {

			double val = (double)value;

			if ( double.IsNaN( val ) ) {
				return 0.5;
			}

			double min = 0.1;

			if ( Util.FLT( val, min ) ) {
				return min;
			}

			return val;
		}

		// -------------------------------------------------

		public static readonly DependencyProperty PropertyTrackMinHeightProperty =
			DependencyProperty.Register( "PropertyTrackMinHeight", typeof( double ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( 24.0, FrameworkPropertyMetadataOptions.None, null, new CoerceValueCallback( Coerce_PropertyTrackMinHeight ) ) );

		public double PropertyTrackMinHeight {
			get { return (double)GetValue( PropertyTrackMinHeightProperty ); }
			set { SetValue( PropertyTrackMinHeightProperty, value ); }
		}

		/// <summary>
		/// Coerces the minimum track height: NaN becomes 0.5 and a negative value becomes 0.
		/// </summary>
		static object Coerce_PropertyTrackMinHeight( DependencyObject d, object value ) {

			double val = (double)value;

			if ( double.IsNaN( val ) ) {
				return 0.5;
			}

			double min = 0.0;

			if ( Util.FLT( val, min ) ) {
				return min;
			}

			return val;
		}

		// -------------------------------------------------

		public static readonly DependencyProperty IsDraggingElementProperty =
			DependencyProperty.Register( "IsDraggingElement", typeof( bool ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( false, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback( On_IsDraggingElement_Changed ) ) );

		/// <summary>
		/// True while a drag is in progress; set by OnMouseMove after the drag threshold is passed
		/// and cleared by StopDragDrop.
		/// </summary>
		public bool IsDraggingElement {
			get { return (bool)GetValue( IsDraggingElementProperty ); }
			set { SetValue( IsDraggingElementProperty, value ); }
		}

		/// <summary>
		/// Turning this property false from any source, including a binding, ends the drag as a
		/// cancellation.
		/// </summary>
		static void On_IsDraggingElement_Changed( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			AnimationItemsControl ctrl = d as AnimationItemsControl;

			if ( null == ctrl ) {
				return;
			}

			// When StopDragDrop(false) itself clears this flag, it has already set DragDropItem to
			// null, so this re-entrant call finds no item and does not cancel a drop that just
			// finished.
			if ( null != e.NewValue && e.NewValue is bool && !(bool)e.NewValue ) {
				ctrl.StopDragDrop( true );
			}
		}

		// -------------------------------------------------
		public static readonly DependencyProperty SnapHorizontalPostionsSetProperty =
			DependencyProperty.Register( "SnapHorizontalPostionsSet", typeof( HashSet<double> ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( null, FrameworkPropertyMetadataOptions.None ) );

		/// <summary>
		/// Normalized horizontal positions where snap lines are shown; rebuilt as a new set with
		/// the snapped key frame's KeyFramePosition whenever DragDrop_SnapKeyFrame changes.
		/// </summary>
		public HashSet<double> SnapHorizontalPostionsSet {
			get { return (HashSet<double>)GetValue( SnapHorizontalPostionsSetProperty ); }
			set { SetValue( SnapHorizontalPostionsSetProperty, value ); }
		}

		// -------------------------------------------------
		public static readonly DependencyPropertyKey DragDrop_SnapKeyFramePropertyKey =
			DependencyProperty.RegisterReadOnly( "DragDrop_SnapKeyFrame", typeof( IAnimationSelectableItem ), typeof( AnimationItemsControl ),
			 new FrameworkPropertyMetadata( null, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback( On_DragDrop_SnapKeyFrame_Changed ) ) );

		public static readonly DependencyProperty DragDrop_SnapKeyFrameProperty = DragDrop_SnapKeyFramePropertyKey.DependencyProperty;

		/// <summary>
		/// Key frame that the dragged item currently snaps to, or null; written only from
		/// OnMouseMove and StopDragDrop.
		/// </summary>
		public IAnimationSelectableItem DragDrop_SnapKeyFrame {
			get { return (IAnimationSelectableItem)GetValue( DragDrop_SnapKeyFrameProperty ); }
			private set { SetValue( DragDrop_SnapKeyFramePropertyKey, value ); }
		}

		/// <summary>
		/// Keeps exactly one item flagged IsUsedForSnap: the old target is unflagged before the new
		/// one is flagged, then the snap line set is rebuilt.
		/// </summary>
		static void On_DragDrop_SnapKeyFrame_Changed( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			AnimationItemsControl ctrl = d as AnimationItemsControl;

			if ( null == ctrl ) {
				return;
			}

			// remove snap
			IAnimationSelectableItem oldItem = e.OldValue as IAnimationSelectableItem;
			// The IsUsedForSnap checks avoid writing a flag that already has the wanted value.
			if ( null != oldItem && oldItem.IsUsedForSnap ) {
				oldItem.IsUsedForSnap = false;
			}

			// set snap
			IAnimationSelectableItem newItem = e.NewValue as IAnimationSelectableItem;
			if ( null != newItem && !newItem.IsUsedForSnap ) {
				newItem.IsUsedForSnap = true;
			}

			// Runs after the flags are updated, so the snap lines always match the current snap
			// target.
			ctrl.Update_SnapHorizontalPostionsSet();
		}

		// -------------------------------------------------
		public static readonly DependencyProperty IsAnimationPlayingProperty =
			DependencyProperty.Register( "IsAnimationPlaying", typeof( bool ), typeof( AnimationItemsControl ),
			new FrameworkPropertyMetadata( false, FrameworkPropertyMetadataOptions.None ) );

		/// <summary>
		/// Playback flag for the template to bind to; the control's own logic does not read it.
		/// </summary>
		public bool IsAnimationPlaying {
			get { return (bool)GetValue( IsAnimationPlayingProperty ); }
			set { SetValue( IsAnimationPlayingProperty, value ); }
		}

		// -------------------------------------------------

		#endregion // Dependency Properties

		#region Private methods

		private IAnimationSelectableItem DragDropItem {
			// Item being dragged; setting it also rebuilds m_DragItemKeyFramesSet, the key frames
			// that move with it, which SnapToPropertyTrackKeyFrame both snaps from and excludes as
			// targets.
			get { return m_DragDropItem; }
			set {
				m_DragDropItem = value;

				// Clearing first means a null or undraggable item leaves an empty set instead of
				// key frames from the previous drag.
				m_DragItemKeyFramesSet.Clear();

				if ( null != m_DragDropItem ) {

					AnimationKeyFrame_ViewModel kfwm = m_DragDropItem as AnimationKeyFrame_ViewModel;
					if ( null != kfwm ) {
						// Key frame

						m_DragItemKeyFramesSet.Add( kfwm );
					}
					else {
						// A rect drags all key frames of the united rects it belongs to, so every
						// one of them takes part in snapping.
						AnimationPropChangingRect_ViewModel rectvm = m_DragDropItem as AnimationPropChangingRect_ViewModel;
						if ( null != rectvm ) {

							// Prop changing rect
							List<AnimationKeyFrame_ViewModel> l = rectvm.GetUnitedRectsKeyFrames();
							// Null entries are skipped so the set only holds real key frames.
							if ( null != l && l.Count > 0 ) {
								foreach ( AnimationKeyFrame_ViewModel kvm in l ) {
									if ( null != kvm ) {
										m_DragItemKeyFramesSet.Add( kvm );
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Holds the one hovered item and keeps its IsMouseHover flag in step, clearing the old one
		/// before setting the new one.
		/// </summary>
		private IAnimationSelectableItem MouseHoverItem {
			get { return m_MouseHoverItem; }
			set {
				// Changes happen only when the item changes, so the frequent OnMouseMove calls do
				// not rewrite the flags on every move.
				if ( value != m_MouseHoverItem ) {

					if ( null != m_MouseHoverItem ) {
						m_MouseHoverItem.IsMouseHover = false;
					}

					m_MouseHoverItem = value;

					if ( null != m_MouseHoverItem ) {
						m_MouseHoverItem.IsMouseHover = true;
					}
				}
			}
		}

		/// <summary>
		/// Holds the tree item under the cursor and mirrors that into
		/// IsMouseDirectlyOver_InclInAnim on its view model, clearing the previous item's flag
		/// first.
		/// </summary>
		private TreeViewItem MouseDirectlyOver_TreeViewItem {
			get { return m_MouseDirectlyOver_TreeViewItem; }
			set {
				// Items whose DataContext is not an AnimationTreeNodeViewModel are stored but get
				// no flag.
				if ( value != m_MouseDirectlyOver_TreeViewItem ) {
					if ( null != m_MouseDirectlyOver_TreeViewItem ) {
						AnimationTreeNodeViewModel atvm = m_MouseDirectlyOver_TreeViewItem.DataContext as AnimationTreeNodeViewModel;
						if ( null != atvm ) {
							if ( atvm.IsMouseDirectlyOver_InclInAnim ) {
								atvm.IsMouseDirectlyOver_InclInAnim = false;
							}
						}
					}

					m_MouseDirectlyOver_TreeViewItem = value;

					if ( null != m_MouseDirectlyOver_TreeViewItem ) {
						AnimationTreeNodeViewModel atvm = m_MouseDirectlyOver_TreeViewItem.DataContext as AnimationTreeNodeViewModel;
						if ( null != atvm ) {
							if ( !atvm.IsMouseDirectlyOver_InclInAnim ) {
								atvm.IsMouseDirectlyOver_InclInAnim = true;
							}
						}
					}
				}
			}
		}

		#endregion // Private methods

		#region Public Override Methods

		/// <summary>
		/// The player slider is looked up here rather than in Loaded so its MouseMove handler is
		/// hooked as soon as the template is applied.
		/// </summary>
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();

			// Hooking MouseMove lets a held left button scrub the playhead to the cursor position.
			m_player_Sider = GetTemplateChild( PART_AnimationPlayerSlider ) as Slider;

			if ( null != m_player_Sider ) {
				m_player_Sider.MouseMove += player_Sider_MouseMove;
			}

			// Gives PropertyTracksWidth a first value; before Loaded the track scroll viewer is
			// still null, so this yields a width of 0 and a snap area of 0.
			UpdateTracksWidth();
		}

		#endregion // Public Override Methods

		#region Event handlers

		/// <summary>
		/// Resolves the remaining template parts and hooks their events; every later sync and drag
		/// routine depends on these fields.
		/// </summary>
		void AnimationItemsControl_Loaded( object sender, RoutedEventArgs e ) {

			// The slider and track scroll viewers are template parts, but the two tree scroll
			// viewers sit inside the tree views' own templates.
			m_slider_ScrollViewer = GetTemplateChild( PART_Slider_ScrollViewer ) as ScrollViewer;
			m_propTrack_ScrollViewer = GetTemplateChild( PART_PropTrack_ScrollViewer ) as ScrollViewer;

			// Vertical scrolling of these two trees must follow the property tracks, so their
			// inner ScrollViewers are needed rather than the TreeViews.
			m_removeBtn_TreeScrollViewer = GetTreeScrollViewer( GetTemplateChild( PART_RemoveBtn_TreeView ) as TreeView );
			m_displayName_TreeScrollViewer = GetTreeScrollViewer( GetTemplateChild( PART_DisplayName_TreeView ) as TreeView );

			m_ContentGrid = GetTemplateChild( PART_ContentGrid ) as Grid;

			m_PropTracks_TreeView = GetTemplateChild( PART_PropTracks_TreeView ) as TreeView;

			// Row 1 of the content grid gives the height all scroll viewers are fitted to, so its
			// load and size changes resync the heights.
			if ( null != m_ContentGrid ) {
				m_ContentGrid.Loaded += contentGrid_Loaded;
				m_ContentGrid.SizeChanged += contentGrid_SizeChanged;
			}

			// The track scroll viewer is the primary one: its scroll events drive every other
			// viewer, and its wheel handler adds zoom and horizontal scrolling.
			if ( null != m_propTrack_ScrollViewer ) {

				m_propTrack_ScrollViewer.PreviewMouseWheel += propTrack_ScrollViewer_PreviewMouseWheel;
				m_propTrack_ScrollViewer.ScrollChanged += propTrack_ScrollViewer_ScrollChanged;
				m_propTrack_ScrollViewer.Loaded += propTrack_ScrollViewer_Loaded;
				m_propTrack_ScrollViewer.SizeChanged += propTrack_ScrollViewer_SizeChanged;
			}

			if ( null != m_displayName_TreeScrollViewer ) {

				m_displayName_TreeScrollViewer.ScrollChanged += displayName_ScrollViewer_ScrollChanged;
				m_displayName_TreeScrollViewer.Loaded += displayName_ScrollViewer_Loaded;
				m_displayName_TreeScrollViewer.SizeChanged += displayName_ScrollViewer_SizeChanged;
			}

			if ( null != m_removeBtn_TreeScrollViewer ) {

				m_removeBtn_TreeScrollViewer.ScrollChanged += removeBtn_ScrollViewer_ScrollChanged;
			}

			if ( null != m_slider_ScrollViewer ) {

				m_slider_ScrollViewer.ScrollChanged += slider_ScrollViewer_ScrollChanged;
			}
		}

		/// <summary>
		/// Finds the inner ScrollViewer named TreeScrollViewer in a tree view's template; returns
		/// null for a null tree, a missing template, or a template without that name.
		/// </summary>
		private ScrollViewer GetTreeScrollViewer( TreeView treeView ) {
			if ( null == treeView ) {
				return null;
			}

			if ( null == treeView.Template ) {
				return null;
			}

			// FindName needs the tree view as templated parent, and the template must already be
			// applied, which holds once Loaded fires.
			return treeView.Template.FindName( "TreeScrollViewer", treeView ) as ScrollViewer;
		}

		private void contentGrid_SizeChanged( object sender, SizeChangedEventArgs e ) {
			SyncScrollViewersHeight();
		}

		private void contentGrid_Loaded( object sender, RoutedEventArgs e ) {
			SyncScrollViewersHeight();
		}

		/// <summary>
		/// Ctrl plus wheel zooms in steps of 0.25 and Shift plus wheel scrolls one line sideways;
		/// other wheel input falls through to normal vertical scrolling.
		/// </summary>
		void propTrack_ScrollViewer_PreviewMouseWheel( object sender, MouseWheelEventArgs e ) {

			// зум по ctrl+колеса мыши
			if ( Keyboard.Modifiers == ModifierKeys.Control ) {

				// Trace for zoom: with scale 1.5 the remainder is 0 and the ceiling is 1.5, so
				// wheel up gives 1.75 and wheel down gives 1.25.
				double val = PropertyTracksScale;

				// A non-zero remainder means the scale is off the 0.25 grid; with 1.3 the
				// remainder is 0.05.
				double delta = val % 0.25;
				// Rounds up to the grid, so 1.3 gives ceiling(5.2) * 0.25 = 1.5; an off-grid value
				// is moved to this value on wheel down and one step above it on wheel up.
				double closest = Math.Ceiling( val / 0.25 ) * 0.25;

				// Only a scale already on the grid is stepped down, since an off-grid value was
				// already changed by the rounding.
				if ( e.Delta > 0 ) {
					closest += 0.25;
				}
				else if ( Util.FEQ( delta, 0.0 ) ) {
					closest -= 0.25;
				}

				// Scale 1 minus a step would be 0.75, so the value is held at 1, matching the
				// coercion.
				if ( Util.FLT( closest, 1.0 ) ) {
					closest = 1.0;
				}

				// Setting the scale runs OnScaleChanged, which resizes the tracks and recomputes
				// ticks.
				PropertyTracksScale = closest;

				e.Handled = true;
			}

			// горизонтальная прокрутка по shift+колесо мыши
			else if ( Keyboard.Modifiers == ModifierKeys.Shift
				&& null != m_propTrack_ScrollViewer ) {
				// Wheel down (negative delta) scrolls right and wheel up scrolls left.
				if ( e.Delta < 0 ) {
					m_propTrack_ScrollViewer.LineRight();
				}
				else {
					m_propTrack_ScrollViewer.LineLeft();
				}

				e.Handled = true;
			}
		}

		/// <summary>
		/// Main sync point: a user scroll of the tracks is copied to the name and button trees and
		/// the slider, and heights, slider width and track width are refreshed.
		/// </summary>
		void propTrack_ScrollViewer_ScrollChanged( object sender, ScrollChangedEventArgs e ) {

			// A set flag means this event came from the control's own height or offset change; it
			// is cleared and the event dropped so the sync does not loop.
			if ( m_propTrack_IgnoreScrollChanged ) {
				m_propTrack_IgnoreScrollChanged = false;
				return;
			}

			// Heights go first because a change of the horizontal scrollbar's visibility alters
			// the viewport height that the other viewers must match.
			SyncScrollViewersHeight();
			SyncScrollViewersWidth();

			SyncScrollViewers_VertOffset( e.VerticalOffset );
			SyncScrollViewers_HorizOffset( e.HorizontalOffset );

			// A viewport change from a scrollbar appearing or disappearing changes the track width
			// and so the snap area.
			UpdateTracksWidth();
		}

		private void propTrack_ScrollViewer_Loaded( object sender, RoutedEventArgs e ) {
			SyncScrollViewersHeight();
			SyncScrollViewersWidth();
		}

		/// <summary>
		/// Resizing the tracks viewport changes track width and snap area as well as the heights
		/// and slider width.
		/// </summary>
		private void propTrack_ScrollViewer_SizeChanged( object sender, SizeChangedEventArgs e ) {
			SyncScrollViewersHeight();
			SyncScrollViewersWidth();

			UpdateTracksWidth();
		}

		/// <summary>
		/// A vertical scroll of the display name tree is copied to the other viewers; its
		/// horizontal offset is its own and is not shared.
		/// </summary>
		private void displayName_ScrollViewer_ScrollChanged( object sender, ScrollChangedEventArgs e ) {

			if ( m_displayName_IgnoreScrollChanged ) {
				m_displayName_IgnoreScrollChanged = false;
				return;
			}

			// Height is resynced first because this tree's horizontal scrollbar may have appeared,
			// which changes its viewport height.
			SyncScrollViewersHeight();
			SyncScrollViewers_VertOffset( e.VerticalOffset );
		}

		private void displayName_ScrollViewer_Loaded( object sender, RoutedEventArgs e ) {
			SyncScrollViewersHeight();
		}

		private void displayName_ScrollViewer_SizeChanged( object sender, SizeChangedEventArgs e ) {
			SyncScrollViewersHeight();
		}

		/// <summary>
		/// The remove button tree only shares its vertical offset.
		/// </summary>
		private void removeBtn_ScrollViewer_ScrollChanged( object sender, ScrollChangedEventArgs e ) {
			if ( m_removeBtn_IgnoreScrollChanged ) {
				m_removeBtn_IgnoreScrollChanged = false;
				return;
			}

			SyncScrollViewers_VertOffset( e.VerticalOffset );
		}

		/// <summary>
		/// Scrolling the slider strip sideways moves the tracks to the same horizontal offset.
		/// </summary>
		private void slider_ScrollViewer_ScrollChanged( object sender, ScrollChangedEventArgs e ) {
			if ( m_slider_IgnoreScrollChanged ) {
				m_slider_IgnoreScrollChanged = false;
				return;
			}

			// горизонтальная прокрутка
			if ( null != m_propTrack_ScrollViewer
				&& Util.FNE( m_propTrack_ScrollViewer.HorizontalOffset, e.HorizontalOffset ) ) {
				// No ignore flag is set, so the tracks' own ScrollChanged runs the full sync; the
				// slider then already has the same offset, so nothing is scrolled back.
				m_propTrack_ScrollViewer.ScrollToHorizontalOffset( e.HorizontalOffset );
			}
		}

		/// <summary>
		/// Scrubs the playhead while the left button is held on the slider, except during an
		/// element drag, where the track logic owns the mouse.
		/// </summary>
		private void player_Sider_MouseMove( object sender, MouseEventArgs e ) {

			Slider s = sender as Slider;
			if ( null == s ) {
				return;
			}

			// Disabled during an element drag so a captured drag does not also move the playhead.
			if ( e.LeftButton == MouseButtonState.Pressed && !IsDraggingElement ) {

				System.Windows.Point pos = e.GetPosition( s );

				// Example: x = 150 on a 600 px slider is ratio 0.25, and with a 0..40 s range this
				// becomes 10.0 s after rounding.
				double ratio = pos.X / s.ActualWidth;

				double val;

				// Positions left of the slider or beyond its width give a ratio outside 0..1,
				// which CalcSecondsFromRatio rejects, so the value is left unchanged.
				if ( CalcSecondsFromRatio( ratio, true, out val ) ) {
					s.Value = val;
				}
			}
		}

		#endregion // Event handlers

		#region Synk various scroll viewers

		/// <summary>
		/// Fits the three tree and track viewers to row 1 of the content grid so their rows line
		/// up, allowing for horizontal scrollbars that shrink some viewports.
		/// </summary>
		private void SyncScrollViewersHeight() {

			if ( null == m_ContentGrid ) {
				AnimationApp.Logger.LogError( "ContentGrid is null." );
				return;
			}

			if ( null == m_ContentGrid.RowDefinitions ) {
				AnimationApp.Logger.LogError( "ContentGrid.RowDefinitions is null." );
				return;
			}

			// The layout is expected to have exactly two rows with the scrolling content in row 1;
			// any other layout only logs an error.
			if ( 2 != m_ContentGrid.RowDefinitions.Count ) {
				AnimationApp.Logger.LogError( "ContentGrid.RowDefinitions.Count is not 2." );
				return;
			}

			// Row 1 hosts the scroll viewers, and its actual height is the space they share.
			RowDefinition rd = m_ContentGrid.RowDefinitions[1];

			if ( null == rd ) {
				AnimationApp.Logger.LogError( "ContentGrid.RowDefinitions[1] is null." );
				return;
			}

			// Before the first layout pass the row height is 0, so nothing is resized.
			double requiredHeight = rd.ActualHeight;
			if ( Util.FLE( requiredHeight, 0.0 ) ) {
				return;
			}

			// Example: row height 400 and the tracks show a horizontal scrollbar with viewport
			// 383, so resultHeight becomes 383.
			double resultHeight = requiredHeight;
			bool bDisplayName_HorizScrollBarVisible = false;
			bool bTracks_HorizScrollBarVisible = false;

			// A viewer with a horizontal scrollbar has less room for rows; the smallest such
			// viewport height is the shared row area.
			if ( null != m_displayName_TreeScrollViewer
				&& Visibility.Visible == m_displayName_TreeScrollViewer.ComputedHorizontalScrollBarVisibility ) {
				bDisplayName_HorizScrollBarVisible = true;
				if ( Util.FLT( m_displayName_TreeScrollViewer.ViewportHeight, resultHeight ) ) {
					resultHeight = m_displayName_TreeScrollViewer.ViewportHeight;
				}
			}

			if ( null != m_propTrack_ScrollViewer
				&& Visibility.Visible == m_propTrack_ScrollViewer.ComputedHorizontalScrollBarVisibility ) {
				bTracks_HorizScrollBarVisible = true;
				if ( Util.FLT( m_propTrack_ScrollViewer.ViewportHeight, resultHeight ) ) {
					resultHeight = m_propTrack_ScrollViewer.ViewportHeight;
				}
			}

			// The remove button tree is set to the shared row area (383 in the example), so its
			// rows end where the others' viewports end.
			if ( null != m_removeBtn_TreeScrollViewer
				&& Util.FNE( m_removeBtn_TreeScrollViewer.Height, resultHeight ) ) {
				// The flag is set before the height changes so the ScrollChanged that follows is
				// swallowed; it is consumed by the next ScrollChanged of that viewer whatever its
				// cause.
				m_removeBtn_IgnoreScrollChanged = true;
				m_removeBtn_TreeScrollViewer.Height = resultHeight;
				// UpdateLayout applies the new height straight away instead of on a later layout
				// pass.
				m_removeBtn_TreeScrollViewer.UpdateLayout();
			}

			// A viewer with its own horizontal scrollbar keeps the full row height (400), because
			// its scrollbar takes the difference; without one it gets the reduced height (383).
			if ( null != m_displayName_TreeScrollViewer ) {
				// A NaN Height means the viewer was never sized explicitly, so it is always set on
				// the first run.
				if ( bDisplayName_HorizScrollBarVisible ) {
					if ( double.IsNaN( m_displayName_TreeScrollViewer.Height )
						|| Util.FNE( m_displayName_TreeScrollViewer.Height, requiredHeight ) ) {
						m_displayName_IgnoreScrollChanged = true;
						m_displayName_TreeScrollViewer.Height = requiredHeight;
						m_displayName_TreeScrollViewer.UpdateLayout();
					}
				}
				else {
					if ( double.IsNaN( m_displayName_TreeScrollViewer.Height )
						|| Util.FNE( m_displayName_TreeScrollViewer.Height, resultHeight ) ) {
						m_displayName_IgnoreScrollChanged = true;
						m_displayName_TreeScrollViewer.Height = resultHeight;
						m_displayName_TreeScrollViewer.UpdateLayout();
					}
				}
			}

			// The track viewer follows the same rule: full row height when it shows a horizontal
			// scrollbar, the shared row area otherwise.
			if ( null != m_propTrack_ScrollViewer ) {
				if ( bTracks_HorizScrollBarVisible ) {
					if ( double.IsNaN( m_propTrack_ScrollViewer.Height )
						|| Util.FNE( m_propTrack_ScrollViewer.Height, requiredHeight ) ) {
						m_propTrack_IgnoreScrollChanged = true;
						m_propTrack_ScrollViewer.Height = requiredHeight;
						m_propTrack_ScrollViewer.UpdateLayout();
					}
				}
				else {
					if ( double.IsNaN( m_propTrack_ScrollViewer.Height )
						|| Util.FNE( m_propTrack_ScrollViewer.Height, resultHeight ) ) {
						m_propTrack_IgnoreScrollChanged = true;
						m_propTrack_ScrollViewer.Height = resultHeight;
						m_propTrack_ScrollViewer.UpdateLayout();
					}
				}
			}
		}

		/// <summary>
		/// Sizes the slider strip to the tracks' viewport width so slider positions line up with
		/// track positions, and copies the horizontal offset.
		/// </summary>
		private void SyncScrollViewersWidth() {
			if ( null == m_propTrack_ScrollViewer ) {
				return;
			}

			// Skipped when widths already match; without the check, each track scroll would reset
			// the width and offset.
			if ( null != m_slider_ScrollViewer
				&& Util.FNE( m_slider_ScrollViewer.Width, m_propTrack_ScrollViewer.ViewportWidth ) ) {
				// ViewportWidth leaves out the vertical scrollbar, so the slider does not reach
				// over it.
				m_slider_ScrollViewer.Width = m_propTrack_ScrollViewer.ViewportWidth;
				m_slider_ScrollViewer.ScrollToHorizontalOffset( m_propTrack_ScrollViewer.HorizontalOffset );
			}
		}

		/// <summary>
		/// Copies one vertical offset to the three viewers that have rows, raising each viewer's
		/// ignore flag only when it actually scrolls.
		/// </summary>
		private void SyncScrollViewers_VertOffset( double vertOffset ) {

			// displayName ScrollViewer
			if ( null != m_displayName_TreeScrollViewer
				&& Util.FNE( m_displayName_TreeScrollViewer.VerticalOffset, vertOffset ) ) {
				m_displayName_IgnoreScrollChanged = true;
				m_displayName_TreeScrollViewer.ScrollToVerticalOffset( vertOffset );
			}

			// removeBtn ScrollViewer
			if ( null != m_removeBtn_TreeScrollViewer
				&& Util.FNE( m_removeBtn_TreeScrollViewer.VerticalOffset, vertOffset ) ) {
				m_removeBtn_IgnoreScrollChanged = true;
				m_removeBtn_TreeScrollViewer.ScrollToVerticalOffset( vertOffset );
			}

			// propTrack ScrollViewer
			if ( null != m_propTrack_ScrollViewer
				&& Util.FNE( m_propTrack_ScrollViewer.VerticalOffset, vertOffset ) ) {
				m_propTrack_IgnoreScrollChanged = true;
				m_propTrack_ScrollViewer.ScrollToVerticalOffset( vertOffset );
			}
		}

		/// <summary>
		/// Copies one horizontal offset to the tracks and the slider strip; the name and button
		/// trees are not included, so their horizontal scroll stays independent.
		/// </summary>
		private void SyncScrollViewers_HorizOffset( double horizOffset ) {

			// propTrack ScrollViewer
			if ( null != m_propTrack_ScrollViewer
				&& Util.FNE( m_propTrack_ScrollViewer.HorizontalOffset, horizOffset ) ) {
				m_propTrack_IgnoreScrollChanged = true;
				m_propTrack_ScrollViewer.ScrollToHorizontalOffset( horizOffset );
			}

			// slider ScrollViewer
			if ( null != m_slider_ScrollViewer
				&& Util.FNE( m_slider_ScrollViewer.HorizontalOffset, horizOffset ) ) {
				m_slider_IgnoreScrollChanged = true;
				m_slider_ScrollViewer.ScrollToHorizontalOffset( horizOffset );
			}
		}

		#endregion // Synk various scroll viewers

		#region DisplayName ColumnWidth

		/// <summary>
		/// Returns the actual width of the display name column; false and 0 when the grid or the
		/// column cannot be found.
		/// </summary>
		public bool Get_DisplayName_ColumnWidth( out double displayName_ColumnWidth ) {

			displayName_ColumnWidth = 0;

			ColumnDefinition cd = Get_DisplayName_ColumnDef();
			if ( null == cd ) {
				return false;
			}

			displayName_ColumnWidth = cd.ActualWidth;

			return true;
		}

		/// <summary>
		/// Sets the display name column to a fixed pixel width, raised to the column's MinWidth
		/// when needed.
		/// </summary>
		public bool Set_DisplayName_ColumnWidth( double displayName_ColumnWidth ) {

			ColumnDefinition cd = Get_DisplayName_ColumnDef();
			if ( null == cd ) {
				return false;
			}

			// Example: MinWidth 50 and a request of 30 sets 50; a NaN or infinite MinWidth is
			// ignored.
			if ( !double.IsNaN( cd.MinWidth )
				&& !double.IsInfinity( cd.MinWidth )
				&& Util.FGT( cd.MinWidth, displayName_ColumnWidth ) ) {
				displayName_ColumnWidth = cd.MinWidth;
			}

			cd.Width = new GridLength( displayName_ColumnWidth );

			return true;
		}

		/// <summary>
		/// Returns column 1 of the content grid, which is assumed to hold the display names, and
		/// logs and returns null when the grid does not have exactly four columns.
		/// </summary>
		private ColumnDefinition Get_DisplayName_ColumnDef() {
			if ( null == m_ContentGrid ) {

				AnimationApp.Logger.LogError( "ContentGrid is null." );
				return null;
			}

			if ( null == m_ContentGrid.ColumnDefinitions ) {

				AnimationApp.Logger.LogError( "ContentGrid.ColumnDefinitions is null." );
				return null;
			}

			// Any other column count means the template does not match the layout this index
			// assumes.
			if ( 4 != m_ContentGrid.ColumnDefinitions.Count ) {

				AnimationApp.Logger.LogError( "ContentGrid.ColumnDefinitions.Count is not 4." );
				return null;
			}

			// A column from the collection is not null in practice, but the check logs if it is
			// and still returns that null.
			ColumnDefinition rc = m_ContentGrid.ColumnDefinitions[1];

			if ( null == rc ) {

				AnimationApp.Logger.LogError( "ContentGrid.ColumnDefinitions[1] is null." );
			}

			return rc;

		}

		#endregion // DisplayName ColumnWidth

		#region Mouse managing

		/// <summary>
		/// Clears both hover states so no tree item or track item stays highlighted after the
		/// cursor leaves the control.
		/// </summary>
		protected override void OnMouseLeave( MouseEventArgs e ) {
			base.OnMouseLeave( e );

			MouseDirectlyOver_TreeViewItem = null;

			MouseHoverItem = null;
		}

		/// <summary>
		/// Per move: updates the tree item hover, re-runs the hit test, handles auto-scroll and
		/// dragging while the left button is held, and then picks the hovered track item.
		/// </summary>
		protected override void OnMouseMove( MouseEventArgs e ) {

			// detect TreeViewItem mouse directly over hovering
			Point posAnimControl = e.GetPosition( this );
			// The hit element is usually a child inside the tree item's template, so its nearest
			// TreeViewItem ancestor is used.
			System.Windows.Controls.TreeViewItem treeViewItem = null;
			System.Windows.IInputElement iElement = this.InputHitTest( posAnimControl );

			if ( iElement is System.Windows.Controls.TreeViewItem ) {
				treeViewItem = iElement as TreeViewItem;
			}
			else if ( null != iElement ) {
				DependencyObject d = iElement as DependencyObject;

				if ( null != d ) {
					treeViewItem = d.FindVisualParent<System.Windows.Controls.TreeViewItem>();
				}
			}

			// May be null when the cursor is not over any tree item, which clears the previous
			// item's hover flag.
			MouseDirectlyOver_TreeViewItem = treeViewItem;


			// The list is refilled on every move, and Calc_DragDropTime below reads it to snap to
			// items under the cursor, so this hit test must come before the drag code.
			m_hitResults_VisualsList.Clear();

			// The filter skips the playhead line and snap line controls, and the result callback
			// keeps only key frame and rect visuals.
			System.Windows.Media.VisualTreeHelper.HitTest( this, new HitTestFilterCallback( HitTestFilter ),
				new HitTestResultCallback( DrawingVisuals_HitTestResult ), new System.Windows.Media.PointHitTestParameters( posAnimControl ) );

			// Auto-scroll and dragging only happen while the left button is held.
			if ( MouseButtonState.Pressed == e.LeftButton ) {

				// auto scroll of the property tracks while dragging
				if ( IsDraggingElement
					&& null != DragDropItem
					&& Util.FGT( PropertyTracksScale, 1.0 )
					&& null != m_propTrack_ScrollViewer ) {

					// Auto-scroll only applies when zoomed past 1, since only then is there hidden
					// track area to scroll to.
					bool bTimerEnabled = false;
					if ( null != m_TracksHorizScroll_Timer ) {
						bTimerEnabled = m_TracksHorizScroll_Timer.IsEnabled;
					}

					// Position relative to the track viewer, so the distance to its left and right
					// edges can be tested.
					double propTracksScrollViewer_MousePos_X = e.GetPosition( m_propTrack_ScrollViewer ).X;

					// A running timer keeps scrolling on its own ticks; a move only stops it once
					// the cursor leaves the viewer or moves out of the edge bands.
					if ( bTimerEnabled ) {
						bool bStopTimer = !m_propTrack_ScrollViewer.IsMouseOver;
						if ( !bStopTimer ) {
							bStopTimer = eScrollDirection.None == Get_PropTracks_AutoScrollDirection( propTracksScrollViewer_MousePos_X );
						}

						if ( bStopTimer && null != m_TracksHorizScroll_Timer ) {
							m_TracksHorizScroll_Timer.Stop();
						}
					}
					else {
						// With no timer running, one scroll step happens at once, and the timer
						// starts only if that step actually scrolled.
						eScrollDirection horizScrollDirection = Get_PropTracks_AutoScrollDirection( propTracksScrollViewer_MousePos_X );

						if ( HorizAutoScrollPropTracks( horizScrollDirection ) && null != m_TracksHorizScroll_Timer ) {
							m_TracksHorizScroll_Timer.Start();
						}
					}
				}

				// A drag needs a draggable item and a valid press time; a press outside the 0..1
				// range of a track leaves the begin time unset, so no drag can start from it.
				if ( null != DragDropItem && m_Is_DragDropBeginTime_Init ) {

					AnimationKeyFrame_ViewModel snapKeyFrameVM = null;

					// Moves over anything other than a property track do not drag, and
					// DragDrop_SnapKeyFrame is then cleared below.
					PropertyTrackControl propTrackControl = Get_PropertyTrackControl( e.OriginalSource );

					if ( null != propTrackControl ) {

						// The drag starts only once the cursor has moved past the system drag
						// distance in either axis, so a plain click selects without dragging.
						if ( !IsDraggingElement ) {
							// The distance is measured in control coordinates from the point
							// stored on button down.
							Vector diff = m_DragDrop_StartPoint - posAnimControl;

							if ( Math.Abs( diff.X ) > SystemParameters.MinimumHorizontalDragDistance
								|| Math.Abs( diff.Y ) > SystemParameters.MinimumVerticalDragDistance ) {
								// Setting the flag before capture means later moves take the drag
								// path straight away.
								IsDraggingElement = true;
								// SubTree capture keeps moves and the release coming to this
								// control even when the cursor leaves it, so the drag can finish
								// or be cancelled.
								Mouse.Capture( this, CaptureMode.SubTree );
								// BeginDrag gets the time under the original press, not the time
								// where the threshold was crossed, so drag offsets are measured
								// from the press.
								DragDropItem.BeginDrag( m_DragDropBeginTime );
							}
						}

						// Runs on the same move that started the drag as well as on later ones.
						if ( IsDraggingElement ) {
							Point posTrack = e.GetPosition( propTrackControl );
							// Ratio along the track, so 0 is the range start and 1 its end, before
							// any scroll or zoom.
							double ratio = posTrack.X / propTrackControl.ActualWidth;

							double cursorSeconds;
							// No rounding here, so the drag follows the cursor and snapping alone
							// decides exact times.
							if ( CalcSecondsFromRatio( ratio, false, out cursorSeconds ) ) {

								// Snapping may replace the cursor time and reports the key frame
								// it snapped to, or null.
								TimeSpan dragTime = Calc_DragDropTime( cursorSeconds, propTrackControl, out snapKeyFrameVM );

								// Drag may change or clear the snap target through ref; a result
								// that is not a key frame view model becomes null.
								IAnimationSelectableItem snapItem = snapKeyFrameVM;
								DragDropItem.Drag( dragTime, ref snapItem );
								snapKeyFrameVM = snapItem as AnimationKeyFrame_ViewModel;
							}
						}
					}

					// Written on every drag-path move, so the snap lines follow the current target
					// and disappear when there is none.
					DragDrop_SnapKeyFrame = snapKeyFrameVM;
				}
			}

			// mouse hover item
			IAnimationSelectableItem hoverItem = null;

			// The first hit is the topmost visual, since WPF hit testing reports results from
			// front to back.
			if ( null != m_hitResults_VisualsList && m_hitResults_VisualsList.Count > 0 ) {
				hoverItem = Get_VisualSelectableItem( m_hitResults_VisualsList[0] );
			}

			// the dragged item and the items united with it are not highlighted
			if ( null != hoverItem
				&& IsDraggingElement
				&& null != DragDropItem
				&& ReferenceEquals( hoverItem.ObjectPropertyID, DragDropItem.ObjectPropertyID ) ) {

				// The dragged item itself is never highlighted as hover.
				if ( hoverItem == DragDropItem ) {
					hoverItem = null;
				}
				else {
					// For other items on the same property, the index ranges of the dragged and
					// hovered groups are compared so any item from the moving group is not
					// highlighted.
					int dragStartIndex;
					int dragEndIndex;
					Get_UnitedRectsIndexRange( DragDropItem, out dragStartIndex, out dragEndIndex );

					// Negative indices mean the range is unknown, and then the hover is kept.
					if ( dragStartIndex >= 0 && dragEndIndex >= dragStartIndex ) {
						int hoverStartIndex;
						int hoverEndIndex;
						Get_UnitedRectsIndexRange( hoverItem, out hoverStartIndex, out hoverEndIndex );

						if ( hoverStartIndex >= 0 && hoverEndIndex >= hoverStartIndex ) {
							// Example: drag range 2..4 and hover range 3..5 overlap because 3 lies
							// in 2..4; hover range 1..2 overlaps through the second test because 2
							// lies in 1..2; hover range 5..6 is kept.
							if ( dragStartIndex <= hoverStartIndex && hoverStartIndex <= dragEndIndex ) {
								hoverItem = null;
							}
							else if ( hoverStartIndex <= dragStartIndex && dragStartIndex <= hoverEndIndex ) {
								hoverItem = null;
							}
						}
					}
				}
			}

			// May be null, which clears the previous item's hover flag.
			MouseHoverItem = hoverItem;
		}

		/// <summary>
		/// Gives the united-rect index range an item belongs to: a key frame uses its first
		/// dependent rect's range, falling back to its own index for both ends; a rect uses its own
		/// range; anything else yields -1, -1.
		/// </summary>
		private static void Get_UnitedRectsIndexRange( IAnimationSelectableItem item, out int startIndex, out int endIndex ) {

			startIndex = -1;
			endIndex = -1;

			// Only one of the two view model types can match, so the key frame branch returns
			// before the rect test.
			AnimationKeyFrame_ViewModel kfvm = item as AnimationKeyFrame_ViewModel;
			if ( null != kfvm ) {

				// The first dependent rect stands for the whole united group, since all its
				// members share the start and end indices.
				List<AnimationPropChangingRect_ViewModel> rectsList = kfvm.Get_DependedPropChangingRect();
				if ( null != rectsList && rectsList.Count > 0 ) {
					AnimationPropChangingRect_ViewModel firstRect = rectsList[0];
					if ( null != firstRect ) {
						startIndex = firstRect.UnitedRects_StartIndex;
						endIndex = firstRect.UnitedRects_EndIndex;
						return;
					}
				}

				// A key frame without rects is a one-element range, for example 7..7.
				startIndex = kfvm.KeyFrameIndex;
				endIndex = kfvm.KeyFrameIndex;
				return;
			}

			// Rect view models carry the group range directly.
			AnimationPropChangingRect_ViewModel rectvm = item as AnimationPropChangingRect_ViewModel;
			if ( null != rectvm ) {
				startIndex = rectvm.UnitedRects_StartIndex;
				endIndex = rectvm.UnitedRects_EndIndex;
			}
		}

		/// <summary>
		/// Maps a hit visual to its view model: KeyFrameVisual gives the key frame,
		/// PropChangingRectVisual gives the rect, any other visual gives null.
		/// </summary>
		private static IAnimationSelectableItem Get_VisualSelectableItem( DependencyObject visual ) {

			IAnimationSelectableItem item = null;

			KeyFrameVisual key_frame_visual = visual as KeyFrameVisual;
			if ( null != key_frame_visual ) {
				item = key_frame_visual.KeyFrameViewModel;
			}

			if ( null == item ) {
				PropChangingRectVisual prop_rect_visual = visual as PropChangingRectVisual;
				if ( null != prop_rect_visual ) {
					item = prop_rect_visual.PropChangingRectViewModel;
				}
			}

			return item;
		}

		/// <summary>
		/// Finds the property track under an event source, either the source itself or its nearest
		/// visual ancestor of that type; null when the source is not inside a track.
		/// </summary>
		private static PropertyTrackControl Get_PropertyTrackControl( object originalSource ) {

			PropertyTrackControl propTrackControl = originalSource as PropertyTrackControl;

			if ( null == propTrackControl ) {
				DependencyObject dpObj = originalSource as DependencyObject;
				if ( null != dpObj ) {
					propTrackControl = dpObj.FindVisualParent<PropertyTrackControl>();
				}
			}

			return propTrackControl;
		}

		/// <summary>
		/// Handles every left press in the control, handled or not: a press on a track stores the
		/// drag start, selects the hit item and moves the playhead; a press elsewhere keeps the
		/// selection but still prepares DragDropItem from it.
		/// </summary>
		private void On_MouseLeftButtonDown_Handler( object sender, RoutedEventArgs e ) {
			MouseButtonEventArgs me = e as MouseButtonEventArgs;

			if ( null == me ) {
				return;
			}

			// Drag and selection only happen when the press lands inside a property track.
			PropertyTrackControl propTrackControl = Get_PropertyTrackControl( e.OriginalSource );

			AnimationKeyFrame_ViewModel clickedKeyFrameVM = null;

			if ( null != propTrackControl ) {

				// Store Mouse Start Position
				Point pos = me.GetPosition( this );
				// Stored in control coordinates because OnMouseMove measures the drag distance in
				// the same space.
				m_DragDrop_StartPoint = pos;

				// Track width maps x to time; with a 0..60 s range, x = 300 on a 600 px track is
				// ratio 0.5, which is 30 s.
				Point posTrack = me.GetPosition( propTrackControl );
				double ratio = posTrack.X / propTrackControl.ActualWidth;

				// Reset first so a press outside the 0..1 ratio does not reuse the begin time of
				// an earlier press.
				m_Is_DragDropBeginTime_Init = false;

				double beginSeconds;
				// Unrounded, so drag offsets compare exactly with the cursor times computed during
				// the move.
				if ( CalcSecondsFromRatio( ratio, false, out beginSeconds ) ) {
					m_DragDropBeginTime = TimeSpan.FromSeconds( beginSeconds );
					m_Is_DragDropBeginTime_Init = true;
				}

				// The hit test is repeated at the press point because the list from the last move
				// may be stale.
				IAnimationSelectableItem item = null;
				m_hitResults_VisualsList.Clear();

				System.Windows.Media.VisualTreeHelper.HitTest( this, new HitTestFilterCallback( HitTestFilter ),
					new HitTestResultCallback( DrawingVisuals_HitTestResult ), new System.Windows.Media.PointHitTestParameters( pos ) );

				if ( null != m_hitResults_VisualsList && m_hitResults_VisualsList.Count > 0 ) {
					item = Get_VisualSelectableItem( m_hitResults_VisualsList[0] );
					clickedKeyFrameVM = item as AnimationKeyFrame_ViewModel;
				}

				// Empty track space sets the selection to null, which also prevents a drag.
				AnimationSelectedItem = item;
			}

			IAnimationSelectableItem dragDropItem = null;

			// Only items that report they can be dragged become the drag candidate; the setter
			// also collects the key frames that move with it.
			if ( null != AnimationSelectedItem && AnimationSelectedItem.IsItPossibleToDragDrop ) {
				dragDropItem = AnimationSelectedItem;
			}

			// Assigned even when null, which clears the previous drag item's key frame set.
			DragDropItem = dragDropItem;

			// move the player to the clicked key frame or to the clicked track position
			double playerRatio = -1.0;
			// -1 marks "no target", which the check below rejects, so presses outside tracks leave
			// the playhead alone.
			bool bApplyRounding = true;

			// A clicked key frame puts the playhead on its own normalized position without
			// rounding, so it lands exactly on the key.
			if ( null != clickedKeyFrameVM ) {
				playerRatio = clickedKeyFrameVM.KeyFramePosition;
				bApplyRounding = false;
			}
			else if ( null != propTrackControl ) {
				// A click on empty track space moves the playhead to the click, rounded to the
				// configured number of decimal places.
				Point posTrack = me.GetPosition( propTrackControl );
				playerRatio = posTrack.X / propTrackControl.ActualWidth;
			}

			double playerSeconds;
			// Positions outside 0..1 fail conversion, so the playhead stays put.
			if ( Util.FGE( playerRatio, 0.0 ) && CalcSecondsFromRatio( playerRatio, bApplyRounding, out playerSeconds ) ) {
				PlayerSliderValue_Seconds = playerSeconds;
			}
		}

		/// <summary>
		/// Finishes a drag on release: inside a track the item is dropped at the snapped time,
		/// outside any track the drag is cancelled, and all drag state is reset either way.
		/// </summary>
		protected override void OnMouseLeftButtonUp( MouseButtonEventArgs e ) {
			if ( IsDraggingElement ) {

				if ( null != DragDropItem ) {

					// The source decides where the drop lands; mouse capture still sends releases
					// outside the control here, and those have no track.
					PropertyTrackControl propTrackControl = Get_PropertyTrackControl( e.OriginalSource );

					if ( null != propTrackControl ) {

						Point pos = e.GetPosition( this );

						// The hit list is refilled at the release point so the drop snaps to what
						// is under the cursor now, as the last drag step did.
						m_hitResults_VisualsList.Clear();

						System.Windows.Media.VisualTreeHelper.HitTest( this, new HitTestFilterCallback( HitTestFilter ),
							new HitTestResultCallback( DrawingVisuals_HitTestResult ), new System.Windows.Media.PointHitTestParameters( pos ) );

						Point posTrack = e.GetPosition( propTrackControl );
						double ratio = posTrack.X / propTrackControl.ActualWidth;

						double cursorSeconds;
						if ( CalcSecondsFromRatio( ratio, false, out cursorSeconds ) ) {

							AnimationKeyFrame_ViewModel snapKeyFrameVM;
							TimeSpan dropTime = Calc_DragDropTime( cursorSeconds, propTrackControl, out snapKeyFrameVM );

							// A ratio outside 0..1 skips the drop without cancelling;
							// StopDragDrop(false) below still ends the drag.
							DragDropItem.Drop( dropTime );
						}
					}
					else {
						// Releasing outside any track tells the item to undo the drag.
						DragDropItem.DragDrop_Cancel();
					}
				}

				// No cancel here, since the item was already dropped or cancelled above.
				StopDragDrop( false );

				e.Handled = true;
			}
		}

		/// <summary>
		/// Resets all drag state: stops auto-scroll, clears the snap target, optionally cancels the
		/// item, drops the capture and clears the begin time. It can run twice in a row through the
		/// IsDraggingElement callback.
		/// </summary>
		private void StopDragDrop( bool bCancel ) {

			// Stopping the timer first keeps a late tick from scrolling after the drag has ended.
			if ( null != m_TracksHorizScroll_Timer && m_TracksHorizScroll_Timer.IsEnabled ) {
				m_TracksHorizScroll_Timer.Stop();
			}

			if ( null != DragDrop_SnapKeyFrame ) {
				DragDrop_SnapKeyFrame = null;
			}

			// Cancel comes before the item is cleared, because DragDrop_Cancel is called on that
			// item.
			if ( null != DragDropItem ) {

				if ( bCancel ) {
					DragDropItem.DragDrop_Cancel();
				}

				// Must be cleared before IsDraggingElement is set false, because that setter calls
				// StopDragDrop(true) again and would otherwise cancel a completed drop.
				DragDropItem = null;
			}

			// Guarded so the change callback only fires when the flag really changes.
			if ( IsDraggingElement ) {
				IsDraggingElement = false;
			}

			if ( m_Is_DragDropBeginTime_Init ) {
				m_Is_DragDropBeginTime_Init = false;
			}

			// Releases the SubTree capture taken when the drag started.
			if ( IsMouseCaptured ) {
				ReleaseMouseCapture();
			}

			// A zero begin time together with the cleared init flag means the next drag must start
			// from a new press.
			m_DragDropBeginTime = TimeSpan.Zero;
		}

		/// <summary>
		/// Escape during a drag cancels it and marks the key handled; other keys go to the base
		/// handler.
		/// </summary>
		protected override void OnKeyDown( KeyEventArgs e ) {
			if ( Key.Escape == e.Key && IsDraggingElement ) {
				e.Handled = true;
				StopDragDrop( true );
			}
			else {
				base.OnKeyDown( e );
			}
		}

		#endregion // Mouse managing

		#region Drag and Drop

		/// <summary>
		/// Turns a cursor time into the drag or drop time: a dragged key frame snaps to items under
		/// the cursor, and any other item shifts its key frames to the nearest track key frame
		/// within m_SnapArea_Seconds.
		/// </summary>
		private TimeSpan Calc_DragDropTime( double cursorSeconds, PropertyTrackControl propTrackControl, out AnimationKeyFrame_ViewModel snapKeyFrameVM ) {

			snapKeyFrameVM = null;

			TimeSpan dragDropTime = TimeSpan.FromSeconds( cursorSeconds );

			// The hit-test snap needs the hit list filled for the current point, which both
			// callers do beforehand.
			if ( DragDropItem is AnimationKeyFrame_ViewModel ) {

				// key frame snaps to the items under the mouse
				TimeSpan snapTime;
				if ( GetSnapTimeFromHitTestList( cursorSeconds, DragDropItem, out snapTime, out snapKeyFrameVM ) ) {
					dragDropTime = snapTime;
				}
			}
			else {

				// prop changing rect snaps by its key frames to the other key frames of the track
				double dragOffset_Seconds = cursorSeconds - m_DragDropBeginTime.TotalSeconds;

				// Example for a rect pressed at 5.0 s and now at 5.9 s: the offset is 0.9 s; if a
				// moving key at 2.0 s lands near a key at 3.0 s, the snapped offset is 1.0, giving
				// 6.0 s.
				double snapOffset_Seconds;
				// The rect's key frames are the test points, and the track's other key frames are
				// the targets.
				if ( SnapToPropertyTrackKeyFrame( dragOffset_Seconds, m_SnapArea_Seconds, m_DragItemKeyFramesSet, propTrackControl, out snapOffset_Seconds, out snapKeyFrameVM ) ) {
					// The snapped offset is added to the press time, so the item moves by a whole
					// snapped offset rather than to an absolute time.
					dragDropTime = TimeSpan.FromSeconds( m_DragDropBeginTime.TotalSeconds + snapOffset_Seconds );
				}
			}

			return dragDropTime;
		}

		/// <summary>
		/// Wraps a single excluded item in a set for the general overload.
		/// </summary>
		private bool GetSnapTimeFromHitTestList( double targetTimeSeconds, IAnimationSelectableItem excludeItem, out TimeSpan snapTime, out AnimationKeyFrame_ViewModel snapKeyFrameVM ) {

			HashSet<IAnimationSelectableItem> excludeItemsSet = new HashSet<IAnimationSelectableItem>();
			excludeItemsSet.Add( excludeItem );

			return GetSnapTimeFromHitTestList( targetTimeSeconds, excludeItemsSet, out snapTime, out snapKeyFrameVM );
		}

		/// <summary>
		/// Calls the general overload without a property to exclude.
		/// </summary>
		private bool GetSnapTimeFromHitTestList( double targetTimeSeconds, HashSet<IAnimationSelectableItem> excludeItemsSet, out TimeSpan snapTime, out AnimationKeyFrame_ViewModel snapKeyFrameVM ) {

			return GetSnapTimeFromHitTestList( targetTimeSeconds, excludeItemsSet, null, out snapTime, out snapKeyFrameVM );
		}

		/// <summary>
		/// Returns the snap time from the first usable hit item: items in the exclude set, rects
		/// attached to an excluded key frame and items on the excluded property are skipped. A
		/// single snap position is taken whatever its distance; with several, the one nearest the
		/// target time wins.
		/// </summary>
		private bool GetSnapTimeFromHitTestList( double targetTimeSeconds, HashSet<IAnimationSelectableItem> excludeItemsSet, ObjectPropertyID excludePropID,
			out TimeSpan snapTime, out AnimationKeyFrame_ViewModel snapKeyFrameVM ) {

			snapTime = TimeSpan.Zero;
			snapKeyFrameVM = null;

			if ( null == m_hitResults_VisualsList ) {
				return false;
			}

			// Goes through hits topmost first and returns on the first item that has snap
			// positions, so items deeper in the stack never count.
			foreach ( DrawingVisual visual in m_hitResults_VisualsList ) {

				if ( null == visual ) {
					continue;
				}

				IAnimationSelectableItem item = Get_VisualSelectableItem( visual );

				if ( null == item ) {
					continue;
				}

				// Skips the dragged item and also any rect that starts or ends at an excluded key
				// frame, so a key frame cannot snap to the rect that moves with it.
				if ( null != excludeItemsSet && excludeItemsSet.Count > 0 ) {

					if ( excludeItemsSet.Contains( item ) ) {
						continue;
					}

					AnimationPropChangingRect_ViewModel rectVM = item as AnimationPropChangingRect_ViewModel;
					if ( null != rectVM ) {

						AnimationKeyFrame_ViewModel startKeyFrameVM = rectVM.GetKeyFrameViewModel( true );
						if ( null != startKeyFrameVM && excludeItemsSet.Contains( startKeyFrameVM ) ) {
							continue;
						}

						AnimationKeyFrame_ViewModel endKeyFrameVM = rectVM.GetKeyFrameViewModel( false );
						if ( null != endKeyFrameVM && excludeItemsSet.Contains( endKeyFrameVM ) ) {
							continue;
						}
					}
				}

				// Compared by reference, so only the same property object is excluded.
				if ( null != excludePropID && ReferenceEquals( excludePropID, item.ObjectPropertyID ) ) {
					continue;
				}

				// An item with no snap positions is skipped and the next hit is tried.
				List<TimeSpan> snapList = item.GetSnapPositions();

				if ( null == snapList || snapList.Count == 0 ) {
					continue;
				}

				// key frames of the item by their times
				Dictionary<TimeSpan, AnimationKeyFrame_ViewModel> keyFramesDict = new Dictionary<TimeSpan, AnimationKeyFrame_ViewModel>();

				// Maps snap times to key frames so the chosen time can report which key frame was
				// hit; a rect supplies its start and end key frames.
				AnimationKeyFrame_ViewModel kfvm = item as AnimationKeyFrame_ViewModel;
				if ( null != kfvm ) {
					keyFramesDict.Add( kfvm.KeyFrameTime, kfvm );
				}
				else {
					AnimationPropChangingRect_ViewModel rectVM = item as AnimationPropChangingRect_ViewModel;
					if ( null != rectVM ) {

						AnimationKeyFrame_ViewModel startKeyFrameVM = rectVM.GetKeyFrameViewModel( true );
						if ( null != startKeyFrameVM ) {
							keyFramesDict.Add( startKeyFrameVM.KeyFrameTime, startKeyFrameVM );
						}

						AnimationKeyFrame_ViewModel endKeyFrameVM = rectVM.GetKeyFrameViewModel( false );
						if ( null != endKeyFrameVM ) {
							keyFramesDict.Add( endKeyFrameVM.KeyFrameTime, endKeyFrameVM );
						}
					}
				}

				// One snap position is returned at once with no distance check.
				if ( snapList.Count == 1 ) {
					snapTime = snapList[0];

					if ( keyFramesDict.ContainsKey( snapTime ) ) {
						snapKeyFrameVM = keyFramesDict[snapTime];
					}

					return true;
				}

				// Sorted by distance, so the first key is the smallest; with a target of 4.2 and
				// positions 3.0 and 5.0 the distances are 1.2 and 0.8, and 5.0 is chosen.
				SortedDictionary<double, TimeSpan> dictSnap = new SortedDictionary<double, TimeSpan>();

				foreach ( TimeSpan tsSnap in snapList ) {
					double abs_delta = Math.Abs( targetTimeSeconds - tsSnap.TotalSeconds );

					// On equal distances the position listed first is kept.
					if ( !dictSnap.ContainsKey( abs_delta ) ) {
						dictSnap[abs_delta] = tsSnap;
					}
				}

				// This cannot happen when snapList has entries, but it stops the search outright
				// instead of trying the next hit.
				if ( dictSnap.Keys.Count == 0 ) {
					return false;
				}

				// The catch turns any lookup failure into moving on to the next hit.
				try {
					// the closest snap position
					snapTime = dictSnap[dictSnap.Keys.FirstOrDefault()];

					if ( keyFramesDict.ContainsKey( snapTime ) ) {
						snapKeyFrameVM = keyFramesDict[snapTime];
					}

					return true;
				}
				catch {
				}
			}

			return false;
		}

		// m_DragItemKeyFramesSet - set of keyframes
		private bool SnapToPropertyTrackKeyFrame( double dragOffset_Seconds, double maxSnapDelta_Seconds, HashSet<AnimationKeyFrame_ViewModel> dragItemKeyFramesSet,
			PropertyTrackControl propertyTrackControl, out double snapOffset_Seconds, out AnimationKeyFrame_ViewModel snapKeyFrameVM ) {

			// Finds the smallest shift that puts one of the dragged key frames on one of the
			// track's other key frames: returns the snapped offset and that key frame, or false
			// when none is within maxSnapDelta_Seconds.
			snapOffset_Seconds = 0.0;
			snapKeyFrameVM = null;

			if ( null == dragItemKeyFramesSet ) {

				return false;
			}

			if ( dragItemKeyFramesSet.Count == 0 ) {

				return false;
			}

			if ( null == propertyTrackControl ) {

				return false;
			}

			// A negative snap distance disables snapping; 0 still allows exact matches.
			if ( Util.FLT( maxSnapDelta_Seconds, 0.0 ) ) {

				return false;
			}

			// The targets are all key frames on the track under the cursor.
			ObservableCollection<AnimationKeyFrame_ViewModel> propControlAnimationKeyFrames = propertyTrackControl.KeyFramesCollection;

			if ( null == propControlAnimationKeyFrames || propControlAnimationKeyFrames.Count == 0 ) {

				return false;
			}

			// The set starts with every key frame on the track; the moving ones are removed below
			// so they never snap to themselves.
			HashSet<AnimationKeyFrame_ViewModel> keyFrameList = new HashSet<AnimationKeyFrame_ViewModel>();

			// заполняем фикс. множество всех ключей анимации канала свойства
			foreach ( AnimationKeyFrame_ViewModel kfvm in propControlAnimationKeyFrames ) {
				if ( null != kfvm ) {
					keyFrameList.Add( kfvm );
				}
			}

			// будем сравнивать с множеством ключей анимации нового перемещаемого канала свойства, для этого заполним и будем его редактировать
			List<TimeSpan> testKeyFrameList = new List<TimeSpan>();

			// Each moving key frame's snap times become test times, and the key frame itself is
			// removed from the targets.
			foreach ( AnimationKeyFrame_ViewModel kfvm in dragItemKeyFramesSet ) {
				if ( null != kfvm ) {

					if ( keyFrameList.Contains( kfvm ) ) {
						keyFrameList.Remove( kfvm );
					}

					List<TimeSpan> snapList = kfvm.GetSnapPositions();

					if ( null != snapList && snapList.Count > 0 ) {
						testKeyFrameList.AddRange( snapList );
					}
				}
			}

			if ( null == testKeyFrameList || testKeyFrameList.Count == 0 ) {

				return false;
			}

			// dictSnap maps distance to signed correction and dictKeyFrame maps distance to
			// target; the sorted key order makes the nearest match easy to take.
			SortedDictionary<double, double> dictSnap = new SortedDictionary<double, double>();
			Dictionary<double, AnimationKeyFrame_ViewModel> dictKeyFrame = new Dictionary<double, AnimationKeyFrame_ViewModel>();

			// Each test time is moved by the drag offset and compared with every target snap time,
			// so the work is test times times target times.
			foreach ( TimeSpan tsTestTime in testKeyFrameList ) {

				double testTime = tsTestTime.TotalSeconds;
				// Example: a key at 2.0 s dragged by 0.9 s is tested at 2.9 s.
				testTime += dragOffset_Seconds;

				// With a target at 3.0 s the correction is +0.1; with a snap area of 0.2 s it is
				// accepted.
				foreach ( AnimationKeyFrame_ViewModel animKfvm in keyFrameList ) {
					if ( null != animKfvm ) {

						List<TimeSpan> currList = animKfvm.GetSnapPositions();

						if ( null != currList && currList.Count > 0 ) {

							foreach ( TimeSpan tsTimeItem in currList ) {

								double keyTime = tsTimeItem.TotalSeconds;

								double delta = keyTime - testTime;
                                double abs_delta = Math.Abs( delta );

								// An exact match keeps the drag offset as it is and ends the
								// search right away.
								if ( Util.FEQ( abs_delta, 0.0 ) ) {

									// прилипание происходит один к одному, мы можем вернуть прямо сейчас
									snapOffset_Seconds = dragOffset_Seconds;
									snapKeyFrameVM = animKfvm;

									return true;
								}
								else if ( !Util.FGT( abs_delta, maxSnapDelta_Seconds ) ) {

									// The first target found at a given distance wins; later ones
									// at the same distance are ignored.
									if ( !dictSnap.ContainsKey( abs_delta ) ) {

										dictSnap[abs_delta] = delta;
										dictKeyFrame[abs_delta] = animKfvm;
									}
								}
							}
						}
					}
				}
			}

			// No target within the snap distance means no snap.
			if ( dictSnap.Keys.Count == 0 ) {

				return false;
			}      

			try {
				// возвращаем самый минимальный сдвиг из множества прилипаний
				double delta = dictSnap.Keys.First();

				// The smallest distance gives the signed correction; in the example 0.9 + 0.1 =
				// 1.0.
				double val = dictSnap[delta];
				// Adding the correction to the offset moves the test key exactly onto the target.
				snapOffset_Seconds = dragOffset_Seconds + val;

				if ( dictKeyFrame.ContainsKey( delta ) ) {
					snapKeyFrameVM = dictKeyFrame[delta];
				}

				return true;
			}
			catch {
			}

			return false;

		}

		/// <summary>
		/// Converts a 0..1 track ratio to seconds as ratio times (max minus min), optionally
		/// rounded; ratios outside 0..1 fail.
		/// </summary>
		private bool CalcSecondsFromRatio( double ratio, bool bApplyRounding, out double secondsValue ) {

			secondsValue = 0.0;

			// The range check makes clicks left of or beyond the track fail instead of giving
			// out-of-range times.
			if ( Util.FLT( ratio, 0.0 ) || Util.FGT( ratio, 1.0 ) ) {
				return false;
			}

			// Example: ratio 0.333 with a range of 0..40 s gives 13.32 s.
			secondsValue = ( ratio * ( PlayerSliderMaxValue_Seconds - PlayerSliderMinValue_Seconds ) );

			// Rounding only applies when asked and when the digit count is not negative; with one
			// digit, 13.32 becomes 13.3.
			if ( bApplyRounding
				&& 0 <= PlayerSliderValueSeconds_DigitsAfterPoint ) {

				double rounded_secondsValue;
				if ( !RoundSecondsValue( secondsValue, out rounded_secondsValue ) ) {
					return false;
				}

				secondsValue = rounded_secondsValue;
			}

			return true;
		}

		/// <summary>
		/// Rounds to PlayerSliderValueSeconds_DigitsAfterPoint places; a negative count returns the
		/// value unchanged as success, and a Math.Round failure returns false.
		/// </summary>
		private bool RoundSecondsValue( double secondsValue, out double roundSecondsValue ) {

			roundSecondsValue = secondsValue;

			bool bRes = false;

			// The count is read once per call here and again in Math.Round; any change in between
			// only affects that call.
			if ( 0 <= PlayerSliderValueSeconds_DigitsAfterPoint ) {

				try {
					// Math.Round accepts 0 to 15 digits, so a larger count throws and the catch
					// turns it into false.
					roundSecondsValue = Math.Round( secondsValue, PlayerSliderValueSeconds_DigitsAfterPoint );

					bRes = true;
				}
				catch ( Exception ) {
				}
			}
			else {
				// без округления
				return true;
			}

			return bRes;
		}

		#endregion // Drag and Drop

		#region Drawing

		/// <summary>
		/// Hit-test result callback: collects every KeyFrameVisual and PropChangingRectVisual in
		/// reporting order (topmost first) into m_hitResults_VisualsList, which callers clear
		/// beforehand.
		/// </summary>
		public HitTestResultBehavior DrawingVisuals_HitTestResult( HitTestResult result ) {

			if ( null != result ) {

				bool bAccepted = false;

				// Other visual types are passed over but the walk goes on, so items under them are
				// still found.
				if ( result.VisualHit is KeyFrameVisual ) {
					bAccepted = true;
				}
				else if ( result.VisualHit is PropChangingRectVisual ) {
						bAccepted = true;
					}

				if ( bAccepted ) {
					DrawingVisual dv = result.VisualHit as DrawingVisual;

					if ( null != dv ) {
						m_hitResults_VisualsList.Add( dv );
					}
				}

				// Continue gathers every matching visual under the point, which lets snapping try
				// items lower in the stack.
				return HitTestResultBehavior.Continue;
			}

			// A null result ends the hit test.
			return HitTestResultBehavior.Stop;
		}

		/// <summary>
		/// Hit-test filter that leaves out the playhead line and snap line controls and their
		/// children.
		/// </summary>
		public HitTestFilterBehavior HitTestFilter( DependencyObject depObj ) {
			// Exact type comparison, so a type derived from these controls is still walked.
			if ( depObj.GetType() == typeof( PlayerPositionLineControl ) ) {

				return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
			}

			if ( depObj.GetType() == typeof( SnapLinesControl ) ) {

				return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
			}

			return HitTestFilterBehavior.Continue;
		}

		#endregion // Drawing

		#region Item size determination and item ordering

		/// <summary>
		/// Recomputes the track width and then the snap distance, which depends on that new width.
		/// </summary>
		private void UpdateTracksWidth() {

			PropertyTracksWidth = GetPropertyTrackControlWidth();

			Update_SnapArea_Seconds();
		}

		/// <summary>
		/// Track width is the scale times the tracks viewport width less a fixed 14.0; without a
		/// viewer the width is 0.
		/// </summary>
		private double GetPropertyTrackControlWidth() {

			double scrollViewerViewPortWidth = 0.0;

			if ( null != m_propTrack_ScrollViewer ) {
				scrollViewerViewPortWidth = m_propTrack_ScrollViewer.ViewportWidth;
				// Example: viewport 500 and scale 2 give (500 - 14) * 2 = 972.
				scrollViewerViewPortWidth -= (14.0);
			}

			return PropertyTracksScale * scrollViewerViewPortWidth;
		}

		/// <summary>
		/// When zoomed, scrolls the tracks so the playhead stays visible, placing it 5% of the
		/// track width from the viewport edge it went past.
		/// </summary>
		private void BringCurrSliderPosIntoView() {

			if ( null == m_propTrack_ScrollViewer ) {

				return;
			}

			// At scale 1 the whole track fits, so there is nothing to scroll.
			if ( Util.FLE( PropertyTracksScale, 1.0 ) ) {

				return;
			}

			double currSliderPos = 0.0;

			double rangeMin = PlayerSliderMinValue_Seconds;
			double rangeMax = PlayerSliderMaxValue_Seconds;

			double rangeDelta = rangeMax - rangeMin;

			double currSliderVal = PlayerSliderValue_Seconds;

			// A value outside the range, or an empty range, leaves the position at 0, which
			// scrolls towards the start.
			if ( Util.FGT( rangeDelta, 0.0 ) && Util.FGE( currSliderVal, rangeMin ) && Util.FLE( currSliderVal, rangeMax ) ) {
				currSliderPos = ( currSliderVal - rangeMin ) / rangeDelta;
			}

			double scrollViewerViewPortWidth = m_propTrack_ScrollViewer.ViewportWidth;

			double propTrackControlWidth = GetPropertyTrackControlWidth();

			if ( Util.FLE( propTrackControlWidth, 0.0 ) ) {

				return;
			}

			// The visible part of the track as ratios; with offset 0 and viewport 500 on a 972 px
			// track this is 0 to about 0.514.
			double ratioViewMin = m_propTrack_ScrollViewer.HorizontalOffset / propTrackControlWidth;
			double ratioViewMax = ( m_propTrack_ScrollViewer.HorizontalOffset + m_propTrack_ScrollViewer.ViewportWidth ) / propTrackControlWidth;

			// Nothing happens while the playhead is already in view.
			if ( Util.FGE( currSliderPos, ratioViewMin ) && Util.FLE( currSliderPos, ratioViewMax ) ) {
				return;
			}

			// The 5% margin keeps the playhead from sitting right on the edge after scrolling.
			double ee = 0.05; // часть ScrollViewer.Width
			double targetHorizontalOffset = 0.0;

			// Playhead left of the view: it is placed 5% of the track width right of the left
			// edge.
			if ( Util.FGE( ratioViewMin, currSliderPos ) ) {

				targetHorizontalOffset = ( currSliderPos - ee ) * propTrackControlWidth;
			}
			else {
				// Playhead right of the view: ff is the viewport as a share of the track; for
				// value 80 of 0..100 the target is (0.8 + 0.05 - 0.514) * 972, about 326 px.
				double ff = scrollViewerViewPortWidth / propTrackControlWidth;

				targetHorizontalOffset = ( currSliderPos + ee - ff ) * propTrackControlWidth;
			}

			// Offsets below 0 are clamped; the scroll viewer limits offsets past the right end on
			// its own.
			if ( Util.FLT( targetHorizontalOffset, 0.0 ) ) {
				targetHorizontalOffset = 0.0;
			}

			m_propTrack_ScrollViewer.ScrollToHorizontalOffset( targetHorizontalOffset );

		}

		/// <summary>
		/// Chooses the tick spacing and then builds the tick sets, which read the spacing just
		/// stored.
		/// </summary>
		private void Update_TimeTicksPlacement() {
			TimeTicksPlacement = Calc_TimeTicksPlacement();

			HashSet<double> majorTicksSet;
			HashSet<double> minorTicksSet;

			// Called after TimeTicksPlacement is set, because Calculate_TicksPlacementSets reads
			// that property.
			Calculate_TicksPlacementSets( out majorTicksSet, out minorTicksSet );

			Major_TimeTicks_Set = majorTicksSet;
			Minor_TimeTicks_Set = minorTicksSet;
		}

		/// <summary>
		/// Picks the spacing from the seconds visible at once (range divided by scale): 10 minutes
		/// if at least 4 fit, 5 minutes if 2 fit, 1 minute if 5 fit, 30 s if 2 fit, 10 s if 5 fit,
		/// 5 s if 2 fit, otherwise 1 second.
		/// </summary>
		private eTimeTicksPlacement Calc_TimeTicksPlacement() {

			if ( null == m_propTrack_ScrollViewer ) {
				return eTimeTicksPlacement.dontDisplay;
			}

			// An empty or inverted range shows no ticks.
			double rangeDelta = PlayerSliderMaxValue_Seconds - PlayerSliderMinValue_Seconds;

			double scale = PropertyTracksScale;

			if ( Util.FLE( rangeDelta, 0.0 )
				|| Util.FLT( scale, 1.0 ) ) {
				return eTimeTicksPlacement.dontDisplay;
			}

			// Example: a 120 s range at scale 2 shows 60 s; 60/600, 60/300 and 60/60 are all too
			// small, and 60/30 = 2 gives every_30seconds.
			double secondsInTrackControl = rangeDelta / scale;

			if ( Util.FGE( secondsInTrackControl / _s_10minuntes_InSeconds, 4.0 ) ) {

				return eTimeTicksPlacement.every_10minutes;
			}

			if ( Util.FGE( secondsInTrackControl / _s_5minuntes_InSeconds, 2.0 ) ) {

				return eTimeTicksPlacement.every_5minutes;
			}

			if ( Util.FGE( secondsInTrackControl / _s_1minunte_InSeconds, 5 ) ) {

				return eTimeTicksPlacement.every_1minute;
			}

			if ( Util.FGE( secondsInTrackControl / _s_30seconds_InSeconds, 2 ) ) {

				return eTimeTicksPlacement.every_30seconds;
			}

			if ( Util.FGE( secondsInTrackControl / _s_10seconds_InSeconds, 5 ) ) {

				return eTimeTicksPlacement.every_10seconds;
			}

			if ( Util.FGE( secondsInTrackControl / _s_5seconds_InSeconds, 2 ) ) {

				return eTimeTicksPlacement.every_5seconds;
			}

			return eTimeTicksPlacement.every_1second;
		}


		/// <summary>
		/// Builds normalized tick positions: 0 and 1 plus every multiple of the major step, then
		/// every multiple of the minor step that is not already a major tick.
		/// </summary>
		private void Calculate_TicksPlacementSets( out HashSet<double> majorTicksSet, out HashSet<double> minorTicksSet ) {

			majorTicksSet = new HashSet<double>();
			minorTicksSet = new HashSet<double>();

			eTimeTicksPlacement currTimeTicksPlacement = TimeTicksPlacement;

			if ( eTimeTicksPlacement.dontDisplay == currTimeTicksPlacement ) {
				return;
			}

			// Positions are divided by this range, so an empty range yields empty sets.
			double sliderRangeDelta = PlayerSliderMaxValue_Seconds - PlayerSliderMinValue_Seconds;

			if ( Util.FLE( sliderRangeDelta, 0.0 ) ) {
				return;
			}

			// The ends of the range are always major ticks, even when the step does not divide the
			// range.
			majorTicksSet.Add( 0.0 );
			majorTicksSet.Add( 1.0 );

			// major ticks
			double majorTicksStep = 1.0;

			// Major step in seconds per placement; every_1second keeps the 1.0 default.
			if ( eTimeTicksPlacement.every_10minutes == currTimeTicksPlacement ) {
				majorTicksStep = _s_10minuntes_InSeconds;
			}
			else if ( eTimeTicksPlacement.every_5minutes == currTimeTicksPlacement ) {
				majorTicksStep = _s_5minuntes_InSeconds;
			}
			else if ( eTimeTicksPlacement.every_1minute == currTimeTicksPlacement ) {
				majorTicksStep = _s_1minunte_InSeconds;
			}
			else if ( eTimeTicksPlacement.every_30seconds == currTimeTicksPlacement ) {
				majorTicksStep = _s_30seconds_InSeconds;
			}
			else if ( eTimeTicksPlacement.every_10seconds == currTimeTicksPlacement ) {
				majorTicksStep = _s_10seconds_InSeconds;
			}
			else if ( eTimeTicksPlacement.every_5seconds == currTimeTicksPlacement ) {
				majorTicksStep = _s_5seconds_InSeconds;
			}

			// Cannot trigger with the fixed steps above, but it protects the division below.
			if ( Util.FLE( majorTicksStep, 0.0 ) ) {
				return;
			}

			// Example: 120 s with a 30 s step gives 4 ticks at 0.25, 0.5, 0.75 and 1.0; the last
			// matches the end tick already in the set.
			int majorTicksCount = (int)(Math.Floor( sliderRangeDelta / majorTicksStep ));
			// The step as a share of the range, so positions are multiples of this.
			double normalizedMajorTickStep = majorTicksStep / sliderRangeDelta;

			// Multiples are computed by multiplication, not by adding up, which keeps rounding
			// errors from piling up.
			for ( int index = 1 ; index <= majorTicksCount ; ++index ) {
				majorTicksSet.Add( normalizedMajorTickStep * index );
			}


			// minor ticks
			double minorTicksStep = 1.0;

			// Minor step per placement: 1 minute under the minute spacings, 10 s under 1 minute
			// and 30 s, 0.1 s under 1 second; every_5seconds and every_10seconds keep the 1.0
			// default.
			if ( eTimeTicksPlacement.every_10minutes == currTimeTicksPlacement ) {
				minorTicksStep = _s_1minunte_InSeconds;
			}
			else if ( eTimeTicksPlacement.every_5minutes == currTimeTicksPlacement ) {
				minorTicksStep = _s_1minunte_InSeconds;
			}
			else if ( eTimeTicksPlacement.every_1minute == currTimeTicksPlacement ) {
				minorTicksStep = _s_10seconds_InSeconds;
			}
			else if ( eTimeTicksPlacement.every_30seconds == currTimeTicksPlacement ) {
				minorTicksStep = _s_10seconds_InSeconds;
			}
			else if ( eTimeTicksPlacement.every_1second == currTimeTicksPlacement ) {
				minorTicksStep = _s_0pt1_seconds_InSeconds;
			}

			if ( Util.FLE( minorTicksStep, 0.0 ) ) {
				return;
			}

			// Example: 120 s with a 10 s minor step gives 12 minor positions of 1/12 each.
			int minorTicksCount = (int)(Math.Floor( sliderRangeDelta / minorTicksStep ));
			double normalizedMinorTickStep = minorTicksStep / sliderRangeDelta;

			for ( int index = 1 ; index <= minorTicksCount ; ++index ) {

				double currMinorTickNormalized = normalizedMinorTickStep * index;

				// A minor position is left out only when it equals a major position exactly as a
				// double.
				if ( majorTicksSet.Contains( currMinorTickNormalized ) ) {
					continue;
				}

				minorTicksSet.Add( currMinorTickNormalized );
			}
		}

		#endregion // Item size determination and item ordering

		#region SnapArea_Seconds

		/// <summary>
		/// Sets the snap distance in seconds to the time covered by 1% of the viewport width on the
		/// zoomed track; it stays 0 when sizes are not yet known.
		/// </summary>
		private void Update_SnapArea_Seconds() {

			// Reset first, so any early return leaves snapping to exact matches only.
			m_SnapArea_Seconds = 0.0;

			if ( null == m_propTrack_ScrollViewer ) {
				return;
			}

			double scrollViewerWidth = m_propTrack_ScrollViewer.ViewportWidth;

			if ( Util.FLE( scrollViewerWidth, 0.0 ) ) {

				return;
			}

			// Example: viewport 1000 gives 10 px, and scale 2 gives a track width of (1000 - 14) *
			// 2 = 1972.
			double deltaWidth = 0.01 * scrollViewerWidth;

			double trackControlWidth = PropertyTracksWidth;

			if ( Util.FLE( trackControlWidth, 0.0 ) ) {

				return;
			}

			// 10 / 1972 is about 0.00507 of the track, which over a 120 s range is about 0.61 s.
			double deltaRatioWidth = deltaWidth / trackControlWidth;

			double deltaSeconds;
			// Unrounded, since rounding to tenths could turn a small snap area into 0.
			if ( CalcSecondsFromRatio( deltaRatioWidth, false, out deltaSeconds ) ) {

				m_SnapArea_Seconds = deltaSeconds;
			}
		}

		#endregion // SnapArea_Seconds

		#region SnapToHorizontalPostionsSet

		/// <summary>
		/// Rebuilds the snap line set from the current snap key frame, giving either its normalized
		/// position or an empty set.
		/// </summary>
		private void Update_SnapHorizontalPostionsSet() {

			// A new set on each call makes the property change fire, so bindings refresh even when
			// the content is the same.
			HashSet<double> snapSet = new HashSet<double>();

			if ( null != DragDrop_SnapKeyFrame ) {

				// Only key frame view models have a position; any other snap item gives no line.
				AnimationKeyFrame_ViewModel kfvm = DragDrop_SnapKeyFrame as AnimationKeyFrame_ViewModel;
				if ( null != kfvm ) {
					snapSet.Add( kfvm.KeyFramePosition );
				}
			}

			SnapHorizontalPostionsSet = snapSet;
		}

		#endregion // SnapToHorizontalPostionsSet

		#region AutoScroll Timer

		/// <summary>
		/// Says which way to auto-scroll: Left within 20 px of the left edge when not at offset 0,
		/// Right within 20 px of the right edge when not fully scrolled, otherwise None.
		/// </summary>
		private eScrollDirection Get_PropTracks_AutoScrollDirection( double propTrackScrollViewer_MousePos_X ) {

			if ( null == m_propTrack_ScrollViewer ) {
				return eScrollDirection.None;
			}

			// A cursor left of the viewer gives no scroll, so dragging outside does not keep
			// scrolling.
			if ( Util.FLT( propTrackScrollViewer_MousePos_X, 0.0 ) ) {
				return eScrollDirection.None;
			}

			// The right bound uses the viewer's set Width while the edge band below uses
			// ActualWidth.
			if ( Util.FGT( propTrackScrollViewer_MousePos_X, m_propTrack_ScrollViewer.Width ) ) {
				return eScrollDirection.None;
			}

			// Example: x = 12 is in the left band, and with offset 150 the direction is Left.
			if ( Util.FLT( propTrackScrollViewer_MousePos_X, _sHorizAutoScrollTolerance ) ) {

				if ( Util.FGT( m_propTrack_ScrollViewer.HorizontalOffset, 0.0 ) ) {

					return eScrollDirection.Left;
				}
			}
			else if ( Util.FGT( propTrackScrollViewer_MousePos_X, m_propTrack_ScrollViewer.ActualWidth - _sHorizAutoScrollTolerance ) ) {

				// Already at ScrollableWidth means there is nothing more on the right, so no
				// scroll.
				if ( Util.FLT( m_propTrack_ScrollViewer.HorizontalOffset, m_propTrack_ScrollViewer.ScrollableWidth ) ) {

					return eScrollDirection.Right;
				}
			}

			return eScrollDirection.None;
		}

		/// <summary>
		/// Scrolls the tracks one fifth of the viewport in the given direction and returns true;
		/// None, a missing viewer or a zero-width viewport return false.
		/// </summary>
		private bool HorizAutoScrollPropTracks( eScrollDirection scrollDirection ) {

			if ( eScrollDirection.None == scrollDirection ) {

				return false;
			}

			if ( null == m_propTrack_ScrollViewer ) {

				return false;
			}

			// Example: a 500 px viewport scrolls 100 px per step; the scroll viewer clamps offsets
			// to its range.
			double scrollUnit = m_propTrack_ScrollViewer.ViewportWidth / 5.0;

			if ( Util.FLE( scrollUnit, 0.0 ) ) {

				return false;
			}

			if ( eScrollDirection.Left == scrollDirection ) {

				m_propTrack_ScrollViewer.ScrollToHorizontalOffset( m_propTrack_ScrollViewer.HorizontalOffset - scrollUnit );

				return true;
			}

			if ( eScrollDirection.Right == scrollDirection ) {

				m_propTrack_ScrollViewer.ScrollToHorizontalOffset( m_propTrack_ScrollViewer.HorizontalOffset + scrollUnit );

				return true;
			}

			return false;
		}

		/// <summary>
		/// Each tick repeats the edge check with the current cursor position and scrolls once more,
		/// stopping the timer when the cursor leaves the viewer or the edge bands.
		/// </summary>
		private void TracksHorizScroll_Timer_Tick( object sender, EventArgs e ) {

			bool bStopTimer = true;

			// The cursor is read with Mouse.GetPosition because a timer tick carries no mouse
			// data.
			if ( null != m_propTrack_ScrollViewer && m_propTrack_ScrollViewer.IsMouseOver ) {

				double propTracksScrollViewer_MousePos_X = Mouse.GetPosition( m_propTrack_ScrollViewer ).X;
				eScrollDirection horizScrollDirection = Get_PropTracks_AutoScrollDirection( propTracksScrollViewer_MousePos_X );

				// The timer keeps running only while a scroll step is actually made.
				if ( HorizAutoScrollPropTracks( horizScrollDirection ) ) {
					bStopTimer = false;
				}
			}

			if ( bStopTimer ) {
				if ( null != m_TracksHorizScroll_Timer ) {
					m_TracksHorizScroll_Timer.Stop();
				}
			}
		}

		#endregion // AutoScroll Timer

		#region ExpandCollapse and Navigate

		/// <summary>
		/// Toggles the selected tree item open or closed; false when there is no selection, no
		/// realized container or no children.
		/// </summary>
		public bool ExpandCollapseSelectedItem() {
			if ( null == m_PropTracks_TreeView ) {
				return false;
			}

			if ( null == m_PropTracks_TreeView.SelectedItem ) {
				return false;
			}

			if ( null == m_PropTracks_TreeView.ItemContainerGenerator ) {
				return false;
			}

			// A recursive search is needed because a nested item's container belongs to its
			// parent's generator, not the tree's.
			TreeViewItem selectedItem = ContainerFromItemRecursive( m_PropTracks_TreeView.ItemContainerGenerator, m_PropTracks_TreeView.SelectedItem );

			if ( null == selectedItem ) {
				return false;
			}

			if ( null == selectedItem.Items ) {
				return false;
			}

			if ( selectedItem.Items.Count == 0 ) {
				return false;
			}

			// Items without children are not toggled, so this returns false for leaves.
			selectedItem.IsExpanded = !selectedItem.IsExpanded;

			return true;
		}

		/// <summary>
		/// Moves the selection to the previous or next visible track in tree order, or to the first
		/// top-level track when nothing is selected; false when there is no move.
		/// </summary>
		public bool SelectPropertyTrack( bool bPrevious ) {
			if ( null == m_PropTracks_TreeView ) {
				return false;
			}

			if ( null == m_PropTracks_TreeView.Items ) {
				return false;
			}

			if ( m_PropTracks_TreeView.Items.Count == 0 ) {
				return false;
			}

			if ( null == m_PropTracks_TreeView.ItemContainerGenerator ) {
				return false;
			}

			// With no selection the first top-level container is selected, whichever direction was
			// asked for.
			if ( null == m_PropTracks_TreeView.SelectedItem ) {

				TreeViewItem firstTreeViewItem = m_PropTracks_TreeView.ItemContainerGenerator.ContainerFromIndex( 0 ) as TreeViewItem;

				if ( null == firstTreeViewItem ) {
					return false;
				}

				firstTreeViewItem.IsSelected = true;
				firstTreeViewItem.BringIntoView();

				return true;
			}

			// The selection's container is needed to walk the visual tree to its neighbours.
			TreeViewItem currSelectedItem = ContainerFromItemRecursive( m_PropTracks_TreeView.ItemContainerGenerator, m_PropTracks_TreeView.SelectedItem );

			if ( null == currSelectedItem ) {

				return false;
			}

			// Null means the selection is already first or last, or the neighbour's container is
			// not realized.
			TreeViewItem otherSelectedItem = _Navigate_TreeViewItem( currSelectedItem, bPrevious );

			if ( null == otherSelectedItem ) {

				return false;
			}

			// A target that is already selected counts as no move.
			if ( otherSelectedItem.IsSelected ) {

				return false;
			}

			// The old item is deselected first so only one item stays selected.
			if ( null != currSelectedItem && currSelectedItem.IsSelected ) {
				currSelectedItem.IsSelected = false;
			}

			otherSelectedItem.IsSelected = true;
			otherSelectedItem.BringIntoView();


			return true;
		}

		/// <summary>
		/// Get item container from specified item
		/// </summary>
		private static TreeViewItem ContainerFromItemRecursive( ItemContainerGenerator root, object item ) {
			// Depth-first search for an item's container: the generator itself first, then through
			// each realized child container; unrealized or collapsed branches are not searched.
			if ( null == root ) {
				return null;
			}

			// ContainerFromItem only finds direct items of this generator and returns null for
			// others or unrealized ones.
			TreeViewItem treeViewItem = root.ContainerFromItem( item ) as TreeViewItem;

			if ( treeViewItem != null ) {
				return treeViewItem;
			}

			// Children whose containers are not generated are skipped, so an item inside a
			// collapsed branch may not be found.
			foreach ( var child in root.Items ) {
				treeViewItem = root.ContainerFromItem( child ) as TreeViewItem;

				if ( treeViewItem != null && null != treeViewItem.ItemContainerGenerator ) {
					var search = ContainerFromItemRecursive( treeViewItem.ItemContainerGenerator, item );
					if ( search != null ) {
						return search;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Finds the tree item before or after currentItem in display order, counting only expanded
		/// branches; returns null at either end, for unrealized containers, or on any exception.
		/// </summary>
		private TreeViewItem _Navigate_TreeViewItem( TreeViewItem currentItem, bool bPrev ) {
			TreeView currTreeView;
			TreeViewItem items_to_expand;
			TreeViewItem currTreeViewParentItem;

			try {
				if ( null == currentItem ) {
					return null;
				}

				// The owning TreeView gives the top-level generator used when the walk reaches the
				// root.
				currTreeView = currentItem.FindVisualParent<TreeView>();

				if ( null == currTreeView ) {
					return null;
				}
				if ( null == currTreeView.ItemContainerGenerator ) {
					return null;
				}

				// если текущий итем содержит дочерние итемы и он расширен, нужно перейти к первому дочернему итему
				if ( null != currentItem.Items
					&& 0 < currentItem.Items.Count
					&& currentItem.IsExpanded
					&& !bPrev ) {

					// Next from an expanded item with children is its first child.
					ItemContainerGenerator childGenerator = currentItem.ItemContainerGenerator;

					if ( null != childGenerator ) {
						// Null when the first child container has not been generated, and then the
						// sibling logic below runs instead.
						TreeViewItem childTreeViewItem = childGenerator.ContainerFromIndex( 0 ) as TreeViewItem;

						if ( null != childTreeViewItem ) {
							items_to_expand = childTreeViewItem;

							return items_to_expand;
						}
					}
				}

				// смотрим на родительский итем, чтоб понять можно ли дальше перемещаться
				currTreeViewParentItem = currentItem.FindVisualParent<TreeViewItem>();

				// An item with a parent tree item is handled with its siblings here; a top-level
				// item goes to the try block further down.
				if ( null != currTreeViewParentItem ) {

					if ( null == currTreeViewParentItem.Items ) {
						return null;
					}

					int currTreeViewParentItemCount = currTreeViewParentItem.Items.Count;

					if ( currTreeViewParentItemCount <= 0 ) {
						return null;
					}

					ItemContainerGenerator currTreeViewParentItemICG = currTreeViewParentItem.ItemContainerGenerator;
					if ( null == currTreeViewParentItemICG ) {
						return null;
					}

					// Index among the parent's children; -1 means the container does not belong to
					// this generator.
					int index = currTreeViewParentItemICG.IndexFromContainer( currentItem );

					if ( index < 0 ) {
						return null;
					}

					// Previous from a first child is its parent.
					if ( ( 0 == index ) && bPrev ) {

						items_to_expand = currTreeViewParentItem;

						return items_to_expand;
					}

					// Next from a last child climbs the ancestors until one is not the last among
					// its siblings and then returns that ancestor's next sibling.
					if ( ( ( currTreeViewParentItemCount - 1 ) == index ) && !bPrev ) {

						// Each pass moves one level up; at the root it checks the top-level index
						// and returns null when the ancestor is the last top-level item.
						while ( true ) {
							currentItem = currTreeViewParentItem;
							currTreeViewParentItem = currentItem.FindVisualParent<TreeViewItem>();

							// Reaching the top level switches to the TreeView's generator and item
							// count for the next-sibling lookup below.
							if ( null == currTreeViewParentItem ) {

								currTreeViewParentItemICG = currTreeView.ItemContainerGenerator;
								if ( null == currTreeViewParentItemICG ) {
									return null;
								}

								currTreeViewParentItemCount = currTreeView.Items.Count;

								index = currTreeViewParentItemICG.IndexFromContainer( currentItem );

								// Example: for a last grandchild whose top-level ancestor is item
								// 1 of 3, the walk stops at index 1 and returns top-level item 2.
								if ( index >= 0 && index != currTreeView.Items.Count - 1 ) {

									break;
								}

								return null;
							}

							if ( null == currTreeViewParentItem || null == currTreeViewParentItem.Items ) {

								return null;
							}

							currTreeViewParentItemCount = currTreeViewParentItem.Items.Count;

							if ( currTreeViewParentItemCount < 0 ) {

								return null;
							}

							currTreeViewParentItemICG = currTreeViewParentItem.ItemContainerGenerator;
							if ( null == currTreeViewParentItemICG ) {
								return null;
							}

							// Index of the ancestor within its own parent; -1 ends the search.
							index = currTreeViewParentItemICG.IndexFromContainer( currentItem );

							if ( index < 0 ) {
								return null;
							}

							// An ancestor that is not last has a next sibling, which is where the
							// walk ends.
							if ( index != ( currTreeViewParentItemCount - 1 ) ) {

								break;
							}
						}

						// The next sibling of the found ancestor, looked up in that level's
						// generator.
						var nextIndex = index + 1;

						if ( nextIndex < 0 || nextIndex >= currTreeViewParentItemCount ) {
							return null;
						}

						TreeViewItem nextTreeViewParentItem = currTreeViewParentItemICG.ContainerFromIndex( nextIndex ) as TreeViewItem;

						if ( null == nextTreeViewParentItem ) {

							return null;
						}

						items_to_expand = nextTreeViewParentItem;

						return items_to_expand;
					}


					// A middle child just moves one sibling over.
					int searchIndex = index;

					if ( bPrev ) {
						searchIndex--;
					}
					else {
						searchIndex++;
					}

					if ( searchIndex < 0 || searchIndex >= currTreeViewParentItemCount ) {
						return null;
					}

					// Null for an unrealized container, returned as no move.
					TreeViewItem searchTreeViewParentItem = currTreeViewParentItemICG.ContainerFromIndex( searchIndex ) as TreeViewItem;

					// Previous lands on the deepest last visible descendant of the previous
					// sibling, going down through expanded items.
					if ( bPrev ) {
						while ( null != searchTreeViewParentItem
							&& searchTreeViewParentItem.IsExpanded
							&& null != searchTreeViewParentItem.Items
							&& 0 < searchTreeViewParentItem.Items.Count ) {

							// The descent stops at the first level whose generator is missing or
							// whose last container is not realized.
							ItemContainerGenerator childIG = searchTreeViewParentItem.ItemContainerGenerator;

							if ( null == childIG ) {
								break;
							}

							int newChildItemsCount = searchTreeViewParentItem.Items.Count;

							if ( 0 == newChildItemsCount ) {
								break;
							}

							// The last child of each expanded level, so the item shown just above
							// the current one is reached.
							searchTreeViewParentItem = childIG.ContainerFromIndex( newChildItemsCount - 1 ) as TreeViewItem;
						}
					}

					if ( null == searchTreeViewParentItem ) {
						return null;
					}

					items_to_expand = searchTreeViewParentItem;

					return items_to_expand;
				}

				// Top-level case: move among the TreeView's own items with the same rules,
				// descending into expanded items when going back.
				try {
					// -1 when the container is not top-level in this tree.
					var treeViewIndex = currTreeView.ItemContainerGenerator.IndexFromContainer( currentItem );

					if ( treeViewIndex < 0 || treeViewIndex > currTreeView.Items.Count ) {
						return null;
					}

					// The first top-level item has no previous and the last has no next.
					if ( bPrev && treeViewIndex == 0 ) {

						return null;
					}

					if ( !bPrev && treeViewIndex == currTreeView.Items.Count - 1 ) {

						return null;
					}

					int searchIndex = treeViewIndex;

					if ( bPrev ) {
						searchIndex--;
					}
					else {
						searchIndex++;
					}

					if ( searchIndex < 0 || searchIndex > currTreeView.Items.Count - 1 ) {
						return null;
					}

					// Null when the container is not generated; the method then falls through and
					// returns null.
					TreeViewItem treeViewItem = currTreeView.ItemContainerGenerator.ContainerFromIndex( searchIndex ) as TreeViewItem;

					if ( null != treeViewItem ) {

						// Going back descends into the last visible descendant, as for nested
						// siblings.
						if ( bPrev ) {
							while ( null != treeViewItem
							&& treeViewItem.IsExpanded
							&& null != treeViewItem.Items
							&& 0 < treeViewItem.Items.Count ) {

								ItemContainerGenerator childIG = treeViewItem.ItemContainerGenerator;

								if ( null == childIG ) {
									break;
								}

								int newChildItemsCount = treeViewItem.Items.Count;

								if ( 0 == newChildItemsCount ) {
									break;
								}

								treeViewItem = childIG.ContainerFromIndex( newChildItemsCount - 1 ) as TreeViewItem;
							}
						}

						items_to_expand = treeViewItem;

						return items_to_expand;
					}
				}
				catch ( Exception ) {
				}
			}
			catch ( Exception ) {
			}

			return null;
		}

		#endregion // ExpandCollapse and Navigate

		#region Private props & fields

		/// <summary>
		/// Direction result used by the auto-scroll helpers; None stops or skips scrolling.
		/// </summary>
		private enum eScrollDirection {
			None = 0,
			Left = 1,
			Right = 2,
		};

		/// <summary>
		/// Press point in control coordinates, compared with the cursor to detect the start of a
		/// drag.
		/// </summary>
		private Point m_DragDrop_StartPoint;
		/// <summary>
		/// Track time under the press, passed to BeginDrag and used as the base of rect drag
		/// offsets.
		/// </summary>
		private TimeSpan m_DragDropBeginTime = TimeSpan.Zero;
		/// <summary>
		/// True only when the press time is valid, meaning the press ratio was within 0..1;
		/// OnMouseMove will not start a drag without it.
		/// </summary>
		private bool m_Is_DragDropBeginTime_Init = false;


		/// <summary>
		/// Key frames that move with the dragged item, rebuilt by the DragDropItem setter.
		/// </summary>
		private HashSet<AnimationKeyFrame_ViewModel> m_DragItemKeyFramesSet = new HashSet<AnimationKeyFrame_ViewModel>();

		/// <summary>
		/// Backing field of DragDropItem; write through the property so the key frame set stays in
		/// step.
		/// </summary>
		private IAnimationSelectableItem m_DragDropItem;

		/// <summary>
		/// Snap distance in seconds computed by Update_SnapArea_Seconds; 0 until the tracks have a
		/// size.
		/// </summary>
		private double m_SnapArea_Seconds;
		/// <summary>
		/// Width in pixels of the edge bands that trigger auto-scroll during a drag.
		/// </summary>
		private static double _sHorizAutoScrollTolerance = 20.0;

		/// <summary>
		/// Backing fields for the hover properties; assign through the properties so the view model
		/// flags are updated.
		/// </summary>
		private IAnimationSelectableItem m_MouseHoverItem;
		private TreeViewItem m_MouseDirectlyOver_TreeViewItem;

		/// <summary>
		/// Auto-scroll timer, started from OnMouseMove and stopped by its own tick, by OnMouseMove
		/// or by StopDragDrop.
		/// </summary>
		private DispatcherTimer m_TracksHorizScroll_Timer = new DispatcherTimer();

		#region ScrollViewer panels

		/// <summary>
		/// Each scroll viewer has an ignore flag that is set just before a programmatic change and
		/// cleared by the next ScrollChanged of that viewer.
		/// </summary>
		private ScrollViewer m_slider_ScrollViewer;
		private bool m_slider_IgnoreScrollChanged = false;

		private ScrollViewer m_propTrack_ScrollViewer;
		private bool m_propTrack_IgnoreScrollChanged = false;

		private ScrollViewer m_removeBtn_TreeScrollViewer;
		private bool m_removeBtn_IgnoreScrollChanged = false;

		private ScrollViewer m_displayName_TreeScrollViewer;
		private bool m_displayName_IgnoreScrollChanged = false;

		/// <summary>
		/// Player slider, kept so its MouseMove handler stays hooked.
		/// </summary>
		private Slider m_player_Sider;

		/// <summary>
		/// Tree of property tracks used for keyboard-style navigation and expand or collapse.
		/// </summary>
		private TreeView m_PropTracks_TreeView;

		/// <summary>
		/// Grid whose row 1 and column 1 set the shared height and the display name width.
		/// </summary>
		private Grid m_ContentGrid;

		#endregion // ScrollViewer panels

		#endregion // Private props & fields

		#region HitTest

		/// <summary>
		/// Shared hit-test buffer, cleared and refilled before each use in the mouse handlers and
		/// read by the snapping code.
		/// </summary>
		private List<DrawingVisual> m_hitResults_VisualsList = new List<DrawingVisual>();

		#endregion // HitTest

		#region Seconds

		/// <summary>
		/// Tick steps in seconds, used both to pick the spacing and as the major and minor steps.
		/// </summary>
		private static readonly double _s_10minuntes_InSeconds = 10.0 * 60.0;
		private static readonly double _s_5minuntes_InSeconds = 5.0 * 60.0;
		private static readonly double _s_1minunte_InSeconds = 1.0 * 60.0;
		private static readonly double _s_30seconds_InSeconds = 30.0;
		private static readonly double _s_10seconds_InSeconds = 10.0;
		private static readonly double _s_5seconds_InSeconds = 5.0;
		private static readonly double _s_0pt1_seconds_InSeconds = 0.1;

		#endregion // SeSeconds
	}
}
