using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelvira.Wpf.Controls
{
	/// <summary>
	/// Represents a control that displays hierarchical data in a tree structure that has items that can expand and collapse.
	/// </summary>
	[
		TemplatePart(
			Name = ScrollHostPartName,
			Type = typeof(ScrollViewer)),
		StyleTypedPropertyAttribute(
			Property = "ItemContainerStyle",
			StyleTargetType = typeof(McTreeViewItem))
	]
	public partial class McTreeView : TreeView
	{
		/// <summary>
		/// The name of the ScrollHost template part.
		/// </summary>
		private const string ScrollHostPartName = "PART_ScrollHost";

		/// <summary>
		/// Identifies the ActiveItemEditor dependency property;
		/// </summary>
		public static readonly DependencyProperty ActiveItemEditorProperty;

		/// <summary>
		/// Identifies the ItemEditor dependency property;
		/// </summary>
		public static readonly DependencyProperty ItemEditorProperty;

		/// <summary>
		/// Identifies the AutoBringItemsIntoView dependency property;
		/// </summary>
		public static readonly DependencyProperty AutoBringItemsIntoViewProperty;

		/// <summary>
		/// A read-only dependency property key used to change the value of the associated read-only dependency property.
		/// </summary>
		protected internal static readonly DependencyPropertyKey HighlightedItemContainerPropertyKey;

		/// <summary>
		/// Identifies the HighlightedItemContainer dependency property.
		/// </summary>
		public static readonly DependencyProperty HighlightedItemContainerProperty;

		/// <summary>
		/// Identifies the MouseRightButtonBehaviorEnabledProperty dependency property;
		/// </summary>
		public static readonly DependencyProperty MouseRightButtonBehaviorEnabledProperty;

		/// <summary>
		/// Identifies the MultiSelectionEnabled dependency property;
		/// </summary>
		public static readonly DependencyProperty MultiSelectionEnabledProperty;

		/// <summary>
		/// Identifies the DefaultEditBehaviorEnabled dependency property;
		/// </summary>
		public static readonly DependencyProperty DefaultEditBehaviorEnabledProperty;

		/// <summary>
		/// Identifies the TooltipPartiallyVisibleItems dependency property;
		/// </summary>
		public static readonly DependencyProperty TooltipPartiallyVisibleItemsProperty;

		/// <summary>
		/// Initializes static members of the McTreeView class.
		/// </summary>
		static McTreeView()
		{
			// The active editor value is shared with McTreeViewItemEditor through AddOwner. This
			// class only reads it and has no setter.
			McTreeView.ActiveItemEditorProperty = McTreeViewItemEditor.ActiveItemEditorProperty.AddOwner(typeof(McTreeView));

			McTreeView.ItemEditorProperty =
				DependencyProperty.Register(
					"ItemEditor",
					typeof(McTreeViewItemEditor),
					typeof(McTreeView));

			McTreeView.AutoBringItemsIntoViewProperty =
				DependencyProperty.Register(
					"AutoBringItemsIntoView",
					typeof(bool),
					typeof(McTreeView),
					new FrameworkPropertyMetadata(true));

			// The highlighted container is read-only. Only code holding this key can change it.
			McTreeView.HighlightedItemContainerPropertyKey =
				DependencyProperty.RegisterReadOnly(
					"HighlightedItemContainer",
					typeof(McTreeViewItem),
					typeof(McTreeView),
					new FrameworkPropertyMetadata(McTreeView.HighlightedItemContainerPropertyChanged));

			McTreeView.HighlightedItemContainerProperty = McTreeView.HighlightedItemContainerPropertyKey.DependencyProperty;

			McTreeView.MouseRightButtonBehaviorEnabledProperty =
				DependencyProperty.Register(
					"MouseRightButtonBehaviorEnabled",
					typeof(bool),
					typeof(McTreeView),
					new FrameworkPropertyMetadata(false));

			McTreeView.MultiSelectionEnabledProperty =
				DependencyProperty.Register(
					"MultiSelectionEnabled",
					typeof(bool),
					typeof(McTreeView),
					new FrameworkPropertyMetadata(false, McTreeView.OnMultiSelectionEnabledPropertyChanged));

			McTreeView.DefaultEditBehaviorEnabledProperty =
				DependencyProperty.Register(
					"DefaultEditBehaviorEnabled",
					typeof(bool),
					typeof(McTreeView),
					new FrameworkPropertyMetadata(true));

			McTreeView.TooltipPartiallyVisibleItemsProperty =
				DependencyProperty.Register(
					"TooltipPartiallyVisibleItems",
					typeof(bool),
					typeof(McTreeView),
					new FrameworkPropertyMetadata(false, McTreeView.TooltipPartiallyVisibleItemsPropertyChanged));

			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(McTreeView), new FrameworkPropertyMetadata(typeof(McTreeView)));
		}

		/// <summary>
		/// Initializes a new instance of the McTreeView class.
		/// </summary>
		public McTreeView()
		{
			// The Loaded handler is attached once per instance. A repeated Loaded event would
			// subscribe to ScrollChanged again.
			this.Loaded += new RoutedEventHandler(this.OnLoaded);
		}

		/// <summary>
		/// Gets a value indicating whether a Ctrl key is being pressed.
		/// </summary>
		/// <value>
		/// <c>true</c> if a Ctrl key is being pressed, otherwise <c>false</c>.
		/// </value>
		private static bool CtrlKeyIsBeingPressed
		{
			get
			{
				return
					Keyboard.IsKeyDown(Key.LeftCtrl) ||
					Keyboard.IsKeyDown(Key.RightCtrl);
			}
		}

		/// <summary>
		/// Gets a value indicating whether a Shift key is being pressed.
		/// </summary>
		/// <value>
		/// <c>true</c> if a Shift key is being pressed, otherwise <c>false</c>.
		/// </value>
		private static bool ShiftKeyIsBeingPressed
		{
			get
			{
				return
					Keyboard.IsKeyDown(Key.LeftShift) ||
					Keyboard.IsKeyDown(Key.RightShift);
			}
		}

		/// <summary>
		/// Gets the <see cref="McTreeViewItemEditor"/> that is currently used by the <see cref="McTreeView"/>.
		/// </summary>
		/// <value>
		/// The <see cref="McTreeViewItemEditor"/> that is currently used by the <see cref="McTreeView"/>.
		/// </value>
		public McTreeViewItemEditor ActiveItemEditor
		{
			get
			{
				return (McTreeViewItemEditor)this.GetValue(ActiveItemEditorProperty);
			}
		}

		/// <summary>
		/// Gets and sets the default <see cref="McTreeViewItemEditor"/>.
		/// </summary>
		public McTreeViewItemEditor ItemEditor
		{
			get { return (McTreeViewItemEditor)this.GetValue(ItemEditorProperty); }
			set { this.SetValue(ItemEditorProperty, value); }
		}

		/// <summary>
		/// Gets and sets a value indicating whether the tree view automatically scrolls the item/container into view after the item/container has been focused or selected.
		/// </summary>
		public bool AutoBringItemsIntoView
		{
			get { return (bool)this.GetValue(AutoBringItemsIntoViewProperty); }
			set { this.SetValue(AutoBringItemsIntoViewProperty, value); }
		}

		/// <summary>
		/// Raises the <see cref="HighlightedItemContainerChanged"/> event.
		/// </summary>
		/// <param name="d"><see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by the <see cref="DependencyProperty"/> that was changed.</param>
		private static void HighlightedItemContainerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			McTreeView obj = (McTreeView)d;
			obj.OnHighlightedItemContainerChanged(e);
			obj.RaiseDependencyPropertyChanged(obj._highlightedItemContainerChanged, e);
		}

		/// <summary>
		/// Gets the currently highlighted <see cref="TreeViewItem"/>.
		/// </summary>
		public McTreeViewItem HighlightedItemContainer
		{
			get { return (McTreeViewItem)this.GetValue(HighlightedItemContainerProperty); }
		}

		/// <summary>
		/// Gets and sets a value indicating whether the mouse button behavior should be activated for the right button.
		/// </summary>
		public bool MouseRightButtonBehaviorEnabled
		{
			get { return (bool)this.GetValue(MouseRightButtonBehaviorEnabledProperty); }
			set { this.SetValue(MouseRightButtonBehaviorEnabledProperty, value); }
		}

		/// <summary>
		/// Resets the range selection anchors when the <see cref="MultiSelectionEnabled"/> property changes.
		/// </summary>
		/// <param name="d"><see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by the <see cref="DependencyProperty"/> that was changed.</param>
		private static void OnMultiSelectionEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Any range anchors from the previous mode are dropped, so a later Shift click cannot
			// extend from an item chosen under the other mode.
			if (!(d is McTreeView))
				return;

			McTreeView treeView = (McTreeView)d;
			treeView.FirstItemToSelect = null;
			treeView.LastItemToSelect = null;
		}

		/// <summary>
		/// Gets and sets a value indicating whether multiple items can be selected.
		/// </summary>
		public bool MultiSelectionEnabled
		{
			get { return (bool)this.GetValue(MultiSelectionEnabledProperty); }
			set { this.SetValue(MultiSelectionEnabledProperty, value); }
		}

		/// <summary>
		/// Gets and sets a value indicating whether the default edit behavior is enabled.
		/// </summary>
		public bool DefaultEditBehaviorEnabled
		{
			get { return (bool)this.GetValue(DefaultEditBehaviorEnabledProperty); }
			set { this.SetValue(DefaultEditBehaviorEnabledProperty, value); }
		}

		/// <summary>
		/// Raises the <see cref="TooltipPartiallyVisibleItemsChanged"/> event.
		/// </summary>
		/// <param name="d"><see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by the <see cref="DependencyProperty"/> that was changed.</param>
		private static void TooltipPartiallyVisibleItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			McTreeView obj = (McTreeView)d;
			obj.OnTooltipPartiallyVisibleItemsChanged(e);
			obj.RaiseDependencyPropertyChanged(obj._tooltipPartiallyVisibleItemsChanged, e);
		}

		/// <summary>
		/// Gets and sets a value indicating whether to show tooltips for partially visible items.
		/// </summary>
		public bool TooltipPartiallyVisibleItems
		{
			get { return (bool)this.GetValue(TooltipPartiallyVisibleItemsProperty); }
			set { this.SetValue(TooltipPartiallyVisibleItemsProperty, value); }
		}

		/// <summary>
		/// Gets or sets the first item to select.
		/// </summary>
		protected ITreeItemViewModel FirstItemToSelect { get; set; }

		/// <summary>
		/// Gets or sets the last item to select.
		/// </summary>
		protected ITreeItemViewModel LastItemToSelect { get; set; }

		/// <summary>
		/// Backing event of <see cref="HighlightedItemContainerChanged"/>.
		/// </summary>
		private event DependencyPropertyChangedEventHandler _highlightedItemContainerChanged;

		/// <summary>
		/// Occurs when the value of the <see cref="HighlightedItemContainer"/> property changes.
		/// </summary>
		public event DependencyPropertyChangedEventHandler HighlightedItemContainerChanged
		{
			add { this._highlightedItemContainerChanged += value; }
			remove { this._highlightedItemContainerChanged -= value; }
		}

		/// <summary>
		/// Fires the <see cref="HighlightedItemContainerChanged"/> event.
		/// </summary>
		/// <param name="e">Event data that is issued by the <see cref="DependencyProperty"/> that changes its value.</param>
		protected virtual void OnHighlightedItemContainerChanged(DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Backing event of <see cref="TooltipPartiallyVisibleItemsChanged"/>.
		/// </summary>
		private event DependencyPropertyChangedEventHandler _tooltipPartiallyVisibleItemsChanged;

		/// <summary>
		/// Occurs when the value of the <see cref="TooltipPartiallyVisibleItems"/> property changes.
		/// </summary>
		public event DependencyPropertyChangedEventHandler TooltipPartiallyVisibleItemsChanged
		{
			add { this._tooltipPartiallyVisibleItemsChanged += value; }
			remove { this._tooltipPartiallyVisibleItemsChanged -= value; }
		}

		/// <summary>
		/// Fires the <see cref="TooltipPartiallyVisibleItemsChanged"/> event.
		/// </summary>
		/// <param name="e">Event data that is issued by the <see cref="DependencyProperty"/> that changes its value.</param>
		protected virtual void OnTooltipPartiallyVisibleItemsChanged(DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Calls the specified <paramref name="handler"/> with the specified <paramref name="args"/>.
		/// </summary>
		/// <param name="handler">The handler to be invoked.</param>
		/// <param name="args">The arguments used to invoke the handler.</param>
		protected void RaiseDependencyPropertyChanged(
			DependencyPropertyChangedEventHandler handler,
			DependencyPropertyChangedEventArgs args)
		{
			if (handler != null)
			{
				handler(this, args);
			}
		}

		/// <summary>
		/// Attempts to activate the <see cref="McTreeViewItemEditor"/> for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if the itemContainer is editable and the <see cref="McTreeViewItemEditor"/> activated successfully; otherwise <c>false</c>.
		/// </returns>
		public bool BeginEdit(McTreeViewItem itemContainer)
		{
			if (itemContainer == null || !itemContainer.IsEditable)
				return false;

			// An item that is already being edited is reported as success without restarting its
			// editor.
			if (itemContainer.IsEditing)
				return true;

			McTreeViewItemEditor itemEditor;
			// Only one editor can be active at a time. The current one is ended before a new one
			// starts, even if the new one later fails to begin.
			if (this.ActiveItemEditor != null)
				this.ActiveItemEditor.EndEdit();

			itemEditor = itemContainer.Editor;
			// A per-item editor takes precedence over the tree-wide ItemEditor.
			if (itemEditor == null)
			{
				itemEditor = this.ItemEditor;
				if (itemEditor == null)
					return false;
			}

			return itemEditor.BeginEdit(itemContainer);
		}
		
		/// <summary>
		/// Attempts to apply changes of the currently active <see cref="McTreeViewItemEditor"/>.
		/// </summary>
		public void CommitEdit()
		{
			if (this.ActiveItemEditor != null)
				this.ActiveItemEditor.CommitEdit();
		}

		/// <summary>
		/// Attempts to end editing of the currently active <see cref="McTreeViewItemEditor"/>.
		/// </summary>
		public void EndEdit()
		{
			if (this.ActiveItemEditor != null)
				this.ActiveItemEditor.EndEdit();
		}

		/// <summary>
		/// Selects and sets keyboard focus to the first item in the treeview.
		/// </summary>
		public void FocusFirstItem()
		{
			Panel itemsHost = this.GetItemsHost();
			if (itemsHost == null)
				return;

			ScrollViewer scrollHost = this.GetScrollHost();
			if (scrollHost == null)
				return;

			// The view scrolls to the top and the layout is updated first, so the first containers
			// exist before the search runs. Under virtualization the host's children may only be
			// the realized ones.
			scrollHost.ScrollToVerticalOffset(0);
			itemsHost.UpdateLayout();

			FrameworkElement firstFocusableLeafContainer = this.FindEndFocusableLeafContainer(itemsHost, false);
			if (firstFocusableLeafContainer != null)
			{
				firstFocusableLeafContainer.Focus();
				this.UpdateSelection(firstFocusableLeafContainer as McTreeViewItem);
			}
		}

		/// <summary>
		/// Selects and sets keyboard focus to the last item in the treeview.
		/// </summary>
		public void FocusLastItem()
		{
			Panel itemsHost = this.GetItemsHost();
			if (itemsHost == null)
				return;

			ScrollViewer scrollHost = this.GetScrollHost();
			if (scrollHost == null)
				return;

			// The same applies at the bottom: the view scrolls to the end and the layout is
			// refreshed before the last container is searched.
			scrollHost.ScrollToVerticalOffset(scrollHost.ScrollableHeight);
			itemsHost.UpdateLayout();

			FrameworkElement lastFocusableLeafContainer = this.FindEndFocusableLeafContainer(itemsHost, true);
			if (lastFocusableLeafContainer != null)
			{
				lastFocusableLeafContainer.Focus();
				this.UpdateSelection(lastFocusableLeafContainer as McTreeViewItem);
			}
		}

		/// <summary>
		/// Returns the items host <see cref="Panel"/> of this <see cref="McTreeView"/>.
		/// </summary>
		/// <returns>The items host <see cref="Panel"/> or <c>null</c> if it could not be found.</returns>
		public Panel GetItemsHost()
		{
			return DependencyObjectExtensions.FindVisualChild<Panel>(this.GetTemplateChild("ItemsHostPresenter") as ItemsPresenter);
		}

		/// <summary>
		/// Returns the scroll host <see cref="ScrollViewer"/> of this <see cref="McTreeView"/>.
		/// </summary>
		/// <returns>The scroll host <see cref="ScrollViewer"/> or <c>null</c> if it could not be found.</returns>
		public ScrollViewer GetScrollHost()
		{
			return this.GetTemplateChild(ScrollHostPartName) as ScrollViewer;
		}

		/// <summary>
		/// Returns the viewport <see cref="FrameworkElement"/> of this <see cref="McTreeView"/> instance.
		/// </summary>
		/// <returns>The viewport element or <c>null</c> if it could not be found.</returns>
		public FrameworkElement GetViewportElement()
		{
			// The scroll content presenter is preferred as the viewport, because its height
			// excludes scroll bars and borders. Without a scroll host, the items host is used
			// instead.
			FrameworkElement viewportElement = this.GetScrollHost();
			if (viewportElement == null)
			{
				viewportElement = this.GetItemsHost();
			}
			else
			{
				ScrollContentPresenter scrollContentPresenter = DependencyObjectExtensions.FindVisualChild<ScrollContentPresenter>(viewportElement);
				if (scrollContentPresenter != null)
				{
					viewportElement = scrollContentPresenter;
				}
			}

			return viewportElement;
		}

		/// <summary>
		/// Returns the container for the item on this <see cref="McTreeView"/>.
		/// </summary>
		/// <returns>The container for the item on this <see cref="McTreeView"/>.</returns>
		protected override DependencyObject GetContainerForItemOverride()
		{
			return new McTreeViewItem();
		}
		
		/// <summary>
		/// Determines wether an item is its own container.
		/// </summary>
		/// <param name="item">The item to check.</param>
		/// <returns>True if <paramref name="item"/> is its own container; otherwise false.</returns>
		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return item is McTreeViewItem;
		}

		/// <summary>
		/// Handles and suppresses some <see cref="KeyEventArgs"/> that are used to navigate.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Only keys from an item container, or from the tree itself, are handled. Keys from
			// elements inside an item, such as an edit box, pass through to the base TreeView.
			if (e.OriginalSource is McTreeViewItem)
			{
				McTreeViewItem itemContainer = (McTreeViewItem)e.OriginalSource;
				switch (e.Key)
				{
					case Key.Up:
					{
						e.Handled = this.OnKeyDown_Up(itemContainer);
						break;
					}

					case Key.Left:
					case Key.Right:
					{
						// Left and Right are swapped under right-to-left flow, so that Left always
						// means moving toward the parent.
						if (this.LogicalLeft(e.Key))
						{
							e.Handled = this.OnKeyDown_Left(itemContainer);
						}
						else
						{
							e.Handled = this.OnKeyDown_Right(itemContainer);
						}

						break;
					}

					case Key.Down:
					{
						e.Handled = this.OnKeyDown_Down(itemContainer);
						break;
					}

					case Key.PageDown:
					{
						e.Handled = this.OnKeyDown_PageDown(itemContainer);
						break;
					}

					case Key.PageUp:
					{
						e.Handled = this.OnKeyDown_PageUp(itemContainer);
						break;
					}

					case Key.End:
					{
						e.Handled = this.OnKeyDown_End();
						break;
					}

					case Key.Home:
					{
						e.Handled = this.OnKeyDown_Home();
						break;
					}

					case Key.Add:
					{
						e.Handled = this.OnKeyDown_Add(itemContainer);
						break;
					}

					case Key.Subtract:
					{
						e.Handled = this.OnKeyDown_Subtract(itemContainer);
						break;
					}

					case Key.Multiply:
					{
						e.Handled = this.OnKeyDown_Multiply(itemContainer);
						break;
					}

					case Key.Space:
					{
						e.Handled = this.OnKeyDown_Space(itemContainer);
						break;
					}

					case Key.A:
					{
						e.Handled = this.OnKeyDown_A(itemContainer);
						break;
					}
				}
			}
			else if (e.OriginalSource is McTreeView)
			{
				switch (e.Key)
				{
					case Key.Home:
					{
						e.Handled = this.OnKeyDown_Home();
						break;
					}

					case Key.End:
					{
						e.Handled = this.OnKeyDown_End();
						break;
					}

					// When the tree itself has focus and no item does, any navigation key just
					// focuses the first item.
					case Key.Left:
					case Key.Right:
					case Key.Up:
					case Key.Down:
					case Key.PageUp:
					case Key.PageDown:
					{
						this.FocusFirstItem();
						e.Handled = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Handles changing of the row selection and starts the editing process on single left click.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			McTreeViewItem treeViewItem = this.GetHittestedTreeViewItem();

			// In single selection, any mouse button on an item's content selects it. The event is
			// marked handled, so the base TreeView does no selection of its own.
			if (!this.MultiSelectionEnabled)
			{
				if (treeViewItem != null && treeViewItem.IsMouseOverContent)
				{
					this.UpdateSelection(treeViewItem);
					e.Handled = true;
				}
			}
			else
			{
				if (e.ChangedButton == MouseButton.Left)
				{
					if (treeViewItem != null && treeViewItem.IsMouseOverContent)
					{
						bool ctrlKeyIsBeingPressed = McTreeView.CtrlKeyIsBeingPressed;
						bool shiftKeyIsBeingPressed = McTreeView.ShiftKeyIsBeingPressed;

						// A Ctrl-click toggles only this item and makes it the range anchor, even
						// when it has just been deselected.
						if (ctrlKeyIsBeingPressed && !shiftKeyIsBeingPressed)
						{
							ITreeItemViewModel item = treeViewItem.GetItem() as ITreeItemViewModel;
							this.FirstItemToSelect = item;
							if (item != null)
								item.IsSelected = !item.IsSelected;

							e.Handled = true; //to avoid collapsing/expanding
							return;
						}
						else
						{
							// This event is left unhandled, so the base TreeView still processes
							// the click.
							this.UpdateSelection(treeViewItem);
							return;
						}
					}
				}
				else if (e.ChangedButton == MouseButton.Right && this.MouseRightButtonBehaviorEnabled)
				{
					if (treeViewItem != null && treeViewItem.IsMouseOverContent)
					{
						bool ctrlKeyIsBeingPressed = McTreeView.CtrlKeyIsBeingPressed;
						bool shiftKeyIsBeingPressed = McTreeView.ShiftKeyIsBeingPressed;

						if (ctrlKeyIsBeingPressed && !shiftKeyIsBeingPressed)
						{
							ITreeItemViewModel item = treeViewItem.GetItem() as ITreeItemViewModel;
							this.FirstItemToSelect = item;
							if (item != null && !item.IsSelected)
							{
								item.IsSelected = true;
								e.Handled = true; //to avoid problems with ContextMenuOpening
							}
						}
						else if (!ctrlKeyIsBeingPressed && !shiftKeyIsBeingPressed)
						{
							ITreeItemViewModel item = treeViewItem.GetItem() as ITreeItemViewModel;
							if (item != null && !item.IsSelected)
							{
								this.UpdateSelection(treeViewItem);
							}
							else
							{
								// The clicked, already selected item only becomes the anchor for a
								// later Shift range.
								this.FirstItemToSelect = item;
								this.LastItemToSelect = null;
							}
						}
						else
						{
							this.UpdateSelection(treeViewItem);
						}

						if (treeViewItem.CanFocus)
							treeViewItem.Focus();
					}
				}
			}
		}

		/// <summary>
		/// Searches for the first/last focusable item container within the children of the specified <paramref name="itemsHost"/>.
		/// </summary>
		/// <param name="itemsHost">The items host.</param>
		/// <param name="last">If <c>true</c> the last item container is searched; otherwise the first item container is searched.</param>
		/// <returns>The first/last focusable <see cref="McTreeViewItem"/> that was found or <c>null</c> if there is no such item.</returns>
		private FrameworkElement FindEndFocusableLeafContainer(Panel itemsHost, bool last)
		{
			if (itemsHost == null)
				return null;

			UIElementCollection children = itemsHost.Children;
			if (children == null)
				return null;

			int itemCount = children.Count;
			// The search walks children front to back for the first container, and back to front
			// for the last one.
			int currIndex = last ? itemCount - 1 : 0;
			int increment = last ? -1 : 1;
			while (currIndex >= 0 && currIndex < itemCount)
			{
				FrameworkElement child = children[currIndex] as FrameworkElement;
				if (child != null)
				{
					FrameworkElement result = null;
					McTreeViewItem itemContainer = child as McTreeViewItem;
					if (itemContainer != null)
					{
						// When searching forward, a focusable container is returned before its
						// children, because a parent comes first in display order. When searching
						// backward, the deepest last descendant is tried first, and the container
						// itself only if none is found.
						if (!last && itemContainer.CanFocus)
						{
							return itemContainer;
						}

						Panel subItemsHost = itemContainer.GetItemsHost();
						if (subItemsHost != null)
						{
							result = this.FindEndFocusableLeafContainer(subItemsHost, last);
						}
					}

					if (result != null)
					{
						return result;
					}

					// This catches focusable non-container children, and also a container that
					// held no focusable descendant.
					if (child.IsFocusable())
					{
						return child;
					}
				}

				currIndex += increment;
			}

			return null;
		}

		/// <summary>
		/// Searches the focusable item container on another page.
		/// </summary>
		/// <param name="startItemContainer">The start item container.</param>
		/// <param name="up"><c>true</c>, if the search should be performed in the upward direction; otherwise in the downward direction.</param>
		/// <returns>The focusable <see cref="McTreeViewItem"/> that was found or <c>null</c>.</returns>
		private McTreeViewItem FindFocusableContainerOnAnotherPage(McTreeViewItem startItemContainer, bool up)
		{
			if (startItemContainer == null || !startItemContainer.IsKeyboardFocused)
				return null;

			Panel itemsHost = this.GetItemsHost();
			if (itemsHost == null)
				return null;

			ScrollViewer scrollHost = this.GetScrollHost();
			if (scrollHost == null)
				return null;

			FrameworkElement viewportElement = this.GetViewportElement();
			if (viewportElement == null)
				return null;

			FrameworkElement startHeaderElement = startItemContainer.GetHeaderElement();
			if (startHeaderElement == null)
				return null;

			// Budget starts at the viewport height minus the start item's own header. Each header
			// passed subtracts its height, so the search stops about one page away from the start
			// item.
			double viewportHeight = viewportElement.ActualHeight - startHeaderElement.ActualHeight;
			McTreeViewItem targetItemContainer = null;
			// The predicate updates this on every visited container, so a second pass continues
			// where the first one stopped instead of starting over.
			McTreeViewItem lastProcessedItemContainer = startItemContainer;
			Predicate<McTreeViewItem> predicate = (McTreeViewItem container) =>
				{
					lastProcessedItemContainer = container;

					FrameworkElement containerHeaderElement = container.GetHeaderElement();
					if (containerHeaderElement != null)
					{
						viewportHeight -= containerHeaderElement.ActualHeight;
					}

					// Once the budget goes negative, the container that crossed the edge is not
					// taken as the target. The last focusable container that still fit is the
					// result.
					if (viewportHeight < 0)
					{
						return true;
					}
					
					if (container.CanFocus)
					{
						targetItemContainer = container;
					}

					// An exact fit stops the walk at this container, which can itself be the
					// target if it can focus.
					return viewportHeight == 0;
				};

			// The loop body runs at most twice. If the first walk ends with budget left over, the
			// view scrolls one viewport in the search direction, the layout is refreshed, and the
			// walk resumes from the last processed container. The second pass always breaks at the
			// done check.
			bool done = false;
			do
			{
				//Search the previous/next focusable item container on another page.
				if (up)
				{
					lastProcessedItemContainer.GetPreviousSibling(predicate);
				}
				else
				{
					lastProcessedItemContainer.GetNextSibling(predicate);
				}

				if (done)
				{
					break;
				}

				//Scroll back/out the specified offset.
				if (viewportHeight > 0)
				{
					scrollHost.ScrollToVerticalOffset(scrollHost.VerticalOffset + (up ? -1 : 1) * viewportElement.ActualHeight);
					// The layout has to be updated before the second walk, or the newly scrolled
					// containers would have no header heights yet.
					itemsHost.UpdateLayout();

					done = true;
				}
			} while (done);

			return targetItemContainer;
		}

		/// <summary>
		/// Returns the <see cref="McTreeViewItem"/> that was hit tested and is part of the item container or is a child of one of them.
		/// </summary>
		/// <returns>The hit tested <see cref="McTreeViewItem"/> or <c>null</c> if there is none.</returns>
		private McTreeViewItem GetHittestedTreeViewItem()
		{
			// The mouse position is read at call time rather than taken from the event, and the
			// visual tree is walked up to the nearest item container.
			DependencyObject hitTestedDependencyObject = this.InputHitTest(Mouse.GetPosition(this)) as DependencyObject;
			if (hitTestedDependencyObject != null)
			{
				if (hitTestedDependencyObject is McTreeViewItem)
				{
					return (McTreeViewItem)hitTestedDependencyObject;
				}
				else
				{
					return DependencyObjectExtensions.FindVisualParent<McTreeViewItem>(hitTestedDependencyObject);
				}
			}

			return null;
		}

		/// <summary>
		/// Returns a value indicating whether the key means left from the perspective of the current layout direction.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns><c>true</c> if the key means left; otherwise <c>false</c>.</returns>
		private bool LogicalLeft(Key key)
		{
			bool rightToLeft = (this.FlowDirection == FlowDirection.RightToLeft);
			return ((!rightToLeft && key == Key.Left) || (rightToLeft && key == Key.Right));
		}

		/// <summary>
		/// Handles the <see cref="Key.A"/> event for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="itemContainer"/> is not null; otherwise <c>false</c>.
		/// </returns>
		private bool OnKeyDown_A(McTreeViewItem itemContainer)
		{
			if (itemContainer == null)
			{
				return false;
			}

			if (this.MultiSelectionEnabled && McTreeView.CtrlKeyIsBeingPressed)
			{
				ITreeItemViewModel item = itemContainer.GetItem() as ITreeItemViewModel;
				if (item != null)
				{
					// Ctrl+A selects every item reachable through expanded branches of the whole
					// tree, starting from the root of the focused item. Items under collapsed
					// branches keep their state.
					ITreeViewModel rootItemsSource = IItemViewModelExtensions.GetRootItemsSource(item) as ITreeViewModel;
					if (rootItemsSource != null)
					{
						rootItemsSource.Enumerate(
							0,
							(IItemViewModel i) =>
							{
								if (i is ITreeItemViewModel)
								{
									((ITreeItemViewModel)i).IsSelected = true;
								}

								return false;
							},
							isrc =>
							{
								return isrc is ITreeItemViewModel && ((ITreeItemViewModel)isrc).IsExpanded;
							});

						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Handles the <see cref="Key.Add"/> event for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="itemContainer"/> is not null; otherwise <c>false</c>.
		/// </returns>
		private bool OnKeyDown_Add(McTreeViewItem itemContainer)
		{
			if (itemContainer == null)
			{
				return false;
			}

			if (!itemContainer.IsExpanded)
			{
				itemContainer.IsExpanded = true;
			}

			return true;
		}

		/// <summary>
		/// Handles the <see cref="Key.Down"/> event for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="itemContainer"/> is not null; otherwise <c>false</c>.
		/// </returns>
		private bool OnKeyDown_Down(McTreeViewItem itemContainer)
		{
			if (itemContainer == null)
			{
				return false;
			}

			McTreeViewItem nextFocusableSibling = itemContainer.GetNextFocusableSibling();
			if (nextFocusableSibling != null)
			{
				nextFocusableSibling.Focus();
				this.UpdateSelection(nextFocusableSibling);
			}

			return true;
		}

		/// <summary>
		/// Handles the <see cref="Key.End"/> event.
		/// </summary>
		/// <returns><see cref="bool"/> value</returns>
		private bool OnKeyDown_End()
		{
			this.FocusLastItem();
			return true;
		}

		/// <summary>
		/// Handles the <see cref="Key.Home"/> event.
		/// </summary>
		/// <returns><see cref="bool"/> value</returns>
		private bool OnKeyDown_Home()
		{
			this.FocusFirstItem();
			return true;
		}

		/// <summary>
		/// Handles the <see cref="Key.Left"/> event for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="itemContainer"/> is not null; otherwise <c>false</c>.
		/// </returns>
		private bool OnKeyDown_Left(McTreeViewItem itemContainer)
		{
			if (itemContainer == null)
			{
				return false;
			}
			
			if (!McTreeView.CtrlKeyIsBeingPressed)
			{
				// The first Left on an expanded container that does not have focus moves focus to
				// it. A second Left collapses it.
				if (itemContainer.CanExpand && itemContainer.IsExpanded)
				{
					if (itemContainer.IsKeyboardFocused)
					{
						itemContainer.IsExpanded = false;
					}
					else
					{
						itemContainer.Focus();
						this.UpdateSelection(itemContainer);
					}
				}
				else
				{
					// On a collapsed item or a leaf, Left moves to the parent. A top-level item
					// has no parent, so focus goes to the first item instead.
					McTreeViewItem parentItem = itemContainer.GetParentItem();
					if (parentItem != null)
					{
						parentItem.Focus();
						this.UpdateSelection(parentItem);
					}
					else
					{
						this.FocusFirstItem();
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Handles the <see cref="Key.Multiply"/> event for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="itemContainer"/> is not null; otherwise <c>false</c>.
		/// </returns>
		private bool OnKeyDown_Multiply(McTreeViewItem itemContainer)
		{
			if (itemContainer == null)
			{
				return false;
			}

			ITreeItemViewModel item = itemContainer.GetItem() as ITreeItemViewModel;
			if (item != null)
			{
				// Multiply expands the item and all its descendants, or collapses them when Ctrl
				// is held. Descent happens regardless of the current expanded state.
				bool expanded = !McTreeView.CtrlKeyIsBeingPressed;

				item.IsExpanded = expanded;
				item.Enumerate(
					0,
					(IItemViewModel i) =>
						{
							if (i is ITreeItemViewModel)
							{
								((ITreeItemViewModel)i).IsExpanded = expanded;
							}

							return false;
						},
					isrc =>
						{
							return isrc is ITreeItemViewModel;
						},
					isrc =>
						{
							return false;
						});
			}

			return true;
		}

		/// <summary>
		/// Handles the <see cref="Key.PageDown"/> event for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="itemContainer"/> is not null and has keyboard focus; otherwise <c>false</c>.
		/// </returns>
		private bool OnKeyDown_PageDown(McTreeViewItem itemContainer)
		{
			// Paging only starts from the container that truly holds keyboard focus. Returning
			// false here leaves the key to the base TreeView.
			if (itemContainer == null || !itemContainer.IsKeyboardFocused)
			{
				return false;
			}

			ScrollViewer scrollHost = this.GetScrollHost();
			if (scrollHost == null)
			{
				// True is returned even though nothing moved, so the base TreeView does not also
				// handle the key.
				return true;
			}

			FrameworkElement viewportElement = this.GetViewportElement();
			if (viewportElement == null)
			{
				return true;
			}

			McTreeViewItem targetItemContainer = this.FindFocusableContainerOnAnotherPage(itemContainer, false);
			if (targetItemContainer != null)
			{
				Vector locationInViewport = (Vector)targetItemContainer.GetLocationInVisual(viewportElement);

				//Calculate the lower edge of the item container.
				double locationFromLowerEdge = locationInViewport.Y;
				FrameworkElement headerElement = targetItemContainer.GetHeaderElement();
				if (headerElement != null)
				{
					locationFromLowerEdge += headerElement.ActualHeight;
				}

				if (locationFromLowerEdge > viewportElement.ActualHeight)
				{
					scrollHost.ScrollToVerticalOffset(scrollHost.VerticalOffset + (locationFromLowerEdge - viewportElement.ActualHeight));
				}

				targetItemContainer.Focus();
				this.UpdateSelection(targetItemContainer);
			}

			return true;
		}

		/// <summary>
		/// Handles the <see cref="Key.PageUp"/> event for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="itemContainer"/> is not null and has keyboard focus; otherwise <c>false</c>.
		/// </returns>
		private bool OnKeyDown_PageUp(McTreeViewItem itemContainer)
		{
			if (itemContainer == null || !itemContainer.IsKeyboardFocused)
			{
				return false;
			}

			ScrollViewer scrollHost = this.GetScrollHost();
			if (scrollHost == null)
			{
				return true;
			}

			FrameworkElement viewportElement = this.GetViewportElement();
			if (viewportElement == null)
			{
				return true;
			}

			McTreeViewItem targetItemContainer = this.FindFocusableContainerOnAnotherPage(itemContainer, true);
			if (targetItemContainer != null)
			{
				Vector locationInViewport = (Vector)targetItemContainer.GetLocationInVisual(viewportElement);

				// A negative Y means the target's top edge is above the viewport. Scrolling by
				// that amount places the row flush with the top.
				if (locationInViewport.Y < 0)
				{
					scrollHost.ScrollToVerticalOffset(scrollHost.VerticalOffset + locationInViewport.Y);
				}

				targetItemContainer.Focus();
				this.UpdateSelection(targetItemContainer);
			}

			return true;
		}

		/// <summary>
		/// Handles the <see cref="Key.Right"/> event for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="itemContainer"/> is not null; otherwise <c>false</c>.
		/// </returns>
		private bool OnKeyDown_Right(McTreeViewItem itemContainer)
		{
			if (itemContainer == null)
			{
				return false;
			}

			// With Ctrl held, Right and Left do nothing but are still marked handled.
			if (!McTreeView.CtrlKeyIsBeingPressed && itemContainer.CanExpand)
			{
				if (!itemContainer.IsExpanded)
				{
					itemContainer.IsExpanded = true;
				}
				else
				{
					McTreeViewItem childItem = itemContainer.GetChildThatCanFocus();
					if (childItem != null)
					{
						childItem.Focus();
						this.UpdateSelection(childItem);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Handles the <see cref="Key.Space"/> event for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="itemContainer"/> is not null; otherwise <c>false</c>.
		/// </returns>
		private bool OnKeyDown_Space(McTreeViewItem itemContainer)
		{
			if (itemContainer == null)
			{
				return false;
			}

			// Ctrl+Space toggles the item and sets it as the anchor. Shift+Space leaves the
			// selection unchanged.
			if (McTreeView.CtrlKeyIsBeingPressed)
			{
				ITreeItemViewModel item = itemContainer.GetItem() as ITreeItemViewModel;
				this.FirstItemToSelect = item;
				if (item != null)
					item.IsSelected = !item.IsSelected;
			}
			else if (!McTreeView.ShiftKeyIsBeingPressed)
			{
				ITreeItemViewModel item = itemContainer.GetItem() as ITreeItemViewModel;
				this.FirstItemToSelect = item;
				if (item != null)
				{
					ITreeViewModel rootItemsSource = IItemViewModelExtensions.GetRootItemsSource(item) as ITreeViewModel;
					if (rootItemsSource != null && rootItemsSource.SelectedItems != null)
					{
						if (rootItemsSource.SelectedItems.Count > 0)
						{
							rootItemsSource.SelectedItems.Clear();
						}

						if (item != null)
						{
							item.IsSelected = true;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Handles the <see cref="Key.Subtract"/> event for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="itemContainer"/> is not null; otherwise <c>false</c>.
		/// </returns>
		private bool OnKeyDown_Subtract(McTreeViewItem itemContainer)
		{
			if (itemContainer == null)
			{
				return false;
			}

			if (itemContainer.IsExpanded)
			{
				itemContainer.IsExpanded = false;
			}

			return true;
		}

		/// <summary>
		/// Handles the <see cref="Key.Up"/> event for the specified <paramref name="itemContainer"/>.
		/// </summary>
		/// <param name="itemContainer">The item container.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="itemContainer"/> is not null; otherwise <c>false</c>.
		/// </returns>
		private bool OnKeyDown_Up(McTreeViewItem itemContainer)
		{
			if (itemContainer == null)
			{
				return false;
			}

			McTreeViewItem previousFocusableSibling = itemContainer.GetPreviousFocusableSibling();
			if (previousFocusableSibling != null)
			{
				previousFocusableSibling.Focus();
				this.UpdateSelection(previousFocusableSibling);
			}

			return true;
		}

		/// <summary>
		/// Handles the <see cref="FrameworkElement.Loaded"/> event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			ScrollViewer scrollHost = this.GetScrollHost();
			if (scrollHost != null)
			{
				// The scroll host exists only once the template is applied. For that reason it is
				// hooked on Loaded rather than in the constructor.
				scrollHost.ScrollChanged += this.ScrollHost_ScrollChanged;
			}
		}

		/// <summary>
		/// Selects the <see cref="ITreeItemViewModel"/>s specified by the <paramref name="firstItem"/> and <paramref name="lastItem"/>.
		/// </summary>
		/// <param name="firstItem">The item to select from.</param>
		/// <param name="lastItem">The item to select to.</param>
		/// <param name="select">If <c>true</c> the items are selected; otherwise the items are deselected.</param>
		private void SelectItems(ITreeItemViewModel firstItem, ITreeItemViewModel lastItem, bool select)
		{
			// The direction is fixed before enumerating. It tells the enumeration whether the last
			// item lies before the first item, so the range works when the user extends upward as
			// well as downward.
			bool stopAtLastItem = firstItem.ComesAfter(lastItem); 

			IItemsSourceViewModel itemsSource = firstItem.ItemsSource;
			if (itemsSource != null && itemsSource.Items != null)
			{
				// Enumeration starts at the first item's index within its own sibling collection.
				// Only expanded tree items are descended into, so collapsed children are never
				// selected.
				int firstItemIndex = itemsSource.Items.IndexOf(firstItem);
				itemsSource.Enumerate(
					firstItemIndex,
					(IItemViewModel i) =>
						{
							ITreeItemViewModel item = i as ITreeItemViewModel;
							if (item != null && item.IsSelectable && (item.IsSelected != select))
							{
								item.IsSelected = select;
							}

							// Returning true ends the enumeration once the range end is reached.
							// Items that cannot be selected are passed over but still count as
							// part of the range.
							return (i == lastItem);
						},
					isrc =>
						{
							return isrc is ITreeItemViewModel && ((ITreeItemViewModel)isrc).IsExpanded;
						},
					null,
					false,
					stopAtLastItem);
			}
		}

		/// <summary>
		/// Handles the <see cref="ScrollViewer.ScrollChanged"/> event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void ScrollHost_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			if (this.ActiveItemEditor != null &&
				e.OriginalSource == this.GetScrollHost() &&
				(e.HorizontalChange != 0 || e.VerticalChange != 0))
			{
				this.CommitEdit();
			}
		}

		/// <summary>
		/// Updates the <see cref="ITreeItemViewModel.IsSelected"/> property of the item that is displayed by the specified <paramref name="itemContainer"/>
		/// and deselects all other selected <see cref="ITreeItemViewModel"/>s.
		/// </summary>
		/// <param name="itemContainer">The <see cref="McTreeViewItem"/> that contains the item whose selection shoud be updated.</param>
		private void UpdateSelection(McTreeViewItem itemContainer)
		{
			if (itemContainer == null)
			{
				return;
			}

			ITreeItemViewModel item = itemContainer.GetItem() as ITreeItemViewModel;
			if (item == null)
			{
				return;
			}

			ITreeViewModel rootItemsSource = IItemViewModelExtensions.GetRootItemsSource(item) as ITreeViewModel;
			if (rootItemsSource == null)
			{
				return;
			}

			if (!this.MultiSelectionEnabled)
			{
				if (rootItemsSource.SelectedItems != null)
				{
					// In single selection, the selection is rebuilt unless this item is already
					// the one and only selected item. This avoids needless selection change
					// notifications on repeated clicks.
					if (rootItemsSource.SelectedItems.Count != 1 || !item.IsSelected)
					{
						if (rootItemsSource.SelectedItems.Count > 0)
						{
							rootItemsSource.SelectedItems.Clear();
						}

						item.IsSelected = true;
					}
				}

				return;
			}

			bool ctrlKeyIsBeingPressed = McTreeView.CtrlKeyIsBeingPressed;
			bool shiftKeyIsBeingPressed = McTreeView.ShiftKeyIsBeingPressed;

			// Shift alone replaces the whole selection with the range from the anchor to this
			// item. The anchor itself is kept, so repeated Shift clicks pivot around the same
			// item.
			if (shiftKeyIsBeingPressed && !ctrlKeyIsBeingPressed && this.FirstItemToSelect != null)
			{
				this.LastItemToSelect = item;

				if (rootItemsSource.SelectedItems != null && rootItemsSource.SelectedItems.Count > 0)
				{
					rootItemsSource.SelectedItems.Clear();
				}

				this.SelectItems(this.FirstItemToSelect, this.LastItemToSelect, true);
			}
			else if (shiftKeyIsBeingPressed && ctrlKeyIsBeingPressed && this.FirstItemToSelect != null)
			{
				this.LastItemToSelect = item;
				this.SelectItems(this.FirstItemToSelect, this.LastItemToSelect, true);
			}
			else if (!ctrlKeyIsBeingPressed || shiftKeyIsBeingPressed)
			{
				if (rootItemsSource.SelectedItems != null)
				{
					if (rootItemsSource.SelectedItems.Count > 0)
					{
						rootItemsSource.SelectedItems.Clear();
					}

					if (item != null)
					{
						item.IsSelected = true;
					}
				}

				this.FirstItemToSelect = item;
				this.LastItemToSelect = null;
			}
		}
	}
}
