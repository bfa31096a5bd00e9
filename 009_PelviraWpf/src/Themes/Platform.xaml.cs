/*
 * Gives code access to styles defined in the Platform resource dictionary through
 * ComponentResourceKey values, each pairing the Platform type with a fixed string id. The
 * menu-related keys are created on first read and kept in static fields. The tree-view and
 * property-grid keys are built anew on every read. The constructor only loads the dictionary's
 * markup.
 */
using System.Windows;

namespace Pelvira.Wpf.Themes {
	public partial class Platform : ResourceDictionary {

		/// <summary>
		/// Caches for the menu keys. Each stays null until its property is first read.
		/// </summary>
		private static ResourceKey _textEditorStandardMenuStyleKey;
		private static ResourceKey _textEditorExtendedMenuStyleKey;
		private static ResourceKey _mcContextMenuStyleKey;
		private static ResourceKey _mcMenuItemSeparatorStyleKey;
		private static ResourceKey _mcMenuItemStyleKey;
		private static ResourceKey _mcMenuItemPopupBorderStyleKey;
		private static ResourceKey _mcMenuItemForMenuItemViewModelStyleKey;
		private static ResourceKey _mcMenuItemForUICommandStyleKey;
		private static ResourceKey _symbolsMenuItemStyleKey;
		private static ResourceKey _symbolMenuItemStyleKey;

		public static ResourceKey McContextMenuStyleKey {
			get {
				// The first read creates the key, stores it and returns it. Every later read
				// returns that same stored instance.
				return _mcContextMenuStyleKey ?? (_mcContextMenuStyleKey = CreateComponentResourceKey("McContextMenuStyle"));
			}
		}

		public static ResourceKey McMenuItemSeparatorStyleKey {
			get {
				return _mcMenuItemSeparatorStyleKey ?? (_mcMenuItemSeparatorStyleKey = CreateComponentResourceKey("McMenuItemSeparatorStyle"));
			}
		}

		public static ResourceKey McMenuItemStyleKey {
			get {
				return _mcMenuItemStyleKey ?? (_mcMenuItemStyleKey = CreateComponentResourceKey("McMenuItemStyle"));
			}
		}

		public static ResourceKey McMenuItemPopupBorderStyleKey {
			get {
				return _mcMenuItemPopupBorderStyleKey ?? (_mcMenuItemPopupBorderStyleKey = CreateComponentResourceKey("McMenuItemPopupBorderStyle"));
			}
		}

		public static ResourceKey McMenuItemForMenuItemViewModelStyleKey {
			get {
				return _mcMenuItemForMenuItemViewModelStyleKey ?? (_mcMenuItemForMenuItemViewModelStyleKey = CreateComponentResourceKey("McMenuItemForMenuItemViewModelStyle"));
			}
		}

		public static ResourceKey McMenuItemForUICommandStyleKey {
			get {
				return _mcMenuItemForUICommandStyleKey ?? (_mcMenuItemForUICommandStyleKey = CreateComponentResourceKey("McMenuItemForUICommandStyle"));
			}
		}

		public static ResourceKey TextEditorStandardMenuStyleKey {
			get {
				return _textEditorStandardMenuStyleKey ?? (_textEditorStandardMenuStyleKey = CreateComponentResourceKey("TextEditorStandardMenuStyle"));
			}
		}

		public static ResourceKey TextEditorExtendedMenuStyleKey {
			get {
				return _textEditorExtendedMenuStyleKey ?? (_textEditorExtendedMenuStyleKey = CreateComponentResourceKey("TextEditorExtendedMenuStyle"));
			}
		}

		public static ResourceKey SymbolsMenuItemStyleKey {
			get {
				return _symbolsMenuItemStyleKey ?? (_symbolsMenuItemStyleKey = CreateComponentResourceKey("SymbolsMenuItemStyle"));
			}
		}

		public static ResourceKey SymbolMenuItemStyleKey {
			get {
				return _symbolMenuItemStyleKey ?? (_symbolMenuItemStyleKey = CreateComponentResourceKey("SymbolMenuItemStyle"));
			}
		}

		/// <summary>
		/// Ids for the tree-view style keys. Unlike the menu keys, these keys are not cached.
		/// </summary>
		private const string McTreeViewItemExpanderPlatformStyleId = "McTreeViewItemExpanderPlatformStyle";
		private const string McTreeViewItemPlatformStyleId = "McTreeViewItemPlatformStyle";
		private const string McTreeViewPlatformStyleId = "McTreeViewPlatformStyle";

		/// <summary>
		/// A new key object is made on every read. ComponentResourceKey compares by owning type and
		/// id, so each new instance still finds the same resource.
		/// </summary>
		public static ResourceKey McTreeViewItemExpanderStyleKey {
			get {
				return CreateComponentResourceKey(McTreeViewItemExpanderPlatformStyleId);
			}
		}

		public static ResourceKey McTreeViewItemStyleKey {
			get {
				return CreateComponentResourceKey(McTreeViewItemPlatformStyleId);
			}
		}

		public static ResourceKey McTreeViewStyleKey {
			get {
				return CreateComponentResourceKey(McTreeViewPlatformStyleId);
			}
		}

		private const string PropertyGridPlatformStyleId = "PropertyGridPlatformStyle";

		/// <summary>
		/// InitializeComponent loads the resources declared in this dictionary's markup into the
		/// instance.
		/// </summary>
		public Platform() {
			InitializeComponent();
		}

		public static ResourceKey PropertyGridStyleKey {
			get {
				return CreateComponentResourceKey(PropertyGridPlatformStyleId);
			}
		}

		/// <summary>
		/// Every key uses typeof(Platform) as its owning type. A style is found only if the markup
		/// declares its key with that same type and id.
		/// </summary>
		private static ComponentResourceKey CreateComponentResourceKey(object resourceId) {
			return new ComponentResourceKey(typeof(Platform), resourceId);
		}
	}
}
