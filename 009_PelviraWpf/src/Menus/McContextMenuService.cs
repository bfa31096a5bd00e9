/*
 * Gives text boxes a choice of context menu through an attached property. Changing the property
 * replaces the editor's context menu with a new McContextMenu whose style is found by a component
 * resource key. The class also exposes the item lists that a standard or extended menu style can
 * bind to. The extended list joins an optional search item, the symbols submenu and the standard
 * clipboard commands. Lists and keys are created on first access and then cached statically, so
 * every editor shares the same instances.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Pelvira.Wpf.Controls;
using Pelvira.AplicationServices;

namespace Pelvira.Wpf.Menus {
	public static class McContextMenuService {
		#region Properties
		public enum TextEditorMenu {
			System,
			Standard,			
			Extended
		}

		static MenuItemCollection _textEditorStandardMenuItems;
		static MenuItemCollection _textEditorExtendedMenuItems;

		const string TextEditorStandardMenuStyleId = "TextEditorStandardMenuStyle";
		static ResourceKey _textEditorStandardMenuStyleKey;

		const string TextEditorExtendedMenuStyleId = "TextEditorExtendedMenuStyle";
		static ResourceKey _textEditorExtendedMenuStyleKey;
		#endregion

		/// <summary>
		/// Styles for these menus must be declared with a ComponentResourceKey of this type and the
		/// matching id, or TryFindResource finds nothing.
		/// </summary>
		static ResourceKey CreateResourceKey(string resourceId) {
			return new ComponentResourceKey(typeof(McContextMenuService), resourceId);
		}

		#region Public caches
		public static MenuItemCollection TextEditorStandardMenuItems {
			get {
				if (_textEditorStandardMenuItems == null)
					_textEditorStandardMenuItems = new MenuItemCollection {
						ApplicationCommands.Cut,
						ApplicationCommands.Copy,
						ApplicationCommands.Paste,
						ApplicationCommands.SelectAll
                    };
				return _textEditorStandardMenuItems;
			}
		}

		public static MenuItemCollection TextEditorExtendedMenuItems {
			get {
				// This is built once, so whether NormaCS is installed is checked only on first
				// access. The order is the search item (when installed), the symbols submenu, a
				// separator, then the four standard commands.
				if (_textEditorExtendedMenuItems == null) {
					_textEditorExtendedMenuItems = new MenuItemCollection();

					if (McContext.NormaCSInstalled)
						_textEditorExtendedMenuItems.Add(McMenuService.NormaCSSearchItem);
					_textEditorExtendedMenuItems.Add(McMenuService.SymbolsMenuItem);

					_textEditorExtendedMenuItems.AddSeparator();
					_textEditorExtendedMenuItems.AddRange(TextEditorStandardMenuItems);
				}
				return _textEditorExtendedMenuItems;
			}
		}
		#endregion

		#region Public static keys for resources searching
		public static ResourceKey TextEditorStandardMenuStyleKey {
			get { return _textEditorStandardMenuStyleKey ?? (_textEditorStandardMenuStyleKey = CreateResourceKey(TextEditorStandardMenuStyleId)); }
		}

		public static ResourceKey TextEditorExtendedMenuStyleKey {
			get { return _textEditorExtendedMenuStyleKey ?? (_textEditorExtendedMenuStyleKey = CreateResourceKey(TextEditorExtendedMenuStyleId)); }
		}
		#endregion

        #region TextEditorMenu attached property
        /// <summary>
        /// The default is System, and WPF calls the change callback only when the value really
        /// changes, so setting System on an untouched editor leaves its context menu as it is.
        /// </summary>
        public static readonly DependencyProperty TextEditorMenuProperty = DependencyProperty.RegisterAttached(
            "TextEditorMenu",
            typeof(TextEditorMenu),
            typeof(McContextMenuService),
            new FrameworkPropertyMetadata(TextEditorMenu.System, TextEditorMenuPropertyChanged)
            );

        [System.Windows.AttachedPropertyBrowsableForType(typeof(TextBoxBase))]
		public static TextEditorMenu GetTextEditorMenu(TextBoxBase textEditor) {
			if (textEditor != null)
				return (TextEditorMenu)textEditor.GetValue(TextEditorMenuProperty);
			// default type for all cases
			return TextEditorMenu.System;
		}

		public static void SetTextEditorMenu(TextBoxBase textEditor, TextEditorMenu menu) {
			if (textEditor != null)
				textEditor.SetValue(TextEditorMenuProperty, menu);
		}

		static void TextEditorMenuPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			FrameworkElement fe = d as FrameworkElement;
			if (fe == null)
				return;

			Style style = null;
			switch ((TextEditorMenu)e.NewValue) {
				case TextEditorMenu.Standard:
					style = fe.TryFindResource(TextEditorStandardMenuStyleKey) as Style;
					break;
				case TextEditorMenu.Extended:
					style = fe.TryFindResource(TextEditorExtendedMenuStyleKey) as Style;
					break;
			}
			// For System the style stays null, but a new McContextMenu is still assigned and
			// replaces whatever menu the element had.
			ContextMenu menu = new McContextMenu { Style = style };
			fe.ContextMenu = menu;
		}
        #endregion
    }
}
