/*
 * Builds history-tree view models for CAD objects and for parts of features that have no object id
 * of their own: loft paths, sections and guide rails, array occurrences, and assembly schemes.
 * VirtualObjectTreeItemViewModel holds the shared visibility, suppression and fixed state. It
 * turns that state into a dimmed image, an anchor overlay and a show/hide command, and routes
 * selection changes to the virtual HighlightObject and UnhighlightObject. Feature-part items find
 * their feature through Parent and ask it to highlight one piece. ObjectTreeItemViewModel ties an
 * item to database object ids, keeps the drawing selection set in step with tree selection and
 * registers the item with its owner document item. State is pulled in UpdateStateOverride, each
 * override calling the base first, and most setters notify only when the reported value really
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.DatabaseServices;
using Pelvira.Wpf;
using System.Windows.Input;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D.Attributes;
using Mc3D.Settings;
using Pelvira.AstralTypes.Icd.Exchange;
using Pelvira.Runtime;
using Pelvira.Wpf.Controls;
using System.ComponentModel.Composition;
using Pelvira.Animation3D;
using Pelvira.AstralTypes;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    #region Virtual objects tree items

    /// <summary>
    /// Tree item class that provides base functionality for tree items that correspond
    /// to some objects bound to a tree item object (like features) but are not
    /// adapted to database serviecs (that is, they do not retain links to corresponding 
    /// ObjectIds but implement their own ad hoc mechanism of identification). 
    /// </summary>
    public abstract class VirtualObjectTreeItemViewModel : TreeItemViewModel
    {
        /// <summary>
        /// Default state is visible, not fixed and not suppressed, with unsuppressing and unfixing
        /// allowed; subclasses change these through the protected setters during state refresh.
        /// </summary>
        bool _objectCanBeSafelyUnsuppressed = true;
        bool _objectCanBeUnfixed = true;
        bool _objectIsVisible = true;
        bool _objectIsFixed = false;
        bool _objectIsSuppressed;
        bool _objectIsVisibleAlways = false;
        bool _displayAsSuppressed = false;
        /// <summary>
        /// Holds HideCommand.Instance, ShowCommand.Instance or null, and is recomputed by
        /// UpdateShowHideObjectCommand whenever visibility or suppression changes.
        /// </summary>
        ICommand _showHideObjectCommand;

        #region Properties and attributes

        /// <summary>
        /// Gets or sets the value indicating that this tree item is selected.
        /// </summary>
        public override bool IsSelected
        {
            get => base.IsSelected;
            set
            {
                // The guard limits highlight calls to real selection changes, so assigning the
                // current value again neither re-highlights nor unhighlights.
                if (IsSelected != value)
                {
                    base.IsSelected = value;

                    if (IsSelected)
                    {
                        HighlightObject();
                    }                        
                    else
                    {
                        // Several tree items can stand for the same database object, so an object
                        // item keeps the highlight while any of them is still selected. Only the
                        // last one to be deselected removes it.
                        if (this is ObjectTreeItemViewModel)
                        {
                            if (Tree is TreeViewModel tree)
                            {
                                // RecallObjectItems returns the items registered for this ObjectId
                                // through RememberObjectItem in OnOwnerChanging. This item is
                                // already deselected here, so a count of zero means no selected
                                // item remains.
                                var itemsFromObj = tree.RecallObjectItems(((ObjectTreeItemViewModel)this).ObjectId);

                                if (itemsFromObj.FindAll((item) => item.IsSelected).Count == 0)
                                {
                                    UnhighlightObject();
                                }
                            }
                        }
                        else
                        {
                            UnhighlightObject();
                        }
                    }
                }
            }
        }

        public bool ObjectCanBeSafelyUnsuppressed
        {
            get => _objectCanBeSafelyUnsuppressed; 
            protected set
            {
                if (_objectCanBeSafelyUnsuppressed != value)
                {
                    _objectCanBeSafelyUnsuppressed = value;
                    NotifyPropertyChanged(nameof(ObjectCanBeSafelyUnsuppressed));
                }
            }
        }

        /// <summary>
        /// Unfixability chooses between the locked and unlocked anchor, so the overlay is
        /// recomputed on change.
        /// </summary>
        public bool ObjectCanBeUnfixed
        {
            get => _objectCanBeUnfixed;
            protected set
            {
                if (_objectCanBeUnfixed != value)
                {
                    _objectCanBeUnfixed = value;
                    NotifyPropertyChanged(nameof(ObjectCanBeUnfixed));
                    UpdateOverlayImageIndex();
                }
            }
        }

        public bool ObjectIsFixed
        {
            get => _objectIsFixed;
            protected set
            {
                if (_objectIsFixed != value)
                {
                    // Fixing or unfixing shows or removes the anchor overlay for the item types
                    // that display one.
                    _objectIsFixed = value;
                    NotifyPropertyChanged(nameof(ObjectIsFixed));
                    UpdateOverlayImageIndex();
                }
            }
        }

        public bool ObjectIsSuppressed
        {
            get => _objectIsSuppressed;
            protected set
            {
                if (_objectIsSuppressed != value)
                {
                    // DisplayAsSuppressed combines this flag with _displayAsSuppressed, so its old
                    // value is captured first. For example, with _displayAsSuppressed already
                    // true, changing this flag from false to true leaves DisplayAsSuppressed true
                    // and raises no extra notification.
                    bool displayAsSuppressed = DisplayAsSuppressed;

                    _objectIsSuppressed = value;
                    NotifyPropertyChanged(nameof(ObjectIsSuppressed));

                    if (displayAsSuppressed != DisplayAsSuppressed)
                    {
                        NotifyPropertyChanged(nameof(DisplayAsSuppressed));
                    }

                    // Suppression can dim the icon and change whether Show or Hide is offered, so
                    // both are refreshed.
                    UpdateImageOverride();
                    UpdateShowHideObjectCommand();
                }
            }
        }
        public bool ObjectIsVisible
        {
            // While ObjectIsVisibleAlways is set, the stored flag is kept but masked by a constant
            // true.
            get => _objectIsVisibleAlways ? true : _objectIsVisible;
            protected set
            {
                if (_objectIsVisible != value)
                {
                    _objectIsVisible = value;
                    // With ObjectIsVisibleAlways set, the reported value stays true, so no change
                    // is announced even though the stored flag changed.
                    if (!_objectIsVisibleAlways)
                    {
                        NotifyPropertyChanged(nameof(ObjectIsVisible));
                    }
                    UpdateImageOverride();
                    UpdateShowHideObjectCommand();
                }
            }
        }

        public bool ObjectIsVisibleAlways
        {
            get => _objectIsVisibleAlways;
            set
            {
                if (_objectIsVisibleAlways != value)
                {
                    _objectIsVisibleAlways = value;
                    NotifyPropertyChanged(nameof(ObjectIsVisibleAlways));
                    // The reported visibility flips only when the stored flag is false. For
                    // example, stored false with "always" switched on turns ObjectIsVisible from
                    // false to true, while stored true stays true either way.
                    if (!_objectIsVisible)
                    {
                        NotifyPropertyChanged(nameof(ObjectIsVisible));
                    }
                    UpdateImageOverride();
                    UpdateShowHideObjectCommand();
                }
            }
        }

        /// <summary>
        /// Virtual so subclasses can redefine it; the base reports true when either the explicit
        /// display flag or ObjectIsSuppressed is set.
        /// </summary>
        public virtual bool DisplayAsSuppressed
        {
            get => _displayAsSuppressed || _objectIsSuppressed;
            protected set
            {
                if (_displayAsSuppressed != value)
                {
                    // Compares the combined value before and after, so toggling the display flag
                    // while the object is really suppressed causes no notification or image
                    // update.
                    bool prevValue = DisplayAsSuppressed;

                    _displayAsSuppressed = value;

                    if (prevValue != DisplayAsSuppressed)
                    {
                        NotifyPropertyChanged(nameof(DisplayAsSuppressed));
                        UpdateImageOverride();
                    }
                }
            }
        }

        /// <summary>
        /// Null when no show/hide action applies to this item.
        /// </summary>
        public ICommand ShowHideObjectCommand => _showHideObjectCommand;

        #endregion

        #region Private methods

        /// <summary>
        /// Picks Hide for a visible item and Show for a hidden one, but only when the item is not
        /// always visible, its Owner is a TreeViewModel and the chosen command's CanExecute accepts
        /// this item; in every other case the command is null.
        /// </summary>
        void UpdateShowHideObjectCommand()
        {
            ICommand showHideObjectCommand = null;

            if (!ObjectIsVisibleAlways && (Owner is TreeViewModel))
            {
                if (ObjectIsVisible)
                {
                    showHideObjectCommand = HideCommand.Instance.CanExecute(this) ? HideCommand.Instance : null;
                }
                else
                {
                    showHideObjectCommand = ShowCommand.Instance.CanExecute(this) ? ShowCommand.Instance : null;
                }
            }
         
            // Notifies only when the chosen command instance differs from the current one.
            if (_showHideObjectCommand != showHideObjectCommand)
            {
                _showHideObjectCommand = showHideObjectCommand;
                NotifyPropertyChanged(nameof(ShowHideObjectCommand));
            }
        }

        #endregion

        #region Protected methods

        // internal overriden methods

        protected override void UpdateImageOverride()
        {
            // The icon is dimmed for hidden or displayed-as-suppressed items, using the effective
            // visibility that ObjectIsVisibleAlways can override.
            bool dimmed = !ObjectIsVisible || DisplayAsSuppressed;
            Image = Images.GetImage(ImageIndex, dimmed);
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();
            // The show/hide command is re-evaluated after the base refresh, against the updated
            // state.
            UpdateShowHideObjectCommand();
        }

        /// <summary>
        /// Sets the anchor overlay only for documents, parts, coordinate-system objects and, at
        /// assembly level, planar or 3D sketches; other item types keep their current
        /// OverlayImageIndex. A fixed object gets the unlocked anchor when it can be unfixed and
        /// the locked one otherwise, and an unfixed object gets no overlay.
        /// </summary>
        void UpdateOverlayImageIndex()
        {
            bool showOverlayImage = false;
            if (this is PlanarSketchTreeItemViewModel || this is Sketch3dTreeItemViewModel)
            {
                showOverlayImage = IsAtAssemblyLevel;
            }
            else
            {
                showOverlayImage = false;
            }

            if (showOverlayImage
                || this is DocumentTreeItemViewModel
                || this is PartTreeItemViewModel || this is CoordSysObjectTreeItemViewModel)
            {
                if (ObjectIsFixed)
                {
                    OverlayImageIndex = ObjectCanBeUnfixed ? ImageIndex.TI_AnchorUnlocked : ImageIndex.TI_AnchorLocked;
                }
                else
                {
                    OverlayImageIndex = ImageIndex.None;
                }
            }
        }
        #endregion

        #region Virtual methods

        /// <summary>
        /// Empty defaults: items with nothing to highlight inherit these no-ops, which the
        /// IsSelected setter calls on every selection change.
        /// </summary>
        public virtual void HighlightObject() { }

        public virtual void UnhighlightObject() { }

        #endregion
    }

    /// <summary>
    /// Tree item class that represents path of a loft feature.
    /// </summary>
    public class LoftPathTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        #region Properties and attributes

        public LoftPathTreeItemViewModel()
        {
            // Leaf item with a fixed icon and localized name; it keeps no reference to the feature
            // and resolves it through Parent on each call.
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_ExtrudePath;
            Name = Resources.LoftPathTreeItemName;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets LoftFeature owning this tree item.
        /// </summary>
        public LoftFeature GetLoftFeature()
        {
            // Returns null when the parent is not a loft feature item or yields no LoftFeature,
            // and the highlight methods then do nothing.
            return (Parent as LoftFeatureTreeItemViewModel)?.GetObjectOfType<LoftFeature>();
        }

        public override void HighlightObject()
        {
            LoftFeature loftFeature = GetLoftFeature();

            if (loftFeature != null)
            {
                loftFeature.HighlightPath();
            }
        }

        public override void UnhighlightObject()
        {
            LoftFeature loftFeature = GetLoftFeature();
            
            if(loftFeature != null)
            {
                loftFeature.UnhighlightPath();
            }
        }
        #endregion
    }

    /// <summary>
    /// Tree item class that represents loft section.
    /// </summary>
    public class LoftSectionTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        #region Properties and attributes

        /// <summary>
        /// The section index tells the parent loft which of its sections this item highlights.
        /// </summary>
        public LoftSectionTreeItemViewModel(int sectionIndex)
            : base()
        {
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_LoftSection;
            Name = Resources.LoftSectionTreeItemName;
            SectionIndex = sectionIndex;
        }

        /// <summary>
        /// Gets index of a section.
        /// </summary>
        public int SectionIndex { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets LoftFeature owning this tree item.
        /// </summary>
        public LoftFeature GetLoftFeature()
        {
            return (Parent as LoftFeatureTreeItemViewModel)?.GetObjectOfType<LoftFeature>();
        }

        public override void HighlightObject()
        {
            LoftFeature loftFeature = GetLoftFeature();

            if (loftFeature != null)
            {
                loftFeature.HighlightSection(SectionIndex);
            }
        }

        public override void UnhighlightObject()
        {
            LoftFeature loftFeature = GetLoftFeature();

            if (loftFeature != null)
            {
                // Section highlights are cleared together through UnhighlightSections, then each
                // other previously highlighted section is highlighted again. For example, with
                // sections 0, 2 and 3 highlighted and this item at index 2, all three are cleared
                // and 0 and 3 come back.
                List<int> prevList = loftFeature.GetHighlightedSectionIndices();
                // Remove drops only the first matching index and does nothing when this section
                // was not in the list.
                prevList.Remove(SectionIndex);

                loftFeature.UnhighlightSections();

                foreach (int index in prevList)
                {
                    loftFeature.HighlightSection(index);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Tree item class that represents loft guide rail.
    /// </summary>
    public class LoftGuideRailTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        #region Properties and attributes

        /// <summary>
        /// The guide rail index tells the parent loft which of its rails this item highlights.
        /// </summary>
        public LoftGuideRailTreeItemViewModel(int guideRailIndex)
            : base()
        {
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_LoftGuideRail;
            Name = Resources.LoftGuideRailTreeItemName;
            GuideRailIndex = guideRailIndex;
        }

        /// <summary>
        /// Gets index of a guide rail.
        /// </summary>
        public int GuideRailIndex { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets LoftFeature owning this tree item.
        /// </summary>
        public LoftFeature GetLoftFeature()
        {
            return (Parent as LoftFeatureTreeItemViewModel)?.GetObjectOfType<LoftFeature>();
        }

        public override void HighlightObject()
        {
            LoftFeature loftFeature = GetLoftFeature();

            if (loftFeature != null)
            {
                loftFeature.HighlightGuideRail(GuideRailIndex);
            }
        }

        public override void UnhighlightObject()
        {
            LoftFeature loftFeature = GetLoftFeature();

            if (loftFeature != null)
            {
                // Same rebuild as for loft sections. For example, with rails 1 and 4 highlighted
                // and this item at index 4, all rails are cleared and only rail 1 is highlighted
                // again.
                List<int> prevList = loftFeature.GetHighlightedGuideRailIndices();
                prevList.Remove(GuideRailIndex);

                loftFeature.UnhighlightGuideRails();

                foreach (int index in prevList)
                {
                    loftFeature.HighlightGuideRail(index);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Tree item class that represents occurrence in array feature.
    /// </summary>
    public class OccurrenceTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        #region Properties and attributes

        /// <summary>
        /// Private, so every occurrence is created with an array index; the public constructor
        /// chains here for the shared leaf setup.
        /// </summary>
        OccurrenceTreeItemViewModel()
            : base()
        {
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_Occurrence;
            Name = Resources.OccurrenceTreeItemName;
        }

        public OccurrenceTreeItemViewModel(ArrayElementIndex index)
        : this()
        {
            Index = index;
        }

        /// <summary>
        /// Two-part position of the occurrence in the array; the pair (0, 0) marks the first
        /// occurrence.
        /// </summary>
        public ArrayElementIndex Index { get; private set; }

        /// <summary>
        /// Gets a value indicating that this occurrence is first in array.
        /// </summary>
        public bool IsFirst => Index.Index1 == 0 && Index.Index2 == 0;

        #endregion

        #region Public methods

        /// <summary>
        /// Gets ArrayFeature owning this tree item.
        /// </summary>
        public ArrayFeature GetArrayFeature()
        {
            // Returns null when the parent is not an array feature item.
            return (Parent as ArrayFeatureTreeItemViewModel)?.GetObjectOfType<ArrayFeature>();
        }

        public override void HighlightObject()
        {
            // The first occurrence is highlighted through the items in the parent's source folder
            // rather than through HighlightElement.
            if (IsFirst)
            {
                HighlightFirst(true);
            }
            else
            {
                ArrayFeature arrFeature = GetArrayFeature();

                if (arrFeature != null)
                {
                    arrFeature.HighlightElement(Index);
                }
            }

        }

        public override void UnhighlightObject()
        {
            if (IsFirst)
            {
                HighlightFirst(false);
            }
            else
            {
                ArrayFeature arrayFeature = GetArrayFeature();

                if (arrayFeature != null)
                {
                    // Element highlights are cleared together and re-applied for every other
                    // highlighted element, as with loft sections. For example, elements (1,0) and
                    // (2,0) highlighted, with this item at (2,0), leaves only (1,0) highlighted.
                    List<ArrayElementIndex> prevList = arrayFeature.GetHighlightedElementsIndices();
                    prevList.Remove(Index);

                    arrayFeature.UnhighlightAllElements();

                    foreach (ArrayElementIndex elemIndex in prevList)
                    {
                        arrayFeature.HighlightElement(elemIndex);
                    }
                }
            }
        }
        #endregion

        #region Protected methods

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            ArrayFeature arrayFeature = GetArrayFeature();
            if (arrayFeature != null)
            {
                // Unsuppressing an occurrence is flagged as unsafe while the whole array is
                // suppressed.
                ObjectCanBeSafelyUnsuppressed = !arrayFeature.IsSuppressed;

                // A suppressed array suppresses every occurrence. Otherwise the first occurrence
                // is never suppressed and the others follow the feature's per-element flag.
                if (arrayFeature.IsSuppressed)
                {
                    ObjectIsSuppressed = true;
                }
                else
                {
                    if (IsFirst)
                    {
                        ObjectIsSuppressed = false;
                    }
                    else
                    {
                        ObjectIsSuppressed = arrayFeature.IsElementSuppressed(Index);
                    }
                }
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Does nothing unless this is the first occurrence and the parent is an array feature
        /// item. Highlighting passes to every virtual or object item in the source folder; when
        /// unhighlighting, items that are still selected keep their highlight.
        /// </summary>
        void HighlightFirst(bool highlight)
        {
            if (IsFirst)
            {
                ArrayFeatureTreeItemViewModel arrVM = Parent as ArrayFeatureTreeItemViewModel;

                if (arrVM != null)
                {
                    foreach (TreeItemViewModel item in arrVM.SourceItemsFolder.Items)
                    {
                        if (item is VirtualObjectTreeItemViewModel)
                        {
                            VirtualObjectTreeItemViewModel objTreeItem = (VirtualObjectTreeItemViewModel)item;

                            if (highlight)
                            {
                                objTreeItem.HighlightObject();
                            }
                            else
                            {
                                if (!objTreeItem.IsSelected)
                                {
                                    objTreeItem.UnhighlightObject();
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Tree item class that represents assembly scheme in history tree.
    /// </summary>
    public class AssemblySchemeTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        #region Properties and attributes

        /// <summary>
        /// Handle of the scheme in the animation manager. The three property items below are
        /// created once and added as children on the first refresh that allows children.
        /// </summary>
        long _assemblySchemeHandle;
        PropertyTreeItemViewModel _activityPropertyItem;
        PropertyTreeItemViewModel _positionPropertyItem;
        PropertyTreeItemViewModel _trajectoriesVisibilityPropertyItem;

        /// <summary>
        /// Initializes tree item for given assembly scheme.
        /// </summary>
        public AssemblySchemeTreeItemViewModel(long handle)
            : base()
        {
            ImageIndex = ImageIndex.TI_AsmScheme;
            _assemblySchemeHandle = handle;

            // create children property tree items

            List<IComparable> vals = new List<IComparable>() { "No", "Yes" };

            // One value list serves both check-box properties. All three items commit through
            // CommitPropertyValue, which tells them apart by reference.
            _activityPropertyItem = new PropertyTreeItemViewModel(typeof(bool), PropertyControlType.CheckBox, vals, null, CommitPropertyValue)
            {
                Name = Resources.PropTreeItemName_Active
            };

            // Formats the position in seconds through the animation manager's time conversion,
            // falls back to the plain number when the conversion fails, and shows an empty string
            // for null.
            var dispFormatter = new Func<object, string>(val =>
            {
                if (val == null)
                {
                    return String.Empty;
                }
                else
                {
                    string s = null;
                    return (PeldeNorManager.ConvertSecondsToString((double)val, out s)).IsSuccess() ? s : val.ToString();
                }
            });

            // Slider-style text box for the timeline position; its range is set on each state
            // refresh.
            _positionPropertyItem = new PropertyTreeItemViewModel(
                typeof(double),
                PropertyControlType.TextBoxSlide,
                null,
                dispFormatter,
                CommitPropertyValue)
            {
                Name = Resources.PropTreeItemName_Position
            };

            _trajectoriesVisibilityPropertyItem = new PropertyTreeItemViewModel(typeof(bool), PropertyControlType.CheckBox, vals, null, CommitPropertyValue)
            {
                Name = Resources.PropTreeItemName_ShowTrajectories
            };
        }

        /// <summary>
        /// Gets handle of the assembly scheme represented by this tree item.
        /// </summary>
        public long AssemblySchemeHandle => _assemblySchemeHandle;

        #endregion

        #region Protected methods

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            // get animation manager 

            PeldeNorManager animationManager = GetAnimationManager();

            // Without an animation manager the item keeps its previous name, state and children.
            if (animationManager == null)
                return;

            // get scheme info

            long schemeHandle = AssemblySchemeHandle;

            string name = null;
            // The name is replaced only when the manager reports success; otherwise the old name
            // stays.
            if (animationManager.GetName(AssemblySchemeHandle, out name) == hresult.s_Ok)
            {
                Name = name;
            }

            bool isProxy = false;
            // Proxy schemes become read-only, and read-only schemes get no child property items.
            if (animationManager.IsProxy(schemeHandle, out isProxy) == hresult.s_Ok)
            {
                IsReadOnly = isProxy;
            }
            CanHaveItems = !IsReadOnly;

            // update properties

            if (CanHaveItems)
            {
                var items = Items;
                // Children are added only while the collection is empty, so repeated refreshes do
                // not duplicate them.
                if (items.IsEmpty)
                {
                    // fill items

                    items.Add(_activityPropertyItem);
                    items.Add(_positionPropertyItem);
                    items.Add(_trajectoriesVisibilityPropertyItem);
                }

                // activity

                bool isActive = false;

                long activeSchemeHandle = 0;
                // The scheme counts as active only when its handle equals the active scheme
                // handle; if the query fails it is shown as inactive.
                if (animationManager.GetActiveAssemblyScheme(out activeSchemeHandle) == hresult.s_Ok)
                {
                    isActive = (schemeHandle == activeSchemeHandle);
                }

                _activityPropertyItem.PropertyValue = isActive;


                // position

                double timelinePosition = 0;
                double timelineDuration = 0;
                animationManager.GetTimelineInfo(schemeHandle, out timelinePosition, out timelineDuration);

                _positionPropertyItem.PropertyValue = timelinePosition;
                // The slider range runs from 0 to the timeline duration, for example 0 to 12.5 for
                // a 12.5-second timeline.
                _positionPropertyItem.PropertyMinValue = 0.0;
                _positionPropertyItem.PropertyMaxValue = timelineDuration;

                // trajectory visibility

                bool trajectoriesVisible = false;
                animationManager.GetIsTrajectoryEnabled(schemeHandle, out trajectoriesVisible);
                _trajectoriesVisibilityPropertyItem.PropertyValue = trajectoriesVisible;

                // Trajectory visibility can be edited only on the active scheme.
                _trajectoriesVisibilityPropertyItem.IsReadOnly = !isActive;
            }
        }

        /// <summary>
        /// Callback for all three property items. Null items or values are ignored, and a value
        /// that compares equal to the current one returns before any manager call, for example
        /// committing 2.5 while the position already holds 2.5.
        /// </summary>
        void CommitPropertyValue(PropertyTreeItemViewModel propertyItem, IComparable value)
        {
            if (propertyItem == null || value == null)
                return;

            var prevValue = propertyItem.PropertyValue;
            if (prevValue != null && prevValue.CompareTo(value) == 0)
            {
                // no real change

                return;
            }

            PeldeNorManager animationManager = GetAnimationManager();

            if (animationManager == null)
                return;

            // Dispatches by reference to the item that raised the commit. Each branch also checks
            // the value's type, so a value of another type leads to no call.
            if (propertyItem == _activityPropertyItem)
            {
                if (value is bool)
                {
                    if ((bool)value)
                    {
                        History3dService.ActivateAssemblyScheme(animationManager, AssemblySchemeHandle, true);
                    }
                    else
                    {
                        // Deactivation is called with the manager alone, without this scheme's
                        // handle.
                        History3dService.DeactivateAssemblyScheme(animationManager);
                    }
                }
            }
            else if (propertyItem == _positionPropertyItem)
            {
                if (value is double)
                {
                    History3dService.SetAssemblySchemeTimelinePosition(animationManager, AssemblySchemeHandle, (double)value, true);
                }
            }
            else if (propertyItem == _trajectoriesVisibilityPropertyItem)
            {
                if (value is bool)
                {
                    History3dService.SetAssemblySchemeTrajectoryEnabled(animationManager, AssemblySchemeHandle, (bool)value, true);
                }
            }
        }
        #endregion
    }
    #endregion

    #region Object tree items

    public abstract class ObjectTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        #region Properties and attributes

        public const string HideCountPropertyName = "HideCount";

        bool _statusIsNotOk;
        bool _hasStatusInfo;
        /// <summary>
        /// Element 0 is the primary id returned by ObjectId; both constructors leave the array
        /// non-null.
        /// </summary>
        private McObjectId[] _objectIds;

        protected ObjectTreeItemViewModel(McObjectId objectId)
        {
            _objectIds = new McObjectId[1] { objectId };
        }

        protected ObjectTreeItemViewModel(McObjectId[] objectIds)
        {
            // Duplicate ids collapse into one entry. A null array is replaced by a single null id,
            // so ObjectId still has an element to read.
            if (objectIds != null)
            {
                _objectIds = new HashSet<McObjectId>(objectIds).ToArray();
            }
            else
            {
                _objectIds = new McObjectId[1] { McObjectId.Null };
            }
        }

        #region State attributes

        public bool StatusIsNotOk
        {
            get => _statusIsNotOk;
            protected set
            {
                if (_statusIsNotOk != value)
                {
                    _statusIsNotOk = value;
                    NotifyPropertyChanged(nameof(StatusIsNotOk));

                    // The status affects which context commands apply, so the command list is
                    // flagged for rebuilding.
                    SetNeedUpdateContextCommands();
                }
            }
        }

        public bool HasStatusInfo
        {
            get => _hasStatusInfo;
            protected set
            {
                if (_hasStatusInfo != value)
                {
                    _hasStatusInfo = value;
                    NotifyPropertyChanged(nameof(HasStatusInfo));

                    // Like StatusIsNotOk, a change here flags the context commands for rebuilding.
                    SetNeedUpdateContextCommands();
                }
            }
        }
        #endregion

        public override bool IsSelected
        {
            get => base.IsSelected;
            set
            {
                // When no selection is in progress, the change is attributed to the tree for the
                // length of this setter and reset afterwards. A selection already attributed to
                // another source keeps that source.
                bool clearTreeItemSelectionSource = false;

                if (SelectionSource == SelectionSource.None)
                {
                    SelectionSource = SelectionSource.Tree;
                    clearTreeItemSelectionSource = true;
                }

                // The base setter runs the highlight logic of VirtualObjectTreeItemViewModel.
                base.IsSelected = value;     // For multiSelection mode

                // Only tree-originated changes are pushed to the drawing selection set, so a
                // selection arriving from elsewhere is not echoed back. Selecting adds the object
                // only if it is a block reference, while deselecting removes any object.
                if (SelectionSource == SelectionSource.Tree)
                {
                    if (IsSelected)
                    {
                        if (ObjectId.IdentifiesObjectOfType<McBlockRef>())
                            McObjectManager.SelectionSet.AddToSelection(ObjectId);
                    }
                    else
                    {
                        McObjectManager.SelectionSet.RemoveFromSelection(ObjectId);
                    }
                }

                if (clearTreeItemSelectionSource)
                {
                    SelectionSource = SelectionSource.None;
                }
            }
        }

        public McObjectId ObjectId
        {
            // The primary id; after a null array was passed to the constructor this is
            // McObjectId.Null.
            get => _objectIds[0];
        }

        /// <summary>
        /// Gets array of object ids related with this item.
        /// </summary>
        /// <remarks>It may be used to support of virtual fetures, virtual datums, one instance dimension etc.
        /// which represent multiple MCAD objects in one model tree item</remarks>
        public McObjectId[] ObjectIds
        {
            get => _objectIds;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds the id path from the outermost block-reference owner down to this object, walking
        /// Owner while it is a block reference. For example, object X owned by block reference B1,
        /// itself owned by block reference B2, gives [B2, B1, X]; the first owner that is not a
        /// block reference ends the walk.
        /// </summary>
        public McObjectComplexId GetObjectComplexId()
        {
            var ids = new List<McObjectId>();
            ids.Add(this.ObjectId);

            var cur = this.Owner;

            while (cur != null && cur.ObjectIsBlockReference)
            {
                // For items in a public constraints folder the condition holds on every pass, so
                // all block-reference owners are skipped and the path holds only the item's own
                // id.
                if (this is ConstraintTreeItemViewModel && ((Parent as ConstraintsFolderTreeItemViewModel)?.IsPublic ?? false))
                {
                    cur = cur.Owner; // for public constaints do not use part instance (because it creates a new constaint on each variable changing)
                    continue;
                }
                ids.Insert(0, cur.ObjectId);
                cur = cur.Owner;
            }
            return new McObjectComplexId(ids);
        }

        public T GetObjectOfType<T>() where T : McObject
        {
            return ObjectId.GetObjectOfType<T>();
        }

        public bool IsObjectOfType<T>() where T : McObject
        {
            return ObjectId.IdentifiesObjectOfType<T>();
        }

        /// <summary>
        /// Highlights graphic representation of object represented by this tree item.
        /// </summary>
        public override void HighlightObject()
        {
            // Highlights only ids that resolve to McDbEntity; other ids do nothing.
            var dbEnt = this.GetObjectOfType<McDbEntity>();

            if (dbEnt != null)
            {
                dbEnt.Highlight(true);
            }
        }

        /// <summary>
        /// Removes highlighting from graphic representation of object represented by this tree item.
        /// </summary>
        public override void UnhighlightObject()
        {
            var dbEnt = this.GetObjectOfType<McDbEntity>();

            if (dbEnt != null)
            {
                dbEnt.Highlight(false);
            }
        }

        public override void UseForInput()
        {
            // The same four-argument CustomInput call serves as the test in
            // IsUsefulForInputOverride; the follow-up three-argument call is made only when it
            // returns true.
            var id = GetObjectComplexId();
            if (InputJig.CustomInput(McObjectId.Null, id, false, true))
            {
                InputJig.CustomInput(McObjectId.Null, true, true);
            }
        }

        #endregion

        #region Protected methods

        // internal overriden methods

        protected override bool IsUsefulForInputOverride()
        {
            var id = GetObjectComplexId();
            return InputJig.CustomInput(McObjectId.Null, id, false, true);
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            McDbEntity dbEnt = this.GetObjectOfType<McDbEntity>();

            // Inside a boolean feature, an entity with a parent is treated as always visible,
            // which removes its show/hide command and keeps its icon from being dimmed for being
            // hidden.
            if (IsInBooleanFeature)
            {
                ObjectIsVisibleAlways = dbEnt != null && !dbEnt.ParentId.IsNull;
            }

            if (dbEnt != null)
            {
                // Any positive Visibility counts as visible; an id that does not resolve leaves
                // the flag unchanged.
                ObjectIsVisible = dbEnt.Visibility > 0;
            }
        }

        protected override List<ICommand> CreateContextCommandsOverride()
        {
            // An object hosted in a different document than its owner's, when the owner is not a
            // block reference, offers only the show-in-document command, or no command when that
            // command does not support this item. Everything else uses the base commands.
            if (Owner != null && !Owner.ObjectIsBlockReference)
            {
                McObjectId ownerHostDocId = ObjectId.IdHostDoc;
                if (!ownerHostDocId.IsNull && ownerHostDocId != Owner.DocumentId)
                {
                    List<ICommand> commands = new List<ICommand>();

                    if (ShowInDocumentCommand.Instance.SupportedByItem(this))
                    {
                        commands.Add(ShowInDocumentCommand.Instance);
                    }
                    return commands;
                }
            }

            return base.CreateContextCommandsOverride();
        }

        protected override void OnOwnerChanging(DocumentTreeItemViewModel newOwner)
        {
            base.OnOwnerChanging(newOwner);

            // Items with a null id are never registered with any owner; Owner here is still the
            // previous owner.
            if (ObjectId.IsNull)
            {
                return;
            }

            // An item is unregistered from its old owner, if any, and registered with the new
            // owner, if any.
            if (Owner != null)
            {
                Owner.ForgetObjectItem(this);
            }

            if (newOwner != null)
            {
                newOwner.RememberObjectItem(this);

                McDbObject dbObj = this.GetObjectOfType<McDbObject>();

                if (dbObj != null)
                {
                    // initialize read-only status of this tree item

                    if (newOwner.Tree is TreeViewModel treeVM)
                    {
                        // An object from a different document than the tree's is read-only. Views
                        // are relaxed: they stay editable when both documents share the same top
                        // host document.
                        bool isReadOnly = dbObj.DocumentID != treeVM.DocumentId;

                        if (this is ViewTreeItemViewModel)
                        {
                            isReadOnly &= (dbObj.DocumentID.IdHostTopDoc
                                    != treeVM.DocumentId.IdHostTopDoc);
                        }

                        // IsReadOnly is set only when the object resolves and the new owner's tree
                        // is a TreeViewModel; otherwise it keeps its previous value.
                        IsReadOnly = isReadOnly;
                    }
                }
            }
        }


        #endregion
    }

    /// <summary>
    /// Tree item class that represents sweep path feature.
    /// </summary>
    public class SweepPathTreeItemViewModel : ObjectTreeItemViewModel
    {
        /// <summary>
        /// Initializes tree item for path consisting of given entities.
        /// </summary>
        public SweepPathTreeItemViewModel(McObjectId[] objectIds)
            : base(objectIds)
        {
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_ExtrudePath;
            // Builds the display name at once, so the item is named before its first state
            // refresh.
            UpdateObjectPath();
        }

        /// <summary>
        /// Alias of ObjectIds: the entities that make up the path.
        /// </summary>
        public McObjectId[] GeometryIds => ObjectIds;

        /// <summary>
        /// Set to true by UpdateObjectPath when the single path object is a planar sketch.
        /// </summary>
        public bool PathIsPlanarSketch { get; private set; }

        public bool SketchIsInEditMode { get; private set; }

        public ExtrudeAlongPathFeature GetSweepFeature()
        {
            // Returns null unless the parent is a sweep feature item, in which case the highlight
            // methods do nothing.
            if (this.Parent is SweepFeatureTreeItemViewModel)
            {
                return (this.Parent as SweepFeatureTreeItemViewModel).GetObjectOfType<ExtrudeAlongPathFeature>();
            }
            return null;
        }

        public override void HighlightObject()
        {
            ExtrudeAlongPathFeature feature = GetSweepFeature();

            if (feature != null)
            {
                feature.HighlightPath();
            }
        }

        public override void UnhighlightObject()
        {
            ExtrudeAlongPathFeature feature = GetSweepFeature();

            if (feature != null)
            {
                feature.UnhighlightPath();
            }
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            // The path counts as visible when at least one of its entities resolves with positive
            // Visibility. This replaces the visibility the base derived from the first id alone.
            bool isVisible = false;

            if (GeometryIds != null)
            {
                foreach (var id in GeometryIds)
                {
                    var ent = id.GetObjectOfType<McDbEntity>();

                    if (ent != null)
                    {
                        if (ent.Visibility > 0)
                        {
                            isVisible = true;
                            break;
                        }
                    }
                }
                // The name and sketch-derived state are rebuilt on each refresh so they follow the
                // current objects.
                UpdateObjectPath();
            }
            ObjectIsVisible = isVisible;
        }

        void UpdateObjectPath()
        {
            string pathNamePart = null;

            // Only a single-object path gets a detail in its name; a multi-object path shows the
            // plain resource text.
            if (GeometryIds.Length == 1)
            {
                // A sub-entity of a history item is named after that item, prefixed with the edge
                // text and a comma when the parent is a solid. Concatenating onto the null start
                // behaves like concatenating onto an empty string.
                if (this.ObjectId.IsSubEntity)
                {
                    var parentId = this.ObjectId.GetParentId();
                    if (parentId.IdentifiesObjectOfType<HistoryItem>())
                    {
                        if (parentId.IdentifiesObjectOfType<Mc3dSolid>())
                            pathNamePart += Resources.Edge + ", ";

                        HistoryItem parent = parentId.GetObjectOfType<HistoryItem>();
                        if (parent != null)
                            pathNamePart += parent.Name;
                    }
                }
                else
                {
                    var obj = this.ObjectId.GetObject();
                    if (obj is PlanarSketch)
                    {
                        var ps = (PlanarSketch)obj;

                        // A planar sketch path copies the sketch's suppression, fixed and
                        // edit-mode state onto this item and takes the sketch name as the detail.
                        PathIsPlanarSketch = true;
                        ObjectCanBeSafelyUnsuppressed = ps.IsSuppressed;
                        ObjectIsSuppressed = ps.IsSuppressed;
                        ObjectCanBeUnfixed = ps.CanBeUnfixed;
                        ObjectIsFixed = ps.IsFixed;
                        SketchIsInEditMode = ps.IsInEditMode;
                        pathNamePart = ps.Name;
                    }
                    else if (obj != null)
                    {
                        // Any other resolved object is described by its class name.
                        pathNamePart = McObjectManager.GetClassName(obj.ClassID);
                    }
                }
            }

            string valueToSet = Resources.PathTreeItemName;

            if (pathNamePart != null)
            {
                // The detail is appended in parentheses after the path text, for example the path
                // text followed by " (" + detail + ")".
                valueToSet += " (" + pathNamePart + ")";
            }

            Name = valueToSet;
        }
    }
    #endregion
}
