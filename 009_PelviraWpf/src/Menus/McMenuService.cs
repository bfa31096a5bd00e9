/*
 * Builds and caches shared menu items: a search item with three sub-searches, and a symbol
 * insertion submenu read from an XML settings file. It also provides the component resource keys
 * under which their styles and templates are looked up. The symbol tree is built recursively: each
 * panel element becomes a collection, and each symbol element with a value becomes an item that
 * runs the insert-symbol command with that value. Each symbol that holds a nested panel becomes a
 * submenu. Symbol images are cut from bitmaps in external modules, cached per module and resource,
 * or taken from the common image list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Xml;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.Wpf.Media;
using Pelvira.AplicationServices;

namespace Pelvira.Wpf.Menus {
	public static partial class McMenuService {
		#region Nested types
		/// <summary>
		/// Each of the three nested view models derives from the next, so an instance of a more
		/// derived one also passes type tests for its bases, and style selection depends on the
		/// order of those tests.
		/// </summary>
		internal class SymbolsMenuItemViewModel : SymbolsSubmenuItemViewModel { }
		
		internal class SymbolsSubmenuItemViewModel : SymbolMenuItemViewModel {
			/// <summary>
			/// The number of columns the symbol panel is laid out in, read from the panel's
			/// theNumberOfColumns attribute.
			/// </summary>
			public int ColumnsCount { get; set; }
		}

		internal class SymbolMenuItemViewModel : MenuItemViewModel {
			public int ImageWidth { get; set; }
			public int ImageHeight { get; set; }
		}
		#endregion

		#region Properties
		// MenuItemBase и UICommandBase styles
		static ResourceKey _menuItemBaseStyleKey;
		static ResourceKey _uiCommandBaseStyleKey;
		static MenuItemViewModel _normaCSSearchItem;

		// Панель с символами
		static ResourceKey _symbolMenuItemTemplateKey;
		static ResourceKey _symbolSubmenuHeaderTemplateKey;
		// Корневое меню с символами
		static ResourceKey _symbolsMenuItemStyleKey;
		// Обыное меню символов
		static ResourceKey _symbolMenuItemStyleKey;
		static MenuItemViewModel _symbolsMenuItem;
		static MenuItemCollection _symbolsMenuItems;

		// Для кэширования образов смайликов
		static Dictionary<object, System.Windows.Media.Imaging.BitmapSource> _bitmapSourcesCache;
		static Dictionary<object, System.Windows.Media.Imaging.BitmapSource> BitmapSourcesCache {
			get { return _bitmapSourcesCache ?? (_bitmapSourcesCache = new Dictionary<object, System.Windows.Media.Imaging.BitmapSource>()); }
		}
		#endregion

		static ResourceKey CreateResourceKey(string resourceId) {
			return new ComponentResourceKey(typeof(McMenuService), resourceId);
		}

		#region Public static keys for resources searching
		public static ResourceKey MenuItemBaseStyleKey {
			get { return _menuItemBaseStyleKey ?? (_menuItemBaseStyleKey = CreateResourceKey("MenuItemBaseStyle")); }
		}

		public static ResourceKey UICommandBaseStyleKey {
			get { return _uiCommandBaseStyleKey ?? (_uiCommandBaseStyleKey = CreateResourceKey("UICommandBaseStyle")); }
		}

		public static MenuItemViewModel NormaCSSearchItem {
			get {
				if (_normaCSSearchItem == null) {
					_normaCSSearchItem = new MenuItemViewModel(McApplicationCommands.NormaCSSearch) {
						Items = new MenuItemCollection {
							new MenuItemViewModel(McApplicationCommands.NormaCSSearchInNumbers),
							new MenuItemViewModel(McApplicationCommands.NormaCSSearchInTitles),
							new MenuItemViewModel(McApplicationCommands.NormaCSSearchInText)
						}
					};
				}
				return _normaCSSearchItem;
			}
		}

		#endregion

		#region Menu with symbols
		// Panel with symbols
		public static ResourceKey SymbolMenuItemTemplateKey {
			get { return _symbolMenuItemTemplateKey ?? (_symbolMenuItemTemplateKey = CreateResourceKey("SymbolMenuItemTemplate")); }
		}

		public static ResourceKey SymbolSubmenuHeaderTemplateKey {
			get { return _symbolSubmenuHeaderTemplateKey ?? (_symbolSubmenuHeaderTemplateKey = CreateResourceKey("SymbolSubmenuHeaderTemplate")); }
		}

		// Menu with symbols
		public static ResourceKey SymbolsMenuItemStyleKey {
			get { return _symbolsMenuItemStyleKey ?? (_symbolsMenuItemStyleKey = CreateResourceKey("SymbolsMenuItemStyle")); }
		}

		public static ResourceKey SymbolMenuItemStyleKey {
			get { return _symbolMenuItemStyleKey ?? (_symbolMenuItemStyleKey = CreateResourceKey("SymbolMenuItemStyle")); }
		}

		public static MenuItemViewModel SymbolsMenuItem {
			get {
				// A null result is not kept as loaded, so while the settings cannot be read every
				// access loads the file again.
				if (_symbolsMenuItem == null)
					_symbolsMenuItem = LoadSymbolsMenuItem();
				return _symbolsMenuItem;
			}
		}

		public static MenuItemCollection SymbolsMenuItems {
			get {
				if (_symbolsMenuItems == null) {
					// This stays null, and is tried again on the next access, when the symbols
					// item is missing or is not a submenu item.
					SymbolsSubmenuItemViewModel symbolsSubmenuItem = SymbolsMenuItem as SymbolsSubmenuItemViewModel;
					if (symbolsSubmenuItem != null)
						_symbolsMenuItems = symbolsSubmenuItem.Items;
				}
				return _symbolsMenuItems;
			}
		}

		static string SettingsXmlPath {
			get { return McContext.GetDataPath(McContext.DataPathType.SearchSymbols); }
		}

		static string StandardName {
			get { return "SPDS"; }
		} 

		static string CoreSymbolsDllPath {
			get { return ""; }
		} 
		#endregion

		/// <summary>
		/// The symbols submenu from the first "panel" of the standard's node in the settings file; null when
		/// the file or the panel is missing or unreadable.
		/// </summary>
		static MenuItemViewModel LoadSymbolsMenuItem() {
			try {
				XmlDocument settings = new XmlDocument();
				settings.Load(SettingsXmlPath);
				// Takes the first panel found at any depth below an element named after
				// StandardName, and falls back to the first panel anywhere in the file.
				XmlNode panelNode = settings.SelectSingleNode("//" + StandardName + "//panel") ?? settings.SelectSingleNode("//panel");
				if (panelNode == null)
					return null;
				// A missing or non-numeric column attribute throws, and the catch below turns
				// that, like an unreadable file, into a null item.
				int columns = int.Parse(((XmlAttribute)panelNode.Attributes.GetNamedItem("theNumberOfColumns")).Value);
				MenuItemCollection items = LoadSymbols(panelNode, 16, 16);
				if (items == null)
					return null;
				items.Seal();
				SymbolsSubmenuItemViewModel item = new SymbolsSubmenuItemViewModel { ColumnsCount = columns, ImageWidth = 16, ImageHeight = 16, Items = items };
				item.Seal();
				return item;
			}
			catch {
				return null;
			}
		}

		static MenuItemCollection LoadSymbols(XmlNode panelNode, int tileWidth, int tileHeight) {
			try {
				MenuItemCollection symbolsItems = new MenuItemCollection();
				XmlNodeList symbolNodes = panelNode.SelectNodes("symbol");
				// Only symbol elements directly under the panel are read, and a symbol with
				// neither a symbolValue attribute nor a nested panel adds nothing.
				foreach (XmlNode child in symbolNodes) {
					ImageSource normalImage = LoadSymbolImage(child, tileWidth, tileHeight);
					XmlAttribute symbolValueAttribute = child.Attributes.GetNamedItem("symbolValue") as XmlAttribute;
					if (symbolValueAttribute != null) {
						string symbol = symbolValueAttribute.Value;
						// Choosing the item raises the insert-symbol command with the attribute
						// text as its parameter, and the same image is used for the normal and
						// grayed states.
						SymbolMenuItemViewModel item = new SymbolMenuItemViewModel {
							Command = McApplicationCommands.InsertSymbol,
							CommandParameter = symbol,
							NormalImage = normalImage,
							GrayedImage = normalImage,
							ImageWidth = tileWidth,
							ImageHeight = tileHeight
						};
						item.Seal();
						symbolsItems.Add(item);
					}
					else {
						XmlNode subpanelNode = child.SelectSingleNode("panel");
						if (subpanelNode != null) {
							int panelColumns = int.Parse(((XmlAttribute)subpanelNode.Attributes.GetNamedItem("theNumberOfColumns")).Value);
							// A failed nested load returns null, so Seal throws here and this
							// level's catch also returns null; a failure at any depth therefore
							// discards the whole symbol tree.
							MenuItemCollection subItems = LoadSymbols(subpanelNode, tileWidth, tileHeight);
							subItems.Seal();
							SymbolsSubmenuItemViewModel item = new SymbolsSubmenuItemViewModel {
								ColumnsCount = panelColumns,
								NormalImage = normalImage,
								ImageWidth = tileWidth,
								ImageHeight = tileHeight,
								Items = subItems
							};
							item.Seal();
							symbolsItems.Add(item);
						}
					}
				}
				return symbolsItems;
			}
			catch {
				return null;
			}
		}

		private static ImageSource LoadSymbolImage(XmlNode symbolNode, int width, int height) {
			try {
				System.Windows.Media.Imaging.BitmapSource bitmap = null;

				XmlAttributeCollection attributes = symbolNode.Attributes;

				XmlAttribute attribute = attributes.GetNamedItem("source") as XmlAttribute;
				if (attribute != null) {
					string dllname = attribute.Value;
					// When there is a source attribute, resourceID_insideDLL is required; if it is
					// missing or not a number, the catch makes the whole image null.
					int resId = int.Parse(((XmlAttribute)attributes.GetNamedItem("resourceID_insideDLL")).Value);
					bitmap = GetExternalBitmapSource(dllname, resId);
				}

				attribute = attributes.GetNamedItem("imageID") as XmlAttribute;
				if (attribute != null) {
					int imageId = int.Parse(attribute.Value);
					if (bitmap != null) {
						// The bitmap is read as a horizontal strip of equal tiles: for example,
						// imageID 3 with 16-pixel tiles gives a rectangle at x 48, y 0 that is 16
						// wide and 16 high.
						System.Windows.Int32Rect rect = new System.Windows.Int32Rect(width * imageId, 0, width, height);
						// Формируем укороченное изображение из одной записи списка
						return new System.Windows.Media.Imaging.CroppedBitmap(bitmap, rect);
					}
					// Образа символа нет в dll, тогда берем образ с id из основного списка образов
					return McImageService.GetCommonImage(imageId);
				}
				// Without imageID the whole module bitmap is used, or null if there was no source
				// attribute.
				return bitmap;
			}
			catch { }
			return null;
		}

		static System.Windows.Media.Imaging.BitmapSource GetExternalBitmapSource(string moduleName, int resourceId) {
			// The key joins the module name and the id as text, so module "a.dll" with id 12 gives
			// "a.dll12".
			object key = moduleName + resourceId.ToString();
			System.Windows.Media.Imaging.BitmapSource result = null;
			if (!BitmapSourcesCache.TryGetValue(key, out result)) {
				result = McImageService.GetBitmapFromModuleResources(CoreSymbolsDllPath + moduleName, resourceId);
				// The result is stored even when it is null, so each module and id pair is loaded
				// at most once.
				BitmapSourcesCache.Add(key, result);
			}
			return result;
		}
	}
}
