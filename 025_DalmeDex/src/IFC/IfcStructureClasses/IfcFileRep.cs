/*
 * Builds and copies a per-file model of an IFC spatial tree inside a document's shared state
 * (DocRep). The main constructor takes the node list the BIM access layer returns for one opened
 * file and makes one IfcNodeRep per node, kept at the node's list position. For each node property
 * it resolves or allocates a grouping-type id and a grouping-value id, and records them in the
 * document's shared dictionaries, counters, name lists and lookup maps. Later passes link
 * children, parents and deletion status, re-sort the document's grouping types and names, and
 * register the file under the document's file counter. The second constructor clones an existing
 * file model for a modal document, rebuilding node reps and relinking them by node index.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.BimAccess;
using Pelvira.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DalmeDex.IFC.GD;
using DalmeDex.CheckIM;
using DalmeDex.IFC.TreeViewClasses;
using DalmeDex.Properties;

namespace DalmeDex.IFC.IfcStructureClasses
{
    using Math = System.Math;
    /// <summary>
    /// Класс представления IFC-файла
    /// </summary>
    public class IfcFileRep
    {
        /// <summary>
        /// Position of this file model in docRep.IfcFileReps; the main constructor reads it from
        /// docRep.IfcFileRepCounter before that counter is incremented.
        /// </summary>
        private int m_index;
        private string m_filePath;
        private bool m_isFileChanged;
        /// <summary>
        /// Kept non-null by the VirtualCatalogPath setter, which turns a null or blank value into
        /// the empty string.
        /// </summary>
        private string m_virtualCatalogPath = string.Empty;
        private McDbEntity m_ifcProjectMcDbEntity;
        /// <summary>
        /// Node reps in the same order as the source node list, so a position here equals the child
        /// indices held in each node's ChildrenIndices.
        /// </summary>
        private List<IfcNodeRep> m_ifcNodeReps = new List<IfcNodeRep>();
        /// <summary>
        /// Maps a value id of the grouping type with key 5 to the set of node positions whose
        /// property carries that value.
        /// </summary>
        private Dictionary<int, HashSet<int>> m_nodeIndicesByType = new Dictionary<int, HashSet<int>>();
        /// <summary>
        /// Positions of nodes for which the window's IsNonGroupingIfcNodeRep returned false, in
        /// ascending order.
        /// </summary>
        private List<int> m_groupingNodeIndices = new List<int>();

        /// <summary>
        /// Возвращает идентификатор представления IFC-файла
        /// </summary>
        public int Index
        {
            get
            {
                return m_index;
            }
        }

        /// <summary>
        /// Возвращает/задаёт полный путь к IFC-файлу
        /// </summary>
        public string FilePath
        {
            get
            {
                return m_filePath;
            }
            set
            {
                // Assigns when the stored path is null or differs from the new one; an equal value
                // leaves the field as it is.
                if (m_filePath == null || m_filePath != value)
                {
                    m_filePath = value;
                }
            }
        }

        /// <summary>
        /// Возвращает/задаёт признак изменения IFC-файла
        /// </summary>
        public bool IsFileChanged
        {
            get
            {
                return m_isFileChanged;
            }
            set
            {
                // The flag is also pushed to the tree item of the first node rep, which is the
                // first node of the source list; with no node reps only the field changes.
                m_isFileChanged = value;
                if (IfcNodeReps.Any())
                {
                    TviRep tviRep = IfcNodeReps.First().TviRep;
                    if (tviRep != null)
                    {
                        tviRep.IsFileChanged = IsFileChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает/задаёт полный путь к виртуальному IFC-файлу
        /// </summary>
        public string VirtualCatalogPath
        {
            get
            {
                return m_virtualCatalogPath;
            }
            set
            {
                // Null, empty and whitespace-only values all collapse to string.Empty, so readers
                // never see null here.
                if (string.IsNullOrWhiteSpace(value))
                {
                    m_virtualCatalogPath = string.Empty;
                    return;
                }
                if (m_virtualCatalogPath != value)
                {
                    m_virtualCatalogPath = value;
                }
            }
        }

        /// <summary>
        /// Возвращает/задаёт примитив пространственного дерева IFC
        /// </summary>
        public McDbEntity IfcProjectMcDbEntity
        {
            get
            {
                return m_ifcProjectMcDbEntity;
            }
            set
            {
                // Equals is only called on a non-null stored entity; a null stored value is always
                // replaced.
                if (m_ifcProjectMcDbEntity == null || !m_ifcProjectMcDbEntity.Equals(value))
                {
                    m_ifcProjectMcDbEntity = value;
                }
            }
        }

        /// <summary>
        /// Возвращает/задаёт список представлений узлов IFC-файла
        /// </summary>
        public List<IfcNodeRep> IfcNodeReps
        {
            get
            {
                return m_ifcNodeReps;
            }
            set
            {
                // SequenceEqual compares item by item in list order, so the same reps in a
                // different order count as a change; value must not be null once the field holds a
                // list.
                if (m_ifcNodeReps == null || !m_ifcNodeReps.SequenceEqual(value))
                {
                    m_ifcNodeReps = value;
                }
            }
        }

        /// <summary>
        /// Словарь индексов представлений узлов по типам
        /// </summary>
        public Dictionary<int, HashSet<int>> NodeIndicesByType
        {
            get
            {
                return m_nodeIndicesByType;
            }
            set
            {
                // Dictionary SequenceEqual compares key/value pairs in enumeration order, and the
                // HashSet values are compared by reference, so an equal-content copy still
                // replaces the field.
                if (m_nodeIndicesByType == null || !m_nodeIndicesByType.SequenceEqual(value))
                {
                    m_nodeIndicesByType = value;
                }
            }
        }

        /// <summary>
        /// Список индексов представлений узлов, участвующих в группировке
        /// </summary>
        public List<int> GroupingNodeIndices
        {
            get
            {
                return m_groupingNodeIndices;
            }
            set
            {
                // The list is replaced only when its items or their order differ; value must not
                // be null once the field holds a list.
                if (m_groupingNodeIndices == null || !m_groupingNodeIndices.SequenceEqual(value))
                {
                    m_groupingNodeIndices = value;
                }
            }
        }

        /// <summary>
        /// Конструктор класса. Вызывается после открытия IFC-файла.
        /// </summary>
        /// <param name="access"> Объект, представляющий методы доступа к функционалу библиотеки по работе с IFC-файлами </param>
        /// <param name="docRep"> Представление документа </param>
        /// <param name="ifcFilePath"> Полный путь к IFC-файлу </param>
        /// <param name="ifcNodes"> Список узлов IFC </param>
        /// <param name="virtualCatalogPath"> Полный путь к виртуальному IFC-файлу </param>
        public IfcFileRep(McBimAccess access, IfcWindow ifcWindowInstance, DocRep docRep, string ifcFilePath, List<McNetIfcNode> ifcNodes, string virtualCatalogPath = null)
        {
            // With any required argument null the object keeps its field initializers (index 0,
            // null path, empty collections) and is never added to docRep.IfcFileReps.
            if (access == null || ifcWindowInstance == null || docRep == null || ifcFilePath == null || ifcNodes == null)
            {
                return;
            }

            McContext.DebugOutputMessage("НАЧАЛОСЬ СОЗДАНИЕ ПРЕДСТАВЛЕНИЯ IFC-ФАЙЛА");

            Stopwatch stopwatch = Stopwatch.StartNew();

            try
            {
                #region Обновление полей, отвечающих за информацию о файле

                // The progress total is the node count; each node later reports 99.5 in the first
                // loop and 0.25 in each of the two later loops, 100 per node in all.
                TreeViewProgressReporter.Start(Resources.IDS_IFC_PANEL_UPDATING + " " + ifcFilePath, ifcNodes.Count, docRep.IsModal);

                // The same counter value is passed to every IfcNodeRep below and used as this
                // object's key in docRep.IfcFileReps, so all three must be read before the
                // increment at the end.
                m_index = docRep.IfcFileRepCounter;
                m_filePath = ifcFilePath;
                VirtualCatalogPath = virtualCatalogPath;
                // When no project entity comes back, the field stays null and the project-node
                // handle override further down is skipped.
                McEntity ifcProjectEntity = access.GetIfcProjectEntity(docRep.Id, ifcFilePath);
                if (ifcProjectEntity != null)
                {
                    m_ifcProjectMcDbEntity = ifcProjectEntity.DbEntity;
                }

                #endregion

                #region Подготовка к заполнению SuitableGroupingTypes

                // Определение идентификатора, с которого начинаются новые виды группировки
                int maxGroupingTypeKey = docRep.GroupingTypes.Keys.Max();
                // New grouping types are numbered from one above the larger of the highest
                // existing key and the highest RegularGroupingTypes value; for example, keys up to
                // 40 and an enum maximum of 12 give 41. Max on an empty GroupingTypes throws,
                // which the catch below logs, and construction stops there.
                int maxRegularGroupingTypeKey = (int) Enum.GetValues(typeof(GdGlobals.RegularGroupingTypes)).Cast<int>().Max();
                int entryTypeId = (maxGroupingTypeKey > maxRegularGroupingTypeKey ? maxGroupingTypeKey : maxRegularGroupingTypeKey) + 1;

                // Values of the type-5 property not found among the regular indices get ids above
                // this maximum, keeping them apart from the regular ids.
                int ifcCommonTypeTypeId = GdGlobals.RegularGroupingTypeIndices.Values.Max();

                // Создание копий SuitableGroupingTypes, GroupingTypesIndicesByShowingNames и SuitableGroupingValues, GroupingValuesIndicesByNames
                // Это сделано с целью уменьшить количество итераций по foreach при каждом обращении по ключу к соответствующей коллекции в нём
                Dictionary<int, GroupingElement> groupingTypes = new Dictionary<int, GroupingElement>(docRep.GroupingTypes);

                // Reverse index from lower-case property name to grouping type id; entries with a
                // null name are skipped, and for a repeated name the first key met is kept.
                Dictionary<string, int> groupingTypesIndicesByPropertyName = new Dictionary<string, int>();

                foreach (var suitableGroupingType in groupingTypes)
                {
                    if (suitableGroupingType.Value.PropertyName != null && !groupingTypesIndicesByPropertyName.ContainsKey(suitableGroupingType.Value.PropertyName))
                    {
                        groupingTypesIndicesByPropertyName.Add(suitableGroupingType.Value.PropertyName, suitableGroupingType.Key);
                    }
                }

                // Reverse index per grouping type from value text to value id, built from the
                // document's existing values so that repeated values reuse their id instead of
                // getting a new one.
                Dictionary<int, Dictionary<string, int>> groupingValuesIndicesByNames = new Dictionary<int, Dictionary<string, int>>();

                foreach (var suitableGroupingValuesTypeToValues in docRep.GroupingValues)
                {
                    int groupingTypeId = suitableGroupingValuesTypeToValues.Key;
                    if (!groupingValuesIndicesByNames.ContainsKey(groupingTypeId))
                    {
                        groupingValuesIndicesByNames.Add(groupingTypeId, new Dictionary<string, int>());
                        foreach (var suitableGroupingValue in suitableGroupingValuesTypeToValues.Value)
                        {
                            if (!groupingValuesIndicesByNames[groupingTypeId].ContainsKey(suitableGroupingValue.Value))
                            {
                                groupingValuesIndicesByNames[groupingTypeId].Add(suitableGroupingValue.Value, suitableGroupingValue.Key);
                            }
                        }
                    }
                }

                // Local copy of the common-type classification table; new classifications are
                // added only to this copy and are dropped when the constructor ends.
                Dictionary<string, IfcCommonType> ifcCommonTypes = new Dictionary<string, IfcCommonType>(GdGlobals.IfcCommonTypes);

                #endregion

                #region Добитие IfcNodeReps

                McContext.DebugOutputMessage("Началось создание представлений узлов");

                Stopwatch stopwatchIfcNodeReps = Stopwatch.StartNew();

                // Сохранение значений отображаемых наименований типов и свойств IFC для обновления
                HashSet<string> typeNamesIfc = new HashSet<string>(docRep.TypeNamesIfc);
                // Seeded with the document's existing property names; new display names are merged
                // in below and the whole set is written back sorted.
                HashSet<string> propertyNamesIfc = new HashSet<string>();
                foreach (var ifcPropertyName in docRep.PropertyNamesIfc)
                {
                    propertyNamesIfc.Add(ifcPropertyName);
                }

                // The loop variable i is the node's position and is stored as its index in the
                // node rep, in m_nodeIndicesByType and in m_groupingNodeIndices.
                for (int i = 0; i < ifcNodes.Count; i++)
                {
                    McNetIfcNode ifcNode = ifcNodes[i];
                    // Each property of the node is turned into a descriptor, a grouping type id
                    // and a grouping value id, and is counted in the document's shared tables.
                    ICollection<McDynamicProperty> ifcNodeProperties = access.GetNodeProperties(docRep.Id, ifcFilePath, ifcNode.Id);
                    List<CustomPropertyDescriptor> customPropertyDescriptors = new List<CustomPropertyDescriptor>();
                    Dictionary<int, int> propertiesValues = new Dictionary<int, int>();
                    foreach (McDynamicProperty ifcNodeProperty in ifcNodeProperties)
                    {
                        customPropertyDescriptors.Add(new CustomPropertyDescriptor(ifcNodeProperty));

                        // The display name keeps the original case while the internal name is
                        // lower-cased, so lookups ignore case; a property IsExternal in category
                        // Pset_WallCommon gives display Pset_WallCommon.IsExternal and key
                        // pset_wallcommon.isexternal.
                        string nodePropertyCategoryName = ifcNodeProperty.Category + ".";
                        string nodePropertyCategoryNameLower = nodePropertyCategoryName.ToLower();
                        string nodePropertyName = ifcNodeProperty.Name;
                        string nodePropertyNameLower = nodePropertyName.ToLower();
                        string nodePropertyDisplayingName = nodePropertyCategoryName + nodePropertyName;
                        string nodePropertyInternalName = nodePropertyCategoryNameLower + nodePropertyNameLower;
                        int groupingTypeId = 0;
                        // A miss leaves groupingTypeId at 0 before the regular-index lookup is
                        // tried.
                        if (!groupingTypesIndicesByPropertyName.TryGetValue(nodePropertyInternalName, out groupingTypeId)) // Ищем свойство в SuitableGroupingTypes, чтобы сразу дать ему индекс, если оно есть
                        {
                            // Если индекс не получен из SuitableGroupingTypes, нужно проверить, есть ли свойство среди обычных видов группировки
                            GdGlobals.RegularGroupingTypeIndices.TryGetValue(nodePropertyNameLower, out groupingTypeId);

                            // Свойство добавляется в список отображаемых наименований; для свойства, не относящегося к обычным видам группировки, при необходимости создаётся новый вид группировки
                            propertyNamesIfc.Add(nodePropertyDisplayingName);
                            // An id that is not a regular type is either 0, which gets the next
                            // free id from entryTypeId, or a non-zero id from the regular indices
                            // that is kept as is. Registering it in the reverse index makes the
                            // next node with the same property hit the first lookup: the first
                            // node's property gets 41, entryTypeId becomes 42, and the second node
                            // reuses 41.
                            if (!GdGlobals.RegularGroupingTypesDictionary.ContainsKey(groupingTypeId))
                            {
                                if (groupingTypeId == 0)
                                {
                                    groupingTypeId = entryTypeId;
                                    entryTypeId++;
                                }
                                if (!groupingTypes.ContainsKey(groupingTypeId))
                                {
                                    groupingTypes.Add(groupingTypeId, new GroupingElement(nodePropertyDisplayingName, nodePropertyInternalName, null));

                                    if (nodePropertyInternalName != null && !groupingTypesIndicesByPropertyName.ContainsKey(nodePropertyInternalName))
                                    {
                                        groupingTypesIndicesByPropertyName.Add(nodePropertyInternalName, groupingTypeId);
                                    }
                                }
                                if (!docRep.GroupingValues.ContainsKey(groupingTypeId))
                                {
                                    docRep.GroupingValues.Add(groupingTypeId, new DictionaryWithMaxKey());
                                }
                            }
                        }
                        // Regular types found by the first lookup also need a values table,
                        // because the value id lookup below indexes docRep.GroupingValues directly
                        // by this id.
                        if (groupingTypeId != 0 && !docRep.GroupingValues.ContainsKey(groupingTypeId))
                        {
                            docRep.GroupingValues.Add(groupingTypeId, new DictionaryWithMaxKey());
                        }

                        string propertyValue = Utils.ConvertToString(ifcNodeProperty.GetValue());
                        DictionaryWithMaxKey groupingValues = docRep.GroupingValues[groupingTypeId];

                        if (!groupingValuesIndicesByNames.ContainsKey(groupingTypeId))
                        {
                            groupingValuesIndicesByNames.Add(groupingTypeId, new Dictionary<string, int>());
                        }
                        // For the type-5 property the value text is first matched, lower-cased,
                        // against the regular indices; only when that yields 0 is the per-type
                        // reverse index tried.
                        int groupingValueId = 0;
                        if (groupingTypeId == 5) // Свойство Тип
                        {
                            string propertyValueLower = propertyValue.ToLower();
                            GdGlobals.RegularGroupingTypeIndices.TryGetValue(propertyValueLower, out groupingValueId);
                        }
                        // TryGetValue resets groupingValueId to 0 on a miss, so a new id is always
                        // computed when neither lookup matched.
                        if (groupingValueId == 0 && !groupingValuesIndicesByNames[groupingTypeId].TryGetValue(propertyValue, out groupingValueId))
                        {
                            if (groupingTypeId == 5) // Свойство Тип
                            {
                                // Type values start above the regular range: with
                                // ifcCommonTypeTypeId 20, an empty table gives 21, a highest key
                                // of 25 gives 26, and a highest key of 10 still gives 21.
                                groupingValueId = ifcCommonTypeTypeId + 1;
                                if (groupingValues.Any())
                                {
                                    int maxKey = groupingValues.GetMaxKey();
                                    if (maxKey >= ifcCommonTypeTypeId)
                                    {
                                        groupingValueId = maxKey + 1;
                                    }
                                }
                            }
                            else
                            {
                                // Other types number values from 1 upward; existing keys 1, 2 and
                                // 3 give 4.
                                groupingValueId = 1;
                                if (groupingValues.Count != 0)
                                {
                                    groupingValueId = groupingValues.GetMaxKey() + 1;
                                }
                            }
                        }
                        // Value id 0 is never stored, and the reverse index is extended only when
                        // TryAddOverrided reports that the value was added.
                        if (groupingValueId != 0 && groupingValues.TryAddOverrided(groupingValueId, propertyValue))
                        {
                            if (propertyValue != null && !groupingValuesIndicesByNames[groupingTypeId].ContainsKey(propertyValue))
                            {
                                groupingValuesIndicesByNames[groupingTypeId].Add(propertyValue, groupingValueId);
                            }
                        }

                        // Добавляем значение в индексы свойств узла в виде заполняемого в дальнейшем словаря - сопоставления EntryTypeId - EntryValueId
                        if (!propertiesValues.ContainsKey(groupingTypeId))
                        {
                            // When two properties of one node resolve to the same type id, only
                            // the first value is kept for that node.
                            propertiesValues.Add(groupingTypeId, groupingValueId);
                        }

                        // Наполняем словарь индексов свойств IFC по отображаемому имени свойства
                        if (!docRep.IfcPropertyNamesIndices.ContainsKey(nodePropertyDisplayingName))
                        {
                            // The first type id seen for a display name is kept for the whole
                            // document, across all files.
                            docRep.IfcPropertyNamesIndices.Add(nodePropertyDisplayingName,groupingTypeId);
                        }

                        // Counts how many node properties carry each value of each type across
                        // every file loaded into the document; three walls sharing one value give
                        // a count of 3.
                        if (docRep.GroupingValuesOccurrences.ContainsKey(groupingTypeId))
                        {
                            Dictionary<int, int> groupingValuesOccurrences = docRep.GroupingValuesOccurrences[groupingTypeId];
                            if (groupingValuesOccurrences.ContainsKey(groupingValueId))
                            {
                                groupingValuesOccurrences[groupingValueId]++;
                            }
                            else
                            {
                                groupingValuesOccurrences.Add(groupingValueId, 1);
                            }
                        }
                        else
                        {
                            docRep.GroupingValuesOccurrences.Add(groupingTypeId, new Dictionary<int, int>() { { groupingValueId, 1 } });
                        }
                        // Each distinct type text is classified once; the result, including the
                        // default 0 when nothing matches, is cached in the local table so later
                        // nodes skip the chain of tests.
                        if (groupingTypeId == 5) // Свойство Тип
                        {
                            IfcCommonType ifcCommonType = 0;
                            string propertyValueLower = propertyValue.ToLower();
                            if (!ifcCommonTypes.TryGetValue(propertyValueLower, out ifcCommonType))
                            {
                                // The substring tests run in order and the first match wins, so a
                                // text containing both the Window and the Door name is classified
                                // as Window.
                                if (propertyValueLower.Contains(IfcCommonTypeName.Window))
                                {
                                    ifcCommonType = IfcCommonType.Window;
                                }
                                else if (propertyValueLower.Contains(IfcCommonTypeName.Door))
                                {
                                    ifcCommonType = IfcCommonType.Door;
                                }
                                else if (propertyValueLower.Contains(IfcCommonTypeName.Column))
                                {
                                    ifcCommonType = IfcCommonType.Column;
                                }
                                else if (propertyValueLower.Contains(IfcCommonTypeName.Slab))
                                {
                                    ifcCommonType = IfcCommonType.Slab;
                                }
                                else if (propertyValueLower.Contains(IfcCommonTypeName.Wall))
                                {
                                    ifcCommonType = IfcCommonType.Wall;
                                }
                                else if (propertyValueLower.Contains(IfcCommonTypeName.Stair))
                                {
                                    ifcCommonType = IfcCommonType.Stair;
                                }
                                else if (propertyValueLower.Contains(IfcCommonTypeName.Space))
                                {
                                    ifcCommonType = IfcCommonType.Space;
                                }
                                else if (propertyValueLower.Contains(IfcCommonTypeName.Roof))
                                {
                                    ifcCommonType = IfcCommonType.Roof;
                                }
                                else if (propertyValueLower == IfcCommonTypeName.IfcStorey)
                                {
                                    ifcCommonType = IfcCommonType.Storey;
                                }
                                else if (propertyValueLower == IfcCommonTypeName.IfcBuilding)
                                {
                                    ifcCommonType = IfcCommonType.Building;
                                }
                                else if (propertyValueLower == IfcCommonTypeName.IfcSite)
                                {
                                    ifcCommonType = IfcCommonType.Site;
                                }
                                else if (propertyValueLower == IfcCommonTypeName.IfcProject)
                                {
                                    ifcCommonType = IfcCommonType.Project;
                                }
                                if (!ifcCommonTypes.ContainsKey(propertyValueLower))
                                {
                                    ifcCommonTypes.Add(propertyValueLower, ifcCommonType);
                                }
                            }
                            // The first classification recorded for a value id is kept for the
                            // whole document.
                            if (!docRep.GroupingValuesIfcCommonTypes.ContainsKey(groupingValueId))
                            {
                                docRep.GroupingValuesIfcCommonTypes.Add(groupingValueId, ifcCommonType);
                            }
                            // Groups node positions by their type value id, so all nodes of one
                            // type can be found without scanning the list.
                            if (m_nodeIndicesByType.ContainsKey(groupingValueId))
                            {
                                m_nodeIndicesByType[groupingValueId].Add(i);
                            }
                            else if (!m_nodeIndicesByType.ContainsKey(groupingValueId))
                            {
                                m_nodeIndicesByType.Add(groupingValueId, new HashSet<int>() { i });
                            }
                            // Collects the raw type text, with its original case, for the
                            // document's sorted list of type names.
                            typeNamesIfc.Add(propertyValue);
                        }

                        // Every property value becomes a filter item in the document's set for
                        // that display name, so the filter lists show the values found across all
                        // loaded files.
                        FilteringCollectionItem propertyValueFilterCollectionItem = new FilteringCollectionItem(ObjectClass.Ifc, propertyValue, ImageStore.CheckIM_IFC);

                        if (docRep.PropertyNamesValuesUnion.ContainsKey(nodePropertyDisplayingName))
                        {
                            docRep.PropertyNamesValuesUnion[nodePropertyDisplayingName].Add(propertyValueFilterCollectionItem);
                        }
                        else
                        {
                            docRep.PropertyNamesValuesUnion.Add(nodePropertyDisplayingName, new HashSet<FilteringCollectionItem>() { propertyValueFilterCollectionItem });
                        }
                    }

                    // The visibility read here is stored on the node rep and, for nodes with a
                    // handle, decides whether the handle goes into the hidden set.
                    bool visibility = false;
                    access.GetNodeVisibility(docRep.Id, ifcFilePath, ifcNode.Id, ref visibility);

                    // The node rep gets its list position, its type-to-value map, this file's
                    // counter value and a descriptor built from the node's properties.
                    IfcNodeRep ifcNodeRep = new IfcNodeRep(docRep, ifcNode, i, propertiesValues, docRep.IfcFileRepCounter, visibility, new CustomTypeDescriptor(customPropertyDescriptors));

                    m_ifcNodeReps.Add(ifcNodeRep);

                    // Для IfcProject будем использовать Id экземпляра
                    if (ifcNodeRep.IsProjectNode && m_ifcProjectMcDbEntity != null)
                    {
                        if (!m_ifcProjectMcDbEntity.ID.IsNull)
                        {
                            ifcNodeRep.Node.Handle = m_ifcProjectMcDbEntity.ID.Handle;
                        }
                    }

                    long nodeHandle = ifcNodeRep.Node.Handle;
                    // Only nodes with a positive handle are registered in the handle, object-id
                    // and Guid maps and can be recorded as hidden; in each map the first node rep
                    // for a key is kept.
                    if (nodeHandle > 0)
                    {
                        if (!docRep.HandlesWithIfcNodeReps.ContainsKey(nodeHandle))
                        {
                            docRep.HandlesWithIfcNodeReps.Add(nodeHandle, ifcNodeRep);
                        }

                        McObjectId mcObjectId = McObjectId.FromHandle(nodeHandle);
                        if (!mcObjectId.IsNull && !docRep.McObjectIdWithIfcNodeReps.ContainsKey(mcObjectId))
                        {
                            docRep.McObjectIdWithIfcNodeReps.Add(mcObjectId, ifcNodeRep);
                        }

                        if (!visibility)
                        {
                            docRep.HiddenObjectHandles.Add(nodeHandle);
                        }

                        Guid nodeId = ifcNodeRep.Node.Id;
                        if (!docRep.GuidsWithIfcNodeReps.ContainsKey(nodeId))
                        {
                            docRep.GuidsWithIfcNodeReps.Add(nodeId, ifcNodeRep);
                        }
                    }

                    string nodeGlobalId = ifcWindowInstance.GetIfcNodeRepGlobalId(ifcNodeRep);
                    // A global id is recorded only with a non-empty id and an IFC id above -1, and
                    // both maps are filled together so they hold the same keys; an id already
                    // present keeps its first node.
                    if (!string.IsNullOrEmpty(nodeGlobalId) && !docRep.GlobalIdsWithIfcNodeReps.ContainsKey(nodeGlobalId))
                    {
                        int nodeIfcId = ifcWindowInstance.GetIfcNodeRepIfcId(ifcNodeRep);
                        if (nodeIfcId > -1 && !docRep.GlobalIdsWithIfcIds.ContainsKey(nodeGlobalId))
                        {
                            docRep.GlobalIdsWithIfcNodeReps.Add(nodeGlobalId, ifcNodeRep);
                            docRep.GlobalIdsWithIfcIds.Add(nodeGlobalId, nodeIfcId);
                        }
                    }

                    // Nodes the window does not treat as non-grouping are remembered by position
                    // for grouping.
                    if (!ifcWindowInstance.IsNonGroupingIfcNodeRep(ifcNodeRep))
                    {
                        m_groupingNodeIndices.Add(i);
                    }

                    TreeViewProgressReporter.DoStep(99.5);
                }

                stopwatchIfcNodeReps.Stop();

                McContext.DebugOutputMessage(string.Format("Завершилось создание представлений узлов. Затраченное время: {0} сек.", Math.Round(stopwatchIfcNodeReps.Elapsed.TotalMilliseconds / 1000.0, 3)));

                #endregion

                #region Добитие списка дочерних представлений узлов

                McContext.DebugOutputMessage("Началось наполнение наборов дочерних представлений узлов");

                Stopwatch stopwatchNodeChildren = Stopwatch.StartNew();

                // Children are linked in a second pass because ChildrenIndices can point to nodes
                // after the current one, which only exist once the first loop is done;
                // out-of-range indices are skipped.
                foreach (IfcNodeRep ifcNodeRep in m_ifcNodeReps)
                {
                    foreach (int nodeChildrenIndex in ifcNodeRep.Node.ChildrenIndices)
                    {
                        if (nodeChildrenIndex >= 0 && nodeChildrenIndex < m_ifcNodeReps.Count)
                        {
                            ifcNodeRep.Children.Add(m_ifcNodeReps[nodeChildrenIndex]);
                        }
                    }

                    // Each node gets its full subtree in depth-first order, so the total work
                    // grows with the sum of all subtree sizes.
                    ifcNodeRep.AllChildren = GetAllNodeRepChildren(ifcNodeRep);

                    // The check box state is set only after the node's Children and AllChildren
                    // are filled.
                    ifcWindowInstance.DetermineCheckBoxState(ifcNodeRep);

                    TreeViewProgressReporter.DoStep(0.25);
                }

                stopwatchNodeChildren.Stop();

                McContext.DebugOutputMessage(string.Format("Завершилось наполнение наборов дочерних представлений узлов. Затраченное время: {0} сек.", Math.Round(stopwatchNodeChildren.Elapsed.TotalMilliseconds / 1000.0, 3)));

                #endregion

                #region Сортировка словаря типов группировки по наименованию свойства

                McContext.DebugOutputMessage("Началась сортировка словаря типов группировки по наименованию свойства");

                Stopwatch stopwatchSortSuitableGroupingTypes = Stopwatch.StartNew();

                // GroupingTypes is rebuilt in insertion order: the regular types first, taken from
                // GdGlobals, then every other type in the local copy sorted by ShowingName.
                docRep.GroupingTypes.Clear();
                foreach (var regularGroupingType in GdGlobals.RegularGroupingTypesDictionary)
                {
                    if (!docRep.GroupingTypes.ContainsKey(regularGroupingType.Key))
                    {
                        docRep.GroupingTypes.Add(regularGroupingType.Key, regularGroupingType.Value);
                    }
                    // Removing the regular keys from the local copy keeps them out of the
                    // name-sorted part, so they appear only in the leading block.
                    groupingTypes.Remove(regularGroupingType.Key);
                }
                groupingTypes = groupingTypes.OrderBy(x => x.Value.ShowingName).ToDictionary(x => x.Key, x => x.Value);
                foreach (var group in groupingTypes)
                {
                    if (!docRep.GroupingTypes.ContainsKey(group.Key))
                    {
                        docRep.GroupingTypes.Add(group.Key, group.Value);
                    }
                }

                stopwatchSortSuitableGroupingTypes.Stop();

                McContext.DebugOutputMessage(string.Format("Завершилась сортировка словаря типов группировки по наименованию свойства. Затраченное время: {0} сек.", Math.Round(stopwatchSortSuitableGroupingTypes.Elapsed.TotalMilliseconds / 1000.0, 3)));

                #endregion

                #region Обновление коллекции отображаемых наименований свойств IfcPropertyNamesShowing

                McContext.DebugOutputMessage("Началось обновление коллекции отображаемых наименований IFC-свойств");

                Stopwatch stopwatchPropertyNamesShowing = Stopwatch.StartNew();

                // The type and property name lists are cleared and refilled in sorted order from
                // the merged sets, and each union is refreshed right after its list is rebuilt.
                docRep.TypeNamesIfc.Clear();
                foreach (string x in typeNamesIfc.OrderBy(x => x))
                {
                    docRep.TypeNamesIfc.Add(x);
                }
                docRep.UpdateTypeNamesUnion();
                docRep.PropertyNamesIfc.Clear();
                foreach (string x in propertyNamesIfc.OrderBy(x => x))
                {
                    docRep.PropertyNamesIfc.Add(x);
                }
                docRep.UpdatePropertyNamesUnion();

                stopwatchPropertyNamesShowing.Stop();
                McContext.DebugOutputMessage(string.Format("Завершилось обновление коллекции отображаемых наименований IFC-свойств. Затраченное время: {0} сек.", Math.Round(stopwatchPropertyNamesShowing.Elapsed.TotalMilliseconds / 1000.0, 3)));

                #endregion

                #region Сортировка словаря значений по значению

                McContext.DebugOutputMessage("Началась сортировка словаря значений по значению");

                Stopwatch stopwatchSortSuitableGroupingValues = Stopwatch.StartNew();

                foreach (int ifcPropertyTypeId in docRep.GroupingValues.Keys)
                {
                    docRep.GroupingValues[ifcPropertyTypeId].OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
                }

                stopwatchSortSuitableGroupingValues.Stop();
                McContext.DebugOutputMessage(string.Format("Завершилась сортировка словаря значений по значению. Затраченное время: {0} сек.", Math.Round(stopwatchSortSuitableGroupingValues.Elapsed.TotalMilliseconds / 1000.0, 3)));

                #endregion

                #region Добитие списков индексов родителей представлений узлов и индикации статусов удаления

                McContext.DebugOutputMessage("Началось наполнение списков индексов родителей и определение статусов удаления представлений узлов");

                Stopwatch stopwatchParentsIndices = Stopwatch.StartNew();

                // Each node's ParentIndex is set from the parents' child lists; a node listed
                // under several parents ends with the index of the last one.
                for (int i = 0; i < m_ifcNodeReps.Count; i++)
                {
                    foreach (int nodeChildrenIndex in m_ifcNodeReps[i].Node.ChildrenIndices)
                    {
                        m_ifcNodeReps[nodeChildrenIndex].ParentIndex = i;
                    }
                    // Deletion status is looked up by the node's handle in the document's set of
                    // erased handles.
                    m_ifcNodeReps[i].Erased = docRep.ErasedObjectHandles.Contains(m_ifcNodeReps[i].Node.Handle);

                    TreeViewProgressReporter.DoStep(0.25);
                }

                stopwatchParentsIndices.Stop();
                McContext.DebugOutputMessage(string.Format("Завершилось наполнение списков индексов родителей и определение статусов удаления представлений узлов. Затраченное время: {0} сек.", Math.Round(stopwatchParentsIndices.Elapsed.TotalMilliseconds / 1000.0, 3)));

                #endregion

                #region Завершение инициализации полей объекта, добавление экземпляра представления IFC-файла в словарь представлений IFC-файлов

                // The file is registered under the counter value read at the start; the counter
                // still advances when that key is already taken.
                if (!docRep.IfcFileReps.ContainsKey(docRep.IfcFileRepCounter))
                {
                    docRep.IfcFileReps.Add(docRep.IfcFileRepCounter, this);
                }

                docRep.IfcFileRepCounter++;

                // The modal copy of the document is marked for update only when this file's path
                // is not among IfcPlansPaths.
                docRep.IsNeedUpdateModalDocRep = !docRep.IfcPlansPaths.Contains(ifcFilePath);

                #endregion
            }
            catch (Exception ex)
            {
                // Any exception ends construction with a partly filled object that is not
                // registered; the progress reporter is still stopped and the total time is still
                // logged below.
                McContext.DebugOutputMessage(ex);
            }

            TreeViewProgressReporter.Stop();

            stopwatch.Stop();

            McContext.DebugOutputMessage(string.Format("ЗАВЕРШИЛОСЬ СОЗДАНИЕ ПРЕДСТАВЛЕНИЯ IFC-ФАЙЛА. Затраченное время: {0} сек.", Math.Round(stopwatch.Elapsed.TotalMilliseconds / 1000.0, 3)));
        }

        /// <summary>
        /// Конструктор класса. Клонирование существующего представления IFC-файла.
        /// </summary>
        /// <param name="docRep"> Представление документа </param>
        /// <param name="ifcFileRep"> Представление клонируемого IFC-файла </param>
        public IfcFileRep(DocRep docRep, IfcFileRep ifcFileRep)
        {
            // Cloning runs only for a modal document; otherwise the object keeps its field
            // initializers.
            if (docRep == null || !docRep.IsModal || ifcFileRep == null)
            {
                return;
            }

            m_filePath = ifcFileRep.FilePath;
            m_groupingNodeIndices = new List<int>(ifcFileRep.GroupingNodeIndices);
            m_ifcNodeReps = new List<IfcNodeRep>();

            foreach (IfcNodeRep ifcNodeRepOriginal in ifcFileRep.IfcNodeReps)
            {
                // Each clone passes the original's Node, index, parent index and a copy of its
                // type-to-value map, but starts hidden, unchecked and with no property descriptor.
                IfcNodeRep ifcNodeRep = new IfcNodeRep(docRep, ifcNodeRepOriginal.Node, ifcNodeRepOriginal.NodeIndex, new Dictionary<int, int>(ifcNodeRepOriginal.PropertiesValues), ifcFileRep.Index, false, null)
                {
                    ParentIndex = ifcNodeRepOriginal.ParentIndex,
                    Visibility = false,
                    CheckBoxState = false
                };

                bool isErasableTypeObject = false;
                
                // A node whose type-5 value is not a non-grouping type and whose handle is 0 is
                // marked erased regardless of the erased-handle set.
                if (ifcNodeRep.PropertiesValues.ContainsKey(5))
                {
                    int ifcNodeRepTypeId = ifcNodeRep.PropertiesValues[5];
                    if (ifcNodeRep.Node.Handle == 0 && !GdGlobals.NonGroupingTypes.ContainsKey(ifcNodeRepTypeId))
                    {
                        ifcNodeRep.Erased = true;
                        isErasableTypeObject = true;
                    }
                }

                if (!isErasableTypeObject)
                {
                    ifcNodeRep.Erased = docRep.ErasedObjectHandles.Contains(ifcNodeRep.Node.Handle);
                }

                // Registers the clone in the document's handle, object-id and Guid maps as the
                // main constructor does, without the hidden-handle set and the global-id maps.
                long nodeHandle = ifcNodeRep.Node.Handle;
                if (nodeHandle > 0)
                {
                    if (!docRep.HandlesWithIfcNodeReps.ContainsKey(nodeHandle))
                    {
                        docRep.HandlesWithIfcNodeReps.Add(nodeHandle, ifcNodeRep);
                    }

                    McObjectId mcObjectId = McObjectId.FromHandle(nodeHandle);
                    if (!mcObjectId.IsNull && !docRep.McObjectIdWithIfcNodeReps.ContainsKey(mcObjectId))
                    {
                        docRep.McObjectIdWithIfcNodeReps.Add(mcObjectId, ifcNodeRep);
                    }

                    Guid nodeId = ifcNodeRep.Node.Id;
                    if (!docRep.GuidsWithIfcNodeReps.ContainsKey(nodeId))
                    {
                        docRep.GuidsWithIfcNodeReps.Add(nodeId, ifcNodeRep);
                    }
                }

                m_ifcNodeReps.Add(ifcNodeRep);
            }

            // Перепривязка дочерних представлений узлов к их родителям
            foreach (IfcNodeRep ifcNodeRepOriginal in ifcFileRep.IfcNodeReps)
            {
                int currentIfcNodeRepIndex = ifcNodeRepOriginal.NodeIndex;
                IfcNodeRep currentIfcNodeRep = m_ifcNodeReps[currentIfcNodeRepIndex];
                foreach (IfcNodeRep childIfcNodeRepOriginal in ifcNodeRepOriginal.Children)
                {
                    currentIfcNodeRep.Children.Add(m_ifcNodeReps[childIfcNodeRepOriginal.NodeIndex]);
                }
                foreach (IfcNodeRep allChildIfcNodeRepOriginal in ifcNodeRepOriginal.AllChildren)
                {
                    currentIfcNodeRep.AllChildren.Add(m_ifcNodeReps[allChildIfcNodeRepOriginal.NodeIndex]);
                }
            }

            // The clone keeps the source's index, and the type-to-node sets are copied so changes
            // to one do not reach the other; the project entity and the change flag stay at their
            // defaults.
            m_index = ifcFileRep.Index;
            m_nodeIndicesByType = new Dictionary<int, HashSet<int>>();
            foreach (var nodeIndicesByTypePerTypeId in ifcFileRep.NodeIndicesByType)
            {
                if (!m_nodeIndicesByType.ContainsKey(nodeIndicesByTypePerTypeId.Key))
                {
                    m_nodeIndicesByType.Add(nodeIndicesByTypePerTypeId.Key, new HashSet<int>(nodeIndicesByTypePerTypeId.Value));
                }
            }
            m_virtualCatalogPath = ifcFileRep.VirtualCatalogPath;
        }

        /// <summary>
        /// Возвращает список представлений всех дочерних узлов представления переданного узла IFC-файла
        /// </summary>
        /// <param name="nodeRep"> Представление узла </param>
        /// <returns> Список представлений всех дочерних узлов </returns>
        private List<IfcNodeRep> GetAllNodeRepChildren(IfcNodeRep nodeRep)
        {
            // Collects the subtree depth-first in pre-order: a node A with children B and C, where
            // B has child D, yields B, D, C.
            List<IfcNodeRep> nodeRepChildrenList = new List<IfcNodeRep>();
            if (nodeRep.Node.ChildrenIndices.Count != 0)
            {
                foreach (int childIndex in nodeRep.Node.ChildrenIndices)
                {
                    // Indices outside the list and null entries are skipped, so the result holds
                    // only existing node reps.
                    if (childIndex >= 0 && childIndex < m_ifcNodeReps.Count)
                    {
                        IfcNodeRep child = m_ifcNodeReps[childIndex];
                        if (child != null)
                        {
                            nodeRepChildrenList.Add(child);
                            nodeRepChildrenList.AddRange(GetAllNodeRepChildren(child));
                        }
                    }
                }
            }
            return nodeRepChildrenList;
        }
    }
}
