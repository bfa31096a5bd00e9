using System;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using Pelvira.Wpf.Extensions;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Represents a container class that unites a content presenter and an editor for a property of a custom list box item.
	/// It is inherited from the <see cref="T:System.Windows.Controls.Control"/> class.
    /// </summary>
    [TemplatePart(Name = PART_Editor, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = PART_Presenter, Type = typeof(FrameworkElement))]

    public class McPropertyListBoxItemEditor : Control
    {
		#region members
		/// <summary>
        /// Name of the default editor
        /// </summary>
		public const string PART_Editor = "PART_Editor";
        /// <summary>
        /// Name of the default presenter
        /// </summary>
        public const string PART_Presenter = "PART_Presenter";
		#endregion
		#region ctor

		/// <summary>
		/// Initializes a new instance of the customized PropertyListBoxItemEditor class
		/// </summary>
		public McPropertyListBoxItemEditor()
		{
		}
		#endregion
		#region properties
		/// <summary>
		/// Specifies an element of type <see cref="T:System.Windows.FrameworkElement"/> that serves as an changing content of a custom class PropertyListBoxItemEditor
		/// </summary>
		public FrameworkElement Editor
		{
			get
			{
				// Null before the template is applied or when it has no part of that name;
				// SetEditorVisibility checks for this.
				return GetTemplateChild(PART_Editor) as FrameworkElement;
			}
		}
        /// <summary>
        /// Main content of a custom class PropertyListBoxItemEditor.
        /// </summary>
        /// <remarks>
        /// An element of the <see cref="T:System.Windows.FrameworkElement"/> type that displays an item from the source specified as <see cref="T:System.Windows.DataTemplate"/>.
        /// </remarks>
        public FrameworkElement Presenter
		{
			get
			{
				return GetTemplateChild(PART_Presenter) as FrameworkElement;
			}
		}
		#endregion
		#region methods
		/// <summary>
		/// Updates the visibility of the element editing the property value
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			this.SetEditorVisibility(true);
		}

		/// <summary>
		/// Updates the visibility of the element editing the property value.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			// The editor stays up while focus is inside it even after the mouse leaves;
			// OnLostKeyboardFocus applies the mirror rule.
			if (IsKeyboardFocusWithin == false)
			{
				this.SetEditorVisibility(false);
			}
		}

		/// <summary>
		/// Invoked when an unhandled <see cref="E:System.Windows.Input.Keyboard.GotKeyboardFocus"/> attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnGotKeyboardFocus(e);

			this.SetEditorVisibility(true);

			// The control itself only passes focus on: when it receives focus directly it moves
			// focus to a neighbour at once.
			if (e.NewFocus == this)
			{
				TraversalRequest request = null;
				var oldFocus = e.OldFocus;

				// The predicate matches only the element that held focus before.
				var menu = this.FindVisualChild<DependencyObject>(d => d == oldFocus);
				bool menuTraversed = menu != null;
				bool itemTraversed = oldFocus is McPropertyListBoxItem;

				if (menuTraversed)
				{
					// Focus is passed backward when it arrived from that element.
					request = new TraversalRequest(FocusNavigationDirection.Previous);
				}
				else if (itemTraversed || Editor.IsFocusable())
				{
					// Forward when focus came from a McPropertyListBoxItem or the editor can take
					// focus.
					request = new TraversalRequest(FocusNavigationDirection.Next);
				}
				else
				{
					request = new TraversalRequest(FocusNavigationDirection.Previous);
				}

				this.MoveFocus(request);
			}
		}

		/// <summary>
		/// Invoked when an unhandled <see cref="E:System.Windows.Input.Keyboard.LostKeyboardFocus"/> attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);

			if (IsMouseOver == false)
			{
				this.SetEditorVisibility(false);
			}
		}

        /// <summary>
        /// Visibility controls
        /// </summary>
        /// <param name="bVisible"></param>
		protected void SetEditorVisibility(bool bVisible)
		{
			var editor = Editor;
			if (editor != null)
			{
				// Hidden rather than Collapsed keeps the layout space, so swapping editor and
				// presenter does not resize the item.
				editor.Visibility = bVisible ? Visibility.Visible : Visibility.Hidden;
			}

			var presenter = Presenter;
			if (presenter != null)
			{
				// The presenter is always shown exactly when the editor is hidden.
				presenter.Visibility = bVisible ? Visibility.Hidden : Visibility.Visible;
			}
		}
		
		#endregion
	}
}
