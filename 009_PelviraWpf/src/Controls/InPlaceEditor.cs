namespace Pelvira.Wpf.Controls {
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Interop;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Controls.Primitives;
	using System.Collections.Generic;
	using Pelvira.Wpf.Extensions;
	using System.Windows.Data;

	/// <summary>
	/// Represents the control that presents the inline editing experience for in-place editing scenarios.
	/// </summary>
	public class InPlaceEditor : ContentControl {

		#region Constructors

		/// <summary>
		/// Static constructor. 
		/// Sets the default style key of InPlaceEditor to its own type and coerces its visibility to always visible.
		/// </summary>
		static InPlaceEditor() {
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( InPlaceEditor ), new FrameworkPropertyMetadata( typeof( InPlaceEditor ) ) );
			// The editor's own Visibility is forced to Visible whatever value is set. Showing and
			// hiding is driven only by IsOpen, through adding to or removing from the viewport or
			// the popup.
			VisibilityProperty.OverrideMetadata( typeof( InPlaceEditor ), new FrameworkPropertyMetadata( Visibility.Visible, null, CoerceVisibility ) );
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InPlaceEditor"/> class.
		/// </summary>
		public InPlaceEditor() {
			// If the editor is unloaded while still open, the global mouse hook is detached here.
			// Otherwise the static hook service would keep calling, and keep alive, this instance.
			Unloaded += delegate { if( NeedUnhookMouseHook ) { WindowsHookService.MouseHook -= MouseHookProc; NeedUnhookMouseHook = false; } };
		}

		#endregion Constructors

		#region AttachedProperties fields

		/// <summary>
		/// ViewportElement dependency property.
		/// </summary>
		public static readonly DependencyProperty ViewportElementProperty = DependencyProperty.RegisterAttached( "ViewportElement", typeof( Canvas ), typeof( InPlaceEditor ), new PropertyMetadata() );

		#endregion AttachedProperties fields

		#region AttachedProperties

		/// <summary>
		/// Gets the viewport canvas attached to the element.
		/// </summary>
		/// <param name="element">The element to which the viewport canvas is attached.</param>
		/// <returns>The viewport canvas attached to the element.</returns>
		[AttachedPropertyBrowsableForType( typeof( UIElement ) )]
		public static Canvas GetViewportElement( UIElement element ) {
			// A null element reads as having no viewport.
			return element != null ? (Canvas)element.GetValue( ViewportElementProperty ) : null;
		}

		/// <summary>
		/// Attaches the viewport canvas to the element.
		/// </summary>
		/// <param name="element">The element to which the viewport canvas will be attached.</param>
		/// <param name="viewPortElement">The viewport canvas to attach to the element.</param>
		public static void SetViewportElement( UIElement element, Canvas viewPortElement ) {
			// Setting on a null element is ignored without error.
			if( element != null )
				element.SetValue( ViewportElementProperty, viewPortElement );
		}

		#endregion AttachedProperties

		#region Public Methods

		/// <summary>
		/// Update location of embedded editor.
		/// </summary>
		public void UpdateLocation() {
			// A popup is positioned by the Placement properties, not by Canvas coordinates, so
			// popup editors are skipped.
			if( IsPopup )
				return;

			double x = HorizontalOffset;
			double y = VerticalOffset;
			UIElement placementTarget = PlacementTarget;
			Canvas parentCanvas = Parent as Canvas;

			if( placementTarget != null && parentCanvas != null ) {
				// The target's position is taken relative to the canvas that holds the editor,
				// plus the offsets. For example, a target at (40, 10) with HorizontalOffset 5 and
				// VerticalOffset -2 puts the editor at Left 45, Top 8. With no target or no canvas
				// parent, only the offsets are used.
				Point targetLocation = placementTarget.GetLocationInVisual( parentCanvas );
				x += targetLocation.X;
				y += targetLocation.Y;
			}
			Canvas.SetLeft( this, x );
			Canvas.SetTop( this, y );
		}

		#endregion Public Methods

		#region Protected Methods

		/// <summary>
		/// Open embedded editor.
		/// </summary>
		private void OpenEmbedded() {
			if( IsInOpenState )
				return;
			try {
				// The embedded editor adds itself to the viewport canvas. An editor already
				// parented by a UIElement cannot be given a second parent, so this is rejected up
				// front.
				if( Parent is UIElement )
					throw new InvalidOperationException( "Editor must not be a child of a UIElement." );
				// The canvas comes from the ViewportElement attached property on the placement
				// target or its nearest visual ancestor that has it. With no placement target,
				// this yields null and the open fails.
				var viewPort = FindViewportElement();
				if( viewPort != null )
					viewPort.Children.Add( this );
				else
					throw new InvalidOperationException( "No viewport for EmbeddedInPlaceEditor." );
				UpdateLocation();
				// A layout pass is forced so the templated children exist and are visible before
				// InitFocus searches them for a focusable element.
				UpdateLayout();
				if( !IsKeyboardFocusWithin ) {
					InitFocus();
					// When ActionOnLostFocus is None, an editor that cannot take focus may still
					// open. Otherwise it is removed from the viewport first, so the deferred close
					// finds no stray child.
					if( !IsKeyboardFocusWithin && ActionOnLostFocus != InPlaceEditorCloseAction.None ) {
						viewPort.Children.Remove( this );
						throw new InvalidOperationException( "Cannot set focus to editor." );
					}
				}
				IsInOpenState = true;
				OnOpened( EventArgs.Empty );
			} catch( Exception ) {
				// Any failure while opening is swallowed, and IsOpen is reset on a later
				// dispatcher pass. Setting it here, inside the IsOpen change callback, would
				// re-enter the property system while the first change is still being applied.
				Dispatcher.BeginInvoke( new Action( () => IsOpen = false ) );
				return;
			}
		}

		/// <summary>
		/// Close embedded editor.
		/// </summary>
		private void CloseEmbedded() {
			if( !IsInOpenState )
				return;
			var parentCanvas = Parent as Canvas;
			if( parentCanvas != null )
				parentCanvas.Children.Remove( this );
			// Cleared after removal from the canvas, so Closed handlers see the editor already
			// detached.
			IsInOpenState = false;
			OnClosed( EventArgs.Empty );
		}

		/// <summary>
		/// Searches for the parent element in which to exist this element. Ascends visual tree up to find ViewportElement attached property.
		/// </summary>
		/// <returns>ViewportElement if it was found.</returns>
		protected Canvas FindViewportElement() {
			// The walk starts at the placement target itself, not at the editor, because the
			// embedded editor is not in the tree until it is added to this canvas.
			for( var currentParent = PlacementTarget as DependencyObject; currentParent != null; currentParent = VisualTreeHelper.GetParent( currentParent ) ) {
				var uiElement = currentParent as UIElement;
				if( uiElement != null ) {
					var topElement = GetViewportElement( uiElement );
					if( topElement != null )
						return topElement;
				}
			}
			return null;
		}

		#endregion Protected Methods

		#region Popup methods

		#region Properties

		/// <summary>
		/// Specifies the callback method that is called to calculate the Location of the Popup. 
		/// This specifies the Popup relative to the target element.
		/// </summary>
		[Bindable( false ), Category( "Layout" )]
		public CustomPopupPlacementCallback CustomPopupPlacementCallback { get { return (CustomPopupPlacementCallback)GetValue( CustomPopupPlacementCallbackProperty ); } set { SetValue( CustomPopupPlacementCallbackProperty, value ); } }

		/// <summary>
		/// Identifies the CustomPopupPlacementCallback dependency property. 
		/// </summary>
		public static readonly DependencyProperty CustomPopupPlacementCallbackProperty = Popup.CustomPopupPlacementCallbackProperty.AddOwner( typeof( InPlaceEditor ) );

		/// <summary>
		/// Specifies how the popup is positioned against the target element.
		/// </summary>
		[Bindable( true ), Category( "Layout" )]
		public PlacementMode Placement { get { return (PlacementMode)GetValue( PlacementProperty ); } set { SetValue( PlacementProperty, value ); } }

		/// <summary>
		/// Identifies the Placement dependency property. 
		/// </summary>
		public static readonly DependencyProperty PlacementProperty = Popup.PlacementProperty.AddOwner( typeof( InPlaceEditor ), new FrameworkPropertyMetadata( PlacementMode.Relative ) );

		/// <summary>
		/// Specifies the Rect equivalent on the target element relative to which the Popup is positioned.
		/// </summary>
		[Bindable( true ), Category( "Layout" )]
		public Rect PlacementRectangle { get { return (Rect)GetValue( PlacementRectangleProperty ); } set { SetValue( PlacementRectangleProperty, value ); } }

		/// <summary>
		/// Identifies the PlacementRectangle dependency property. 
		/// </summary>
		public static readonly DependencyProperty PlacementRectangleProperty = Popup.PlacementRectangleProperty.AddOwner( typeof( InPlaceEditor ) );

		/// <summary>
		/// Specifies whether the popup remains open, even after it loses focus or the popup parent window becomes deactivated.
		/// </summary>
		[Bindable( true ), Category( "Behavior" )]
		public bool StaysOpen { get { return (bool)GetValue( StaysOpenProperty ); } set { SetValue( StaysOpenProperty, value ); } }

		/// <summary>
		/// Identifies the StaysOpen dependency property. 
		/// </summary>
		public static readonly DependencyProperty StaysOpenProperty = Popup.StaysOpenProperty.AddOwner( typeof( InPlaceEditor ) );

		#endregion Properties

		private Popup _parentPopup;

		/// <summary>
		/// Initialize the parent root popup.
		/// </summary>
		protected void HookupParentPopup() {
			_parentPopup = new Popup();
			_parentPopup.AllowsTransparency = true;
			_parentPopup.Opened += new System.EventHandler( OnPopupOpened );
			_parentPopup.Closed += new System.EventHandler( OnPopupClosed );
			// The popup is created once and reused on later opens. The Opened and Closed events
			// drive IsInOpenState for the popup mode.
			Popup.CreateRootPopup( _parentPopup, this );
		}

		/// <summary>
		/// Open the popup's editor. 
		/// </summary>
		private void OpenPopup() {
			if( _parentPopup == null )
				HookupParentPopup();
		}

		/// <summary>
		/// Close the popup's editor. 
		/// </summary>
		private void ClosePopup() {
		}

		/// <summary>
		/// Occurs when the popup's editor is opened.
		/// </summary>
		/// <param name="source">Event source.</param>
		/// <param name="e">The event args.</param>
		private void OnPopupOpened( object source, EventArgs e ) {
			// Guards against a repeated Opened notification raising OnOpened twice.
			if( IsInOpenState )
				return;

			if( !IsKeyboardFocusWithin ) {
				InitFocus();
				if( !IsKeyboardFocusWithin && ActionOnLostFocus != InPlaceEditorCloseAction.None ) {
					// Same deferral as the embedded path. If focus cannot be placed and a
					// lost-focus action exists, the editor would close at once anyway, so it is
					// closed asynchronously instead of being marked open.
					Dispatcher.BeginInvoke( new Action( () => IsOpen = false ) );
					return;
				}
			}
			IsInOpenState = true;
			InstallHwndHook();
			OnOpened( EventArgs.Empty );
		}

		/// <summary>
		/// Occurs when the popup's editor is closed.
		/// </summary>
		/// <param name="source">Event source</param>
		/// <param name="e">The event args.</param>
		private void OnPopupClosed( object source, EventArgs e ) {
			// Closing a popup that never reached the open state raises no Closed event. This
			// matches the embedded path.
			if( !IsInOpenState )
				return;
			IsInOpenState = false;
			UninstallHwndHook();
			OnClosed( EventArgs.Empty );
		}
		#endregion Popup methods

		#region Public Properties

		/// <summary>
		/// Gets or sets the close action that executes at this control when the user presses the Enter key.
		/// </summary>
		public InPlaceEditorCloseAction ActionOnEnter { get { return (InPlaceEditorCloseAction)GetValue( ActionOnEnterProperty ); } set { SetValue( ActionOnEnterProperty, value ); } }

		/// <summary>
		/// Identifies the <see cref="ActionOnEnter"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ActionOnEnterProperty = DependencyProperty.Register( "ActionOnEnter", typeof( InPlaceEditorCloseAction ), typeof( InPlaceEditor ), new FrameworkPropertyMetadata( InPlaceEditorCloseAction.Commit ) );

		/// <summary>
		/// Gets or sets the close action that executes at this control when the user presses the Escape key.
		/// </summary>
		public InPlaceEditorCloseAction ActionOnEscape { get { return (InPlaceEditorCloseAction)GetValue( ActionOnEscapeProperty ); } set { SetValue( ActionOnEscapeProperty, value ); } }

		/// <summary>
		/// Identifies the <see cref="ActionOnEscape"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ActionOnEscapeProperty = DependencyProperty.Register( "ActionOnEscape", typeof( InPlaceEditorCloseAction ), typeof( InPlaceEditor ), new FrameworkPropertyMetadata( InPlaceEditorCloseAction.Abort ) );

		/// <summary>
		/// Gets or sets the close action that executes when this control loses focus.
		/// </summary>
		public InPlaceEditorCloseAction ActionOnLostFocus { get { return (InPlaceEditorCloseAction)GetValue( ActionOnLostFocusProperty ); } set { SetValue( ActionOnLostFocusProperty, value ); } }

		/// <summary>
		/// Identifies the <see cref="ActionOnLostFocus"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ActionOnLostFocusProperty = DependencyProperty.Register( "ActionOnLostFocus", typeof( InPlaceEditorCloseAction ), typeof( InPlaceEditor ), new FrameworkPropertyMetadata( InPlaceEditorCloseAction.Commit ) );

		#endregion Public Properties

		#region Content Properties

		#region Property member fields

		/// <summary>
		/// Identifies the <see cref="ActualContent"/> dependency property key.
		/// </summary>
		public static readonly DependencyPropertyKey ActualContentPropertyKey = DependencyProperty.RegisterReadOnly( "ActualContent", typeof( object ), typeof( InPlaceEditor ), new FrameworkPropertyMetadata( ActualContentPropertyChanged ) );

		/// <summary>
		/// Identifies the <see cref="ActualContent"/> dependency property. 
		/// </summary>
		public static readonly DependencyProperty ActualContentProperty = ActualContentPropertyKey.DependencyProperty;

		#endregion Property member fields

		#region Public methods

		/// <summary>
		/// Gets the content which was either set to the <see cref="ContentControl.Content"/> property
		/// or created by the <see cref="ContentControl.ContentTemplate"/> or the <see cref="ContentControl.ContentTemplateSelector"/>.
		/// </summary>
		public object ActualContent { get { return GetValue( ActualContentProperty ); } }

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="e">Event arguments.</param>
		private static void ActualContentPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			( (InPlaceEditor)d ).OnActualContentChanged( e.OldValue, e.NewValue );
		}

		/// <summary>
		/// This method is called the <see cref="ActualContentProperty"/> value changes when this object is connected to a visual tree.
		/// </summary>
		/// <param name="oldValue">Old value of the property.</param>
		/// <param name="newValue">New value of the property.</param>
		protected virtual void OnActualContentChanged( object oldValue, object newValue ) {
		}

		#endregion Public methods

		#endregion Content Properties

		#region Opened Properties

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether the in-place editor is open and displayed.
		/// </summary>
		[Bindable( true ), Browsable( false ), Category( "Appearance" ), DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		public bool IsOpen { get { return (bool)GetValue( IsOpenProperty ); } set { SetValue( IsOpenProperty, value ); } }

		/// <summary>
		/// Identifies the <see cref="IsOpen"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register( "IsOpen",
			typeof( bool ), typeof( InPlaceEditor ),
			new FrameworkPropertyMetadata( false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsOpenPropertyChanged, CoerceIsOpen ) );

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="baseValue">Value to coerce.</param>
		/// <returns>Coerced value.</returns>
		private static object CoerceIsOpen( DependencyObject d, object baseValue ) {
			var editor = (InPlaceEditor)d;
			// Coercion also runs when the value is unchanged. Returning early here keeps Opening
			// and Closing from firing on a no-op set.
			if( editor.IsOpen == (bool)baseValue )
				return baseValue;
			if( (bool)baseValue ) {
				var e = new InPlaceEditorOpeningEventArgs( true );
				editor.OnOpening( e );
				// A veto from an Opening handler coerces the value back to false. No change
				// callback runs, so nothing is hooked or hidden.
				if( !e.CanOpen )
					return false;
			} else {
				var e = new InPlaceEditorClosingEventArgs( true );
				editor.OnClosing( e );
				// A veto from a Closing handler keeps IsOpen true. Callers that set IsOpen = false
				// from key, focus or mouse handling may therefore find the editor still open.
				if( !e.CanClose )
					return true;
			}
			return baseValue;
		}

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="e">Event arguments.</param>
		private static void IsOpenPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			var editor = (InPlaceEditor)d;
			editor.OnIsOpenChanged();
			// Order matters here. NeedCommitChanges is cleared so that a close with no explicit
			// action drops changes. The previous focus is captured before the content takes focus,
			// and the target is hidden before the editor is shown.
			if( (bool)e.NewValue ) {
				editor.NeedCommitChanges = false;
				editor.RebuildContentTree();
				editor.LastFocusedElement = Keyboard.FocusedElement;
				editor.SetPlacementTargetVisibility();
				// The global mouse hook is attached before the open attempt. That way the close
				// path and Unloaded can always detach it through NeedUnhookMouseHook, even when
				// opening fails.
				WindowsHookService.MouseHook += editor.MouseHookProc;
				editor.NeedUnhookMouseHook = true;
				if( editor.IsPopup )
					editor.OpenPopup();
				else
					editor.OpenEmbedded();
				// For the embedded case, the window hook is installed only after OpenEmbedded has
				// set IsInOpenState, because InstallHwndHook does nothing while closed. The popup
				// path installs it from OnPopupOpened instead.
				if( !editor.IsPopup )
					editor.InstallHwndHook();
			} else {
				// The window hook is removed before closing. Once IsInOpenState is cleared, the
				// hook would stop handling its message anyway.
				if( !editor.IsPopup )
					editor.UninstallHwndHook();
				if( editor.IsInOpenState ) {
					if( editor.IsPopup )
						editor.ClosePopup();
					else
						editor.CloseEmbedded();
				}
				// Focus goes back to the element that had it before opening. This happens before
				// the target's visibility is restored.
				if( editor.LastFocusedElement != null )
					editor.LastFocusedElement.Focus();
				if( editor.NeedUnhookMouseHook ) {
					WindowsHookService.MouseHook -= editor.MouseHookProc;
					editor.NeedUnhookMouseHook = false;
				}
				// Runs even when the open never completed, so a target hidden at open time is
				// shown again. PlacementTargetOriginalVisibility holds the value captured at open.
				editor.RestorePlacementTargetVisibility();
				editor.LastFocusedElement = null;
			}
		}

		/// <summary>
		/// This method is called when <see cref="IsOpen"/> value changes when this object is connected to a visual tree.
		/// </summary>
		protected virtual void OnIsOpenChanged() {
		}

		#endregion Properties

		#region Event handling

		/// <summary>
		/// Occurs before the editor begins to open.
		/// </summary>
		public event InPlaceEditorOpeningEventHandler Opening;

		/// <summary>
		/// Called before the <see cref="IsOpen"/> property is changed to true. Raises the <see cref="Opening"/> event.
		/// </summary>
		/// <param name="e"><see cref="InPlaceEditorOpeningEventArgs"/> that contains the event data.</param>
		protected virtual void OnOpening( InPlaceEditorOpeningEventArgs e ) {
			// Raised from CoerceIsOpen. A handler can cancel the open through CanOpen.
			if( Opening != null )
				Opening( this, e );
		}

		/// <summary>
		/// Occurs after the editor has been opened.
		/// </summary>
		public event EventHandler Opened;

		/// <summary>
		/// Called after the editor has been opened. Raises the <see cref="Opened"/> event.
		/// </summary>
		/// <param name="e">Event args.</param>
		protected virtual void OnOpened( EventArgs e ) {
			if( Opened != null )
				Opened( this, e );
		}

		private bool NeedUnhookMouseHook { get; set; }

		protected virtual void InitFocus() {
			UIElement firstFocusableChildElement = null;
			UIElement focusedChildElement = null;
			this.FindVisualChild<UIElement>( uie => {
				// Only enabled, visible, focusable elements qualify. If none are found, focus is
				// left unchanged, and the caller then checks IsKeyboardFocusWithin.
				if( firstFocusableChildElement == null && uie.Focusable && uie.IsEnabled && uie.IsVisible )
					firstFocusableChildElement = uie;
				// A child that already records a focused element in its focus scope wins over the
				// first focusable child. The search stops at the first such child, because the
				// callback returns true.
				var childFocusedElement = FocusManager.GetFocusedElement( uie ) as UIElement;
				if( childFocusedElement != null && childFocusedElement.Focusable && childFocusedElement.IsEnabled && childFocusedElement.IsVisible ) {
					focusedChildElement = childFocusedElement;
					return true;
				}
				return false;
			});
			if( focusedChildElement != null )
				focusedChildElement.Focus();
			else if( firstFocusableChildElement != null )
				firstFocusableChildElement.Focus();
		}

		/// <summary>
		/// Raises the <see cref="UIElement.LostKeyboardFocus"/> event.
		/// </summary>
		/// <param name="e">Event data for the event.</param>
		protected override void OnLostKeyboardFocus( KeyboardFocusChangedEventArgs e ) {
			base.OnLostKeyboardFocus( e );
			// if we still have focus, nothing more to do
			if( IsKeyboardFocusWithin || !IsInOpenState )
				return;
			// We lost the focus - check if we need to close the editor
			InPlaceEditorCloseAction closeAction = ActionOnLostFocus;
			// if close action is None, do nothing
			if( closeAction == InPlaceEditorCloseAction.None )
				return;
			bool canClose = true;
			// if the lost focus was caused by activation of another element
			DependencyObject obj = Keyboard.FocusedElement as DependencyObject;
			if( obj != null ) {
				// check if the activated element is a ContextMenu or a Popup
				// or belongs to a ContextMenu or Popup that belongs to this editor
				// do not close the editor in this case 
				ContextMenu contextMenu = obj as ContextMenu
					?? obj.FindVisualParent<ContextMenu>();
				canClose = !DoesContextMenuBelongToEditor( contextMenu );
				// The reference is overwritten on every focus loss, and a null target is allowed.
				// The mouse hook checks IsAlive before using it.
				DescendantPopupElementWRef = new WeakReference( contextMenu );
				if( canClose ) {
					Popup popup = obj as Popup
						?? obj.FindVisualParent<Popup>();
					canClose = !DoesPopupBelongToEditor( popup );
					DescendantPopupElementWRef = new WeakReference( popup );
				}
			}
			// canClose=true close the editor with closeAction
			if( canClose ) {
				// The commit decision is recorded before IsOpen is cleared, so that Closing and
				// Closed handlers can read it.
				NeedCommitChanges = ( closeAction == InPlaceEditorCloseAction.Commit );
				IsOpen = false;
			}
		}

		/// <summary>
		/// Handles the <see cref="UIElement.KeyDown"/> event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnKeyDown( KeyEventArgs e ) {
			base.OnKeyDown( e );
			// Keys already handled by the inner editor, for example Enter in a multi-line box, do
			// not close the editor.
			if( e.Handled )
				return;

			// Only Enter and Escape map to actions. All other keys keep the default of None and
			// pass through unhandled.
			InPlaceEditorCloseAction closeAction = InPlaceEditorCloseAction.None;
			switch( e.Key ) {
				case Key.Enter:
					closeAction = ActionOnEnter;
					break;
				case Key.Escape:
					closeAction = ActionOnEscape;
					break;
			}
			if( closeAction != InPlaceEditorCloseAction.None ) {
				NeedCommitChanges = ( closeAction == InPlaceEditorCloseAction.Commit );
				IsOpen = false;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Rebuilds the inner editor (actual content of the control).
		/// </summary>
		protected void RebuildContentTree() {
			DataTemplate contentTemplate = null;

			// A template selector takes precedence over ContentTemplate, and is given the
			// DataContext rather than Content. A fresh tree is loaded on every open, so state from
			// a previous edit is not carried over.
			if( ContentTemplateSelector != null )
				contentTemplate = ContentTemplateSelector.SelectTemplate( DataContext, this );
			else if( ContentTemplate != null )
				contentTemplate = ContentTemplate;

			if( contentTemplate != null ) {
				DependencyObject content = contentTemplate.LoadContent();
				SetValue( ActualContentPropertyKey, content );
			} else
				SetValue( ActualContentPropertyKey, Content );
		}

		/// <summary>
		/// Evaluates whether the specified context menu belongs to editor
		/// </summary>
		/// <param name="contextMenu">The context menu</param>
		/// <returns>True if specified context menu belongs to editor otherwise false.</returns>
		private bool DoesContextMenuBelongToEditor( ContextMenu contextMenu ) {
			if( contextMenu == null )
				return false;

			// ContextMenu inside the editor content tree
			if( IsAncestorOf( contextMenu ) )
				return true;

			// ContextMenu opened by PlacementTarget
			if( contextMenu.PlacementTarget == this )
				return true;
			if( ( contextMenu.PlacementTarget != null ) && IsAncestorOf( contextMenu.PlacementTarget ) )
				return true;
			return false;
		}

		/// <summary>
		/// Evaluates whether the specified popup belongs to editor.
		/// </summary>
		/// <param name="popup">The popup</param>
		/// <returns>True if specified popup belongs to editor otherwise false.</returns>
		private bool DoesPopupBelongToEditor( Popup popup ) {
			if( popup == null )
				return false;
			// popup inside the editor content tree
			if( IsAncestorOf( popup ) )
				return true;
			// popup opened by PlacementTarget
			if( popup.PlacementTarget == this )
				return true;
			if( ( popup.PlacementTarget != null ) && IsAncestorOf( popup.PlacementTarget ) )
				return true;
			return false;
		}

		/// <summary>
		/// Restores the visibility the <see cref="PlacementTarget"/> had before the editor was opened.
		/// </summary>
		private void RestorePlacementTargetVisibility() {
			UIElement placementTarget = PlacementTarget;
			if( placementTarget != null )
				placementTarget.Visibility = PlacementTargetOriginalVisibility;
		}

		/// <summary>
		/// Remembers the visibility of the <see cref="PlacementTarget"/> and applies <see cref="PlacementTargetVisibility"/> to it.
		/// </summary>
		private void SetPlacementTargetVisibility() {
			UIElement placementTarget = PlacementTarget;
			if( placementTarget != null ) {
				// The current visibility is saved each time the editor opens, and written back on
				// close by RestorePlacementTargetVisibility.
				PlacementTargetOriginalVisibility = placementTarget.Visibility;
				placementTarget.Visibility = PlacementTargetVisibility;
			}
		}

		/// <summary>
		/// Gets or sets a weak reference to the context menu or popup that received the focus while the editor was open.
		/// </summary>
		private WeakReference DescendantPopupElementWRef { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the hwndHook has to be unistalled.
		/// </summary>
		private bool NeedUnhookHwndHook { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the editor is in open state.
		/// </summary>
		private bool IsInOpenState { get; set; }

		/// <summary>
		/// Gets or sets focused element before the editor is opened.
		/// </summary>
		private IInputElement LastFocusedElement { get; set; }

		#endregion Event handling

		#endregion Opened Properties

		#region IsPopup Properties

		/// <summary>
		/// Gets or sets a value indicating whether the in-place editor is open in a popup window or embedded in the viewport canvas.
		/// </summary>
		public bool IsPopup { get { return (bool)GetValue( IsPopupProperty ); } set { SetValue( IsPopupProperty, value ); } }

		/// <summary>
		/// Identifies the <see cref="IsPopup"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsPopupProperty = DependencyProperty.Register( "IsPopup", typeof( bool ), typeof( InPlaceEditor ),
			new FrameworkPropertyMetadata( IsPopupPropertyChanged, CoerceIsPopup ) );

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="baseValue">Value to coerce.</param>
		/// <returns>Coerced value.</returns>
		private static object CoerceIsPopup( DependencyObject d, object baseValue ) {
			var editor = (InPlaceEditor)d;
			// While the editor is open, any attempt to change IsPopup is rejected, so the mode
			// cannot switch between open and close.
			if( !editor.IsInOpenState )
				return baseValue;
			return DependencyProperty.UnsetValue;
		}

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="e">Event arguments.</param>
		public static void IsPopupPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			var editor = (InPlaceEditor)d;
			editor.OnIsPopupChanged();
		}

		/// <summary>
		/// This method is called when <see cref="IsPopup"/> value changes when this object is connected to a visual tree.
		/// </summary>
		protected virtual void OnIsPopupChanged() {
		}

		#endregion IsPopup Properties

		#region NeedCommitChanges Properties

		/// <summary>
		/// Gets or sets a value indicating whether the changes made in the in-place editor need committing, or should be dropped.
		/// </summary>
		public bool NeedCommitChanges { get { return (bool)GetValue( NeedCommitChangesProperty ); } set { SetValue( NeedCommitChangesProperty, value ); } }

		/// <summary>
		/// Identifies the <see cref="NeedCommitChanges"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty NeedCommitChangesProperty = DependencyProperty.Register( "NeedCommitChanges", typeof( bool ), typeof( InPlaceEditor ),
			new FrameworkPropertyMetadata( NeedCommitChangesPropertyChanged ) );

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="e">Event arguments.</param>
		private static void NeedCommitChangesPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			var editor = (InPlaceEditor)d;
			editor.OnNeedCommitChangesChanged();
		}

		/// <summary>
		/// This method is called when <see cref="NeedCommitChanges"/> value changes when this object is connected to a visual tree.
		/// </summary>
		protected virtual void OnNeedCommitChangesChanged() {
		}

		#endregion NeedCommitChanges Properties

		#region PlacementTarget Properties

		/// <summary>
		/// Gets or sets the element relative to which the editor is placed.
		/// </summary>
		public UIElement PlacementTarget { get { return (UIElement)GetValue( PlacementTargetProperty ); } set { SetValue( PlacementTargetProperty, value ); } }

		/// <summary>
		/// Identifies the <see cref="PlacementTarget"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty PlacementTargetProperty = DependencyProperty.Register( "PlacementTarget", typeof( UIElement ), typeof( InPlaceEditor ),
			new FrameworkPropertyMetadata( PlacementTargetPropertyChanged, CoercePlacementTarget ) );

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="baseValue">Value to coerce.</param>
		/// <returns>Coerced value.</returns>
		private static object CoercePlacementTarget( DependencyObject d, object baseValue ) {
			var editor = (InPlaceEditor)d;
			// An embedded editor that is open cannot lose its target. The target is needed for
			// placement, for the window hook and for restoring visibility.
			if( !editor.IsPopup && baseValue == null && editor.IsInOpenState )
				return DependencyProperty.UnsetValue;
			return baseValue;
		}

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="e">Event arguments.</param>
		private static void PlacementTargetPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			var editor = (InPlaceEditor)d;
			var oldPlacementTarget = (UIElement)e.OldValue;
			var newPlacementTarget = (UIElement)e.NewValue;
			// When the target is swapped while open, the old target gets its saved visibility back
			// and the new one is hidden instead.
			if( oldPlacementTarget != null ) {
				if( editor.IsInOpenState )
					oldPlacementTarget.Visibility = editor.PlacementTargetOriginalVisibility;
				// A DataContext inherited from the old target is cleared only if it was not bound
				// and still equals the old target's context. A value set explicitly to something
				// else is kept.
				if( BindingOperations.GetBindingBase( editor, FrameworkElement.DataContextProperty ) == null && oldPlacementTarget is FrameworkElement && editor.DataContext == ( (FrameworkElement)oldPlacementTarget ).DataContext )
					editor.DataContext = null;
			}
			if( newPlacementTarget != null ) {
				if( editor.IsInOpenState ) {
					editor.PlacementTargetOriginalVisibility = newPlacementTarget.Visibility;
					newPlacementTarget.Visibility = editor.PlacementTargetVisibility;
				}
				// The target's DataContext is adopted only when the editor has none of its own and
				// no binding.
				if( editor.DataContext == null && BindingOperations.GetBindingBase( editor, FrameworkElement.DataContextProperty ) == null && newPlacementTarget is FrameworkElement )
					editor.DataContext = ( (FrameworkElement)newPlacementTarget ).DataContext;
				editor.UpdateLocation();
			}
			editor.OnPlacementTargetChanged( oldPlacementTarget, newPlacementTarget );
		}

		/// <summary>
		/// This method is called when <see cref="PlacementTarget"/> value changes when this object is connected to a visual tree.
		/// </summary>
		/// <param name="oldElement">Old element.</param>
		/// <param name="newElement">New element.</param>
		protected virtual void OnPlacementTargetChanged( UIElement oldElement, UIElement newElement ) {
		}

		#endregion PlacementTarget Properties

		#region PlacementTargetVisibility Properties

		/// <summary>
		/// Gets or sets the desired visibility of the <see cref="PlacementTarget"/> element when the in-place editor is in opened state. This is a dependency property.
		/// </summary>
		public Visibility PlacementTargetVisibility { get { return (Visibility)GetValue( PlacementTargetVisibilityProperty ); } set { SetValue( PlacementTargetVisibilityProperty, value ); } }

		/// <summary>
		/// Identifies the <see cref="PlacementTargetVisibility"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty PlacementTargetVisibilityProperty = DependencyProperty.Register( "PlacementTargetVisibility", typeof( Visibility ), typeof( InPlaceEditor ),
			new FrameworkPropertyMetadata( Visibility.Hidden, PlacementTargetVisibilityPropertyChanged, CoercePlacementTargetVisibility ) );

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="baseValue">Value to coerce.</param>
		/// <returns>Coerced value.</returns>
		private static object CoercePlacementTargetVisibility( DependencyObject d, object baseValue ) {
			var editor = (InPlaceEditor)d;
			// While the editor is open, changes to the desired target visibility are rejected, so
			// the visibility restored on close stays consistent.
			if( !editor.IsInOpenState )
				return baseValue;
			return DependencyProperty.UnsetValue;
		}

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="e">Event arguments.</param>
		private static void PlacementTargetVisibilityPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			var editor = (InPlaceEditor)d;
			editor.PlacementTargetVisibilityChanged( (Visibility)e.OldValue, (Visibility)e.NewValue );
		}

		/// <summary>
		/// This method is called when <see cref="PlacementTargetVisibility"/> value changes when this object is connected to a visual tree.
		/// </summary>
		/// <param name="oldVisibility">Old visibility.</param>
		/// <param name="newVisibility">New visibility.</param>
		protected virtual void PlacementTargetVisibilityChanged( Visibility oldVisibility, Visibility newVisibility ) {
		}

		/// <summary>
		/// Gets or sets the visibility the <see cref="PlacementTarget"/> had before the editor was opened.
		/// </summary>
		private Visibility PlacementTargetOriginalVisibility { get; set; }

		#endregion PlacementTargetVisibility Properties

		#region HorizontalOffset Properties

		/// <summary>
		/// Gets or sets the horizontal distance between the target origin and the inplace editor.
		/// </summary>
		public double HorizontalOffset { get { return (double)GetValue( HorizontalOffsetProperty ); } set { SetValue( HorizontalOffsetProperty, value ); } }

		/// <summary>
		/// Identifies the <see cref="HorizontalOffset"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register( "HorizontalOffset", typeof( double ), typeof( InPlaceEditor ),
			new FrameworkPropertyMetadata( HorizontalOffsetPropertyChanged ) );

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="e">Event arguments.</param>
		private static void HorizontalOffsetPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			var editor = (InPlaceEditor)d;
			editor.UpdateLocation();
			editor.OnHorizontalOffsetChanged( (double)e.OldValue, (double)e.NewValue );
		}

		/// <summary>
		/// This method is called when <see cref="HorizontalOffset"/> value changes when this object is connected to a visual tree.
		/// </summary>
		/// <param name="oldOffset">Old offset.</param>
		/// <param name="newOffset">New offset.</param>
		protected virtual void OnHorizontalOffsetChanged( double oldOffset, double newOffset ) {
		}

		#endregion HorizontalOffset Properties

		#region VerticalOffset Properties

		/// <summary>
		/// Gets or sets the vertical distance between the target origin and the inplace editor.
		/// </summary>
		public double VerticalOffset { get { return (double)GetValue( VerticalOffsetProperty ); } set { SetValue( VerticalOffsetProperty, value ); } }

		/// <summary>
		/// Identifies the <see cref="VerticalOffset"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register( "VerticalOffset", typeof( double ), typeof( InPlaceEditor ),
			new FrameworkPropertyMetadata( VerticalOffsetPropertyChanged ) );

		/// <summary>
		/// Handles property change.
		/// </summary>
		/// <param name="d">Property owner.</param>
		/// <param name="e">Event arguments.</param>
		private static void VerticalOffsetPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			var editor = (InPlaceEditor)d;
			editor.UpdateLocation();
			editor.OnVerticalOffsetChanged( (double)e.OldValue, (double)e.NewValue );
		}

		/// <summary>
		/// This method is called when <see cref="VerticalOffset"/> value changes when this object is connected to a visual tree.
		/// </summary>
		/// <param name="oldOffset">Old offset.</param>
		/// <param name="newOffset">New offset.</param>
		protected virtual void OnVerticalOffsetChanged( double oldOffset, double newOffset ) {
		}

		#endregion VerticalOffset Properties

		#region Visibility CoerceCallback

		/// <summary>
		/// Coerces visibility (always visible).
		/// </summary>
		/// <param name="d">Dependency object.</param>
		/// <param name="baseValue">Base value.</param>
		/// <returns>Parameter is ignored. Method returns Visibility.Visible.</returns>
		private static object CoerceVisibility( DependencyObject d, object baseValue ) {
			return Visibility.Visible;
		}

		#endregion Visibility CoerceCallback

		#region Events

		/// <summary>
		/// Occurs before the editor is closed. If the editor is closed by user interaction, occurs after the interaction ends.
		/// </summary>
		public event InPlaceEditorClosingEventHandler Closing { add { _closing += value; } remove { _closing -= value; } }
		/// <summary>
		/// The Closing event uses an explicit backing delegate, which OnClosing invokes directly.
		/// </summary>
		private InPlaceEditorClosingEventHandler _closing;

		/// <summary>
		/// Called before the <see cref="IsOpen"/> property is changed to false. Raises the <see cref="Closing"/> event.
		/// </summary>
		protected virtual void OnClosing( InPlaceEditorClosingEventArgs e ) {
			// Raised from CoerceIsOpen. A handler can keep the editor open through CanClose.
			if( _closing != null )
				_closing( this, e );
		}

		/// <summary>
		/// Occurs after the editor has been closed.
		/// </summary>
		public event EventHandler Closed;

		/// <summary>
		/// Called after the editor has been closed. Raises the <see cref="Closed"/> event.
		/// </summary>
		/// <param name="e">Event args.</param>
		protected virtual void OnClosed( EventArgs e ) {
			if( Closed != null )
				Closed( this, e );
		}

		#endregion Events

		#region HwndHook

		/// <summary>
		/// The button-press message codes that count as clicks for the mouse hook.
		/// </summary>
		private static readonly List<int> MouseButtonMessages = new List<int> { 0x00A1, 0x00A4, 0x00A7, 0x00AB, 0x0201, 0x0204, 0x0207, 0x020B, };

		private nint HwndHook( nint hwnd, int msg, nint wParam, nint lParam, ref bool handled ) {
			// While open, this one message is marked handled and answered with 1, so the host
			// window's default processing never sees it. Once IsInOpenState is false, the hook
			// passes everything through by returning zero without setting handled.
			if( msg == 0x7101 && IsInOpenState ) {
				handled = true;
				return new IntPtr( 1 );
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Installs hwnd window hook 
		/// </summary>
		private void InstallHwndHook() {
			// The hook goes on the window that hosts the placement target. NeedUnhookHwndHook
			// records success so that removal runs only after a matching install.
			if( !IsInOpenState || PlacementTarget == null )
				return;
			var source = PresentationSource.FromVisual( PlacementTarget ) as HwndSource;
			if( source != null ) {
				source.AddHook( HwndHook );
				NeedUnhookHwndHook = true;
			}
		}

		/// <summary>
		/// Uninstall hwnd window hook 
		/// </summary>
		private void UninstallHwndHook() {
			if( !NeedUnhookHwndHook || PlacementTarget == null )
				return;
			// If the target has left its window since the install, the hook is not removed from
			// that window, but the flag is still cleared.
			var source = PresentationSource.FromVisual( PlacementTarget ) as HwndSource;
			if( source != null )
				source.RemoveHook( HwndHook );
			NeedUnhookHwndHook = false;
		}

		#endregion HwndHook

		#region MouseHook

		protected virtual void MouseHookProc( MouseHookInfo info ) {
			// Only the listed button-press messages are considered. Moves and releases never close
			// the editor.
			if( MouseButtonMessages.Contains( info.Message ) ) {
				// The flag is true only when focus is inside the editor and the pointer is not
				// over it. A button press in that state counts as a click outside, and closes the
				// editor with the lost-focus action.
				bool onEditor = IsKeyboardFocusWithin && !IsMouseOver;
				// A context menu or popup recorded on focus loss lives in its own window, so the
				// editor's IsMouseOver is false while the pointer is over it. A click on that
				// descendant must not close the editor. The weak reference keeps the menu or popup
				// from being held alive after it goes away.
				if( onEditor && DescendantPopupElementWRef != null && DescendantPopupElementWRef.IsAlive )
					onEditor = !( (UIElement)DescendantPopupElementWRef.Target ).IsMouseOver;
				if( onEditor ) {
					InPlaceEditorCloseAction closeAction = ActionOnLostFocus;
					// A lost-focus action of None keeps the editor open on outside clicks as well
					// as on focus loss.
					if( closeAction != InPlaceEditorCloseAction.None ) {
						NeedCommitChanges = ( closeAction == InPlaceEditorCloseAction.Commit );
						IsOpen = false;
					}
				}
			}
		}

		#endregion MouseHook
	}
}
