/*
 * Turns a history tree item into a wrapper object whose public properties, tagged with Category
 * and DisplayName, list debug data about that item. TreeItemToDebugWrapperConverter picks the
 * wrapper class from the item's runtime type, testing the most derived types first. Each wrapper
 * level adds properties on top of its base: generic item, object, history item, hole feature or
 * document. Every property is computed again on each read by resolving the wrapped item's ObjectId
 * to a database object. Nothing is cached. Many getters fall back to McObjectId.Null.ShortString,
 * an empty string, false or -1 when there is no item or the object is of another type.
 */
using System;
using System.ComponentModel;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Обертка для элементов дерева истории.
    /// Используется для режима отладки: позволяет разместить свойства элемента TreeItemViewModel в таблице PropertyGrid
    /// </summary>
    public class TreeItemDebugWrapperViewModel : Wpf.ViewModels.ViewModelBase
    {
        /// <summary>
        /// Stores the item without checking it. Several getters below test Item for null and return
        /// a fallback value.
        /// </summary>
        public TreeItemDebugWrapperViewModel(TreeItemViewModel item)
        {
            _item = item;
        }

        TreeItemViewModel _item;

        /// <summary>
        /// Browsable(false) keeps the raw wrapped item out of the property grid, so only the
        /// flattened debug properties appear there.
        /// </summary>
        [Browsable(false)]
        public TreeItemViewModel Item => _item;

        #region // 1st Category: Общее
        /// <summary>
        /// Returns the runtime class of the wrapped item, or null when no item was given.
        /// </summary>
        [Category("Общее")]
        [DisplayName("Тип элемента")]
        public Type ItemType => Item?.GetType();
        #endregion
    }

    public class ObjectTreeItemDebugWrapperViewModel : TreeItemDebugWrapperViewModel
    {
        public ObjectTreeItemDebugWrapperViewModel(ObjectTreeItemViewModel objectItem) : base(objectItem)
        {
        }

        #region // 2nd Category: Объект
        [Category("Объект")]
        [DisplayName("ID")]
        public string ObjectId => Item != null ? ((ObjectTreeItemViewModel)Item).ObjectId.ShortString : McObjectId.Null.ShortString;

        [Category("Объект")]
        [DisplayName("ID HostSolid")]
        public string HostSolidId
        {
            get
            {
                if (Item == null)
                    return McObjectId.Null.ShortString;

                // GetObjectOfType returns null when the id does not resolve to a HistoryItem, and
                // the null-id text is returned instead.
                var historyItem = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<Mc3D.GUI.HistoryItem>();
                if (historyItem == null)
                    return McObjectId.Null.ShortString;

                return historyItem.HostSolidID.ShortString;
            }
        }

        [Category("Объект")]
        [DisplayName("ID asm obj before")]
        public string HostPartId
        {
            get
            {
                if (Item == null)
                    return McObjectId.Null.ShortString;

                // Tries HistoryItem first, then McBlockRef, and the first match supplies the
                // value. When neither type matches, the null-id text is returned.
                var historyItem = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<Mc3D.GUI.HistoryItem>();
                if (historyItem != null)
                    return historyItem.OrderAsmObjBefore.ShortString;

                var blockRef = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<DatabaseServices.StandardObjects.McBlockRef>();
                if (blockRef != null)
                    return blockRef.OrderAsmObjBefore.ShortString;

                return McObjectId.Null.ShortString;
            }
        }

        [Category("Объект")]
        [DisplayName("ID документа")]
        public string DocumentId => Item != null ? ((ObjectTreeItemViewModel)Item).ObjectId.IdHostDoc.ShortString : McObjectId.Null.ShortString;

        [Category("Объект")]
        [DisplayName("Obj Creation time")]
        public string CreationTime
        {
            get
            {
                // Uses the same HistoryItem-then-McBlockRef lookup as HostPartId.
                if (Item != null)
                {

                    var historyItem = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<Mc3D.GUI.HistoryItem>();
                    if (historyItem != null)
                        return historyItem.CreationTime.ToString();

                    var blockRef = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<DatabaseServices.StandardObjects.McBlockRef>();
                    if (blockRef != null)
                        return blockRef.CreationTime.ToString();
                }

                // Returns the literal text "0" both when there is no item and when neither object
                // type is found.
                return "0";
            }
        }

        [Category("Объект")]
        [DisplayName("ID top-документа")]
        public string TopDocumentId => Item != null ? ((ObjectTreeItemViewModel)Item).ObjectId.IdHostTopDoc.ShortString : McObjectId.Null.ShortString;

        [Category("Объект")]
        [DisplayName("Видим")]
        public bool ObjectIsVisible => Item != null ? ((ObjectTreeItemViewModel)Item).ObjectIsVisible : false;

        [Category("Объект")]
        [DisplayName("Видим всегда")]
        public bool ObjectIsVisibleAlways => Item != null ? ((ObjectTreeItemViewModel)Item).ObjectIsVisibleAlways : false;
        #endregion
    }

    public class HistoryItemTreeItemDebugWrapperViewModel : ObjectTreeItemDebugWrapperViewModel
    {
        public HistoryItemTreeItemDebugWrapperViewModel(HistoryItemTreeItemViewModel historyItemItem) : base(historyItemItem)
        {
        }

        #region // 2nd Category: Объект
        /// <summary>
        /// Resolves the HistoryItem from the tree item itself and joins the DebugString of each
        /// dependency id with CRLF, giving one id per line. For example, ids A and B give "A\r\nB".
        /// The result is an empty string when there is no history item or the list is null.
        /// </summary>
        [Category("Объект")]
        [DisplayName("Зависит от")]
        public string DependsOn
        {
            get
            {
                var str = string.Empty;
                var historyItem = ((HistoryItemTreeItemViewModel)Item).GetObjectOfType<Mc3D.GUI.HistoryItem>();
                if (historyItem != null)
                {
                    var idList = historyItem.GetDependsOn(false);
                    if (idList != null)
                    {   
                        // Sorts the returned list in place, so the shown order does not depend on
                        // the order GetDependsOn produced.
                        idList.Sort();
                        foreach (var objId in idList)
                        {
                            // Adds the separator only before the second and later entries, so the
                            // text never starts or ends with a line break.
                            if (!string.IsNullOrEmpty(str))
                                str += "\r\n";
                            str += objId.DebugString;
                        }
                    }
                }
                return str;
            }
        }

        [Category("Объект")]
        [DisplayName("Зависимые")]
        public string Dependent
        {
            get
            {
                var str = string.Empty;
                var historyItem = ((HistoryItemTreeItemViewModel)Item).GetObjectOfType<Mc3D.GUI.HistoryItem>();
                if (historyItem != null)
                {
                    var idList = historyItem.GetDependent();
                    if (idList != null)
                    {
                        idList.Sort();
                        foreach (var objId in idList)
                        {
                            if (!string.IsNullOrEmpty(str))
                                str += "\r\n";
                            str += objId.DebugString;
                        }
                    }
                }
                return str;
            }
        }

        [Category("Объект")]
        [DisplayName("После End-Of-Part")]
        public bool BeyondEndOfPart => Item != null ? ((HistoryItemTreeItemViewModel)Item).IsBeyondEndOfPart : false;

        [Category("Объект")]
        [DisplayName("ID obj before")]
        public string IdObjBefore => Item != null ? ((HistoryItemTreeItemViewModel)Item).IdObjBefore.DebugString : McObjectId.Null.ShortString;

        /// <summary>
        /// Reports -1 when there is no item.
        /// </summary>
        [Category("Объект")]
        [DisplayName("Feature Dword")]
        public int FeatureDword => Item != null ? ((HistoryItemTreeItemViewModel)Item).ObjectId.DwordOf3dFeature : -1;



        [Category("Объект")]
        [DisplayName("ID root")]
        public string RootID
        {
            get
            {
                // Only McParametricObject instances have a reflection root. Any other object type
                // yields an empty string.
                var p = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<Objects.McParametricObject>();
                if (p != null)
                    return p.RootIdForReflection.ShortString;
                return "";
            }
        }

        [Category("Объект")]
        [DisplayName("Path to root")]
        public string PathToRoot
        {
            get
            {
                // Joins the ShortString of each object on the reflection path with ", ". For
                // example, three objects give "a, b, c". The result is empty for non-parametric
                // objects or a null path.
                var p = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<Objects.McParametricObject>();
                if (p != null)
                {
                    var pathToRoor = p.PathToRootOfRefleciton;
                    if (!pathToRoor.IsNull)
                    {
                        string s = "";
                        for (int i = 0; i < pathToRoor.Objects.Count; i++)
                        {
                            if (i > 0)
                                s += ", ";
                            s += pathToRoor.Objects[i].ShortString;
                        }

                        return s;
                    }                    
                }
                return "";
            }
        }


        #endregion
    }

    public class HoleFeatureTreeItemDebugWrapperViewModel : HistoryItemTreeItemDebugWrapperViewModel
    {
        public HoleFeatureTreeItemDebugWrapperViewModel(HoleFeatureTreeItemViewModel holeFeatureItem) : base(holeFeatureItem)
        {
        }

        #region // 3rd Category: Свойства отверстия
        [Category("Отверстие")]
        [DisplayName("Имеет резьбу")]
        public bool HasThread
        {
            get
            {
                // The pattern match also rejects a null Item. The result is true only when a
                // HoleFeature is found and GetThread returns a value.
                if (!(Item is HoleFeatureTreeItemViewModel holeFeatureItem))
                    return false;
                var holeFeature = holeFeatureItem.GetObjectOfType<HoleFeature>();
                return holeFeature != null && holeFeature.GetThread() != null;
            }
        }

        [Category("Отверстие")]
        [DisplayName("Стандартный")]
        public bool IsStandard
        {
            get
            {
                // Uses the same lookup as HasThread, but tests GetStdHolePart instead of the
                // thread.
                if (!(Item is HoleFeatureTreeItemViewModel holeFeatureItem))
                    return false;
                var holeFeature = holeFeatureItem.GetObjectOfType<HoleFeature>();
                return holeFeature != null && holeFeature.GetStdHolePart() != null;
            }
        }

        #endregion
    }

    public class DocumentTreeItemDebugWrapperViewModel : ObjectTreeItemDebugWrapperViewModel
    {
        public DocumentTreeItemDebugWrapperViewModel(DocumentTreeItemViewModel documentItem) : base(documentItem)
        {
        }

        #region // 2nd Category: Объект
        [Category("Объект")]
        [DisplayName("ContentType")]
        public string ContentType => Item != null ? ((DocumentTreeItemViewModel)Item).ContentType.ToString() : McObjectId.Null.ShortString;

        [Category("Объект")]
        [DisplayName("Owning reflectoins")]
        public string Reflections
        {
            get
            {
                if (Item == null)
                    return "";
                // Returns an empty string when there is no item, the object is not a McBlockRef,
                // or the reflection list is null. Otherwise it joins the ShortStrings with ", ".
                var blockRef = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<DatabaseServices.StandardObjects.McBlockRef>();
                if (blockRef == null)
                    return "";
                var reflObjIds = blockRef.GetStdPartReflections(false);
                if (reflObjIds == null)
                    return "";
                string s = "";
                for (int i = 0; i < reflObjIds.Count; i++)
                {
                    if (i > 0)
                        s += ", ";
                    s += reflObjIds[i].ShortString;
                }

                return s;
            }
        } 
        
        [Category("Объект")]
        [DisplayName("3dArr. Host Arr ID")]
        public string Host3dArrID 
        {
            get
            {
                // Returns an empty string both when the object is not a McBlockRef and when its
                // host pattern id is null.
                var blockRef = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<DatabaseServices.StandardObjects.McBlockRef>();
                if (blockRef == null)
                    return "";
                var Host3dArrID = blockRef.Host3dPatternID;
                if (Host3dArrID.IsNull)
                    return "";

                return blockRef.Host3dPatternID.ShortString;
            }
        }

        [Category("Объект")]
        [DisplayName("3dArr. Element idx")]
        public string ArrIdx
        {
            get
            {
                // Formats the two pattern indices as "Index1. Index2". For example, indices 2 and
                // 5 give "2. 5". The result is empty when the block is not an element of a 3D
                // pattern.
                var blockRef = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<DatabaseServices.StandardObjects.McBlockRef>();
                if (blockRef == null)
                    return "";
                if (!blockRef.IsElementOf3dPattern)
                    return "";
                var idx = blockRef.IndexOfElementIn3dPattern;
                return idx.Index1.ToString() + ". " + idx.Index2.ToString();
            }
        }
        #endregion
    }

    /// <summary>
    /// A one-way binding converter that builds the wrapper for the selected tree item.
    /// </summary>
    public class TreeItemToDebugWrapperConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is TreeItemViewModel item)
            {
                // The order matters: HoleFeatureTreeItemViewModel is passed where a
                // HistoryItemTreeItemViewModel is expected, and both history and document items
                // are passed as ObjectTreeItemViewModel. Testing a base type earlier would stop
                // the more specific wrappers from ever being created.
                if (item is HoleFeatureTreeItemViewModel holeFeatureItem)
                    return new HoleFeatureTreeItemDebugWrapperViewModel(holeFeatureItem);
                else if (item is HistoryItemTreeItemViewModel historyItemItem)
                    return new HistoryItemTreeItemDebugWrapperViewModel(historyItemItem);
                else if (item is DocumentTreeItemViewModel documentItem)
                    return new DocumentTreeItemDebugWrapperViewModel(documentItem);
                else if (item is ObjectTreeItemViewModel objectItem)
                    return new ObjectTreeItemDebugWrapperViewModel(objectItem);
                else
                    return new TreeItemDebugWrapperViewModel(item);
            }

            // Any value that is not a tree item, including null, converts to null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Editing a wrapper cannot be mapped back to a tree item, so reverse conversion is
            // rejected.
            throw new System.NotSupportedException();
        }
    }
}
