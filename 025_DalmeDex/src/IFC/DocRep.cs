/*
 * Holds the per-document state of an IFC tree panel and its model checks: maps from handles,
 * object ids, GUIDs and global ids to node representations, grouping settings, tree item
 * bookkeeping, check rules and reports, and the name lists used by search filters. Most setters
 * assign only when the new value differs, and none of them raise PropertyChanged except
 * RepShowTrue and RepShowFalse. The copy constructor builds a modal copy that shares several
 * collections with its source by reference and rebuilds file representations only for files
 * outside the plan paths. Virtual catalog path mutators raise IsNeedUpdateModalDocRep so the modal
 * copy can be updated on a later cycle. UpdateTypeNamesUnion and UpdatePropertyNamesUnion rebuild
 * the combined filter lists from the IFC, flat and other name lists, so the union lists only show
 * those lists as they were at the last call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DalmeDex.CheckIM;
using DalmeDex.CheckIM.ReportClasses;
using DalmeDex.CheckIM.RuleClasses;
using DalmeDex.IFC.GD;
using DalmeDex.IFC.IDGen;
using DalmeDex.IFC.IfcStructureClasses;
using DalmeDex.IFC.TreeViewClasses;
using Pelvira;
using Pelvira.BimAccess;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Symbols;
using Newtonsoft.Json.Linq;

namespace DalmeDex.IFC {
  /// <summary>
  /// Представление IFC-документа
  /// </summary>
  public class DocRep : System.ComponentModel.INotifyPropertyChanged {
    /// <summary>
    /// Raised only by the RepShowTrue and RepShowFalse setters through Utils.PropertyChangedNotify;
    /// bindings to any other property here are not refreshed by this object when that property
    /// changes.
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Set by both constructors and never changed afterwards; a modal copy keeps its source's id,
    /// so both have equal Id values.
    /// </summary>
    private McObjectId m_id;
    public McObjectId Id {get {return m_id;}}

    /// <summary>The document's IFC data: here the same representation (015's copy keeps it apart from the check data).</summary>
    public DocRep IfcDocRep => this;

    /// <summary>
    /// Setting the same string again is a no-op, and no change notification is raised either way.
    /// </summary>
    private string m_hashScript = null;
    public string HashScript {
      get {return m_hashScript;}
      set {
        if (m_hashScript == null || m_hashScript != value) {
          m_hashScript = value;
        }
      }
    }
    
    /// <summary>
    /// Starts at -1 and keeps that value until GroupingMode is assigned.
    /// </summary>
    private int m_groupingMode = -1;

    /// <summary>
    /// Becomes true only in the copy constructor; there is no setter, so an instance built from an
    /// id is never modal.
    /// </summary>
    private bool m_isModal = false;
    public bool IsModal {get {return m_isModal;}}

    private bool m_isShowed = false;
    public bool IsShowed {
      get {return m_isShowed;}
      set {
        if (m_isShowed != value) {
          m_isShowed = value;
        }
      }
    }

    private bool m_isActivated = false;
    public bool IsActivated {
      get {return m_isActivated;}
      set {
        if (m_isActivated != value)
          m_isActivated = value;
      }
    }

    private bool m_isActivatedForCheckIM = false;
    public bool IsActivatedForCheckIM {
      get {return m_isActivatedForCheckIM;}
      set {
        if (m_isActivatedForCheckIM != value)
          m_isActivatedForCheckIM = value;
      }
    }

    /// <summary>
    /// Raised by every virtual catalog path mutator; the copy constructor lowers it on the panel's
    /// active doc rep, which is not necessarily the instance being copied.
    /// </summary>
    private bool m_isNeedUpdateModalDocRep = false;
    public bool IsNeedUpdateModalDocRep{
      get {return m_isNeedUpdateModalDocRep;}
      set {
         if (m_isNeedUpdateModalDocRep != value) {
          m_isNeedUpdateModalDocRep = value;
        }
      }
    }

    public int GroupingMode {
      get {return m_groupingMode;}
      set {
        if (m_groupingMode != value)
          m_groupingMode = value;
      }
    }

    /// <summary>
    /// The setter compares with SequenceEqual, which is order-sensitive, so the same pairs in a
    /// different order count as a change; value must not be null, since SequenceEqual throws on a
    /// null argument.
    /// </summary>
    private List<KeyValuePair<int, GroupingElement>> m_groupingPattern = new List<KeyValuePair<int, GroupingElement>>();
    public List<KeyValuePair<int, GroupingElement>> GroupingPattern{
      get {return m_groupingPattern;}
      set {
         if (m_groupingPattern == null || !m_groupingPattern.SequenceEqual(value)) {
          m_groupingPattern = value;
        }
      }
    }

    /// <summary>
    /// Plain setter with no equality check; nothing here keeps it in step with GroupingPattern, so
    /// whoever changes the pattern must update it too.
    /// </summary>
    private bool m_isGroupingPatternContainsIfcSpace = false;
    public bool IsGroupingPatternContainsIfcSpace {
      get {return m_isGroupingPatternContainsIfcSpace;}
      set {m_isGroupingPatternContainsIfcSpace = value;}
    }

    private List<KeyValuePair<int, GroupingElement>> m_userGroupingPattern = new List<KeyValuePair<int, GroupingElement>>();
    public List<KeyValuePair<int, GroupingElement>> UserGroupingPattern{
      get {return m_userGroupingPattern;}
      set {
         if (m_userGroupingPattern == null || !m_userGroupingPattern.SequenceEqual(value)) {
          m_userGroupingPattern = value;
        }
      }
    }

    /// <summary>
    /// Observable so a bound tree view sees items added or removed; TviRepsWithIndices and
    /// SelectedTviRepsWithIndices are plain dictionaries and raise no collection events.
    /// </summary>
    private ObservableCollection<TviRep> m_tviReps = new ObservableCollection<TviRep>();
    public ObservableCollection<TviRep> TviReps {get {return m_tviReps;}}

    
    private Dictionary<int, TviRep> m_tviRepsWithIndices = new Dictionary<int, TviRep>();
    public Dictionary<int, TviRep> TviRepsWithIndices {get {return m_tviRepsWithIndices;}}

    
    private Dictionary<int, TviRep> m_selectedTviRepsWithIndices = new Dictionary<int, TviRep>();
    public Dictionary<int, TviRep> SelectedTviRepsWithIndices {get {return m_selectedTviRepsWithIndices;}}

    /// <summary>
    /// The setter stores value when it differs by Equals; once a non-null item is stored, assigning
    /// null calls Equals(null), which returns false, so null is stored.
    /// </summary>
    TreeViewItem m_lastExpandedTreeViewItem = null;
    public TreeViewItem LastExpandedTreeViewItem {
      get {return m_lastExpandedTreeViewItem;}
      set {
        if (m_lastExpandedTreeViewItem == null || !m_lastExpandedTreeViewItem.Equals(value))
          m_lastExpandedTreeViewItem = value;
      }
    }

    /// <summary>
    /// A sorted dictionary, so enumeration (as in the copy constructor) visits files in ascending
    /// key order.
    /// </summary>
    private SortedDictionary<int, IfcFileRep> m_ifcFileReps = new SortedDictionary<int, IfcFileRep>();
    public SortedDictionary<int, IfcFileRep> IfcFileReps {get {return m_ifcFileReps;}}

    private Dictionary<string, List<string>> m_virtualCatalogPaths = new Dictionary<string, List<string>>();

    /// <summary>
    /// SetEquals ignores order, so a set with the same handles in another order is not stored; a
    /// null value throws.
    /// </summary>
    private HashSet<long> m_erasedObjectHandles = new HashSet<long>();
    public HashSet<long> ErasedObjectHandles {
      get {return m_erasedObjectHandles;}
      set {
        if (!m_erasedObjectHandles.SetEquals(value)) {
          m_erasedObjectHandles = value;
        }
      }
    }

    private HashSet<long> m_hiddenObjectHandles = new HashSet<long>();
    public HashSet<long> HiddenObjectHandles {
      get {return m_hiddenObjectHandles;}
      set {
        if (!m_hiddenObjectHandles.SetEquals(value)) {
          m_hiddenObjectHandles = value;
        }
      }
    }

    /// <summary>
    /// The dictionary setters compare key-value pairs in enumeration order with SequenceEqual, so
    /// equal contents in a different insertion order may still replace the stored map; IfcNodeRep
    /// values are compared with their Equals.
    /// </summary>
    Dictionary<long, IfcNodeRep> m_handlesWithIfcNodeReps = new Dictionary<long, IfcNodeRep>();
    public Dictionary<long, IfcNodeRep> HandlesWithIfcNodeReps {
      get {return m_handlesWithIfcNodeReps;}
      set {
        if (m_handlesWithIfcNodeReps == null || !m_handlesWithIfcNodeReps.SequenceEqual(value)) {
          m_handlesWithIfcNodeReps = value;
        }
      }
    }

    Dictionary<McObjectId, IfcNodeRep> m_mcObjectIdWithIfcNodeReps = new Dictionary<McObjectId, IfcNodeRep>();
    public Dictionary<McObjectId, IfcNodeRep> McObjectIdWithIfcNodeReps {
      get {return m_mcObjectIdWithIfcNodeReps;}
      set {
        if (m_mcObjectIdWithIfcNodeReps == null || !m_mcObjectIdWithIfcNodeReps.SequenceEqual(value)) {
          m_mcObjectIdWithIfcNodeReps = value;
        }
      }
    }

    Dictionary<Guid, IfcNodeRep> m_guidsWithIfcNodeReps = new Dictionary<Guid, IfcNodeRep>();
    public Dictionary<Guid, IfcNodeRep> GuidsWithIfcNodeReps {
      get {return m_guidsWithIfcNodeReps;}
      set {
        if (m_guidsWithIfcNodeReps == null || !m_guidsWithIfcNodeReps.SequenceEqual(value)) {
          m_guidsWithIfcNodeReps = value;
        }
      }
    }

    /// <summary>
    /// No setter: this map and GlobalIdsWithIfcIds can only be changed in place by callers.
    /// </summary>
    Dictionary<string, IfcNodeRep> m_globalIdsWithIfcNodeReps = new Dictionary<string, IfcNodeRep>();
    public Dictionary<string, IfcNodeRep> GlobalIdsWithIfcNodeReps {
      get {return m_globalIdsWithIfcNodeReps;}
    }

    Dictionary<string, int> m_globalIdsWithIfcIds = new Dictionary<string, int>();
    public Dictionary<string, int> GlobalIdsWithIfcIds {
      get {return m_globalIdsWithIfcIds;}
    }

    private int m_ifcFileRepCounter = 0;
    public int IfcFileRepCounter{
      get {return m_ifcFileRepCounter;}
      set {
         if (m_ifcFileRepCounter != value)
          m_ifcFileRepCounter = value;
      }
    }

    private bool m_isShowFolders = false;
    public bool IsShowFolders {
      get {return m_isShowFolders;}
      set {
         if (m_isShowFolders != value)
          m_isShowFolders = value;
      }
    }

    /// <summary>
    /// Starts as a copy of GdGlobals.RegularGroupingTypesDictionary, so edits here leave the global
    /// dictionary unchanged; the copy constructor, however, shares this dictionary with the source.
    /// </summary>
    private Dictionary<int, GroupingElement> m_groupingTypes = new Dictionary<int, GroupingElement>(GdGlobals.RegularGroupingTypesDictionary);
    public Dictionary<int, GroupingElement> GroupingTypes {
      get {return m_groupingTypes;}
      set {
        if (m_groupingTypes == null || !m_groupingTypes.SequenceEqual(value)) {
          m_groupingTypes = value;
        }
      }
    }
    
    private Dictionary<int, DictionaryWithMaxKey> m_groupingValues = new Dictionary<int, DictionaryWithMaxKey>();
    public Dictionary<int, DictionaryWithMaxKey> GroupingValues {
      get {return m_groupingValues;}
      set {
        if (m_groupingValues == null || !m_groupingValues.SequenceEqual(value)) {
          m_groupingValues = value;
        }
      }
    }

    /// <summary>
    /// Read-only reference with no setter, filled in place by callers.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> m_groupingValuesOccurrences = new Dictionary<int, Dictionary<int, int>>();
    public Dictionary<int, Dictionary<int, int>> GroupingValuesOccurrences {get {return m_groupingValuesOccurrences;}}

    private bool m_isNeedToUpdateTreeView = false;
    public bool IsNeedToUpdateTreeView {
      get {return m_isNeedToUpdateTreeView;}
      set {
        if (m_isNeedToUpdateTreeView != value)
          m_isNeedToUpdateTreeView = value;
      }
    }

    private bool m_isNeedToUpdateTreeViewSelection = false;
    public bool IsNeedToUpdateTreeViewSelection {
      get {return m_isNeedToUpdateTreeViewSelection;}
      set {
        if (m_isNeedToUpdateTreeViewSelection != value)
          m_isNeedToUpdateTreeViewSelection = value;
      }
    }

    /// <summary>
    /// Only a getter; the selection is kept by mutating this dictionary directly.
    /// </summary>
    Dictionary<McObjectId, IfcNodeRep> m_selectedMcObjectIds = new Dictionary<McObjectId, IfcNodeRep>();
    public Dictionary<McObjectId, IfcNodeRep> SelectedMcObjectIds {
      get {return m_selectedMcObjectIds;}
    }

    Dictionary<int, IfcCommonType> m_groupingValuesIfcCommonTypes = new Dictionary<int, IfcCommonType>();
    public Dictionary<int, IfcCommonType> GroupingValuesIfcCommonTypes {
      get {return m_groupingValuesIfcCommonTypes;}
      set {
        if (m_groupingValuesIfcCommonTypes == null || !m_groupingValuesIfcCommonTypes.SequenceEqual(value)) {
          m_groupingValuesIfcCommonTypes = value;
        }
      }
    }

    /// <summary>
    /// SequenceEqual on hash sets depends on their enumeration order, so two sets with the same
    /// members can compare unequal and the new set is then stored.
    /// </summary>
    private HashSet<TviRep> m_nearVisibleNotExpandedParents = new HashSet<TviRep>();
    public HashSet<TviRep> NearVisibleNotExpandedParents {
      get {return m_nearVisibleNotExpandedParents;}
      set {
        if (m_nearVisibleNotExpandedParents == null || !m_nearVisibleNotExpandedParents.SequenceEqual(value)) {
          m_nearVisibleNotExpandedParents = value;
        }
      }
    }

    private HashSet<string> m_ifcPlansPaths = new HashSet<string>();
    public HashSet<string> IfcPlansPaths {get {return m_ifcPlansPaths;}}
    
    /// <summary>
    /// Plain setter with no equality check, so every assignment overwrites the stored offset.
    /// </summary>
    private double m_scrollViewerVerticalOffset = 0;
    public double ScrollViewerVerticalOffset {
      get {return m_scrollViewerVerticalOffset;}
      set {m_scrollViewerVerticalOffset = value;}
    }

    private ObservableCollection<JsRuleQuery> m_checkIMRules = new ObservableCollection<JsRuleQuery>();
    public ObservableCollection<JsRuleQuery> CheckIMRules {get {return m_checkIMRules;}}

    /// <summary>
    /// Keyed by string alongside the observable CheckIMRules list; nothing in this class keeps the
    /// two in step, so callers adding or removing rules must update both.
    /// </summary>
    private Dictionary<string, JsRuleQuery> m_checkIMRulesDict = new Dictionary<string, JsRuleQuery>();
    public Dictionary<string, JsRuleQuery> CheckIMRulesDict {get {return m_checkIMRulesDict;}}

    private HashSet<string> m_checkIMNotFolderEnabledRules = new HashSet<string>();
    public HashSet<string> CheckIMNotFolderEnabledRules {get {return m_checkIMNotFolderEnabledRules;}}

    private Dictionary<string, JsReport> m_checkIMReportsDict = new Dictionary<string, JsReport>();
    public Dictionary<string, JsReport> CheckIMReportsDict {get {return m_checkIMReportsDict;}}

    private bool m_isDocumentChangedByCheckIMPanels = false;
    public bool IsDocumentChangedByCheckIMPanels {
      get {return m_isDocumentChangedByCheckIMPanels;}
      set {
        if (m_isDocumentChangedByCheckIMPanels != value) {
          m_isDocumentChangedByCheckIMPanels = value;
        }
      }
    }

    /// <summary>
    /// Unlike most setters here, this one assigns and notifies on every set, even when the value is
    /// unchanged.
    /// </summary>
    private bool m_repShowTrue = true;
    public bool RepShowTrue {
      get {return m_repShowTrue;}
      set {
        m_repShowTrue = value;
        Utils.PropertyChangedNotify(this, () => RepShowTrue, this.PropertyChanged);
      }
    }

    private bool m_repShowFalse = true;
    public bool RepShowFalse {
      get {return m_repShowFalse;}
      set {
        m_repShowFalse = value;
        Utils.PropertyChangedNotify(this, () => RepShowFalse, this.PropertyChanged);
      }
    }

    /// <summary>
    /// Created per instance by the field initializer; the copy constructor does not copy it, so a
    /// modal copy gets its own new ReportView.
    /// </summary>
    ReportView m_reportView = new ReportView();
    public ReportView ReportView {get {return m_reportView;}}

    private ObservableCollection<string> m_typeNamesIfc = new ObservableCollection<string>();
    public ObservableCollection<string> TypeNamesIfc {get {return m_typeNamesIfc;}}

    /// <summary>
    /// UpdateTypeNamesUnion reads only the observable lists, so this set does not affect the union
    /// list.
    /// </summary>
    private HashSet<string> m_typeNamesFlatHS = new HashSet<string>(); // This One Is Used In CheckIM Places Search
    public HashSet<string> TypeNamesFlatHS {get {return m_typeNamesFlatHS;}}

    private ObservableCollection<string> m_typeNamesFlat = new ObservableCollection<string>(); // This One Is Shown In CheckIM Places Search
    public ObservableCollection<string> TypeNamesFlat {get {return m_typeNamesFlat;}}

    private HashSet<string> m_typeNamesOtherHS = new HashSet<string>(); // This One Is Used In CheckIM Places Search
    public HashSet<string> TypeNamesOtherHS {get {return m_typeNamesOtherHS;}}

    private ObservableCollection<string> m_typeNamesOther = new ObservableCollection<string>(); // This One Is Shown In CheckIM Places Search
    public ObservableCollection<string> TypeNamesOther {get {return m_typeNamesOther;}}

    /// <summary>
    /// Rebuilt from scratch by UpdateTypeNamesUnion; items added here directly are lost on the next
    /// rebuild.
    /// </summary>
    private ObservableCollection<FilteringCollectionItem> m_typeNamesUnion = new ObservableCollection<FilteringCollectionItem>();
    public ObservableCollection<FilteringCollectionItem> TypeNamesUnion {get {return m_typeNamesUnion;}}

    private ObservableCollection<string> m_propertyNamesIfc = new ObservableCollection<string>();
    public ObservableCollection<string> PropertyNamesIfc {get {return m_propertyNamesIfc;}}

    private ObservableCollection<string> m_propertyNamesFlat = new ObservableCollection<string>();
    public ObservableCollection<string> PropertyNamesFlat {get {return m_propertyNamesFlat;}}

    private ObservableCollection<string> m_propertyNamesOther = new ObservableCollection<string>();
    public ObservableCollection<string> PropertyNamesOther {get {return m_propertyNamesOther;}}

    private ObservableCollection<FilteringCollectionItem> m_propertyNamesUnion = new ObservableCollection<FilteringCollectionItem>();
    public ObservableCollection<FilteringCollectionItem> PropertyNamesUnion {get {return m_propertyNamesUnion;}}

    /// <summary>
    /// Keyed by property name; nothing in this class fills it, and it is not copied by the copy
    /// constructor.
    /// </summary>
    private Dictionary<string, HashSet<FilteringCollectionItem>> m_propertyNamesValuesUnion = new Dictionary<string, HashSet<FilteringCollectionItem>>();
    public Dictionary<string, HashSet<FilteringCollectionItem>> PropertyNamesValuesUnion {get {return m_propertyNamesValuesUnion;}}

    //Имена свойств для сохранённых ifc-компонентов
    private Dictionary<string, int> m_ifcPropertyNamesIndices = new Dictionary<string, int>();
    public Dictionary<string, int> IfcPropertyNamesIndices {get {return m_ifcPropertyNamesIndices;}}

    /// <summary>
    /// Read-only reference, filled in place by callers.
    /// </summary>
    private HashSet<McObjectId> m_checkableNotIfcObjects = new HashSet<McObjectId>();
    public HashSet<McObjectId> CheckableNotIfcObjects {get {return m_checkableNotIfcObjects;}}

    //Имена свойств для объектов не из IFC-модели
    private Dictionary<string, int> m_notIfcPropertyNamesIndices = new Dictionary<string, int>();
    public Dictionary<string, int> NotIfcPropertyNamesIndices {get {return m_notIfcPropertyNamesIndices;}}
    
    /// <summary>
    /// The reverse of NotIfcPropertyNamesIndices; nothing in this class keeps the two maps in step,
    /// so code adding a name must add it to both.
    /// </summary>
    private Dictionary<int, string> m_notIfcIndicesPropertyNames = new Dictionary<int, string>();
    public Dictionary<int, string> NotIfcIndicesPropertyNames {get {return m_notIfcIndicesPropertyNames;}}

    //Значения свойств для объектов не из IFC-модели
    private Dictionary<string, int> m_notIfcPropertyValuesIndices = new Dictionary<string, int>();
    public Dictionary<string, int> NotIfcPropertyValuesIndices {get {return m_notIfcPropertyValuesIndices;}}

    /// <summary>
    /// The reverse of NotIfcPropertyValuesIndices, kept in step by whoever fills them.
    /// </summary>
    private Dictionary<int, string> m_notIfcIndicesPropertyValues = new Dictionary<int, string>();
    public Dictionary<int, string> NotIfcIndicesPropertyValues {get {return m_notIfcIndicesPropertyValues;}}

    /// <summary>
    /// Outer key is a long; the inner dictionary holds int-to-int pairs. No method here reads or
    /// writes it.
    /// </summary>
    private Dictionary<long, Dictionary<int, int>> m_notIfcObjectPropertiesValues = new Dictionary<long, Dictionary<int, int>>();
    public Dictionary<long, Dictionary<int, int>> NotIfcObjectPropertiesValues {get {return m_notIfcObjectPropertiesValues;}}

    /// <summary>
    /// Cache from lower-cased type name to icon, filled only when an icon is found, so names with
    /// no icon are classified again on every UpdateTypeNamesUnion call.
    /// </summary>
    private Dictionary<string, ImageSource> m_ifcTypeNameImageHelper = new Dictionary<string, ImageSource>();

    //Служебное свойство для возможности добавления IfcNodeRep и TviRep в JsRep
    //то есть чтобы отслеживать - какие MC-объекты уже есть в коллекциях Pelvira
    private HashSet<McObjectId> m_appendedObjectIds = new HashSet<McObjectId>();
    public HashSet<McObjectId> AppendedObjectIds {get {return m_appendedObjectIds;}}

    /// <summary>
    /// Sets only the id; every collection starts empty from its field initializer and the instance
    /// is not modal.
    /// </summary>
    public DocRep (McObjectId id) {
      m_id = id;
    }

    /// <summary>
    /// A null source returns at once, leaving a non-modal instance with a default id. Virtual
    /// catalog paths, plan paths, grouping types, grouping values and grouping common types are
    /// shared by reference, so changes through either instance show in both; handle maps, tree
    /// items, check rules, reports and name lists are not copied and start empty.
    /// </summary>
    public DocRep (DocRep docRep) {
      if (docRep == null)
        return;
      m_id = docRep.Id;
      m_isModal = true; // Копия копирует состояние док репа и делается модальной
      // VirtualCatalogPathsGet returns the live dictionary, so this assignment shares the map
      // itself; VirtualCatalogPathsClear on either instance empties both.
      m_virtualCatalogPaths = docRep.VirtualCatalogPathsGet();
      m_ifcPlansPaths = docRep.IfcPlansPaths;
      m_groupingTypes = docRep.GroupingTypes;
      m_groupingValues = docRep.GroupingValues;
      m_groupingValuesIfcCommonTypes = docRep.GroupingValuesIfcCommonTypes;
      m_ifcFileReps = new SortedDictionary<int, IfcFileRep>(); // Очистили, чтобы добавить только те для что нужно
      // Files whose FilePath is in the source's plan paths are skipped, and each kept one is
      // rebuilt with this instance as owner under its original key. Example: source {1: a.ifc, 2:
      // p.ifc} with p.ifc in IfcPlansPaths gives a copy holding only key 1.
      foreach(KeyValuePair<int, IfcFileRep> pair in docRep.IfcFileReps) {
        if (!docRep.IfcPlansPaths.Contains(pair.Value.FilePath)) {
          m_ifcFileReps.Add(pair.Key, new IfcFileRep(this, pair.Value));
        }
      }
      // Обновление мод. док-та переводится на следующий цикл – чтобы все отработало при генерации отчетов
      if (Initializer.IfcPanelInstance != null) {
        // The active doc rep comes from the panel, not from the docRep argument, so the flag that
        // is lowered may belong to another instance.
        DocRep ask = Initializer.IfcPanelInstance.GetActiveDocRep();
        if (ask != null) {
          ask.IsNeedUpdateModalDocRep = false;
        }
      }
    }

    // В методах VirtualCatalogPaths... нет вызова PropertyChangedNotify, так как VirtualCatalogPaths
    // не передается по Binding
    public Dictionary<string, List<string>> VirtualCatalogPathsGet() {
      // Returns the stored dictionary itself, not a copy; edits made through it do not raise
      // IsNeedUpdateModalDocRep.
      return m_virtualCatalogPaths;
    }

    /// <summary>
    /// SequenceEqual compares List values by reference, so a new dictionary whose lists have equal
    /// contents but are different objects still counts as a change and raises the flag; a null
    /// argument throws while a map is stored.
    /// </summary>
    public void VirtualCatalogPathsSet(Dictionary<string, List<string>> virtualCatalogPaths) {
      if (m_virtualCatalogPaths == null || !m_virtualCatalogPaths.SequenceEqual(virtualCatalogPaths)) {
        m_virtualCatalogPaths = virtualCatalogPaths;
        // Обновление мод. док-та переводится на следующий цикл – чтобы все отработало при генерации отчетов
        IsNeedUpdateModalDocRep = true;
      }
    }

    /// <summary>
    /// When the key exists, the stored list itself is returned, so changing it edits the catalog; a
    /// missing key gives a new empty list that is not added to the map.
    /// </summary>
    public List<string> VirtualCatalogPathsGetValue(string key) {
      List<string> docList = new List<string>();
      if (m_virtualCatalogPaths.ContainsKey(key)) {
        docList = m_virtualCatalogPaths[key];
      }
      return docList;
    }

    /// <summary>
    /// An existing key keeps its old list and value is ignored, yet the flag is still raised.
    /// </summary>
    public void VirtualCatalogPathsAdd(string key, List<string> value) {
      if (!m_virtualCatalogPaths.ContainsKey(key)){
        m_virtualCatalogPaths.Add(key, value);
      } 
      // Обновление мод. док-та переводится на следующий цикл – чтобы все отработало при генерации отчетов
      IsNeedUpdateModalDocRep = true;
    }

    public bool VirtualCatalogPathsContainsKey(string key) {
      return m_virtualCatalogPaths.ContainsKey(key);
    }

    /// <summary>
    /// Removes every key; because the copy constructor shares this dictionary, a modal copy loses
    /// its entries too.
    /// </summary>
    public void VirtualCatalogPathsClear() {
      m_virtualCatalogPaths.Clear();
      // Обновление мод. док-та переводится на следующий цикл – чтобы все отработало при генерации отчетов
      IsNeedUpdateModalDocRep = true;
    }

    /// <summary>
    /// Keys are kept and each list is emptied in place, so references held elsewhere (from
    /// VirtualCatalogPathsGetValue, or a modal copy) see the empty lists; null lists are skipped.
    /// </summary>
    public void VirtualCatalogPathsClearPaths() {
      foreach (List<string> paths in m_virtualCatalogPaths.Values) {
        if (paths != null)
          paths.Clear();
      }
      // Обновление мод. док-та переводится на следующий цикл – чтобы все отработало при генерации отчетов
      IsNeedUpdateModalDocRep = true;
    }

    /// <summary>
    /// Rebuilds the union as IFC names, then flat names, then other names, each item tagged with
    /// its ObjectClass and an icon. IFC names get an icon through the cache or the classification
    /// below; flat and other names get fixed icons.
    /// </summary>
    public void UpdateTypeNamesUnion() {
      TypeNamesUnion.Clear();
      foreach (string typeName in TypeNamesIfc) {
        ImageSource imgSrc = null;
        // The cache and all comparisons use the lower-cased name, so names that differ only in
        // case share one cache entry.
        string key = typeName.ToLower();
        if (m_ifcTypeNameImageHelper.ContainsKey(key)) {
          imgSrc = m_ifcTypeNameImageHelper[key];
        } else {
          IfcCommonType ict = IfcCommonType.IfcUndefined;
          // The first eight checks match substrings and the first hit wins, so their order decides
          // the result when a name holds more than one constant; e.g. a name containing both the
          // Window and Door constants becomes IfcWindow. The last four need an exact match.
          if (key.Contains(IfcCommonTypeName.Window)) {
            ict = IfcCommonType.IfcWindow;
          } else if (key.Contains(IfcCommonTypeName.Door)) {
            ict = IfcCommonType.IfcDoor;
          } else if (key.Contains(IfcCommonTypeName.Column)) {
            ict = IfcCommonType.IfcColumn;
          } else if (key.Contains(IfcCommonTypeName.Slab)) {
            ict = IfcCommonType.IfcSlab;
          } else if (key.Contains(IfcCommonTypeName.Wall)) {
            ict = IfcCommonType.IfcWall;
          } else if (key.Contains(IfcCommonTypeName.Stair)) {
            ict = IfcCommonType.IfcStair;
          } else if (key.Contains(IfcCommonTypeName.Space)) {
            ict = IfcCommonType.IfcSpace;
          } else if (key.Contains(IfcCommonTypeName.Roof)) {
            ict = IfcCommonType.IfcRoof;
          } else if (key == IfcCommonTypeName.IfcStorey) {
            ict = IfcCommonType.IfcStorey;
          } else if (key == IfcCommonTypeName.IfcBuilding) {
            ict = IfcCommonType.IfcBuilding;
          } else if (key == IfcCommonTypeName.IfcSite) {
            ict = IfcCommonType.IfcSite;
          } else if (key == IfcCommonTypeName.IfcProject) {
            ict = IfcCommonType.IfcProject;
          }
          // When Globals.IfcNodeImages has no entry for the type, imgSrc stays null, the item is
          // added without an icon, and nothing is cached.
          if (Globals.IfcNodeImages.ContainsKey(ict)) {
            imgSrc = Globals.IfcNodeImages[ict];
            m_ifcTypeNameImageHelper.Add(key, imgSrc);
          }
        }
        TypeNamesUnion.Add(new FilteringCollectionItem(ObjectClass.Ifc, typeName, imgSrc));
      }
      foreach (string typeName in TypeNamesFlat) {
        // Flat and other names always use the fixed CheckIM icons and skip the cache.
        ImageSource imgSrc = ImageStore.CheckIM_Flat;
        TypeNamesUnion.Add(new FilteringCollectionItem(ObjectClass.Flat, typeName, imgSrc));
      }
      foreach (string typeName in TypeNamesOther) {
        ImageSource imgSrc = ImageStore.CheckIM_Other;
        TypeNamesUnion.Add(new FilteringCollectionItem(ObjectClass.Other, typeName, imgSrc));
      }
    }

    /// <summary>
    /// Rebuilds the property union in the same IFC, flat, other order, with one fixed icon per
    /// class and no cache; call it again after any of the three property name lists changes.
    /// </summary>
    public void UpdatePropertyNamesUnion() {
      PropertyNamesUnion.Clear();
      foreach (string propertyName in PropertyNamesIfc) {
        PropertyNamesUnion.Add(new FilteringCollectionItem(ObjectClass.Ifc, propertyName, ImageStore.CheckIM_IFC));
      }
      foreach (string propertyName in PropertyNamesFlat) {
        PropertyNamesUnion.Add(new FilteringCollectionItem(ObjectClass.Flat, propertyName, ImageStore.CheckIM_Flat));
      }
      foreach (string propertyName in PropertyNamesOther) {
        PropertyNamesUnion.Add(new FilteringCollectionItem(ObjectClass.Other, propertyName, ImageStore.CheckIM_Other));
      }
    }
  }
}
