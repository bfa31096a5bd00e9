/*
 * Wraps tree item view models in objects meant for a property grid that show diagnostic data. Each
 * property carries Category and DisplayName attributes for grouping and labels, and the wrapped
 * item itself is hidden from the grid by Browsable(false). The wrapper classes form a chain of
 * subclasses matching the item types, each adding properties read from the item or from the
 * database object behind its ObjectId. The converter at the end picks the most specific wrapper
 * for an item, so a bound grid shows the properties that apply to it. Values are computed on every
 * read, and none of these properties raise change notifications.
 */
using System;
using System.ComponentModel;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.AplicationServices;

using Pelvira.Animation3D;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Base wrapper for any tree item; derived wrappers rely on their constructors to guarantee the
    /// item's type, which is what lets their getters cast Item directly.
    /// </summary>
    public class TreeItemDebugWrapperViewModel : ViewModelBase
    {
        /// <summary>
        /// Конструктор промежуточного класса
        /// </summary>
        /// <param name="item"></param>
        public TreeItemDebugWrapperViewModel(TreeItemViewModel item)
        {
            // The item is stored once and never replaced, so showing a different item needs a new
            // wrapper from the converter.
            _item = item;
        }

        /// <summary>
        /// Модель, обернутую объектом
        /// </summary>
        [Browsable(false)]
        public TreeItemViewModel Item
        {
            get { return _item; }
        }
        private readonly TreeItemViewModel _item;


        /// <summary>
        /// Reports the runtime type, so a derived item shows its most specific class; null when no
        /// item is wrapped.
        /// </summary>
        [Category("Общее")]
        [DisplayName("Тип элемента")]
        public Type ItemType
        {
            get
            {
                if (Item == null)
                    return null;
                return Item.GetType();
            }
        }
    }

    /// <summary>
    /// Промежуточный класс отображения свойств объекта
    /// </summary>
    public class ObjectTreeItemDebugWrapperViewModel : TreeItemDebugWrapperViewModel
    {
        /// <summary>
        /// Конструктор промежуточного класса
        /// </summary>
        /// <param name="objectItem"></param>
        public ObjectTreeItemDebugWrapperViewModel(ObjectTreeItemViewModel objectItem)
        : base(objectItem)
        {
        }

        /// <summary>
        /// The cast is valid because this class's constructor accepts only ObjectTreeItemViewModel;
        /// with no item the null id's short string is shown.
        /// </summary>
        [Category("Объект")]
        [DisplayName("ID")]
        public string ObjectId
        {
            get
            {
                if (Item == null)
                    return McObjectId.Null.ShortString;
                return ((ObjectTreeItemViewModel)Item).ObjectId.ShortString;
            }
        }

        [Category("Объект")]
        [DisplayName("ID HostSolid")]
        public string HostSolidId
        {
            // Only a history item has a host solid, so any other object, or no item at all, shows
            // the null id's short string.
            get
            {
                if (Item == null)
                    return McObjectId.Null.ShortString;
                //Feature
                var historyItem = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<HistoryItem>();
                if (historyItem != null)
                    return historyItem.HostSolidID.ShortString;
                return McObjectId.Null.ShortString;
            }
        }

        [Category("Объект")]
        [DisplayName("ID asm obj before")]
        public string HostPartId
        {
            // Tries the object as a history item first, then as a block reference, both of which
            // carry OrderAsmObjBefore. Example: for a feature its own OrderAsmObjBefore is
            // returned without the block reference lookup; an object of neither type shows the
            // null id.
            get
            {
                if (Item == null)
                    return McObjectId.Null.ShortString;
                //Feature
                var historyItem = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<HistoryItem>();
                if (historyItem != null)
                    return historyItem.OrderAsmObjBefore.ShortString;
                var asmObj = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<McBlockRef>();
                if (asmObj != null)
                    return asmObj.OrderAsmObjBefore.ShortString;
                return McObjectId.Null.ShortString;
            }
        }

        [Category("Объект")]
        [DisplayName("ID документа")]
        public string DocumentId
        {
            get
            {
                if (Item == null)
                    return McObjectId.Null.ShortString;
                // Read straight from the object id, with no GetObjectOfType lookup.
                return ((ObjectTreeItemViewModel)Item).ObjectId.IdHostDoc.ShortString;
            }
        }

        [Category("Объект")]
        [DisplayName("Obj Creation time")]
        public string CreationTime
        {
            get
            {
                // Same lookup order as HostPartId; the time is formatted with ToString, and "0" is
                // shown when there is no item or the object is neither type.
                if (Item != null)
                {
                    var historyItem = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<HistoryItem>();
                    if (historyItem != null)
                        return historyItem.CreationTime.ToString();
                    var asmObj = ((ObjectTreeItemViewModel)Item).ObjectId.GetObjectOfType<McBlockRef>();
                    if (asmObj != null)
                        return asmObj.CreationTime.ToString();
                }
                return "0";
            }
        }

        [Category("Объект")]
        [DisplayName("ID корневого документа")]
        public string TopDocumentId
        {
            get
            {
                if (Item == null)
                    return McObjectId.Null.ShortString;
                // Like DocumentId, taken from the object id itself, here through IdHostTopDoc.
                return ((ObjectTreeItemViewModel)Item).ObjectId.IdHostTopDoc.ShortString;
            }
        }



        [Category("Объект")]
        [DisplayName("Видим")]
        public bool ObjectIsVisible
        {
            get
            {
                if (Item == null)
                    return false;
                // Both visibility flags are passed through from the wrapped item unchanged; false
                // when no item is wrapped.
                return ((ObjectTreeItemViewModel)Item).ObjectIsVisible;
            }
        }

        [Category("Объект")]
        [DisplayName("Видим всегда")]
        public bool ObjectIsVisibleAlways
        {
            get
            {
                if (Item == null)
                    return false;
                return ((ObjectTreeItemViewModel)Item).ObjectIsVisibleAlways;
            }
        }
    }

    /// <summary>
    /// Промежуточный класс отображения свойств рисовательного объекта
    /// </summary>
    public class HistoryItemTreeItemDebugWrapperViewModel : ObjectTreeItemDebugWrapperViewModel
    {
        /// <summary>
        /// Конструктор промежуточного класса
        /// </summary>
        /// <param name="historyItemItem"></param>
        public HistoryItemTreeItemDebugWrapperViewModel(HistoryItemTreeItemViewModel historyItemItem)
        : base(historyItemItem)
        {
        }

        /// <summary>
        /// Builds one multi-line string: the ids are sorted, then joined with CRLF, with no
        /// separator before the first. Example: ids a and b give "a\r\nb". No history item or a
        /// null list gives an empty string.
        /// </summary>
        [Category("Объект")]
        [DisplayName("Зависит от")]
        public string DependsOn
        {
            get
            {
                string result = string.Empty;
                var historyItem = ((HistoryItemTreeItemViewModel)Item).GetObjectOfType<HistoryItem>();
                if (historyItem != null)
                {
                    var listIds = historyItem.GetDependsOn(false);
                    if (listIds != null)
                    {
                        listIds.Sort();
                        foreach (var id in listIds)
                        {
                            if (!string.IsNullOrEmpty(result))
                                result += "\r\n";
                            result += id.DebugString;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Formatted exactly like DependsOn, using the list from GetDependent instead.
        /// </summary>
        [Category("Объект")]
        [DisplayName("Зависимые")]
        public string Dependent
        {
            get
            {
                string result = string.Empty;
                var historyItem = ((HistoryItemTreeItemViewModel)Item).GetObjectOfType<HistoryItem>();
                if (historyItem != null)
                {
                    var listIds = historyItem.GetDependent();
                    if (listIds != null)
                    {
                        listIds.Sort();
                        foreach (var id in listIds)
                        {
                            if (!string.IsNullOrEmpty(result))
                                result += "\r\n";
                            result += id.DebugString;
                        }
                    }
                }
                return result;
            }
        }

        [Category("Объект")]
        [DisplayName("После End-Of-Part")]
        public bool BeyondEndOfPart
        {
            get
            {
                if (Item == null)
                    return false;
                // Passed through from the history item's view model; false when no item is
                // wrapped.
                return ((HistoryItemTreeItemViewModel)Item).IsBeyondEndOfPart;
            }
        }

        [Category("Объект")]
        [DisplayName("ID obj before")]
        public string IdObjBefore
        {
            get
            {
                if (Item == null)
                    return McObjectId.Null.ShortString;
                return ((HistoryItemTreeItemViewModel)Item).IdObjBefore.DebugString;
            }
        }

        [Category("Объект")]
        [DisplayName("Feature Dword")]
        public int FeatureDword
        {
            get
            {
                // -1 when no item is wrapped; otherwise read directly from the object id.
                if (Item == null)
                    return -1;
                return ((HistoryItemTreeItemViewModel)Item).ObjectId.DwordOf3dFeature;
            }
        }
    }

    /// <summary>
    /// Промежуточный класс отображения свойств объекта "Отверстие"
    /// </summary>
    public class HoleFeatureTreeItemDebugWrapperViewModel : HistoryItemTreeItemDebugWrapperViewModel
    {
        /// <summary>
        /// Конструктор промежуточного класса
        /// </summary>
        /// <param name="holeFeatureItem"></param>
        public HoleFeatureTreeItemDebugWrapperViewModel(HoleFeatureTreeItemViewModel holeFeatureItem)
        : base(holeFeatureItem)
        {
        }

        /// <summary>
        /// Uses an as-cast, so a missing item gives false. True only when the object opens as a
        /// HoleFeature and GetThread returns a non-null value.
        /// </summary>
        [Category("Отверстие")]
        [DisplayName("Имеет резьбу")]
        public bool HasThread
        {
            get
            {
                var objItem = Item as HoleFeatureTreeItemViewModel;
                if (objItem != null)
                {
                    var holeFeature = objItem.GetObjectOfType<HoleFeature>();
                    return holeFeature != null && holeFeature.GetThread() != null;
                }
                return false;
            }
        }

        /// <summary>
        /// Same pattern as HasThread, testing GetStdHolePart instead.
        /// </summary>
        [Category("Отверстие")]
        [DisplayName("Стандартный")]
        public bool IsStandard
        {
            get
            {
                var objItem = Item as HoleFeatureTreeItemViewModel;
                if (objItem != null)
                {
                    var holeFeature = objItem.GetObjectOfType<HoleFeature>();
                    return holeFeature != null && holeFeature.GetStdHolePart() != null;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Промежуточный класс отображения свойств документа
    /// </summary>
    public class DocumentTreeItemDebugWrapperViewModel : ObjectTreeItemDebugWrapperViewModel
    {
        /// <summary>
        /// Конструктор промежуточного класса
        /// </summary>
        /// <param name="documentItem"></param>
        public DocumentTreeItemDebugWrapperViewModel(DocumentTreeItemViewModel documentItem)
        : base(documentItem)
        {
        }


        [Category("Объект")]
        [DisplayName("ContentType")]
        public string ContentType
        {
            get
            {
                if (Item == null)
                    return McObjectId.Null.ShortString;
                // The document item's ContentType is formatted with ToString; with no item the
                // null id's short string is shown.
                return ((DocumentTreeItemViewModel)Item).ContentType.ToString();
            }
        }
    }

    /// <summary>
    /// Checks run from the most derived item type to the least, because a hole feature item is also
    /// a history item (its wrapper passes it to the history item wrapper's constructor). Testing
    /// the history item type first would hide the hole properties. Example: a
    /// HoleFeatureTreeItemViewModel yields HoleFeatureTreeItemDebugWrapperViewModel.
    /// </summary>
    public class TreeItemToDebugWrapperConverter :System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var item = value as TreeItemViewModel;
            if (item != null)
            {
                if (item is HoleFeatureTreeItemViewModel)
                    return new HoleFeatureTreeItemDebugWrapperViewModel((HoleFeatureTreeItemViewModel)item);
                if (item is HistoryItemTreeItemViewModel)
                    return new HistoryItemTreeItemDebugWrapperViewModel((HistoryItemTreeItemViewModel)item);
                if (item is DocumentTreeItemViewModel)
                    return new DocumentTreeItemDebugWrapperViewModel((DocumentTreeItemViewModel)item);
                if (item is ObjectTreeItemViewModel)
                    return new ObjectTreeItemDebugWrapperViewModel((ObjectTreeItemViewModel)item);
                // Any other tree item still gets the base wrapper, which shows only its type.
                return new TreeItemDebugWrapperViewModel(item);
            }
            // Values that are not tree items, including null, give null, so the bound grid has
            // nothing to show.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion works one way only; a wrapper is never turned back into an item.
            throw new NotSupportedException();
        }
    }
}
