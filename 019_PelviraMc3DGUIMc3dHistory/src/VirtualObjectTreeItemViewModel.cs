/*
 * The base class for tree items that stand for objects shown in the 3D view. It holds their fixed,
 * suppressed and visibility flags, and each setter acts only on a real change, raises
 * notifications and refreshes whatever depends on that flag: icon, overlay icon or show/hide
 * command. Selecting an item highlights its object and deselecting unhighlights it. For object
 * items, the highlight is kept while another tree item with the same object id is still selected.
 * HighlightObject and UnhighlightObject do nothing here and are meant for derived types.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Wpf.ViewModels.Commands;
using System.Windows.Input;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Base view model for visible (in front-end) objects.
    /// </summary>
    public abstract class VirtualObjectTreeItemViewModel : TreeItemViewModel
    {
        /// <summary>
        /// Defaults describe a visible, unfixed, unsuppressed object that may be unfixed and safely
        /// unsuppressed.
        /// </summary>
        private bool _objectCanBeSafelyUnsuppressed = true;
        private bool _objectCanBeUnfixed = true;
        private bool _objectIsFixed = false;
        private bool _objectIsSuppressed = false;
        private bool _objectIsVisible = true;
        private bool _objectIsVisibleAlways = false;
        private bool _displayAsSuppressed = false;
        /// <summary>
        /// Null whenever no show or hide command applies; only UpdateShowHideObjectCommand replaces
        /// it.
        /// </summary>
        private ICommand _showHideObjectCommand = null;

        protected VirtualObjectTreeItemViewModel() { }

        public override bool IsSelected
        {
            get => base.IsSelected;
            set
            {
                // Assigning the current value does nothing, so highlighting and unhighlighting run
                // once per actual change.
                if (base.IsSelected != value)
                {
                    base.IsSelected = value;

                    if (base.IsSelected)
                        HighlightObject();
                    else
                    {
                        if (this is ObjectTreeItemViewModel)
                        {
                            TreeViewModel treeView = Tree as TreeViewModel;
                            if (treeView != null)
                            {
                                // This item is already deselected at this point, so the loop asks
                                // whether any other item for the same object id is still selected.
                                // It stops at the first selected one and leaves the highlight in
                                // place.
                                var items = treeView.RecallObjectItems(((ObjectTreeItemViewModel)this).ObjectId);

                                bool bA = true;
                                foreach (var o in items)
                                {
                                    bA = !o.IsSelected;
                                    if (!bA)
                                        break;
                                }

                                if (bA)
                                    UnhighlightObject();
                            }
                        }
                        else
                            UnhighlightObject();
                    }
                }
            }
        }

        /// <summary>
        /// A change only raises a notification; the icon is not refreshed.
        /// </summary>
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
        /// Can this fixed object be unfixed?
        /// Should set ObjectIsFixed before setting this property.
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

                    // The anchor overlay depends on both this flag and ObjectIsFixed, so either
                    // setter recomputes it.
                    UpdateOverlayImageIndex();
                }
            }
        }

        /// <summary>
        /// Is this object fixed?
        /// </summary>
        public bool ObjectIsFixed
        {
            get => _objectIsFixed;
            protected set
            {
                if (_objectIsFixed != value)
                {
                    _objectIsFixed = value;
                    NotifyPropertyChanged(nameof(ObjectIsFixed));

                    UpdateOverlayImageIndex();
                }
            }
        }

        /// <summary>
        /// Is this object suppressed?
        /// </summary>
        public bool ObjectIsSuppressed
        {
            get => _objectIsSuppressed;
            protected set
            {
                if (_objectIsSuppressed != value)
                {
                    // The combined value is captured before the change because DisplayAsSuppressed
                    // includes this flag. For example, if display-as-suppressed is already set,
                    // suppressing the object leaves the combined value true and raises no extra
                    // notification.
                    bool displayAsSupBefore = DisplayAsSuppressed;

                    _objectIsSuppressed = value;
                    NotifyPropertyChanged(nameof(ObjectIsSuppressed));

                    if (displayAsSupBefore != DisplayAsSuppressed)
                    {
                        NotifyPropertyChanged(nameof(DisplayAsSuppressed));
                    }

                    UpdateImageOverride();
                    UpdateShowHideObjectCommand();
                }
            }
        }

        /// <summary>
        /// Is this object visible?
        /// </summary>
        public bool ObjectIsVisible
        {
            get
            {
                // The effective visibility is true whenever the object is always visible, whatever
                // the stored flag says.
                return _objectIsVisibleAlways || _objectIsVisible;
            }
            protected set
            {
                if (_objectIsVisible != value)
                {
                    _objectIsVisible = value;

                    // While always visible, the effective value cannot change, so no notification
                    // is raised; the icon and command are still refreshed.
                    if (!_objectIsVisibleAlways)
                    {
                        NotifyPropertyChanged(nameof(ObjectIsVisible));
                    }

                    UpdateImageOverride();
                    UpdateShowHideObjectCommand();
                }
            }
        }

        /// <summary>
        /// Is this object displayed regardless of current global visibility?
        /// </summary>
        public bool ObjectIsVisibleAlways
        {
            get => _objectIsVisibleAlways;
            set
            {
                if (_objectIsVisibleAlways != value)
                {
                    _objectIsVisibleAlways = value;
                    NotifyPropertyChanged(nameof(ObjectIsVisibleAlways));

                    // Effective visibility flips only when the stored flag is false. For example,
                    // making a hidden object always visible turns ObjectIsVisible from false to
                    // true.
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
        /// Should this object be represented as if it were suppressed? (Some of its children are suppressed.)
        /// </summary>
        public virtual bool DisplayAsSuppressed
        {
            // True if either the display flag or the object's own suppressed flag is set.
            get => _displayAsSuppressed || _objectIsSuppressed;
            protected set
            {
                if (_displayAsSuppressed != value)
                {
                    // Example: on a suppressed object, toggling this flag leaves the combined
                    // value true, so there is no notification and no icon update.
                    bool before = DisplayAsSuppressed;

                    _displayAsSuppressed = value;

                    if (before != DisplayAsSuppressed)
                    {
                        NotifyPropertyChanged(nameof(DisplayAsSuppressed));

                        UpdateImageOverride();
                    }
                }
            }
        }

        #region Visibility on and off

        public ICommand ShowHideObjectCommand
        {
            get { return _showHideObjectCommand; }
        }

        /// <summary>
        /// Обновление кнопок Скрыть-Показать
        /// </summary>
        private void UpdateShowHideObjectCommand()
        {
            ICommand oldCmd = _showHideObjectCommand;

            ICommand newCmd = null;
            // Always-visible objects get no command. Otherwise only items owned by a TreeViewModel
            // get Hide when visible or Show when hidden, and get null when that command's
            // CanExecute refuses this item.
            if (!ObjectIsVisibleAlways)
            {
                if (Owner is TreeViewModel)
                {
                    if (ObjectIsVisible)
                        newCmd = HideCommand.Instance.CanExecute(this) ? HideCommand.Instance : null;
                    else
                        newCmd = ShowCommand.Instance.CanExecute(this) ? ShowCommand.Instance : null;
                }
            }

            // Compared by reference; a notification is raised only when a different command
            // instance, or null, replaces the old one.
            if (oldCmd != newCmd)
            {
                _showHideObjectCommand = newCmd;
                NotifyPropertyChanged(nameof(ShowHideObjectCommand));
            }
        }
        #endregion

        public virtual void HighlightObject()
        {
        }

        public virtual void UnhighlightObject()
        {
        }

        protected override void UpdateImageOverride()
        {
            // Hidden or suppressed items draw the grayed-out image at the same index.
            Image = Images.GetImage(ImageIndex, !ObjectIsVisible || DisplayAsSuppressed);
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            // The flag setters re-evaluate the command only when a flag changes; a state refresh
            // re-evaluates it even when no flag did.
            UpdateShowHideObjectCommand();
        }

        /// <summary>
        /// The overlay is managed only for assembly-level planar sketches and for document, part
        /// and CoordSysObjectTreeItemViewModel items; other types keep their overlay untouched. A
        /// fixed object gets the unlocked anchor when it can be unfixed and the locked anchor
        /// otherwise. An unfixed object gets no overlay.
        /// </summary>
        private void UpdateOverlayImageIndex()
        {
            bool bPlaneSketch = false;

            if (this is PlanarSketchTreeItemViewModel)
                bPlaneSketch = ((PlanarSketchTreeItemViewModel)this).IsAtAssemblyLevel;// эскиз в сборке

            if (bPlaneSketch || this is DocumentTreeItemViewModel || this is PartTreeItemViewModel || this is CoordSysObjectTreeItemViewModel)
            {
                if (ObjectIsFixed)
                    OverlayImageIndex = ObjectCanBeUnfixed ? ImageIndex.TI_AnchorUnlocked : ImageIndex.TI_AnchorLocked;
                else
                    OverlayImageIndex = ImageIndex.None;
            }
        }
    }
}
