/*
 * View-model items for the IFC tree view. The abstract base holds display state and child items,
 * raising PropertyChanged through Utils.PropertyChangedNotify for the state the view follows.
 * Adding items to TviReps sets their Parent to the owning item. TviRepCommon wraps one IfcNodeRep,
 * copying its display values and linking the node back to the item; without a node it is marked
 * auxiliary. TviRepFolder carries a set of file indices. TviRepGroup names itself from a DocRep
 * grouping property and value, and counts the non-erased nodes below it. It hides itself when that
 * count reaches zero and shows "(n)" otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Pelvira.BimAccess;
using DalmeDex.IFC.IfcStructureClasses;

namespace DalmeDex.IFC.TreeViewClasses
{
    public abstract class TviRep : INotifyPropertyChanged
    {
        private int m_index;
        /// <summary>
        /// Created once and never replaced, so the CollectionChanged subscription made in the
        /// constructor stays valid for the item's lifetime.
        /// </summary>
        private readonly ObservableCollection<TviRep> m_tviReps = new ObservableCollection<TviRep>();
        private TviRep m_parent;
        private ItemContainerGenerator m_itemContainerGenerator;
        private IfcNodeRep m_ifcNodeRep;
        private bool? m_checkBoxState;
        private ImageSource m_imageSource;
        private string m_name;
        private string m_visibleItemsCountText;
        private string m_folderEditText;
        private bool m_isProjectNode;
        private bool m_isAuxiliary;
        private bool m_isFolder;
        private bool m_visibility = true;
        private bool m_isExpanded;
        private bool m_isSelected;
        private bool m_isPreselected;
        private bool m_isFileChanged;
        private bool m_isNearVisibleNotExpandedTviParent;
        private bool m_isGreyItalic;
        private bool m_isVisibleItemsCountTextVisible;
        private bool m_folderEditTextBoxVisibility;

        public event PropertyChangedEventHandler PropertyChanged;

        public TviRep()
        {
            TviReps.CollectionChanged += TviReps_CollectionChanged;
        }

        /// <summary>
        /// Only Add sets Parent. Remove leaves the removed item's Parent as it was, Replace does
        /// not reparent the new items, and Reset returns early because it has no NewItems.
        /// </summary>
        private void TviReps_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e == null || e.NewItems == null)
                return;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (TviRep tviRep in e.NewItems)
                    tviRep.Parent = this;
            }
        }

        public int Index
        {
            get { return m_index; }
            set
            {
                if (m_index != value)
                {
                    m_index = value;
                    Utils.PropertyChangedNotify(this, () => Index, PropertyChanged);
                }
            }
        }

        public ObservableCollection<TviRep> TviReps { get { return m_tviReps; } }

        /// <summary>
        /// This setter raises no PropertyChanged, so bindings do not see later changes. The same
        /// holds for ItemContainerGenerator, IfcNodeRep, ImageSource, IsProjectNode, IsAuxiliary,
        /// IsFolder and IsGreyItalic.
        /// </summary>
        public TviRep Parent
        {
            get { return m_parent; }
            set
            {
                if (m_parent == null || m_parent != value)
                    m_parent = value;
            }
        }

        public ItemContainerGenerator ItemContainerGenerator
        {
            get { return m_itemContainerGenerator; }
            set
            {
                if (m_itemContainerGenerator == null || m_itemContainerGenerator != value)
                    m_itemContainerGenerator = value;
            }
        }

        public IfcNodeRep IfcNodeRep
        {
            get { return m_ifcNodeRep; }
            set
            {
                if (m_ifcNodeRep == null || m_ifcNodeRep != value)
                    m_ifcNodeRep = value;
            }
        }

        public bool? CheckBoxState
        {
            get { return m_checkBoxState; }
            set
            {
                if (m_checkBoxState != value)
                {
                    m_checkBoxState = value;
                    Utils.PropertyChangedNotify(this, () => CheckBoxState, PropertyChanged);
                }
            }
        }

        public ImageSource ImageSource
        {
            get { return m_imageSource; }
            set
            {
                if (m_imageSource == null || m_imageSource != value)
                    m_imageSource = value;
            }
        }

        /// <summary>
        /// Because of the null check, assigning null over null still raises PropertyChanged.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set
            {
                if (m_name == null || m_name != value)
                {
                    m_name = value;
                    Utils.PropertyChangedNotify(this, () => Name, PropertyChanged);
                }
            }
        }

        public string VisibleItemsCountText
        {
            get { return m_visibleItemsCountText; }
            set
            {
                if (m_visibleItemsCountText == null || m_visibleItemsCountText != value)
                {
                    m_visibleItemsCountText = value;
                    Utils.PropertyChangedNotify(this, () => VisibleItemsCountText, PropertyChanged);
                }
            }
        }

        public string FolderEditText
        {
            get { return m_folderEditText; }
            set
            {
                if (m_folderEditText == null || m_folderEditText != value)
                {
                    m_folderEditText = value;
                    Utils.PropertyChangedNotify(this, () => FolderEditText, PropertyChanged);
                }
            }
        }

        public bool IsProjectNode
        {
            get { return m_isProjectNode; }
            set
            {
                if (m_isProjectNode != value)
                    m_isProjectNode = value;
            }
        }

        public bool IsAuxiliary
        {
            get { return m_isAuxiliary; }
            set
            {
                if (m_isAuxiliary != value)
                    m_isAuxiliary = value;
            }
        }

        public bool IsFolder
        {
            get { return m_isFolder; }
            set
            {
                if (m_isFolder != value)
                    m_isFolder = value;
            }
        }

        public bool Visibility
        {
            get { return m_visibility; }
            set
            {
                if (m_visibility != value)
                {
                    m_visibility = value;
                    Utils.PropertyChangedNotify(this, () => Visibility, PropertyChanged);
                }
            }
        }

        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set
            {
                if (m_isExpanded != value)
                {
                    m_isExpanded = value;
                    Utils.PropertyChangedNotify(this, () => IsExpanded, PropertyChanged);
                }
            }
        }

        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                if (m_isSelected != value)
                {
                    m_isSelected = value;
                    Utils.PropertyChangedNotify(this, () => IsSelected, PropertyChanged);
                }
            }
        }

        public bool IsPreselected
        {
            get { return m_isPreselected; }
            set
            {
                if (m_isPreselected != value)
                {
                    m_isPreselected = value;
                    Utils.PropertyChangedNotify(this, () => IsPreselected, PropertyChanged);
                }
            }
        }

        public bool IsFileChanged
        {
            get { return m_isFileChanged; }
            set
            {
                if (m_isFileChanged != value)
                {
                    m_isFileChanged = value;
                    Utils.PropertyChangedNotify(this, () => IsFileChanged, PropertyChanged);
                }
            }
        }

        public bool IsNearVisibleNotExpandedTviParent
        {
            get { return m_isNearVisibleNotExpandedTviParent; }
            set
            {
                if (m_isNearVisibleNotExpandedTviParent != value)
                {
                    m_isNearVisibleNotExpandedTviParent = value;
                    Utils.PropertyChangedNotify(this, () => IsNearVisibleNotExpandedTviParent, PropertyChanged);
                }
            }
        }

        public bool IsGreyItalic
        {
            get { return m_isGreyItalic; }
            set
            {
                if (m_isGreyItalic != value)
                    m_isGreyItalic = value;
            }
        }

        public bool IsVisibleItemsCountTextVisible
        {
            get { return m_isVisibleItemsCountTextVisible; }
            set
            {
                if (m_isVisibleItemsCountTextVisible != value)
                {
                    m_isVisibleItemsCountTextVisible = value;
                    Utils.PropertyChangedNotify(this, () => IsVisibleItemsCountTextVisible, PropertyChanged);
                }
            }
        }

        public bool FolderEditTextBoxVisibility
        {
            get { return m_folderEditTextBoxVisibility; }
            set
            {
                if (m_folderEditTextBoxVisibility != value)
                {
                    m_folderEditTextBoxVisibility = value;
                    Utils.PropertyChangedNotify(this, () => FolderEditTextBoxVisibility, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Looks only at direct children, not deeper descendants, and returns false when there are
        /// none.
        /// </summary>
        public bool IsVisibleItemsExist()
        {
            bool result = false;

            foreach (TviRep tviRep in TviReps)
            {
                if (tviRep.Visibility)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
    }

    public class TviRepCommon : TviRep
    {
        /// <summary>
        /// Display values are copied once here, so later changes on the IfcNodeRep are not
        /// reflected unless the properties are set again. A null node produces an auxiliary item
        /// with default state.
        /// </summary>
        public TviRepCommon(IfcNodeRep ifcNodeRepresentation)
        {
            IfcNodeRep = ifcNodeRepresentation;

            if (IfcNodeRep != null)
            {
                IsProjectNode = IfcNodeRep.IsProjectNode;
                CheckBoxState = IfcNodeRep.CheckBoxState;
                Name = IfcNodeRep.Name;
                IsGreyItalic = IfcNodeRep.IsGreyItalic;
                ImageSource = IfcNodeRep.ImageSource;
                // Back-link so code holding the node can reach the tree item that shows it.
                IfcNodeRep.TviRep = this;
            }
            else
                IsAuxiliary = true;
        }
    }

    public class TviRepFolder : TviRep
    {
        private HashSet<int> m_ifcFileRepIndices = new HashSet<int>();

        public TviRepFolder()
        {
            IsFolder = true;
            ImageSource = ImageStore.Folder;
        }

        /// <summary>
        /// SequenceEqual compares the sets in enumeration order, so equal sets that enumerate
        /// differently are still assigned. A null value while a set is held makes SequenceEqual
        /// throw.
        /// </summary>
        public HashSet<int> IfcFileRepIndices
        {
            get { return m_ifcFileRepIndices; }
            set
            {
                if (m_ifcFileRepIndices == null || !m_ifcFileRepIndices.SequenceEqual(value))
                    m_ifcFileRepIndices = value;
            }
        }
    }
    
    public class TviRepGroup : TviRep
    {
        private readonly DocRep m_docRep;
        private readonly int m_propertyIndex;
        private readonly int m_valueIndex;
        /// <summary>
        /// Number of non-erased IFC nodes counted below this group. Child groups contribute their
        /// own count, and only while they are visible.
        /// </summary>
        private int m_visibleIfcNodesCount;

        public DocRep DocRep { get { return m_docRep; } }

        public int PropertyIndex { get { return m_propertyIndex; } }

        public int ValueIndex { get { return m_valueIndex; } }

        public TviRepGroup(DocRep docRep, int propertyIndex, int valueIndex)
        {
            // The base constructor has already subscribed its own handler, so on Add the Parent
            // links are set before this handler updates the count.
            TviReps.CollectionChanged += TviReps_CollectionChanged;
            m_docRep = docRep;
            m_propertyIndex = propertyIndex;
            m_valueIndex = valueIndex;

            // Only the IfcType grouping takes its icon from the IFC type of the value. Every other
            // grouping, and any lookup that yields no image, falls back to the IfcObject icon.
            if (m_docRep != null && m_propertyIndex == (int)GD.GdGlobals.RegularGroupingTypes.IfcType &&
                m_docRep.GroupingValuesIfcCommonTypes.ContainsKey(m_valueIndex))
            {
                IfcCommonType ifcType = m_docRep.GroupingValuesIfcCommonTypes[m_valueIndex];
                ImageSource = Globals.IfcNodeImages[ifcType];
            }

            if (ImageSource == null)
                ImageSource = Globals.IfcNodeImages[IfcCommonType.IfcObject];

            // Both indices must be above zero and present in GroupingValues, so an index of 0
            // gives the group an empty name.
            if (m_docRep != null && m_propertyIndex > 0 && m_valueIndex > 0 &&
                docRep.GroupingValues.ContainsKey(m_propertyIndex) &&
                docRep.GroupingValues[m_propertyIndex].ContainsKey(m_valueIndex))
            {
                Name = docRep.GroupingValues[m_propertyIndex][m_valueIndex];
            }
            else
                Name = string.Empty;
        }

        private void TviReps_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e == null)
                return;

            // Replace and Move pass the filter but are ignored by the switch below, and Reset has
            // no items, so only Add and Remove change the count.
            IList changedItems = e.Action == NotifyCollectionChangedAction.Remove ? e.OldItems : e.NewItems;

            if (changedItems == null)
                return;

            int count = 0;

            // Example: adding a visible child group with count 3 and two non-erased node items
            // gives +5. A hidden child group, or an item whose node is null or erased, adds 0.
            foreach (TviRep tviRep in changedItems)
            {
                if ((tviRep is TviRepGroup) && tviRep.Visibility)
                    count += ((TviRepGroup)tviRep).m_visibleIfcNodesCount;
                else if (tviRep.IfcNodeRep != null && !tviRep.IfcNodeRep.Erased)
                    count++;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    ChangeVisibleItemsCount(count);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    ChangeVisibleItemsCount(-count);
                    break;
            }
        }

        /// <summary>
        /// Only this group is adjusted. Ancestor groups are updated by ChangeChildTviRepVisibility,
        /// not here.
        /// </summary>
        private void ChangeVisibleItemsCount(int delta)
        {
            m_visibleIfcNodesCount += delta;

            // At exactly zero the group hides and keeps its old "(n)" text. Any other value
            // refreshes the text and shows the group.
            if (m_visibleIfcNodesCount == 0)
                Visibility = false;
            else
            {
                UpdateVisibleItemsCountText();
                Visibility = true;
            }
        }

        public void ChangeChildTviRepVisibility(TviRep childTreeViewItem, bool visibility)
        {
            // Nothing changes while Initializer.IsPanelInstanceNullOrModal() is true, so both the
            // child's visibility and every count stay as they are.
            if (Initializer.IsPanelInstanceNullOrModal())
                return;

            // Returning when the value is unchanged keeps a repeated call from counting the same
            // child twice.
            if (childTreeViewItem.Visibility == visibility)
                return;

            // Every group among the ancestors returned by GetAllTviRepParents moves by one.
            // Example: hiding a node under group A inside group B lowers both by one, and if A had
            // 1 it becomes 0 and hides.
            foreach (TviRep tviRep in Initializer.IfcPanelInstance.GetAllTviRepParents(childTreeViewItem))
            {
                if (!(tviRep is TviRepGroup))
                    continue;

                // The child's visibility is set inside the loop, so with no group ancestors it is
                // never changed. Calling this again with the same value leaves the counts as they
                // are.
                childTreeViewItem.Visibility = visibility;
                TviRepGroup tviRepGroup = (TviRepGroup)tviRep;

                if (childTreeViewItem.Visibility)
                    tviRepGroup.ChangeVisibleItemsCount(1);
                else
                    tviRepGroup.ChangeVisibleItemsCount(-1);
            }
        }

        /// <summary>
        /// The count is shown in parentheses, for example "(5)", and the text is made visible from
        /// then on.
        /// </summary>
        public void UpdateVisibleItemsCountText()
        {
            VisibleItemsCountText = string.Format("({0})", m_visibleIfcNodesCount);
            IsVisibleItemsCountTextVisible = true;
        }
    }
}
