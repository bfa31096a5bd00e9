/*
 * A WinForms user control for browsing and filtering the elements of one technics index at a time.
 * Elements come either from an XML cache document (given through SetContentXML) or from DBTechnics
 * nodes of a project. The technics description document (given through InitXML) supplies column
 * aliases, secondary filter options, subitem naming and an optional schema image control.
 * UpdateAll rebuilds everything in a fixed order: main filter grid, element list, secondary filter
 * checklist, filtered-group marking, then panel layout. All of it hangs on shared fields such as
 * _currentTechIndex, _searchInProject and _secondFielterOptions. InitControl, InitXML,
 * SetContentXML and Init are expected before Load, which builds the toolbar and runs the first
 * UpdateAll only when the weakly held callback object is still alive.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using Pelvira.DataServices;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using Pelvira.AplicationServices;
using Pelvira.Projects;
using Pelvira.ComponentModel;
using Pelvira.WinForms.Controls.McsDbFilterCtr;
using Renlelia.Settings;
using Mapiforms;

namespace Pelvira.WinForms.Controls
{
	/// <summary>
	/// Implements INetDbCtl. The external callback object receives selection counts, technics
	/// switches and recalculation requests, and can ask for an extra "add to project" button.
	/// </summary>
	public class McsDBFilterCtl : UserControl, INetDbCtl
	{
		/// <summary>
		/// Номер выбранной инструментальной группы
		/// </summary>
		private int _lastTechBarIndex;

		/// <summary>
		/// Bool-значение. Левая кнопка мыши была нажата в пределах дополнительного фильтра
		/// </summary>
		private bool _canSecondaryFielterChecked;
		private int _currentTechIndex;
		/// <summary>
		/// Column widths keyed by the column's display alias, loaded per technics index; aliases
		/// not seen before get width 100 in UpdateColumnsOfElementsListView.
		/// </summary>
		private Dictionary<string, int> _enabledColumns = new Dictionary<string, int>();
		/// <summary>
		/// Project node passed to InitControl. It is the DBTechnics node itself for a technics
		/// insertion, is cleared for a preset, and is the search root for other node types.
		/// </summary>
		private McPrjNode _prjNode;
		private XmlDocument _xmlCache;
		/// <summary>
		/// Filter property source used when listing from the cache; set by SetFilterProperties.
		/// </summary>
		private McPropertySource _dbFilterPropertySource;
		/// <summary>
		/// Filter property source used when listing from the project. It is refreshed on each
		/// single selection in project mode and read-only for a technics insertion.
		/// </summary>
		private McPropertySource _prjFilterPropertySource;
		/// <summary>
		/// Receives the node when InitControl is given a node of type "preset".
		/// </summary>
		private McPropertySource _presetNode;
		/// <summary>
		/// Parallel arrays: entry j of the grid property names maps to entry j of the XML attribute
		/// names read from the cache for standard values, so both must keep the same length and
		/// order.
		/// </summary>
		private string[] _propertyWithStandartValuesNames = { "ct_strName", "ct_strProducer", "ct_strBasis" };
		private string[] _propertyWithStandartValuesNamesXML = { "Name", "strProducer", "strBasis" };
		///<summary>Взводится, если нужно искать в проекте, а не в кэшэ БД</summary>
		private bool _searchInProject;
		/// <summary>
		/// True when at least one listed element has subitems; then root rows are skipped when
		/// selected items are turned into project nodes.
		/// </summary>
		private bool _objHaveSubItems;
		/// <summary>
		/// Говорит о том, что это вставка проектной инструментальной группы БД
		/// </summary>
		private bool _isTechInsertion;
		/// <summary>
		/// Отображает насвания и строки поиска проекта и БД
		/// </summary>
		private bool _showSearchArea;
		/// <summary>
		/// Множественный выбор
		/// </summary>
		private bool _singleSelection;
		/// <summary>
		/// When true, Load adds one toolbar button per non-internal technics of the filter
		/// document.
		/// </summary>
		private bool _allTechnics = true;
		/// <summary>
		/// Weak reference to the callback object set by Init, so this control does not keep it
		/// alive; CallBack() yields null once it is gone or before Init.
		/// </summary>
		private readonly WeakReference _wrCallBak = new WeakReference(null, false);
		/// <summary>
		/// Property union shown both in the main grid and in the schema control; UpdateMainFilter
		/// switches its source between the cache and project filter sources.
		/// </summary>
		private McPropertiesUnion _filterProperties = new McPropertiesUnion();
		/// <summary>
		/// Technics description document; starts empty and is replaced by InitXML.
		/// </summary>
		private XmlDocument _xmlTechFilter = new XmlDocument();
		/// <summary>
		/// Secondary filter options per property name, each with all collected values; cleared and
		/// refilled on every element list rebuild.
		/// </summary>
		private Dictionary<string, OptionalValueInfo> _secondFielterOptions = new Dictionary<string, OptionalValueInfo>();
		/// <summary>
		/// Only property names found in this alias map become secondary filter options; the alias
		/// is the group header text.
		/// </summary>
		private Dictionary<string, string> _secondFilterAliases = new Dictionary<string, string>();
		/// <summary>
		/// Property name to column caption map; a property becomes a column only when its alias
		/// differs from its name.
		/// </summary>
		private Dictionary<string, string> _propertiesAliases = new Dictionary<string, string>();
		/// <summary>
		/// Checked state of each secondary filter value, keyed by option name plus value text (for
		/// example "Width" and "10" give "Width10"), so checks survive list rebuilds.
		/// </summary>
		private Dictionary<string, bool> _secondaryFilterCheckStates = new Dictionary<string, bool>();

		/// <summary>
		/// McInitializeComponent builds the layout with the culture-aware resource manager. Edits
		/// on the schema control are routed to the same handler as the property grid, so both
		/// re-run the filter.
		/// </summary>
		public McsDBFilterCtl()
		{
			SetStyle(ControlStyles.ContainerControl, true);
			McInitializeComponent();
			weightParamCtrl.PropertyChanged +=
				new PropertiesValueChangedEventHandler(propertyGrid_FilterMain_PropertyValueChanged);
			KeyDown += McsDBFilterCtl_KeyDown;
		}

		/// <summary>
		/// Returns null when Init was never called or the callback object has been collected.
		/// </summary>
		public McNetDBElementFilterCtrl CallBack()
		{
			return (McNetDBElementFilterCtrl)_wrCallBak.Target;
		}
		/// <summary>
		/// Fills the element list from the cache for the current technics. Each group's folders
		/// become list groups. Each folder's elements, filtered by the group's exquery, become
		/// rows, and their prop children feed the secondary filter options. Subitems are gathered
		/// per element and shown as extra rows when the element is expanded. The info label then
		/// shows rows added versus all elements counted.
		/// </summary>
		private void AddElementsToListViewFromCache(List<string> validPropertiesNames)
		{
			if (_xmlCache == null)
				return;
			string query = String.Format("root/technics[@index={0}]/group", _currentTechIndex);
			XmlNodeList groupNodes = _xmlCache.SelectNodes(query);
			// Reset before scanning so the flag reflects only this rebuild.
			_objHaveSubItems = false;
			int techImage = GeneralOperations.GetTechImageIndexFromCache(_currentTechIndex, _xmlTechFilter);
			int allElementsCountInTechnics = 0;
			int selectedCount = 0;
			foreach (XmlNode techGroup in groupNodes)
			{
				// The group index comes from the required "index" attribute; Convert.ToInt32
				// throws when it is not numeric.
				int groupIndex = Convert.ToInt32(techGroup.Attributes["index"].Value);
				int subItemDiagIndex = -1;
				// subItemDiagIndex receives the subitem image index by ref and stays -1 when the
				// filter document defines none; subItemName is the prop name that names a subitem.
				string subItemName = GeneralOperations.GetSubItemsNameAndImgIndex(ref subItemDiagIndex, _currentTechIndex, groupIndex, _xmlTechFilter);
				allElementsCountInTechnics += GeneralOperations.GetAllElemCountOfGroupInCache(techGroup);
				XmlNodeList folders = GeneralOperations.GetFoldersWithElemsInCache(techGroup);
				AddFoldersAsGroupsToListOfElements(folders);
				// The exquery attribute is required and serves twice: to pick elements from
				// folders and as the predicate on subitem nodes.
				string exQuery = techGroup.Attributes["exquery"].Value;
				foreach (XmlNode folder in folders)
				{
					foreach (XmlElement el in GeneralOperations.GetElementsFromFolderInCache(folder, exQuery))
					{
						// The folder's Name attribute is also the key of its list group; elements
						// of unnamed folders are neither listed nor counted in selectedCount.
						XmlAttribute attr = folder.Attributes.GetNamedItem("Name") as XmlAttribute;
						if (attr == null)
							continue;
						selectedCount++;
						//Заполняем данные к дополнительному фильтру
						foreach (XmlElement propgroup in el.SelectNodes("prop"))
							AddSecondaryFilterOption(null, propgroup);
						List<SubItem> subItemsList = AddSecondaryFilterOptionsAndGetSubElems(exQuery, subItemName, el);
						HashSet<SubItem> subItemsDistinctList = null;
						//Берем поле, котрое потенциально изменит имя подпункта решетки
						if (_secondFielterOptions.Count > 0)
						{
							subItemsDistinctList = new HashSet<SubItem>();
							foreach (SubItem subitem in subItemsList)
							{
								foreach (string key in _secondFielterOptions.Keys)
								{
									string fieldQuery = string.Format("prop[@name=\"{0}\"]", key);
									XmlElement subitemXml = (XmlElement)(subitem.xElement);
									if (subitemXml != null)
									{
										XmlNode props = subitemXml.SelectSingleNode(fieldQuery);
										if (props != null)
											subitem.name += props.InnerText;
									}
								}
								subItemsDistinctList.Add(subitem);
							}
						}
						else
							subItemsDistinctList = new HashSet<SubItem>(subItemsList);

						// An element counts as having children only when at least one subitem had
						// a prop matching subItemName.
						bool currentObjectHaveChilds = false;
						if (subItemsList.Count > 0)
						{
							currentObjectHaveChilds = true;
							_objHaveSubItems = true;
						}

						// The row is placed in the list group named after its folder.
						ListViewItem newItem = AddElementAsListViewItem(el, techImage, groupIndex, attr.Value, currentObjectHaveChilds, validPropertiesNames);
						((ItemInfo)newItem.Tag).ImageIndex = subItemDiagIndex;
						((ItemInfo)newItem.Tag).SubItems = subItemsDistinctList;
						// Adds the subitem rows right away only for an element whose ItemInfo is
						// already marked expanded.
						AddSubItemsElementsToListView(newItem, subItemsDistinctList, subItemDiagIndex, validPropertiesNames);
					}
				}
			}
			// The label is created in Load, so a refresh run before Load leaves it untouched.
			if (toolStripLabelInfo != null)
				toolStripLabelInfo.Text =
					String.Format(Resources.DbFilter_K_SelectedFrom_N_Format, selectedCount, allElementsCountInTechnics);
		}
		/// <summary>
		/// Adds one list group per named folder in sorted name order, then the filtered group last.
		/// UpdateElementsFilteredGroup later moves rows that fail the secondary filter into that
		/// group.
		/// </summary>
		private void AddFoldersAsGroupsToListOfElements(XmlNodeList folders)
		{
			if (folders == null)
				return;
			List<string> groupNames = new List<string>();
			foreach (XmlNode folder in folders)
			{
				XmlAttribute attr = folder.Attributes.GetNamedItem("Name") as XmlAttribute;
				if (attr == null)
					continue;
				groupNames.Add(attr.Value);
			}
			groupNames.Sort();
			foreach (string name in groupNames)
			{
				listViewElements.Groups.Add(name, name);
			}
			listViewElements.Groups.Add(Resources.DbFilter_FilteredGroupName, Resources.DbFilter_FilteredGroupName);
		}
		/// <summary>
		/// Builds a top-level row from the element's property values, in validPropertiesNames
		/// order. The row's Name is the element's Name attribute, which subitem rows copy so
		/// collapsing can find them.
		/// </summary>
		private ListViewItem AddElementAsListViewItem(XmlElement element, int techImage, int iGroupIndex, string groupName, bool haveSubItems, List<string> validPropertiesNames)
		{
			string imageAttr = element.GetAttribute("image");
			// A numeric "image" attribute on the element overrides the technics image; an empty or
			// absent attribute keeps techImage.
			int img = techImage;
			if (!String.IsNullOrEmpty(imageAttr))
				img = Convert.ToInt32(imageAttr);

			ListViewItem resultItem = new ListViewItem(GeneralOperations.GetPropertiesValuesOfElementFromXML
				(element, validPropertiesNames, null)) { ImageIndex = img, Group = listViewElements.Groups[groupName], Name = ((XmlNode)element.Attributes["Name"]).Value };
			ItemInfo info = new ItemInfo();
			info.xTag = element;
			info.GroupIndex = iGroupIndex;
			info._groupName = groupName;
			resultItem.Tag = info;
			resultItem.ForeColor = SystemColors.ControlText;
			// State images 0 and 1 come from the two-image state list built in Load and mark
			// collapsed and expanded; -1 shows no expander.
			if (haveSubItems)
			{
				if (info.ExpandState)
					resultItem.StateImageIndex = 1;
				else
					resultItem.StateImageIndex = 0;
			}
			else
				resultItem.StateImageIndex = -1;
			return listViewElements.Items.Add(resultItem);
		}
		//Если развернуто, то вставляет подэлементы в рабочий как элемент списка
		private void AddSubItemsElementsToListView(ListViewItem itemElement, HashSet<SubItem> subItemsDistinctList, int iSubItemImageIndex, List<string> validPropertiesNames)
		{
			if (((ItemInfo)itemElement.Tag).ExpandState)
			{
				foreach (SubItem subItemToAdd in subItemsDistinctList)
				{
					ListViewItem newSubItem = GetListViewSubItem(subItemToAdd.xElement, iSubItemImageIndex, itemElement, validPropertiesNames);
					newSubItem.StateImageIndex = -1;
					listViewElements.Items.Add(newSubItem);
				}
			}
		}

		/// <summary>
		/// Lists project elements. For a technics insertion only the given DBTechnics node is shown
		/// and the label is cleared. Otherwise every DBTechnics node of the whole project with the
		/// current index is listed and counted in the label.
		/// </summary>
		private void AddElementsToListViewFromProject(List<string> validPropertiesNames)
		{
			if (_prjNode == null)
				return;
			_objHaveSubItems = false;
			string sideLetter = GeneralOperations.GetSideLetter(_currentTechIndex, _xmlTechFilter);
			if (_isTechInsertion)
			{
				toolStripLabelInfo.Text = String.Empty;
				AddProjectNodeToElementsList(_prjNode, validPropertiesNames);
			}
			else
			{
				string query = string.Format("[node-type=\"DBTechnics\"] and [index={0}]", _currentTechIndex);
				List<McPrjNode> techList = _prjNode.Project.SelectNodes(query, true);
				foreach (McPrjNode tech in techList)
					AddProjectNodeToElementsList(tech, validPropertiesNames);
				toolStripLabelInfo.Text = String.Format(Resources.DbFilter_Selected_N_Elements_Format, techList.Count);
			}
		}
		/// <summary>
		/// Builds one row from a project node and adds the SideNumber of its DBTechPrjData child as
		/// an extra column, empty when the child or value is missing. Any exception is caught and
		/// ignored. In that case the method returns null, or a row already added but without its
		/// Tag, subitems or full setup.
		/// </summary>
		private ListViewItem AddProjectNodeToElementsList(McPrjNode node, List<string> validPropertiesNames)
		{
			ListViewItem result = null;
			try
			{
				McPrjNode dbTechPrjData = node.GetChildNode("DBTechPrjData");
				string strSideLetter = string.Empty;
				if (dbTechPrjData != null)
					strSideLetter = (string)dbTechPrjData.ObjectProperties["SideNumber"] ?? string.Empty;
				ListViewItem newItem = new ListViewItem(GeneralOperations.GetPropertiesValuesOfElementFromProject(node, validPropertiesNames, null));
				// The "image" property is cast straight to int; a missing or non-int value throws
				// and lands in the catch.
				newItem.ImageIndex = (int)node.ObjectProperties["image"];
				listViewElements.Items.Add(newItem);
				newItem.SubItems.Add(strSideLetter);
				newItem.Name = node.Name;
				List<McPrjNode> subItems = node.SelectNodes("[node-type=\"subitem\"]", false);
				var info = new ItemInfo();
				info.xTag = node;
				info.GroupIndex = 0;
				newItem.Tag = info;
				result = newItem;
				newItem.StateImageIndex = -1;
				// Subitems start collapsed. Their names are read from the node property named by
				// the filter document. When the document gives no subitem image (index stays -1),
				// SubItems stays unset and the row cannot be expanded.
				if (subItems.Count > 0)
				{
					newItem.StateImageIndex = 0;
					int techQuery = -1;
					string fieldQuery = GeneralOperations.GetSubItemsNameAndImgIndex(ref techQuery, _currentTechIndex, 0, _xmlTechFilter);
					if (techQuery > -1)
					{
						_objHaveSubItems = true;
						info.ImageIndex = techQuery;
						List<SubItem> subItemNames = new List<SubItem>();
						foreach (McPrjNode subitemNode in subItems)
						{
							var subitemPropertyNames = new SubItem();
							subitemPropertyNames.name = subitemNode.ObjectProperties[fieldQuery].ToString();
							subitemPropertyNames.xElement = subitemNode;
							subItemNames.Add(subitemPropertyNames);
						}
						info.SubItems = new HashSet<SubItem>(subItemNames);
					}
				}
			}
			catch (Exception)
			{
			}
			return result;
		}
		/// <summary>
		/// Works only when both exQuery and subItemName are non-empty. For each subitem matched by
		/// subitem[exQuery], the prop named subItemName supplies the SubItem name, and every prop
		/// is offered as a non-main option. Subitems without that prop are left out of the result.
		/// Example: subItemName "Size" with props Size=M10 and Weight=2 yields one SubItem "M10",
		/// and registers Size and Weight as options if they have aliases.
		/// </summary>
		private List<SubItem> AddSecondaryFilterOptionsAndGetSubElems(string exQuery, string subItemName, XmlElement element)
		{
			List<SubItem> subItemList = new List<SubItem>();
			if (exQuery.Length > 0 && !string.IsNullOrEmpty(subItemName))
			{
				XmlNodeList exElements = element.SelectNodes(string.Format("subitem[{0}]", exQuery));
				foreach (XmlElement exElement in exElements)
				{
					SubItem newNameWithXml = null;
					XmlNodeList propGroups = exElement.SelectNodes("prop");
					foreach (XmlElement propgroup in propGroups)
					{
						string fieldName = propgroup.GetAttribute("name");
						//заполняем имя для дерева элементов в не зависимости от того нужно ли дополнительная опция свойства новым подпунктом или нет
						if (!string.IsNullOrEmpty(subItemName) && subItemName == fieldName)
						{
							newNameWithXml = new SubItem();
							newNameWithXml.name = propgroup.InnerText;
							newNameWithXml.xElement = exElement;
						}
						AddSecondaryFilterOption(subItemName, propgroup);
					}
					if (newNameWithXml != null)
						subItemList.Add(newNameWithXml);
				}
			}
			return subItemList;
		}
		/// <summary>
		/// Records one option value when the prop name has a secondary alias. The first
		/// registration fixes MainItem: true when subItemName is null or empty, that is, when the
		/// prop belongs to the element itself. Duplicate values are kept here and removed in
		/// UpdateSecondaryFilter.
		/// </summary>
		private void AddSecondaryFilterOption(string subItemName, XmlElement optionContainer)
		{
			string optionName = optionContainer.GetAttribute("name");
			if (_secondFilterAliases.ContainsKey(optionName))
			{
				if (!_secondFielterOptions.ContainsKey(optionName))
				{
					_secondFielterOptions.Add(optionName, new OptionalValueInfo());
					_secondFielterOptions[optionName].MainItem = string.IsNullOrEmpty(subItemName);
				}
				_secondFielterOptions[optionName].values.Add(optionContainer.InnerText);
			}
		}
		/// <summary>
		/// Points the filter union at the source for the current mode and configures the schema
		/// control from the technics image control. It also sets standard values and rebinds the
		/// property grid. Properties shown on the schema are hidden from the grid, so each one is
		/// edited in only one place.
		/// </summary>
		private void UpdateMainFilter()
		{
			if (_searchInProject)
			{
				_filterProperties.SetSource(_prjFilterPropertySource);
				propertyGrid_FilterMain.Enabled = true;
			}
			else
			{
				_filterProperties.SetSource(_dbFilterPropertySource);
				propertyGrid_FilterMain.Enabled = true;
			}
			XmlNode imgCtrlNode = GetImgCtrlNode();
			string[] imgData = GetNamePathAndAliasOfImgControl(imgCtrlNode);
			if (imgData != null)
			{
				HashSet<string> imgsPropsNames = new HashSet<string>(GetPropertiesNamesOfImgControl(imgCtrlNode));
				toolStripButtonShema.Enabled = true;
				//условие для, когда схемы нет в технике
				UpdatePanels();
				// The schema control is unbound before its target names and image change, then
				// rebound to the union, so it rebinds with the new names.
				weightParamCtrl.SelectedObject = null;
				weightParamCtrl.TargetPropertiesNames = new List<string>(imgsPropsNames).ToArray();
				weightParamCtrl.SetImageSource(imgData[1], imgData[0]);
				weightParamCtrl.SelectedObject = _filterProperties;
				propertyGrid_FilterMain.InvisiblePropertiesNames = imgsPropsNames;
			}
			else
			{
				// Without an image control the schema button is disabled; UpdatePanels then keeps
				// the schema panel collapsed.
				toolStripButtonShema.Enabled = false;
				weightParamCtrl.TargetPropertiesNames = null;
				weightParamCtrl.SelectedObject = null;
				propertyGrid_FilterMain.InvisiblePropertiesNames = null;
			}

			SetStandartValuesOfTextProperties();

			propertyGrid_FilterMain.UseAlternativeGetDoubleMethod = true;
			// Assigning null first forces the grid to rebuild even when the union object itself is
			// unchanged.
			propertyGrid_FilterMain.SelectedObject = null;
			propertyGrid_FilterMain.SelectedObject = _filterProperties;
			// With at most one category, categorized display would add only a single header, so
			// the grid is left unsorted.
			if (_filterProperties.CategoryCount <= 1)
				propertyGrid_FilterMain.PropertySort = PropertySort.NoSort;
			else
				propertyGrid_FilterMain.PropertySort = PropertySort.Categorized;
		}
		/// <summary>
		/// Rebuilds the element list for the current technics and mode. Aliases are reloaded (true
		/// for secondary options, false for columns), options are cleared, and columns and rows are
		/// rebuilt inside BeginUpdate/EndUpdate. With neither a project node in project mode nor a
		/// cache in cache mode, the list stays empty.
		/// </summary>
		private void UpdateElementsListView()
		{
			_secondFilterAliases.Clear();
			_secondFilterAliases = GeneralOperations.GetAliases(_xmlTechFilter, _currentTechIndex, true);
			_propertiesAliases.Clear();
			_propertiesAliases = GeneralOperations.GetAliases(_xmlTechFilter, _currentTechIndex, false);
			_secondFielterOptions.Clear();
			listViewElements.BeginUpdate();
			listViewElements.Items.Clear();
			listViewElements.Groups.Clear();
			// The sorter is removed while rows are added and is set again only in cache mode, so
			// project rows keep insertion order.
			listViewElements.ListViewItemSorter = null;
			if (_searchInProject && _prjNode != null)
			{
				List<string> validPropsNames = GeneralOperations.GetValidPropertiesNames(_prjNode, _currentTechIndex);
				// FilterPropertyNamesWithAlias also removes unaliased names from validPropsNames
				// in place, which keeps the two lists parallel for the column setup.
				List<string> columnsNames = FilterPropertyNamesWithAlias(validPropsNames);
				UpdateColumnsOfElementsListView(columnsNames, validPropsNames);
				AddElementsToListViewFromProject(validPropsNames);
			}
			else if (!_searchInProject && _xmlCache != null)
			{
				List<string> validPropsNames = GeneralOperations.GetValidPropertiesNames(_xmlCache, _currentTechIndex);
				List<string> columnsNames = FilterPropertyNamesWithAlias(validPropsNames);
				UpdateColumnsOfElementsListView(columnsNames, validPropsNames);
				AddElementsToListViewFromCache(validPropsNames);
				listViewElements.ListViewItemSorter = new ListViewItemComparer();
			}
			listViewElements.EndUpdate();
			listViewElements.Select();
			// Selecting the top item raises SelectedIndexChanged, which refreshes description,
			// preview and, in project mode, _prjFilterPropertySource, and notifies the callback.
			if (listViewElements.Items.Count > 0 && listViewElements.TopItem != null)
			{
				listViewElements.TopItem.Selected = true;
				listViewElements.TopItem.Focused = true;
			}

		}
		/// <summary>
		/// The order matters. The list rebuild collects the options the secondary filter shows, and
		/// the secondary list must exist before filtered rows are marked. The main filter is
		/// rebuilt either first, on load or technics switch, or last, on a source switch, so it
		/// picks up the filter source set by the new selection.
		/// </summary>
		private void UpdateAll(bool updateMainFilterFirst, bool updateMainFilterAtEnd)
		{
			if (updateMainFilterFirst)
				UpdateMainFilter();
			UpdateElementsListView();
			UpdateSecondaryFilter();
			UpdateElementsFilteredGroup();
			_filterProperties.UpdatePropSrc();
			if (updateMainFilterAtEnd)
				UpdateMainFilter();
			UpdatePanels();
		}
		/// <summary>
		/// Rebuilds the secondary checklist with one group per option, titled by its alias and
		/// tagged with MainItem. Each value appears once, and its previous check state is restored
		/// or recorded as unchecked. The alias lookup cannot miss, because options are only
		/// registered for aliased names.
		/// </summary>
		private void UpdateSecondaryFilter()
		{
			listView_FilterSecondary.BeginUpdate();
			listView_FilterSecondary.Items.Clear();
			listView_FilterSecondary.Groups.Clear();
			foreach (string keyName in _secondFielterOptions.Keys)
			{
				if (listView_FilterSecondary.Groups[keyName] == null)
				{
					listView_FilterSecondary.Groups.Add(keyName, _secondFilterAliases[keyName]);
					listView_FilterSecondary.Groups[keyName].Tag = _secondFielterOptions[keyName].MainItem;
				}
				//данные сортируются как числа
				_secondFielterOptions[keyName].values.Sort(Util.CompareStrDigit);
				//дополнительный фильтр убирает одинковые строки
				foreach (string strValue in new HashSet<string>(_secondFielterOptions[keyName].values))
				{
					var newItem = listView_FilterSecondary.Items.Add(strValue);
					newItem.Group = listView_FilterSecondary.Groups[keyName];
					newItem.Name = keyName;
					newItem.Tag = _secondFielterOptions[keyName].MainItem;
					if (_secondaryFilterCheckStates.ContainsKey(keyName + strValue))
						newItem.Checked = _secondaryFilterCheckStates[keyName + strValue];
					else
						_secondaryFilterCheckStates.Add(keyName + strValue, false);
				}
			}

			// With no options the lower panel is collapsed, except for technics index 2. There it
			// reopens when the schema panel is shown, and the secondary filter button is disabled.
			if (_secondFielterOptions.Count == 0)
			{
				if (_currentTechIndex != 2)
					splitContainer_ListViews.Panel2Collapsed = true;
				else
					if (!splitContainer_ShemaFilter.Panel2Collapsed)
						splitContainer_ListViews.Panel2Collapsed = false;
				toolStripButton_SecondaryFilter.Enabled = false;
			}
			else
			{
				toolStripButton_SecondaryFilter.Enabled = true;
				// Fits the single header-less column to the longest value.
				listView_FilterSecondary.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
			}
			listView_FilterSecondary.EndUpdate();
		}
		/// <summary>
		/// Marks rows that fail the checked secondary values. Values of the same option name are
		/// OR-ed and different names are AND-ed. For example, with Width 10, Width 12 and Length 5
		/// checked, a row with Width 12 and Length 5 stays in its group, while Width 12 and Length
		/// 6 moves to the filtered group in grey. Options are only collected from the cache, so in
		/// project mode the method returns at the first check.
		/// </summary>
		public void UpdateElementsFilteredGroup()
		{
			if (_secondFielterOptions.Count == 0)
				return;

			for (int i = 0; i < listView_FilterSecondary.Items.Count; i++)
				listView_FilterSecondary.Items[i].ForeColor = SystemColors.ControlText;

			if (listView_FilterSecondary.CheckedItems.Count == 0)
				return;
			ListViewGroup groupFiltered = listViewElements.Groups[Resources.DbFilter_FilteredGroupName];
			// Every row first goes to the filtered group in grey; matching rows are moved back
			// below.
			for (int i = 0; i < listViewElements.Items.Count; i++)
			{
				listViewElements.Items[i].Group = groupFiltered;
				listViewElements.Items[i].ForeColor = SystemColors.GrayText;
			}
			for (int iElem = 0; iElem < listViewElements.Items.Count; iElem++)
			{
				ListViewItem itemElem = listViewElements.Items[iElem];
				ItemInfo info = (ItemInfo)itemElem.Tag;
				Dictionary<string, bool> groups = new Dictionary<string, bool>();
				for (int i = 0; i < listView_FilterSecondary.CheckedItems.Count; i++)
				{
					ListViewItem item = listView_FilterSecondary.CheckedItems[i];
					bool nameMatched = false;
					// TryGetValue keeps an earlier true for the same name, so one matching value
					// is enough for that option.
					if (!groups.TryGetValue(item.Name, out nameMatched))
						groups[item.Name] = false;
					if (!nameMatched && !GeneralOperations.IsElementMustBeFiltered((XmlElement)(info.xTag), item.Name, item.Text))
						groups[item.Name] = true;
				}
				// A row passes only when no checked option name is left without a match; it then
				// returns to its folder group in normal color.
				if (!groups.ContainsValue(false))
				{
					itemElem.Group = listViewElements.Groups[info._groupName];
					itemElem.ForeColor = SystemColors.ControlText;
				}
			}
			// Unchecked values are greyed unless checking them would bring back at least one row
			// that is now in the filtered group.
			for (int iItem = 0; iItem < listView_FilterSecondary.Items.Count; iItem++)
			{
				if (!listView_FilterSecondary.Items[iItem].Checked)
				{
					ListViewItem item = listView_FilterSecondary.Items[iItem];
					item.ForeColor = SystemColors.GrayText;
					for (int i = 0; i < groupFiltered.Items.Count; i++)
					{
						if (!GeneralOperations.IsElementMustBeFiltered((XmlElement)((ItemInfo)groupFiltered.Items[i].Tag).xTag, item.Name, item.Text))
							item.ForeColor = SystemColors.ControlText;
					}
				}
			}
		}
		/// <summary>
		/// Rebuilds the columns when the caption and system name lists are non-null and of equal
		/// length; otherwise it returns false and leaves the columns as they are. Column 0 is the
		/// name column with an empty Name, which SetElemExpandState skips when gathering
		/// properties.
		/// </summary>
		private bool UpdateColumnsOfElementsListView(List<string> columnsNames, List<string> propsSystemNames)
		{
			if (columnsNames == null || propsSystemNames == null)
				return false;
			if (columnsNames.Count != propsSystemNames.Count)
				return false;
			for (int i = 0; i < columnsNames.Count; i++)
			{
				if (!_enabledColumns.ContainsKey(columnsNames[i]))
					_enabledColumns.Add(columnsNames[i], 100);
			}
			listViewElements.Columns.Clear();
			ColumnHeader column = new ColumnHeader();
			column.Text = Resources.DbFilter_ListView_NameColumnTitle;
			column.Name = "";
			column.Width = 200;
			listViewElements.Columns.Add(column);
			for (int i = 0; i < columnsNames.Count; i++)
			{
				ColumnHeader columnTmp = new ColumnHeader();
				columnTmp.Text = columnsNames[i];
				columnTmp.Name = propsSystemNames[i];
				columnTmp.Width = _enabledColumns[columnsNames[i]];
				// A stored width of 0 resizes with the None style.
				if (columnTmp.Width == 0)
					columnTmp.AutoResize(ColumnHeaderAutoResizeStyle.None);
				listViewElements.Columns.Add(columnTmp);
			}
			return true;
		}

		/// <summary>
		/// Builds a subitem row from an XML element or a project node, keyed by the parent's Name.
		/// It shares the parent's group and Name, and its ItemInfo.Parent points to the parent row.
		/// Collapsing relies on the shared Name to find the rows it removes.
		/// </summary>
		private ListViewItem GetListViewSubItem(object xElement, int imageIndex, ListViewItem parentItem, List<string> propertiesNames)
		{
			string[] values = null;
			if (xElement is XmlElement)
				values = GeneralOperations.GetPropertiesValuesOfElementFromXML((XmlElement)xElement, propertiesNames, parentItem.Name);
			if (xElement is McPrjNode)
				values = GeneralOperations.GetPropertiesValuesOfElementFromProject((McPrjNode)xElement, propertiesNames, parentItem.Name);
			ListViewItem newItem = new ListViewItem(values) { ImageIndex = imageIndex, Group = parentItem.Group, Name = parentItem.Name };
			ItemInfo info = new ItemInfo();
			info.xTag = xElement;
			info.Parent = parentItem;
			newItem.Tag = info;
			return newItem;
		}

		/// <summary>
		/// For exactly one selected row, returns the parent's property source, or the row's own
		/// source when it has no parent; otherwise null. The preview on resize uses it.
		/// </summary>
		private McXmlPropertySrc GetPropertySrcOfSelectedElementParent()
		{
			if (GetSelectedElemsNumber() == 1)
			{
				ItemInfo info = listViewElements.SelectedItems[0].Tag as ItemInfo;
				McXmlPropertySrc objectSource = GeneralOperations.GetElemPropertySrc(info);
				McXmlPropertySrc parentSource = GeneralOperations.GetParentElemPropertySrc(info);
				if (parentSource == null)
				{
					parentSource = objectSource;
					objectSource = null;
				}
				return parentSource;
			}
			return null;
		}

		/// <summary>
		/// A single selection counts as 1 even for a root row; in a multiple selection only
		/// non-root rows count. For example, a root and two of its subitem rows selected give 2.
		/// </summary>
		private int GetSelectedElemsNumber()
		{
			int number = 0;
			if (listViewElements.SelectedItems.Count == 1)
				return 1;
			foreach (ListViewItem item in listViewElements.SelectedItems)
				if (!GeneralOperations.isTreeRootItem(item))
					number++;
			return number;
		}
		/// <summary>
		/// Returns the captions of properties that have an alias differing from their name and
		/// removes the others from the passed list. Example: names [a, b, c] with aliases a→"Alpha"
		/// and b→"b" return ["Alpha"] and leave the list as [a].
		/// </summary>
		private List<string> FilterPropertyNamesWithAlias(List<string> propertyNames)
		{
			List<string> names = new List<string>();
			if (propertyNames == null)
				return names;
			int i = 0;
			while (i < propertyNames.Count)
			{
				string alias;
				string propName = propertyNames[i];
				if (_propertiesAliases.TryGetValue(propName, out alias) && alias != propName)
				{
					names.Add(_propertiesAliases[propName]);
					i++;
				}
				else
				{
					propertyNames.RemoveAt(i);
				}
			}
			return names;
		}

		/// <summary>
		/// Finds the first ctrl named imgfilterctrl of type weightparamctrl under any filter_props
		/// of the current technics, or null. Every ctrl scanned must carry name and type
		/// attributes.
		/// </summary>
		private XmlNode GetImgCtrlNode()
		{
			string query = string.Format("//technics[@index={0}]", _currentTechIndex);
			XmlNode techNode = _xmlTechFilter.SelectSingleNode(query);
			if (techNode == null)
				return null;
			XmlNodeList groups = techNode.SelectNodes("filter_props");
			if (groups != null && groups.Count > 0)
			{
				for (int i = 0; i < groups.Count; i++)
				{
					XmlNodeList ctrls = groups[i].SelectNodes("ctrl");
					for (int j = 0; j < ctrls.Count; j++)
					{
						if (ctrls[j].Attributes["name"].Value.Equals("imgfilterctrl")
							&& ctrls[j].Attributes["type"].Value.Equals("weightparamctrl"))
							return ctrls[j];
					}
				}

			}
			return null;
		}
		/// <summary>
		/// Returns null for no control. Otherwise result[0] and result[1] take entries 1 and 2 of
		/// the values read for imgname and imgpath, and result[2] the alias attribute.
		/// UpdateMainFilter passes result[1] and result[0] to SetImageSource.
		/// </summary>
		public string[] GetNamePathAndAliasOfImgControl(XmlNode imgCtrl)
		{
			if (imgCtrl == null)
				return null;
			string[] result = new string[3];
			List<string> propNames = new List<string>();
			propNames.Add("imgname");
			propNames.Add("imgpath");
			string[] propValues = GeneralOperations.GetPropertiesValuesOfElementFromXML(imgCtrl, propNames, null);
			result[0] = propValues[1];
			result[1] = propValues[2];
			result[2] = imgCtrl.Attributes["alias"].Value;
			return result;
		}
		/// <summary>
		/// Collects the name attribute of every prop under the control's filter_props children;
		/// these names are hidden from the grid and edited on the schema.
		/// </summary>
		public List<string> GetPropertiesNamesOfImgControl(XmlNode imgCtrl)
		{
			if (imgCtrl == null)
				return new List<string>();
			List<string> result = new List<string>();
			//группы
			XmlNodeList groups = imgCtrl.SelectNodes("filter_props");
			if (groups.Count > 0)
			{
				for (int i = 0; i < groups.Count; i++)
				{
					XmlNodeList props = groups[i].SelectNodes("prop");
					//проперти
					for (int j = 0; j < props.Count; j++)
						result.Add(props[j].Attributes["name"].Value);
				}
			}
			return result;
		}
		/// <summary>
		/// For each grid property in the standard-value list, collects that attribute's values
		/// across all elements of the current technics in the cache and offers them in the grid.
		/// </summary>
		private void SetStandartValuesOfTextProperties()
		{
			//устанавливает стандартные значения из БД для некоторых свойств
			PropertyDescriptorCollection propsDesc = _filterProperties.GetProperties();
			List<string> propsMatchedValues = new List<string>();
			List<string> xmlPropsMatchedValues = new List<string>();
			// The enumerator is advanced once before the loop and once per pass, so Current always
			// matches the i-th descriptor.
			IEnumerator pdc = propsDesc.GetEnumerator();
			pdc.MoveNext();

			for (int i = 0; i < propsDesc.Count; i++)
			{
				PropertyDescriptor propDesc = (PropertyDescriptor)(pdc.Current);
				for (int j = 0; j < _propertyWithStandartValuesNames.Length; j++)
				{
					if (propDesc.Name.Equals(_propertyWithStandartValuesNames[j]))
					{
						propsMatchedValues.Add(propDesc.Name);
						xmlPropsMatchedValues.Add(_propertyWithStandartValuesNamesXML[j]);
					}
				}
				pdc.MoveNext();
			}
			if (propsMatchedValues.Count > 0)
			{
				string query = string.Format("root/technics[@index={0}]/group", _currentTechIndex);
				XmlNodeList groupNodes = _xmlCache.SelectNodes(query);
				for (int i = 0; i < propsMatchedValues.Count; i++)
				{
					List<string> propsValues = GeneralOperations.GetElementsPropertyValuesFromXML(GeneralOperations.GetElementsOfGroupsInCache(groupNodes), xmlPropsMatchedValues[i]);
					propertyGrid_FilterMain.SetStandartValuesForProperty(propsMatchedValues[i], propsValues);
				}
			}
		}
		/// <summary>
		/// Изменяет флаг "свернутости" элемента и разворачивает или сворачивает его подэлементы
		/// </summary>
		private void SetElemExpandState(int i, ListViewItem item)
		{
			// Rows without subitems are ignored, so a click there changes nothing.
			ItemInfo info = ((ItemInfo)(item.Tag));
			if (info.SubItems != null && info.SubItems.Count > 0)
			{
				// The row's Checked flag is toggled and drives the choice; ExpandState is kept in
				// step with it afterwards.
				item.Checked = !item.Checked;
				if (item.Checked)
				{//распаковываем
					List<string> propertiesToSearch = new List<string>();
					for (int j = 0; j < listViewElements.Columns.Count; j++)
					{
						// Only named columns, that is the property columns, are read for the
						// subitem rows.
						if (listViewElements.Columns[j].Name.Length > 0)
							propertiesToSearch.Add(listViewElements.Columns[j].Name);
					}
					foreach (SubItem subItem in info.SubItems)
					{
						ListViewItem subItemWithInfo = GetListViewSubItem(subItem.xElement, info.ImageIndex, item, propertiesToSearch);
						if (subItemWithInfo.Group != null && subItemWithInfo.Group.Name.Equals(Resources.DbFilter_FilteredGroupName))
							subItemWithInfo.ForeColor = SystemColors.GrayText;
						subItemWithInfo.StateImageIndex = -1;
						// Each subitem row is inserted right after the previous one, so the
						// subitems stay below their parent in order.
						listViewElements.Items.Insert(i + 1, subItemWithInfo);
						i++;
					}
					info.ExpandState = true;
				}
				else
				{//сжимаем
					info.ExpandState = false;
					// Removes the following non-root rows whose Name equals the parent's; the
					// index is stepped back after each removal so no row is skipped.
					for (int i2 = i; i2 < listViewElements.Items.Count; i2++)
						if (!GeneralOperations.isTreeRootItem(listViewElements.Items[i2])
							&& listViewElements.Items[i2].Name == listViewElements.Items[i].Name)
						{
							listViewElements.Items.RemoveAt(i2);
							i2--;
						}
				}
			}
		}

		#region ----------------------- PUBLIC METHODS -----------------------

		/// <summary>
		/// Turns the selection into project nodes and returns null rather than an empty list. In
		/// project mode it returns the listed nodes themselves, mapping a subitem row to its
		/// parent's node. In cache mode it creates new DBTechnics nodes under the "temp" node and
		/// fills them through setItemInfo2PrjNode, keeping only those it accepts. Root rows are
		/// skipped whenever any element has subitems.
		/// </summary>
		public List<McPrjNode> GetSelectedAsPNodes()
		{
			List<McPrjNode> result = new List<McPrjNode>();
			if (_searchInProject)
			{
				foreach (ListViewItem item in listViewElements.SelectedItems)
				{
					if (_objHaveSubItems && GeneralOperations.isTreeRootItem(item))
						continue;
					ItemInfo info = item.Tag as ItemInfo;
					if (info != null)
					{
						if (info.Parent != null)
							info = info.Parent.Tag as ItemInfo;
						McPrjNode node = info.xTag as McPrjNode;
						if (node != null)
							result.Add(node);
					}
				}
			}
			else
			{
				McPrjNode TmpNode = McProjectManager.GetTempNode("temp");
				if (TmpNode == null)
					return null;
				foreach (ListViewItem item in listViewElements.SelectedItems)
				{
					if (_objHaveSubItems && GeneralOperations.isTreeRootItem(item))
						continue;
					McPrjNode node = TmpNode.Create("DBTechnics");
					if (node != null)
					{
						node.ObjectProperties["index"] = _currentTechIndex;
						if (GeneralOperations.setItemInfo2PrjNode(node, item, _currentTechIndex, _filterProperties, _xmlTechFilter))
							result.Add(node);
					}
				}
			}
			if (result.Count > 0)
				return result;
			return null;
		}
		/// <summary>
		/// Like GetSelectedAsPNodes in cache mode, but for every row, optionally rebuilding the
		/// list first. It always builds new temp nodes, even in project mode.
		/// </summary>
		public List<McPrjNode> GetAllAsPNodes(bool bUpdatePreviously)
		{
			if (bUpdatePreviously)
				UpdateElementsListView();
			List<McPrjNode> result = new List<McPrjNode>();
			McPrjNode TmpNode = McProjectManager.GetTempNode("temp");
			if (TmpNode == null)
				return null;
			foreach (ListViewItem item in listViewElements.Items)
			{
				if (_objHaveSubItems && GeneralOperations.isTreeRootItem(item))
					continue;
				McPrjNode node = TmpNode.Create("DBTechnics");
				node.ObjectProperties["index"] = _currentTechIndex;
				if (GeneralOperations.setItemInfo2PrjNode(node, item, _currentTechIndex, _filterProperties, _xmlTechFilter))
					result.Add(node);
			}
			if (result.Count > 0)
				return result;
			return null;
		}
		public int GetCurrentTechIndex()
		{
			return _currentTechIndex;
		}
		/// <summary>
		/// Stores the startup options read later by Load. A null node leaves cache mode with the
		/// search area hidden. A DBTechnics node starts a technics insertion: project search only,
		/// single selection, and a read-only project filter source. A preset node is kept aside and
		/// the project node cleared, so only the cache can be searched. Any other node type shows
		/// the cache/project switch.
		/// </summary>
		public void InitControl(McPrjNode node, bool allTechnics, int techIndex, bool singleSelection)
		{
			_prjNode = node;
			_allTechnics = allTechnics;
			_currentTechIndex = techIndex;
			_singleSelection = singleSelection;
			if (_prjNode != null)
			{
				_showSearchArea = true;
				if (_prjNode.NodeType == "DBTechnics")
				{
					_isTechInsertion = true;
					_searchInProject = true;
					_showSearchArea = false;
					_singleSelection = true; //для проектной инструментальной группы невозможна замена с множественным выбором?
					// GetFilterNode receives whatever _xmlTechFilter holds now, the empty initial
					// document if InitXML has not run yet.
					_prjFilterPropertySource = GeneralOperations.GetFilterNode(_prjNode, _currentTechIndex, _xmlTechFilter);
					if (_prjFilterPropertySource != null)
					{
						var xmlPropertySource = _prjFilterPropertySource as McXmlPropertySrc;
						if (xmlPropertySource != null)
							xmlPropertySource.setReadOnly(true);
					}
				}
				else if (_prjNode.NodeType == "preset")
				{
					_presetNode = _prjNode;
					_prjNode = null;
					_isTechInsertion = false;
					_searchInProject = false;
					_showSearchArea = false;
				}
			}
		}
		public void SetProgressValue(int val)
		{
			toolStripProgressBar.Enabled = true;
			toolStripProgressBar.Visible = true;
			toolStripProgressBar.Value = val;
		}
		public void Stop()
		{
			toolStripProgressBar.Visible = false;
			toolStripProgressBar.Enabled = false;
		}
		/// <summary>
		/// Hosts this control in a DBFilterForm. It opens through the editor service when one is
		/// given, otherwise as a modal dialog of owner. RemoveControl runs on both paths before the
		/// using block disposes the form.
		/// </summary>
		public DialogResult ShowCtlAsDialog(IWin32Window owner, string title, IWindowsFormsEditorService edSvc)
		{
			using (var form = new Forms.DBFilterForm(this))
			{
				form.Text = title;
				if (edSvc != null)		// для таблицы атрибутов
				{
					var dr = edSvc.ShowDialog(form);
					form.RemoveControl();
					return dr;
				}

				var res = form.ShowDialog(owner);
				form.RemoveControl();
				return res;
			}
		}

		#endregion ------------------- PUBLIC METHODS -----------------------

		#region ------------------ INetDbCtl Members -----------------

		/// <summary>
		/// Задает xml-документ содержимого фильтра
		/// </summary>
		/// <param name="xml">Строка с переданным документом</param>
		/// <returns>Признак успешности инициализации</returns>
		public bool InitXML(string xml)
		{
			// A null resolver stops LoadXml from fetching external resources; malformed XML throws
			// here.
			_xmlTechFilter.XmlResolver = null;
			_xmlTechFilter.LoadXml(xml);
			return InitXML(_xmlTechFilter);
		}
		/// <summary>
		/// Задает xml-документ содержимого фильтра
		/// </summary>
		/// <param name="doc">XmlDocument, с переданным документом</param>
		/// <returns>Признак успешности инициализации</returns>
		public bool InitXML(XmlDocument doc)
		{
			// Replaces the description document by reference; always returns true.
			_xmlTechFilter = doc;
			return true;
		}
		public void CreateCtl()
		{
		}
		/// <summary>
		/// Дескриптор контрола фильтра БД
		/// </summary>
		public IntPtr GetHandle()
		{
			return Handle;
		}
		/// <summary>
		/// Обратный вызов
		/// </summary>
		/// <param name="pCallBack">Указатель на внешний класс</param>
		public void Init(McNetDBElementFilterCtrl pCallBack)
		{
			_wrCallBak.Target = pCallBack;

		}
		/// <summary>
		/// Задает список элементов, к которым применяется фильтр
		/// </summary>
		/// <param name="xml">Строка с переданными данными</param>
		/// <returns>Признак успешности инициализации</returns>
		public bool SetContentXML(XmlDocument xml)
		{
			// Only stores the cache reference; the list changes on the next UpdateAll.
			_xmlCache = xml;
			return true;
		}
		/// <summary>
		/// Устанавливает пользовательские следства фильтру
		/// </summary>
		/// <param name="src">Ссылка на источник пользовательских свойств</param>
		/// <returns>Признак успешности инициализации</returns>
		public bool SetFilterProperties(McXmlPropertySrc src)
		{
			// Runs UpdateMainFilter at once, which queries _xmlCache for standard values whenever
			// matching grid properties exist.
			_dbFilterPropertySource = src;
			UpdateMainFilter();
			return true;
		}

		#endregion


		/// <summary>
		/// Страшная обёрка
		/// </summary>
		private class McCompResMan : ComponentResourceManager
		{
			/// <summary>
			/// Read on every lookup, so a culture change in McContext applies to later resource
			/// reads.
			/// </summary>
			private CultureInfo Culture { get { return McContext.GetCulture(); } }
			public McCompResMan(Type t)
				: base(t)
			{
			}

			/// <summary>
			/// Looks the resource up in McContext's culture first; on any exception it falls back
			/// to the base lookup without an explicit culture.
			/// </summary>
			public override object GetObject(string name)
			{
				try
				{
					return GetObject(name, Culture);
				}
				catch
				{
				}
				return base.GetObject(name);
			}
			/// <summary>
			/// Hides the base method rather than overriding it, so the culture-first lookup applies
			/// only when called through this type.
			/// </summary>
			public new System.IO.UnmanagedMemoryStream GetStream(string name)
			{
				try
				{
					return base.GetStream(name, Culture);
				}
				catch
				{
				}
				return base.GetStream(name);
			}
			public override string GetString(string name)
			{
				try
				{
					return GetString(name, Culture);
				}
				catch
				{
				}
				return base.GetString(name);
			}
			/// <summary>
			/// Ignores the passed culture in favour of McContext's, then retries with the invariant
			/// culture. A second failure is swallowed, leaving the control's designer values.
			/// </summary>
			public override void ApplyResources(object value, string objectName, CultureInfo culture)
			{
				try
				{
					base.ApplyResources(value, objectName, Culture);
				}
				catch
				{
					try
					{
						base.ApplyResources(value, objectName, CultureInfo.InvariantCulture);
					}
					catch { }
				}
			}
		}


		/// <summary>
		/// Static, so the value set in Load is shared by every instance.
		/// </summary>
		private static bool _hideParentOfParentWndWhenMeasure = true;

		/// <summary>
		/// Builds the technics toolbar. The order is: an optional add button and separator, one
		/// button per technics, a separator, the source buttons when shown, then the info label and
		/// progress bar. Without a live callback it stops before loading columns and data, and the
		/// list stays empty.
		/// </summary>
		private void DBFilterCtl_Load(object sender, EventArgs e)
		{
			_hideParentOfParentWndWhenMeasure = _allTechnics;
			ImageList imlist = McContext.GetImageList(true);
			if (_showSearchArea)
			{
				toolStripButtonCache.Image = McContext.CommonImageList[433];
				toolStripButtonProject.Image = McContext.CommonImageList[476];
				toolStripButtonCache.ToolTipText = Resources.DbFilter_FromDataBaseButtonToolTip;
				toolStripButtonProject.ToolTipText = Resources.DbFilter_FromProjectButtonToolTip;
			}
			else
			{
				toolStripButtonCache.Visible = false;
				toolStripButtonProject.Visible = false;
			}
			toolStripButton_SecondaryFilter.Image = McContext.CommonImageList[288];
			toolStripButtonShema.Image = McContext.CommonImageList[505];
			toolStripButton_MainFielter.Image = McContext.CommonImageList[383];
			toolStripButton_Pic.Image = McContext.CommonImageList[24];
			toolStripButton_Desc.Image = McContext.CommonImageList[726];
			listViewElements.UseCompatibleStateImageBehavior = false;
			// State images 0 and 1 become the collapsed and expanded markers used by the element
			// rows.
			ImageList stateList = new ImageList();
			stateList.Images.Add(McContext.CommonImageList[171]);
			stateList.Images.Add(McContext.CommonImageList[172]);
			listViewElements.SmallImageList = imlist;
			listViewElements.StateImageList = stateList;
			toolStrip_TechTypeBar.ImageList = imlist;
			listViewElements.MultiSelect = !_singleSelection;
			// The callback is asked with -7777; a true answer adds a button tagged -7778, which
			// toolStripButton_Click treats as "copy selection to clipboard" instead of a technics
			// switch.
			if (CallBack() != null)
				if (CallBack().CallBack(-7777, "", ""))
				{
					//Создание кнопки "Добавление в проект"
					ToolStripButton AddButton = new ToolStripButton();
					AddButton.ImageIndex = 231;
					AddButton.ToolTipText = Resources.DbFilter_AddToProjectButtonToolTip;
					AddButton.Click += new EventHandler(toolStripButton_Click);
					AddButton.Tag = -7778;
					toolStrip_TechTypeBar.Items.Add(AddButton);
					toolStrip_TechTypeBar.Items.Add(new ToolStripSeparator());
				}
			if (_allTechnics && this._xmlTechFilter != null)
			{
				// Selects technics with no internal attribute or one other than "yes".
				foreach (XmlNode node in _xmlTechFilter.SelectNodes("//technics[not(@internal) or @internal!=\"yes\"]"))
				{
					ToolStripButton button = new ToolStripButton();
					button.ImageIndex = Convert.ToInt32(node.Attributes["image"].Value);
					button.ToolTipText = node.Attributes["name"].Value;
					button.Click += new EventHandler(toolStripButton_Click);
					// The Tag holds the technics index as int; toolStripButton_Click casts every
					// Tag to int, so any button wired to it needs an int Tag.
					button.Tag = Convert.ToInt32(node.Attributes["index"].Value);
					if (_currentTechIndex == (int)button.Tag)
					{
						button.Checked = true;
						// Records the toolbar position of the checked button, not the technics
						// index; the click handler compares positions.
						_lastTechBarIndex = toolStrip_TechTypeBar.Items.Count;
					}
					toolStrip_TechTypeBar.Items.Add(button);
				}
			}
			toolStrip_TechTypeBar.Items.Add(new ToolStripSeparator());

			if (_showSearchArea)
			{
				toolStrip_TechTypeBar.Items.Add(toolStripButtonCache);
				toolStrip_TechTypeBar.Items.Add(toolStripButtonProject);
				toolStrip_TechTypeBar.Items.Add(new ToolStripSeparator());
			}
			// The label and progress bar are created only here, so both are null until Load runs.
			toolStripProgressBar = new ToolStripProgressBar();
			toolStripLabelInfo = new ToolStripLabel();
			toolStrip_TechTypeBar.Items.Add(toolStripLabelInfo);
			toolStrip_TechTypeBar.Items.Add(toolStripProgressBar);
			toolStrip_TechTypeBar.PerformLayout();
			if (_wrCallBak == null)
				return;
			if (CallBack() == null)
				return;

			CallBack().SetTechIndex(_currentTechIndex);
			_enabledColumns = GeneralOperations.LoadColumnsParametrs(_currentTechIndex);
			LoadButtonState();
			UpdateAll(true, false);
		}
		/// <summary>
		/// Restores toolbar toggles. "Filter", "Description" and "Preview" are read together
		/// because SaveButtonState always writes all three. The other two keys may be absent, since
		/// they are saved only while their buttons are enabled.
		/// </summary>
		private void LoadButtonState()
		{
			McRegStorage reg = new McRegStorage(true, @"DbFilter\buttons");
			if (reg.ContainsKey("Filter"))
			{
				toolStripButton_MainFielter.Checked = Convert.ToBoolean(reg["Filter"]);
				toolStripButton_Desc.Checked = Convert.ToBoolean(reg["Description"]);
				toolStripButton_Pic.Checked = Convert.ToBoolean(reg["Preview"]);
			}
			if (reg.ContainsKey("AdditionalFilter"))
			{
				toolStripButton_SecondaryFilter.Checked = Convert.ToBoolean(reg["AdditionalFilter"]);
			}
			if (reg.ContainsKey("ImageGtrl"))
			{
				toolStripButtonShema.Checked = Convert.ToBoolean(reg["ImageGtrl"]);
			}
		}
		/// <summary>
		/// The secondary filter and schema toggles are saved only while enabled, so a technics
		/// without them does not overwrite the stored choice.
		/// </summary>
		private void SaveButtonState()
		{
			McRegStorage reg = new McRegStorage(true, @"DbFilter\buttons");
			reg["Filter"] = toolStripButton_MainFielter.Checked;
			reg["Description"] = toolStripButton_Desc.Checked;
			reg["Preview"] = toolStripButton_Pic.Checked;
			if (toolStripButton_SecondaryFilter.Enabled)
				reg["AdditionalFilter"] = toolStripButton_SecondaryFilter.Checked;
			if (toolStripButtonShema.Enabled)
				reg["ImageGtrl"] = toolStripButtonShema.Checked;
		}
		/// <summary>
		/// Shared by the grid and the schema control. It asks the callback to recalculate, then
		/// rebuilds everything except the main filter, so the grid being edited is not rebound. It
		/// does nothing without a callback.
		/// </summary>
		private void propertyGrid_FilterMain_PropertyValueChanged(object s, PropertiesValueChangedEventArgs e)
		{
			if (CallBack() == null)
				return;
			CallBack().Recalculate();
			UpdateAll(false, false);
		}

		/// <summary>
		/// For a single selection, shows the description and preview of the row's parent element
		/// and uses the parent row's text for a subitem. It also reads the strCraneType property,
		/// and in project mode refreshes _prjFilterPropertySource from the parent node. It then
		/// reports count, text and crane type to the callback.
		/// </summary>
		private void listViewElements_SelectedIndexChanged(object sender, EventArgs e)
		{
			string objectStr = string.Empty;
			string craneType = string.Empty;
			int selectedElementsCount = GetSelectedElemsNumber();
			if (selectedElementsCount == 1)
			{
				ItemInfo info = listViewElements.SelectedItems[0].Tag as ItemInfo;
				objectStr = listViewElements.SelectedItems[0].Text;
				if (!_searchInProject)	// из кэша, будут данные предварительно сохранённые
				{
					McXmlPropertySrc objectSource = GeneralOperations.GetElemPropertySrc(info);
					McXmlPropertySrc parentSource = GeneralOperations.GetParentElemPropertySrc(info);
					// Without a parent source the selected row is itself the element, so its
					// source becomes the parent and no subitem source is passed on.
					if (parentSource == null)
					{
						parentSource = objectSource;
						objectSource = null;
					}
					else
						objectStr = info.Parent.Text;		// типоразмер

					//данные об элементе группы крана для фильтра быстро заменены стандартным вчитыванием						
					object craneTypeValue = parentSource.ObjectProperties["strCraneType"];
					if (craneTypeValue != null)
						craneType = craneTypeValue.ToString();

					//Загружает описание для элемента: append-файл для подэлементов или док-свойства, если нет
					webBrowser_Desc.DocumentText = GeneralOperations.ParseAndAddLinks(GeneralOperations.GetDescriptionText(parentSource, objectSource));
					// The background color is set after the text is assigned; any failure while
					// reaching the document is ignored.
					try
					{
						if (webBrowser_Desc.Document != null)
							webBrowser_Desc.Document.BackColor = SystemColors.Control;
					}
					catch (Exception) { }

					GeneralOperations.ShowPreview(parentSource, pictureBox_Preview);
				}
				else
				{
					ItemInfo parentInfo = GeneralOperations.GetParentItemInfo(info);

					if (parentInfo == null)
					{
						parentInfo = info;
						info = null;
					}
					else
						objectStr = info.Parent.Text;

					McPrjNode parentNode = parentInfo.xTag as McPrjNode;
					if (parentNode != null)
					{
						//данные об элементе группы крана для фильтра быстро заменены стандартным вчитыванием						
						object craneTypeValue = parentNode.ObjectProperties["strCraneType"];
						if (craneTypeValue != null)
							craneType = craneTypeValue.ToString();

						_prjFilterPropertySource = GeneralOperations.GetFilterNode(parentNode, _currentTechIndex, _xmlTechFilter);
						McPrjNode objNode = null;
						// For a root row the first "subitem" child supplies the subitem part of
						// the description.
						objNode = info == null ? parentNode.GetChildNode("subitem") : (McPrjNode)(info.xTag);
						webBrowser_Desc.DocumentText = GeneralOperations.ParseAndAddLinks(GeneralOperations.GetDescriptionText(parentNode, objNode));
						try
						{
							if (webBrowser_Desc.Document != null)
								webBrowser_Desc.Document.BackColor = SystemColors.Control;
						}
						catch (Exception) { }

						GeneralOperations.ShowPreview((string)parentNode.ObjectProperties["MCSUID"], pictureBox_Preview);
					}
					else
					{
						webBrowser_Desc.DocumentText = string.Empty;
						_prjFilterPropertySource = null;
					}
				}
			}
			else
			{
				webBrowser_Desc.DocumentText = string.Empty;
				if (_searchInProject)
					_prjFilterPropertySource = null;
			}
			CallBack().CallBack(selectedElementsCount, objectStr, craneType);
		}

		/// <summary>
		/// A mouse-up within 20 pixels of the left edge, the expander area, toggles the row whose
		/// bounds contain Y. For example, a row with Top 40 and Height 17 takes Y from 41 to 57.
		/// </summary>
		private void listViewElements_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.X > 20)
				return;
			for (int i = 0; i < listViewElements.Items.Count; i++)
			{
				Rectangle rect = listViewElements.GetItemRect(i);
				if (rect.Top < e.Y && rect.Top + rect.Height >= e.Y)
				{
					SetElemExpandState(i, listViewElements.Items[i]);
					break;
				}
			}
		}

		private void pictureBox_Preview_SizeChanged(object sender, EventArgs e)
		{
			GeneralOperations.ShowPreview(GetPropertySrcOfSelectedElementParent(), pictureBox_Preview);
		}

		/// <summary>
		/// Acts only after a mouse press in the list. Programmatic Checked assignments in
		/// UpdateSecondaryFilter also raise this event and are ignored this way. The flag is
		/// cleared after one handled change.
		/// </summary>
		private void listView_FilterSecondary_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (!_canSecondaryFielterChecked)
				return;
			_secondaryFilterCheckStates[e.Item.Name + e.Item.Text] = e.Item.Checked;
			UpdateElementsListView();
			UpdateElementsFilteredGroup();
			_canSecondaryFielterChecked = false;
		}

		private void listView_FilterSecondary_MouseDown(object sender, MouseEventArgs e)
		{
			_canSecondaryFielterChecked = true;
		}

		private void listView_FilterSecondary_MouseLeave(object sender, EventArgs e)
		{
			_canSecondaryFielterChecked = false;
		}

		private void webBrowser_Desc_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			//перенаправлять переходы по внутренним ссылкам
			if (e.Url.ToString().Length < 3)
				return;
			if (e.Url.ToString().Contains("about:blank"))
				return;
			e.Cancel = true;
			try
			{
				string refLink = e.Url.ToString().Replace("about:", "");
				if (!refLink.StartsWith("http") && !refLink.StartsWith("https"))
					refLink = "http://" + refLink;
				Process.Start(new ProcessStartInfo(refLink) {UseShellExecute = true});
			}
			catch (Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
		}

		/// <summary>
		/// Puts the selected nodes on the clipboard with the Copy effect; no drag-and-drop
		/// operation is started.
		/// </summary>
		private void listViewElements_ItemDrag(object sender, ItemDragEventArgs e)
		{
			var prjNodes = GetSelectedAsPNodes();
			if (prjNodes != null)
				McProjectManager.SetNodesToClipboard(prjNodes, DragDropEffects.Copy);
		}
		/// <summary>
		/// A click on the button at the recorded position is ignored. The -7778 button copies the
		/// selection and notifies the callback. Any other button switches technics: it saves the
		/// old column widths, loads the new ones, clears the description, notifies the callback,
		/// rebuilds all, and moves the checked mark.
		/// </summary>
		private void toolStripButton_Click(object sender, EventArgs e)
		{
			ToolStripButton button = sender as ToolStripButton;
			if (button == null)
				return;
			int index = toolStrip_TechTypeBar.Items.IndexOf(button);
			if (index == _lastTechBarIndex)
				return;
			if (-7778 == (int)button.Tag)
			{
				var prjNodes = GetSelectedAsPNodes();
				if (prjNodes != null)
				{
					McProjectManager.SetNodesToClipboard(prjNodes, DragDropEffects.Copy);
					CallBack().CallBack((int)button.Tag, "", "");
				}
				return;
			}
			GeneralOperations.SaveColumnsParametrs(listViewElements, _currentTechIndex);
			_currentTechIndex = (int)button.Tag;
			_enabledColumns = GeneralOperations.LoadColumnsParametrs(_currentTechIndex);

			webBrowser_Desc.DocumentText = string.Empty;
			CallBack().SetTechIndex(_currentTechIndex);
			UpdateAll(true, false);

			button.Checked = true;
			if (_lastTechBarIndex >= 0 && _lastTechBarIndex < toolStrip_TechTypeBar.Items.Count)
			{
				ToolStripButton button2 = toolStrip_TechTypeBar.Items[_lastTechBarIndex] as ToolStripButton;
				if (button2 != null)
					button2.Checked = false;
			}
			_lastTechBarIndex = index;
		}
		/// <summary>
		/// Collapses the right panel when none of filter, preview and description is checked, and
		/// the lower list panel unless the secondary filter or schema button is both enabled and
		/// checked. Sub-panels follow their own buttons.
		/// </summary>
		private void UpdatePanels()
		{
			bool show = toolStripButton_MainFielter.Checked || toolStripButton_Pic.Checked || toolStripButton_Desc.Checked;
			splitContainer_Main.Panel2Collapsed = !show;
			if (show)
			{
				splitContainer_PropAndOther.Panel1Collapsed = !toolStripButton_MainFielter.Checked;
				splitContainer_PropAndOther.Panel2Collapsed = !toolStripButton_Pic.Checked && !toolStripButton_Desc.Checked;
				splitContainer_DescImg.Panel1Collapsed = !toolStripButton_Pic.Checked;
				splitContainer_DescImg.Panel2Collapsed = !toolStripButton_Desc.Checked;
			}
			bool show2 = (toolStripButton_SecondaryFilter.Enabled && toolStripButton_SecondaryFilter.Checked)
				|| (toolStripButtonShema.Enabled && toolStripButtonShema.Checked);
			splitContainer_ListViews.Panel2Collapsed = !show2;
			if (show2)
			{
				splitContainer_ShemaFilter.Panel1Collapsed = !toolStripButton_SecondaryFilter.Enabled || !toolStripButton_SecondaryFilter.Checked;
				splitContainer_ShemaFilter.Panel2Collapsed = !toolStripButtonShema.Enabled || !toolStripButtonShema.Checked;
			}
		}
		private void toolStripButton1_Click(object sender, EventArgs e)
		{
			UpdatePanels();
		}

		/// <summary>
		/// Both source buttons are flipped together, so exactly one stays checked when they start
		/// opposite, as the designer sets them. The main filter is rebuilt last so it uses the
		/// filter source set by the new list's selection.
		/// </summary>
		private void toolStripButton_SourceChange_Click(object sender, EventArgs e)
		{
			toolStripButtonCache.Checked = !toolStripButtonCache.Checked;
			toolStripButtonProject.Checked = !toolStripButtonProject.Checked;
			_searchInProject = !_searchInProject;
			UpdateAll(false, true);
		}

		/// <summary>
		/// Ctrl+C while the description browser has focus copies its selected text as Unicode,
		/// leaving the clipboard untouched when nothing is selected.
		/// </summary>
		private void McsDBFilterCtl_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.C)
				if (webBrowser_Desc.Focused && webBrowser_Desc.CanSelect)
				{
					string selectedText = GetSelectedWebText(webBrowser_Desc);
					if (selectedText.Length > 0)
					{
						Clipboard.Clear();
						Clipboard.SetText(selectedText, TextDataFormat.UnicodeText);
					}
				}
		}
		/// <summary>
		/// Reads the selection through the browser's DOM with late binding: Document, DomDocument,
		/// selection, createRange().text. It returns an empty string when any step yields null.
		/// </summary>
		private string GetSelectedWebText(WebBrowser webBrowser)
		{
			dynamic doc = webBrowser.Document;
			if (doc == null)
				return ("");
			dynamic dom = doc.DomDocument;
			if (dom == null)
				return ("");
			dynamic sel = dom.selection;
			if (sel == null)
				return ("");
			dynamic text = sel.createRange().text;
			if (text != null)
				return (string)text;
			return ("");
		}
		# region IDisposable Members

		/// <summary>
		/// While the list still exists, saves toolbar states and the current technics' column
		/// widths, and detaches the image list obtained from McContext before the child controls
		/// are disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (listViewElements != null))
			{
				SaveButtonState();
				GeneralOperations.SaveColumnsParametrs(listViewElements, _currentTechIndex);
				listViewElements.SmallImageList = null;
				toolStrip_TechTypeBar.ImageList = null;
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		# endregion

		#region Component Designer generated code

		/// <summary>
		/// Created in Load rather than in McInitializeComponent.
		/// </summary>
		private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
		private System.Windows.Forms.ToolStripLabel toolStripLabelInfo;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.SplitContainer splitContainer_Main;
		private System.Windows.Forms.SplitContainer splitContainer_PropAndOther;
		private Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid propertyGrid_FilterMain;
		private System.Windows.Forms.ToolStripButton toolStripButton_MainFielter;
		private System.Windows.Forms.ToolStripButton toolStripButton_Pic;
		private System.Windows.Forms.ToolStripButton toolStripButton_Desc;
		private System.Windows.Forms.SplitContainer splitContainer_DescImg;
		private System.Windows.Forms.PictureBox pictureBox_Preview;
		private System.Windows.Forms.SplitContainer splitContainer_ListViews;
		private System.Windows.Forms.ToolStripButton toolStripButton_SecondaryFilter;
		private System.Windows.Forms.WebBrowser webBrowser_Desc;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
		private System.Windows.Forms.ListView listViewElements;
		private System.Windows.Forms.ToolStripButton toolStripButtonCache;
		private System.Windows.Forms.ToolStripButton toolStripButtonProject;
		private System.Windows.Forms.ToolStripButton toolStripButtonShema;
		private System.Windows.Forms.SplitContainer splitContainer_ShemaFilter;
		private Pelvira.WinForms.Controls.McsDbFilterCtr.WeightParamCtrl weightParamCtrl;
		private System.Windows.Forms.ListView listView_FilterSecondary;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private Renlelia.GUI.Controls.McToolStrip toolStrip_TechTypeBar;
		private Renlelia.GUI.Controls.McToolStrip toolStrip_AdditionalButtons;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(McsDBFilterCtl));
			this.toolStrip_TechTypeBar = new Renlelia.GUI.Controls.McToolStrip();
			this.splitContainer_Main = new System.Windows.Forms.SplitContainer();
			this.splitContainer_ListViews = new System.Windows.Forms.SplitContainer();
			this.listViewElements = new System.Windows.Forms.ListView();
			this.splitContainer_ShemaFilter = new System.Windows.Forms.SplitContainer();
			this.listView_FilterSecondary = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.weightParamCtrl = new Pelvira.WinForms.Controls.McsDbFilterCtr.WeightParamCtrl();
			this.splitContainer_PropAndOther = new System.Windows.Forms.SplitContainer();
			this.propertyGrid_FilterMain = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
			this.splitContainer_DescImg = new System.Windows.Forms.SplitContainer();
			this.pictureBox_Preview = new System.Windows.Forms.PictureBox();
			this.webBrowser_Desc = new System.Windows.Forms.WebBrowser();
			this.toolStrip_AdditionalButtons = new Renlelia.GUI.Controls.McToolStrip();
			this.toolStripButton_SecondaryFilter = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonShema = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_MainFielter = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_Pic = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_Desc = new System.Windows.Forms.ToolStripButton();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripButtonCache = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonProject = new System.Windows.Forms.ToolStripButton();
			this.splitContainer_Main.Panel1.SuspendLayout();
			this.splitContainer_Main.Panel2.SuspendLayout();
			this.splitContainer_Main.SuspendLayout();
			this.splitContainer_ListViews.Panel1.SuspendLayout();
			this.splitContainer_ListViews.Panel2.SuspendLayout();
			this.splitContainer_ListViews.SuspendLayout();
			this.splitContainer_ShemaFilter.Panel1.SuspendLayout();
			this.splitContainer_ShemaFilter.Panel2.SuspendLayout();
			this.splitContainer_ShemaFilter.SuspendLayout();
			this.splitContainer_PropAndOther.Panel1.SuspendLayout();
			this.splitContainer_PropAndOther.Panel2.SuspendLayout();
			this.splitContainer_PropAndOther.SuspendLayout();
			this.splitContainer_DescImg.Panel1.SuspendLayout();
			this.splitContainer_DescImg.Panel2.SuspendLayout();
			this.splitContainer_DescImg.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_Preview)).BeginInit();
			this.toolStrip_AdditionalButtons.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.toolStrip_TechTypeBar, "toolStrip_TechTypeBar");
			this.toolStrip_TechTypeBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip_TechTypeBar.Location = new System.Drawing.Point(6, 0);
			this.toolStrip_TechTypeBar.Name = "toolStrip_TechTypeBar";
			resources.ApplyResources(this.splitContainer_Main, "splitContainer_Main");
			this.splitContainer_Main.Name = "splitContainer_Main";
			this.splitContainer_Main.Panel1.Controls.Add(this.splitContainer_ListViews);
			this.splitContainer_Main.Panel2.Controls.Add(this.splitContainer_PropAndOther);
			resources.ApplyResources(this.splitContainer_ListViews, "splitContainer_ListViews");
			this.splitContainer_ListViews.Name = "splitContainer_ListViews";
			this.splitContainer_ListViews.Panel1.Controls.Add(this.listViewElements);
			this.splitContainer_ListViews.Panel2.Controls.Add(this.splitContainer_ShemaFilter);
			resources.ApplyResources(this.listViewElements, "listViewElements");
			this.listViewElements.FullRowSelect = true;
			this.listViewElements.GridLines = true;
			this.listViewElements.HideSelection = false;
			this.listViewElements.Name = "listViewElements";
			this.listViewElements.UseCompatibleStateImageBehavior = false;
			this.listViewElements.View = System.Windows.Forms.View.Details;
			this.listViewElements.SelectedIndexChanged += new System.EventHandler(this.listViewElements_SelectedIndexChanged);
			this.listViewElements.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewElements_MouseUp);
			this.listViewElements.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewElements_ItemDrag);
			resources.ApplyResources(this.splitContainer_ShemaFilter, "splitContainer_ShemaFilter");
			this.splitContainer_ShemaFilter.Name = "splitContainer_ShemaFilter";
			this.splitContainer_ShemaFilter.Panel1.Controls.Add(this.listView_FilterSecondary);
			this.splitContainer_ShemaFilter.Panel2.Controls.Add(this.weightParamCtrl);
			this.listView_FilterSecondary.CheckBoxes = true;
			this.listView_FilterSecondary.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1});
			resources.ApplyResources(this.listView_FilterSecondary, "listView_FilterSecondary");
			this.listView_FilterSecondary.FullRowSelect = true;
			this.listView_FilterSecondary.GridLines = true;
			this.listView_FilterSecondary.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView_FilterSecondary.Name = "listView_FilterSecondary";
			this.listView_FilterSecondary.UseCompatibleStateImageBehavior = false;
			this.listView_FilterSecondary.View = System.Windows.Forms.View.Details;
			this.listView_FilterSecondary.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView_FilterSecondary_ItemChecked);
			this.listView_FilterSecondary.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_FilterSecondary_MouseDown);
			this.listView_FilterSecondary.MouseLeave += new System.EventHandler(this.listView_FilterSecondary_MouseLeave);
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			this.weightParamCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.weightParamCtrl, "weightParamCtrl");
			this.weightParamCtrl.Image = null;
			this.weightParamCtrl.ImageSourceName = null;
			this.weightParamCtrl.Name = "weightParamCtrl";
			this.weightParamCtrl.SelectedObject = null;
			this.weightParamCtrl.TabStop = false;
			this.weightParamCtrl.TargetPropertiesNames = null;
			resources.ApplyResources(this.splitContainer_PropAndOther, "splitContainer_PropAndOther");
			this.splitContainer_PropAndOther.Name = "splitContainer_PropAndOther";
			this.splitContainer_PropAndOther.Panel1.Controls.Add(this.propertyGrid_FilterMain);
			this.splitContainer_PropAndOther.Panel2.Controls.Add(this.splitContainer_DescImg);
			this.propertyGrid_FilterMain.ActiveRowColor = System.Drawing.SystemColors.MenuBar;
			resources.ApplyResources(this.propertyGrid_FilterMain, "propertyGrid_FilterMain");
			this.propertyGrid_FilterMain.BackColor = System.Drawing.SystemColors.Control;
			this.propertyGrid_FilterMain.CategoryTitleColor = System.Drawing.SystemColors.MenuBar;
			this.propertyGrid_FilterMain.DescriptionPanelBorderColor = System.Drawing.SystemColors.Control;
			this.propertyGrid_FilterMain.DescriptionPanelColor = System.Drawing.SystemColors.Control;
			this.propertyGrid_FilterMain.DisplayCategories = true;
			this.propertyGrid_FilterMain.HelpVisible = false;
			this.propertyGrid_FilterMain.MainPanelBorderColor = System.Drawing.SystemColors.Window;
			this.propertyGrid_FilterMain.MainPanelColor = System.Drawing.SystemColors.Window;
			this.propertyGrid_FilterMain.Name = "propertyGrid_FilterMain";
			this.propertyGrid_FilterMain.SelectedObject = null;
			this.propertyGrid_FilterMain.TimerIntervalOnTextChanged = 500;
			this.propertyGrid_FilterMain.ToolBarColor = System.Drawing.SystemColors.Control;
			this.propertyGrid_FilterMain.ToolbarVisible = false;
			this.propertyGrid_FilterMain.PropertiesValueChanged += new Renlelia.GUI.Controls.McsPropertyGrid.Base.PropertiesValueChangedEventHandler(this.propertyGrid_FilterMain_PropertyValueChanged);
			resources.ApplyResources(this.splitContainer_DescImg, "splitContainer_DescImg");
			this.splitContainer_DescImg.Name = "splitContainer_DescImg";
			this.splitContainer_DescImg.Panel1.Controls.Add(this.pictureBox_Preview);
			this.splitContainer_DescImg.Panel2.Controls.Add(this.webBrowser_Desc);
			resources.ApplyResources(this.pictureBox_Preview, "pictureBox_Preview");
			this.pictureBox_Preview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox_Preview.Name = "pictureBox_Preview";
			this.pictureBox_Preview.TabStop = false;
			this.pictureBox_Preview.SizeChanged += new System.EventHandler(this.pictureBox_Preview_SizeChanged);
			resources.ApplyResources(this.webBrowser_Desc, "webBrowser_Desc");
			this.webBrowser_Desc.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser_Desc.Name = "webBrowser_Desc";
			this.webBrowser_Desc.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowser_Desc_Navigating);
			resources.ApplyResources(this.toolStrip_AdditionalButtons, "toolStrip_AdditionalButtons");
			this.toolStrip_AdditionalButtons.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip_AdditionalButtons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButton_SecondaryFilter,
			this.toolStripButtonShema,
			this.toolStripButton_MainFielter,
			this.toolStripButton_Pic,
			this.toolStripButton_Desc});
			this.toolStrip_AdditionalButtons.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStrip_AdditionalButtons.Location = new System.Drawing.Point(455, 3);
			this.toolStrip_AdditionalButtons.Name = "toolStrip_AdditionalButtons";
			this.toolStripButton_SecondaryFilter.Checked = true;
			this.toolStripButton_SecondaryFilter.CheckOnClick = true;
			this.toolStripButton_SecondaryFilter.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripButton_SecondaryFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButton_SecondaryFilter, "toolStripButton_SecondaryFilter");
			this.toolStripButton_SecondaryFilter.Name = "toolStripButton_SecondaryFilter";
			this.toolStripButton_SecondaryFilter.Tag = "SecondaryFilter";
			this.toolStripButton_SecondaryFilter.Click += new System.EventHandler(this.toolStripButton1_Click);
			this.toolStripButtonShema.Checked = true;
			this.toolStripButtonShema.CheckOnClick = true;
			this.toolStripButtonShema.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripButtonShema.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonShema, "toolStripButtonShema");
			this.toolStripButtonShema.Name = "toolStripButtonShema";
			this.toolStripButtonShema.Tag = "Weight";
			this.toolStripButtonShema.Click += new System.EventHandler(this.toolStripButton1_Click);
			this.toolStripButton_MainFielter.Checked = true;
			this.toolStripButton_MainFielter.CheckOnClick = true;
			this.toolStripButton_MainFielter.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripButton_MainFielter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButton_MainFielter, "toolStripButton_MainFielter");
			this.toolStripButton_MainFielter.Name = "toolStripButton_MainFielter";
			this.toolStripButton_MainFielter.Tag = "Filter";
			this.toolStripButton_MainFielter.Click += new System.EventHandler(this.toolStripButton1_Click);
			this.toolStripButton_Pic.CheckOnClick = true;
			this.toolStripButton_Pic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButton_Pic, "toolStripButton_Pic");
			this.toolStripButton_Pic.Name = "toolStripButton_Pic";
			this.toolStripButton_Pic.Tag = "Preview";
			this.toolStripButton_Pic.Click += new System.EventHandler(this.toolStripButton1_Click);
			this.toolStripButton_Desc.Checked = true;
			this.toolStripButton_Desc.CheckOnClick = true;
			this.toolStripButton_Desc.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripButton_Desc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButton_Desc, "toolStripButton_Desc");
			this.toolStripButton_Desc.Name = "toolStripButton_Desc";
			this.toolStripButton_Desc.Tag = "Descrption";
			this.toolStripButton_Desc.TextDirection = System.Windows.Forms.ToolStripTextDirection.Vertical270;
			this.toolStripButton_Desc.Click += new System.EventHandler(this.toolStripButton1_Click);
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
			this.toolStripButtonCache.Checked = true;
			this.toolStripButtonCache.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripButtonCache.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonCache, "toolStripButtonCache");
			this.toolStripButtonCache.Name = "toolStripButtonCache";
			this.toolStripButtonCache.Click += new System.EventHandler(this.toolStripButton_SourceChange_Click);
			this.toolStripButtonProject.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonProject, "toolStripButtonProject");
			this.toolStripButtonProject.Name = "toolStripButtonProject";
			this.toolStripButtonProject.Click += new System.EventHandler(this.toolStripButton_SourceChange_Click);
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip_AdditionalButtons);
			this.Controls.Add(this.splitContainer_Main);
			this.Controls.Add(this.toolStrip_TechTypeBar);
			this.Name = "McsDBFilterCtl";
			this.Load += new System.EventHandler(this.DBFilterCtl_Load);
			this.splitContainer_Main.Panel1.ResumeLayout(false);
			this.splitContainer_Main.Panel2.ResumeLayout(false);
			this.splitContainer_Main.ResumeLayout(false);
			this.splitContainer_ListViews.Panel1.ResumeLayout(false);
			this.splitContainer_ListViews.Panel2.ResumeLayout(false);
			this.splitContainer_ListViews.ResumeLayout(false);
			this.splitContainer_ShemaFilter.Panel1.ResumeLayout(false);
			this.splitContainer_ShemaFilter.Panel2.ResumeLayout(false);
			this.splitContainer_ShemaFilter.ResumeLayout(false);
			this.splitContainer_PropAndOther.Panel1.ResumeLayout(false);
			this.splitContainer_PropAndOther.Panel2.ResumeLayout(false);
			this.splitContainer_PropAndOther.ResumeLayout(false);
			this.splitContainer_DescImg.Panel1.ResumeLayout(false);
			this.splitContainer_DescImg.Panel2.ResumeLayout(false);
			this.splitContainer_DescImg.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_Preview)).EndInit();
			this.toolStrip_AdditionalButtons.ResumeLayout(false);
			this.toolStrip_AdditionalButtons.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Builds the same layout as InitializeComponent, but through McCompResMan, so captions and
		/// layout resources follow McContext's culture, with a neutral or invariant fallback.
		/// </summary>
		private void McInitializeComponent()
		{
			McCompResMan resources = new McCompResMan(typeof(McsDBFilterCtl));
			this.toolStrip_TechTypeBar = new Renlelia.GUI.Controls.McToolStrip();
			this.splitContainer_Main = new System.Windows.Forms.SplitContainer();
			this.splitContainer_ListViews = new System.Windows.Forms.SplitContainer();
			this.listViewElements = new System.Windows.Forms.ListView();
			this.splitContainer_ShemaFilter = new System.Windows.Forms.SplitContainer();
			this.listView_FilterSecondary = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.weightParamCtrl = new Pelvira.WinForms.Controls.McsDbFilterCtr.WeightParamCtrl();
			this.splitContainer_PropAndOther = new System.Windows.Forms.SplitContainer();
			this.propertyGrid_FilterMain = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
			this.splitContainer_DescImg = new System.Windows.Forms.SplitContainer();
			this.pictureBox_Preview = new System.Windows.Forms.PictureBox();
			this.webBrowser_Desc = new System.Windows.Forms.WebBrowser();
			this.toolStrip_AdditionalButtons = new Renlelia.GUI.Controls.McToolStrip();
			this.toolStripButton_SecondaryFilter = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonShema = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_MainFielter = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_Pic = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_Desc = new System.Windows.Forms.ToolStripButton();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripButtonCache = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonProject = new System.Windows.Forms.ToolStripButton();
			this.splitContainer_Main.Panel1.SuspendLayout();
			this.splitContainer_Main.Panel2.SuspendLayout();
			this.splitContainer_Main.SuspendLayout();
			this.splitContainer_ListViews.Panel1.SuspendLayout();
			this.splitContainer_ListViews.Panel2.SuspendLayout();
			this.splitContainer_ListViews.SuspendLayout();
			this.splitContainer_ShemaFilter.Panel1.SuspendLayout();
			this.splitContainer_ShemaFilter.Panel2.SuspendLayout();
			this.splitContainer_ShemaFilter.SuspendLayout();
			this.splitContainer_PropAndOther.Panel1.SuspendLayout();
			this.splitContainer_PropAndOther.Panel2.SuspendLayout();
			this.splitContainer_PropAndOther.SuspendLayout();
			this.splitContainer_DescImg.Panel1.SuspendLayout();
			this.splitContainer_DescImg.Panel2.SuspendLayout();
			this.splitContainer_DescImg.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_Preview)).BeginInit();
			this.toolStrip_AdditionalButtons.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.toolStrip_TechTypeBar, "toolStrip_TechTypeBar");
			this.toolStrip_TechTypeBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip_TechTypeBar.Location = new System.Drawing.Point(6, 0);
			this.toolStrip_TechTypeBar.Name = "toolStrip_TechTypeBar";
			resources.ApplyResources(this.splitContainer_Main, "splitContainer_Main");
			this.splitContainer_Main.Name = "splitContainer_Main";
			this.splitContainer_Main.Panel1.Controls.Add(this.splitContainer_ListViews);
			this.splitContainer_Main.Panel2.Controls.Add(this.splitContainer_PropAndOther);
			resources.ApplyResources(this.splitContainer_ListViews, "splitContainer_ListViews");
			this.splitContainer_ListViews.Name = "splitContainer_ListViews";
			this.splitContainer_ListViews.Panel1.Controls.Add(this.listViewElements);
			this.splitContainer_ListViews.Panel2.Controls.Add(this.splitContainer_ShemaFilter);
			resources.ApplyResources(this.listViewElements, "listViewElements");
			this.listViewElements.FullRowSelect = true;
			this.listViewElements.GridLines = true;
			this.listViewElements.HideSelection = false;
			this.listViewElements.Name = "listViewElements";
			this.listViewElements.UseCompatibleStateImageBehavior = false;
			this.listViewElements.View = System.Windows.Forms.View.Details;
			this.listViewElements.SelectedIndexChanged += new System.EventHandler(this.listViewElements_SelectedIndexChanged);
			this.listViewElements.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewElements_MouseUp);
			this.listViewElements.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewElements_ItemDrag);
			resources.ApplyResources(this.splitContainer_ShemaFilter, "splitContainer_ShemaFilter");
			this.splitContainer_ShemaFilter.Name = "splitContainer_ShemaFilter";
			this.splitContainer_ShemaFilter.Panel1.Controls.Add(this.listView_FilterSecondary);
			this.splitContainer_ShemaFilter.Panel2.Controls.Add(this.weightParamCtrl);
			this.listView_FilterSecondary.CheckBoxes = true;
			this.listView_FilterSecondary.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1});
			resources.ApplyResources(this.listView_FilterSecondary, "listView_FilterSecondary");
			this.listView_FilterSecondary.FullRowSelect = true;
			this.listView_FilterSecondary.GridLines = true;
			this.listView_FilterSecondary.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView_FilterSecondary.Name = "listView_FilterSecondary";
			this.listView_FilterSecondary.UseCompatibleStateImageBehavior = false;
			this.listView_FilterSecondary.View = System.Windows.Forms.View.Details;
			this.listView_FilterSecondary.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView_FilterSecondary_ItemChecked);
			this.listView_FilterSecondary.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_FilterSecondary_MouseDown);
			this.listView_FilterSecondary.MouseLeave += new System.EventHandler(this.listView_FilterSecondary_MouseLeave);
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			this.weightParamCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.weightParamCtrl, "weightParamCtrl");
			this.weightParamCtrl.Image = null;
			this.weightParamCtrl.ImageSourceName = null;
			this.weightParamCtrl.Name = "weightParamCtrl";
			this.weightParamCtrl.SelectedObject = null;
			this.weightParamCtrl.TabStop = false;
			this.weightParamCtrl.TargetPropertiesNames = null;
			resources.ApplyResources(this.splitContainer_PropAndOther, "splitContainer_PropAndOther");
			this.splitContainer_PropAndOther.Name = "splitContainer_PropAndOther";
			this.splitContainer_PropAndOther.Panel1.Controls.Add(this.propertyGrid_FilterMain);
			this.splitContainer_PropAndOther.Panel2.Controls.Add(this.splitContainer_DescImg);
			this.propertyGrid_FilterMain.ActiveRowColor = System.Drawing.SystemColors.MenuBar;
			resources.ApplyResources(this.propertyGrid_FilterMain, "propertyGrid_FilterMain");
			this.propertyGrid_FilterMain.BackColor = System.Drawing.SystemColors.Control;
			this.propertyGrid_FilterMain.CategoryTitleColor = System.Drawing.SystemColors.MenuBar;
			this.propertyGrid_FilterMain.DescriptionPanelBorderColor = System.Drawing.SystemColors.Control;
			this.propertyGrid_FilterMain.DescriptionPanelColor = System.Drawing.SystemColors.Control;
			this.propertyGrid_FilterMain.DisplayCategories = true;
			this.propertyGrid_FilterMain.HelpVisible = false;
			this.propertyGrid_FilterMain.MainPanelBorderColor = System.Drawing.SystemColors.Window;
			this.propertyGrid_FilterMain.MainPanelColor = System.Drawing.SystemColors.Window;
			this.propertyGrid_FilterMain.Name = "propertyGrid_FilterMain";
			this.propertyGrid_FilterMain.SelectedObject = null;
			this.propertyGrid_FilterMain.TimerIntervalOnTextChanged = 500;
			this.propertyGrid_FilterMain.ToolBarColor = System.Drawing.SystemColors.Control;
			this.propertyGrid_FilterMain.ToolbarVisible = false;
			this.propertyGrid_FilterMain.PropertiesValueChanged += new Renlelia.GUI.Controls.McsPropertyGrid.Base.PropertiesValueChangedEventHandler(this.propertyGrid_FilterMain_PropertyValueChanged);
			resources.ApplyResources(this.splitContainer_DescImg, "splitContainer_DescImg");
			this.splitContainer_DescImg.Name = "splitContainer_DescImg";
			this.splitContainer_DescImg.Panel1.Controls.Add(this.pictureBox_Preview);
			this.splitContainer_DescImg.Panel2.Controls.Add(this.webBrowser_Desc);
			resources.ApplyResources(this.pictureBox_Preview, "pictureBox_Preview");
			this.pictureBox_Preview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox_Preview.Name = "pictureBox_Preview";
			this.pictureBox_Preview.TabStop = false;
			this.pictureBox_Preview.SizeChanged += new System.EventHandler(this.pictureBox_Preview_SizeChanged);
			resources.ApplyResources(this.webBrowser_Desc, "webBrowser_Desc");
			this.webBrowser_Desc.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser_Desc.Name = "webBrowser_Desc";
			this.webBrowser_Desc.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowser_Desc_Navigating);
			resources.ApplyResources(this.toolStrip_AdditionalButtons, "toolStrip_AdditionalButtons");
			this.toolStrip_AdditionalButtons.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip_AdditionalButtons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButton_SecondaryFilter,
			this.toolStripButtonShema,
			this.toolStripButton_MainFielter,
			this.toolStripButton_Pic,
			this.toolStripButton_Desc});
			this.toolStrip_AdditionalButtons.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStrip_AdditionalButtons.Location = new System.Drawing.Point(455, 3);
			this.toolStrip_AdditionalButtons.Name = "toolStrip_AdditionalButtons";
			this.toolStripButton_SecondaryFilter.Checked = true;
			this.toolStripButton_SecondaryFilter.CheckOnClick = true;
			this.toolStripButton_SecondaryFilter.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripButton_SecondaryFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButton_SecondaryFilter, "toolStripButton_SecondaryFilter");
			this.toolStripButton_SecondaryFilter.Name = "toolStripButton_SecondaryFilter";
			this.toolStripButton_SecondaryFilter.Tag = "SecondaryFilter";
			this.toolStripButton_SecondaryFilter.Click += new System.EventHandler(this.toolStripButton1_Click);
			this.toolStripButtonShema.Checked = true;
			this.toolStripButtonShema.CheckOnClick = true;
			this.toolStripButtonShema.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripButtonShema.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonShema, "toolStripButtonShema");
			this.toolStripButtonShema.Name = "toolStripButtonShema";
			this.toolStripButtonShema.Tag = "Weight";
			this.toolStripButtonShema.Click += new System.EventHandler(this.toolStripButton1_Click);
			this.toolStripButton_MainFielter.Checked = true;
			this.toolStripButton_MainFielter.CheckOnClick = true;
			this.toolStripButton_MainFielter.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripButton_MainFielter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButton_MainFielter, "toolStripButton_MainFielter");
			this.toolStripButton_MainFielter.Name = "toolStripButton_MainFielter";
			this.toolStripButton_MainFielter.Tag = "Filter";
			this.toolStripButton_MainFielter.Click += new System.EventHandler(this.toolStripButton1_Click);
			this.toolStripButton_Pic.CheckOnClick = true;
			this.toolStripButton_Pic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButton_Pic, "toolStripButton_Pic");
			this.toolStripButton_Pic.Name = "toolStripButton_Pic";
			this.toolStripButton_Pic.Tag = "Preview";
			this.toolStripButton_Pic.Click += new System.EventHandler(this.toolStripButton1_Click);
			this.toolStripButton_Desc.Checked = true;
			this.toolStripButton_Desc.CheckOnClick = true;
			this.toolStripButton_Desc.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripButton_Desc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButton_Desc, "toolStripButton_Desc");
			this.toolStripButton_Desc.Name = "toolStripButton_Desc";
			this.toolStripButton_Desc.Tag = "Descrption";
			this.toolStripButton_Desc.TextDirection = System.Windows.Forms.ToolStripTextDirection.Vertical270;
			this.toolStripButton_Desc.Click += new System.EventHandler(this.toolStripButton1_Click);
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
			this.toolStripButtonCache.Checked = true;
			this.toolStripButtonCache.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripButtonCache.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonCache, "toolStripButtonCache");
			this.toolStripButtonCache.Name = "toolStripButtonCache";
			this.toolStripButtonCache.Click += new System.EventHandler(this.toolStripButton_SourceChange_Click);
			this.toolStripButtonProject.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonProject, "toolStripButtonProject");
			this.toolStripButtonProject.Name = "toolStripButtonProject";
			this.toolStripButtonProject.Click += new System.EventHandler(this.toolStripButton_SourceChange_Click);
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip_AdditionalButtons);
			this.Controls.Add(this.splitContainer_Main);
			this.Controls.Add(this.toolStrip_TechTypeBar);
			this.Name = "McsDBFilterCtl";
			this.Load += new System.EventHandler(this.DBFilterCtl_Load);
			this.splitContainer_Main.Panel1.ResumeLayout(false);
			this.splitContainer_Main.Panel2.ResumeLayout(false);
			this.splitContainer_Main.ResumeLayout(false);
			this.splitContainer_ListViews.Panel1.ResumeLayout(false);
			this.splitContainer_ListViews.Panel2.ResumeLayout(false);
			this.splitContainer_ListViews.ResumeLayout(false);
			this.splitContainer_ShemaFilter.Panel1.ResumeLayout(false);
			this.splitContainer_ShemaFilter.Panel2.ResumeLayout(false);
			this.splitContainer_ShemaFilter.ResumeLayout(false);
			this.splitContainer_PropAndOther.Panel1.ResumeLayout(false);
			this.splitContainer_PropAndOther.Panel2.ResumeLayout(false);
			this.splitContainer_PropAndOther.ResumeLayout(false);
			this.splitContainer_DescImg.Panel1.ResumeLayout(false);
			this.splitContainer_DescImg.Panel2.ResumeLayout(false);
			this.splitContainer_DescImg.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_Preview)).EndInit();
			this.toolStrip_AdditionalButtons.ResumeLayout(false);
			this.toolStrip_AdditionalButtons.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
