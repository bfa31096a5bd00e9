/*
 * Acts as the view model for one animated object in the animation tree. It keeps one collection of
 * per-property view models and exposes two sorted, filtered views of it: one for properties
 * included in the current animation and one for the rest. Selection and expansion are not stored
 * here. They are read from and written to the object wrap, which is fetched by handle through the
 * dialog's object manager and keyed by the dialog's selected animation data. ReadDataFromObject is
 * the refresh path: it syncs the property collection with the wrap, recomputes the name and flags,
 * and raises notifications. Commands act on all properties at once and then push one undo/redo
 * state on the dialog, while the camera handle can't be removed and gets no show-on-drawing entry.
 */
using PeldeNor.AnimationApp;
using PeldeNor.AnimationCore;
using PeldeNor.Resources;
using PeldeNor.wpfUI.Models;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;

namespace PeldeNor.wpfUI.ViewModels
{
    //--------------------------------------
    public class AnimationObject_ViewModel : AnimationTreeNodeViewModel
    {
        //--------------------------------------
        public AnimationObject_ViewModel(AnimationDialog_ViewModel dialogVM, long objectHandle) : base()
        {
            // These must be stored first, because ObjectWrap and CurrentAnimationData, which every
            // later step here uses, resolve through the dialog and the handle.
            m_DialogVM = dialogVM;
            m_ObjectHandle = objectHandle;

            // Reads m_ObjectHandle set just above; for the camera handle this clears the flag, so
            // the delete command created below starts disabled through its can-execute callback.
            Update_CanBeRemovedFromAnimation();

            //--- collection view for nonanimated props
            m_NonAnimatedPropsCollView = new ListCollectionView(m_PropertiesColl);
            if (m_NonAnimatedPropsCollView != null)
            {
                // Both views wrap the same m_PropertiesColl and differ only in their filters,
                // which are exact complements for property view models, so each property shows in
                // exactly one list, sorted by name.
                m_NonAnimatedPropsCollView.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
                m_NonAnimatedPropsCollView.Filter = Filter_NotInclInAnimation;
            }
            m_AnimatedPropsCollView = new ListCollectionView(m_PropertiesColl);
            if (m_AnimatedPropsCollView != null)
            {
                m_AnimatedPropsCollView.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
                m_AnimatedPropsCollView.Filter = Filter_InclInAnimation;
            }
            //--- commands
            m_DeleteObjectCommand = new UICommand(Strings.DeleteObjectFromAnimation, new ExecuteCallback(DeleteObject_CommandExecute), new CanExecuteCallback(DeleteObject_CanExecuteCallback));
            // The delete command is gated by DeleteObject_CanExecuteCallback, so its enabled state
            // follows CanBeRemovedFromAnimation.
            m_DeleteObjectCommand.Description = Strings.DeleteObjectFromAnimation;
            m_DeleteObjectCommand.EnabledImage = ImageCache.RedMinus_16x16;
            m_DeleteObjectCommand.DisabledImage = ImageCache.RedMinus_16x16;

            // The add command gets no can-execute callback here, unlike the delete command above.
            m_AddObjectCommand = new UICommand(Strings.AddObjectToAnimation, new ExecuteCallback(AddObject_CommandExecute), null);
            m_AddObjectCommand.Description = Strings.AddObjectToAnimation;
            m_AddObjectCommand.EnabledImage = ImageCache.Plus_16x16;
            m_AddObjectCommand.DisabledImage = ImageCache.Plus_16x16;
            //--- context menu
            if (AnimationUtils.CameraHandle != objectHandle)
            {
                // Only non-camera objects get this entry, so the camera's context menu list stays
                // empty in this constructor.
                UICommand cmdShowObjectOnDrawing = new UICommand(Strings.ShowOnTheDrawing, new ExecuteCallback(ShowObjectOnDrawing_CommandExecute), null);
                m_ContextMenu_CommandsList.Add(cmdShowObjectOnDrawing);
            }
            // m_IgnorePropertyTracksCommand is still null here, so this creates it; because
            // m_bIgnoreAllTracksInAnimation starts false, it gets the plain eye icon and the
            // "ignore" description.
            Update_IgnorePropertyTracksCommand();
            //--- view attributes
            bool bUpdateParentCollection = false;
            // Performs the initial fill of properties, name and flags; the out flag only matters
            // to callers refreshing a parent list, so it is discarded here.
            ReadDataFromObject(out bUpdateParentCollection);
        }
        //--------------------------------------
        public AnimationObjectWrap ObjectWrap
        {
            get
            {
                // The wrap is looked up on every access rather than cached, so it always reflects
                // the manager's current wrap for this handle; it is null while the dialog or its
                // manager is missing.
                if ((m_DialogVM != null) && (m_DialogVM.IObjectManager != null))
                    return m_DialogVM.IObjectManager.GetObjectWrap(m_ObjectHandle);
                return null;
            }
        }
        //--------------------------------------
        public AnimationData CurrentAnimationData
        {
            get
            {
                // Follows the dialog's current selection, so all per-animation state below
                // switches as soon as another animation is selected.
                if ((m_DialogVM != null))
                    return m_DialogVM.SelectedAnimationData;
                return null;
            }
        }
        //--------------------------------------
        public long ObjectHandle
        {
            get { return m_ObjectHandle; }
        }

        #region Attributes
        //--------------------------------------
        public override bool IsSelected
        {
            get
            {
                // Selection is stored in the wrap per animation; it reads as false when either the
                // animation or the wrap is unavailable.
                AnimationData animationData = CurrentAnimationData;
                AnimationObjectWrap objectWrap = ObjectWrap;
                return ((animationData != null) && (objectWrap != null) && (objectWrap.Get_IsSelected(animationData)));
            }
            set
            {
                AnimationData animationData = CurrentAnimationData;
                AnimationObjectWrap objectWrap = ObjectWrap;
                if ((animationData != null) && (objectWrap != null))
                {
                    objectWrap.Set_IsSelected(animationData, value);
                    // The highlight is driven by the value read back through the getter, not by
                    // the raw value argument.
                    objectWrap.HighlightObject(IsSelected);
                }
                // The notification is raised even when nothing was stored, for example with no
                // animation selected, so bound controls re-read the getter and fall back to false.
                NotifyPropertyChanged(() => IsSelected);
            }
        }
        //--------------------------------------
        public override bool IsExpanded_InclInAnim
        {
            get
            {
                AnimationData animationData = CurrentAnimationData;
                AnimationObjectWrap objectWrap = ObjectWrap;
                // Expansion state is also kept per animation in the wrap, separately for the
                // included and non-included trees.
                return ((animationData != null) && (objectWrap != null) && (objectWrap.Get_IsExpanded_InclInAnim(animationData)));
            }
            set
            {
                AnimationData animationData = CurrentAnimationData;
                AnimationObjectWrap objectWrap = ObjectWrap;
                if ((animationData != null) && (objectWrap != null))
                {
                     objectWrap.Set_IsExpanded_InclInAnim(animationData, value);
                }
                NotifyPropertyChanged(() => IsExpanded_InclInAnim);
            }
        }
        //--------------------------------------
        public override bool IsExpanded_NotInclInAnim
        {
            get
            {
                AnimationData animationData = CurrentAnimationData;
                AnimationObjectWrap objectWrap = ObjectWrap;
                return ((animationData != null) && (objectWrap != null) && (objectWrap.Get_IsExpanded_NotInclInAnim(animationData)));
            }
            set
            {
                AnimationData animationData = CurrentAnimationData;
                AnimationObjectWrap objectWrap = ObjectWrap;
                if ((animationData != null) && (objectWrap != null))
                {
                    objectWrap.Set_IsExpanded_NotInclInAnim(animationData, value);
                }
                NotifyPropertyChanged(() => IsExpanded_NotInclInAnim);
            }
        }
        //--------------------------------------
        public string DisplayName
        {
            get { return m_strDisplayName; }
            protected set
            {
                // These setters compare before assigning, so a notification fires only on a real
                // change; the Update_* helpers rely on this by comparing first and reporting
                // whether anything changed.
                if (value != m_strDisplayName)
                {
                    m_strDisplayName = value;
                    NotifyPropertyChanged(() => DisplayName);
                }
            }
        }
        //--------------------------------------
        public ListCollectionView NonAnimatedPropsCollView
        {
            get { return m_NonAnimatedPropsCollView; }
        }
        //--------------------------------------
        public ListCollectionView AnimatedPropsCollView
        {
            get { return m_AnimatedPropsCollView; }
        }
        //--------------------------------------
        public bool AllPropsInclInAnimation
        {
            get { return m_bAllPropsInclInAnimation; }
            protected set
            {
                if (value != m_bAllPropsInclInAnimation)
                {
                    m_bAllPropsInclInAnimation = value;
                    NotifyPropertyChanged(() => AllPropsInclInAnimation);
                }
            }
        }
        //--------------------------------------
        public bool HavePropsInclInAnimation
        {
            get { return m_bHavePropsInclInAnimation; }
            protected set
            {
                if (value != m_bHavePropsInclInAnimation)
                {
                    m_bHavePropsInclInAnimation = value;
                    NotifyPropertyChanged(() => HavePropsInclInAnimation);
                }
            }
        }
        //--------------------------------------
        public bool CanBeRemovedFromAnimation
        {
            get { return m_bCanBeRemovedFromAnimation; }
            private set
            {
                if (value != m_bCanBeRemovedFromAnimation)
                {
                    m_bCanBeRemovedFromAnimation = value;
                    NotifyPropertyChanged(() => CanBeRemovedFromAnimation);
                }
            }
        }
        //--------------------------------------
        public bool IgnoreAllTracksInAnimation
        {
            get { return m_bIgnoreAllTracksInAnimation; }
            protected set
            {
                if (value != m_bIgnoreAllTracksInAnimation)
                {
                    m_bIgnoreAllTracksInAnimation = value;
                    NotifyPropertyChanged(() => IgnoreAllTracksInAnimation);
                    // The ignore command's text and icon depend on this flag, so they are restyled
                    // whenever it changes.
                    Update_IgnorePropertyTracksCommand();
                }
            }
        }
        //--------------------------------------
        public bool IsSupported
        {
            get { return m_bIsSupported; }
            protected set
            {
                if (value != m_bIsSupported)
                {
                    m_bIsSupported = value;
                    NotifyPropertyChanged(() => IsSupported);
                }
            }
        }
        //--------------------------------------
        public UICommand DeleteObjectCommand
        {
            get { return m_DeleteObjectCommand; }
        }
        //--------------------------------------
        public UICommand AddObjectCommand
        {
            get { return m_AddObjectCommand; }
        }
        //--------------------------------------
        public UICommand IgnorePropertyTracksCommand
        {
            get { return m_IgnorePropertyTracksCommand; }
        }
        //--------------------------------------
        public override List<UICommand> ContextMenu_CommandsList
        {
            get { return m_ContextMenu_CommandsList; }
        }
        #endregion


        #region Methods
        //--------------------------------------
        public void AddAllPropsToAnimation()
        {
            // Each property view model handles its own inclusion change; no undo state is pushed
            // here, because the command handlers do that once after the whole loop.
            foreach (AnimationProperty_ViewModel propVM in m_PropertiesColl)
            {
                if (propVM != null)
                {
                    propVM.AddPropertyToAnimation();
                }
            }
        }
        //--------------------------------------
        public void RemoveAllPropsFromAnimation()
        {
            // Mirrors AddAllPropsToAnimation; the object counts as removed once none of its
            // properties is included.
            foreach (AnimationProperty_ViewModel propVM in m_PropertiesColl)
            {
                if (propVM != null)
                {
                    propVM.RemovePropertyFromAnimation();
                }
            }
        }
        //--------------------------------------
        private bool Update_DisplayName(AnimationObjectWrap objectWrap)
        {
            // A null wrap yields an empty name. The method returns true only when the name
            // actually changed, and ReadDataFromObject folds that result into its out flag.
            string strNewName = String.Empty;
            if (objectWrap != null)
            {
                strNewName = objectWrap.DisplayName;
            }
            if (strNewName != DisplayName)
            {
                DisplayName = strNewName;
                return true;
            }
            return false;
        }
        //--------------------------------------
        private void Update_IgnorePropertyTracksCommand()
        {
            // The command is created lazily on the first call, which comes from the constructor,
            // and is reused afterwards; later calls only restyle it.
            if (m_IgnorePropertyTracksCommand == null)
            {
                m_IgnorePropertyTracksCommand = new UICommand("IgnorePropertyTracksCommand", new ExecuteCallback(IgnorePropertyTracks_CommandExecute), null);
            }
            // When all included tracks are ignored, the command offers to stop ignoring and shows
            // the crossed-out eye; otherwise it offers to ignore and shows the plain eye.
            if (m_bIgnoreAllTracksInAnimation)
            {
                m_IgnorePropertyTracksCommand.Description = Strings.DisableIgnoreObjectPropsDuringAnimation;
                m_IgnorePropertyTracksCommand.EnabledImage = ImageCache.EyeCrossedOut_16x16;
                m_IgnorePropertyTracksCommand.DisabledImage = ImageCache.EyeCrossedOut_16x16;
            }
            else
            {
                m_IgnorePropertyTracksCommand.Description = Strings.IgnoreObjectPropsDuringAnimation;
                m_IgnorePropertyTracksCommand.EnabledImage = ImageCache.Eye_16x16;
                m_IgnorePropertyTracksCommand.DisabledImage = ImageCache.Eye_16x16;
            }
        }
        //--------------------------------------
        private void Update_CanBeRemovedFromAnimation()
        {
            bool bCanBeRemovedFromAnimation = true;
            //--- camera can't be deleted
            if (AnimationUtils.CameraHandle == ObjectHandle)
            {
                bCanBeRemovedFromAnimation = false;
            }
            CanBeRemovedFromAnimation = bCanBeRemovedFromAnimation;
        }
        //--------------------------------------
        private bool Update_PropsInclInAnimation(AnimationObjectWrap objectWrap)
        {
            // The method computes three aggregates in one pass over the properties. For example,
            // with A included and not ignored and B not included, the result is all=false,
            // have=true and ignoreAll=false; if A were ignored instead, ignoreAll would be true.
            bool bSomethingChanged = false;

            bool bAllPropsInclInAnimation = true;
            bool bHavePropsInclInAnimation = false;
            // This starts true and is cleared by any included property that is not ignored;
            // properties that are not included never affect it.
            bool bIgnoreAllTracksInAnimation = true;
            foreach (AnimationProperty_ViewModel propVM in m_PropertiesColl)
            {
                if (propVM != null)
                {
                    if (propVM.IsIncludedInAnimation == false)
                    {
                        if (bAllPropsInclInAnimation)
                        {
                            bAllPropsInclInAnimation = false;
                        }
                    }
                    else
                    {
                        if (propVM.IgnoreInAnimation == false)
                        {
                            if (bIgnoreAllTracksInAnimation)
                            {
                                bIgnoreAllTracksInAnimation = false;
                            }
                        }
                        if (bHavePropsInclInAnimation == false)
                        {
                            bHavePropsInclInAnimation = true;
                        }
                    }
                }
            }
            // With nothing included, "ignore all" would be vacuously true, so it is forced false.
            // An empty collection therefore gives all=true, have=false and ignoreAll=false, and
            // the command offers "ignore".
            if (bHavePropsInclInAnimation == false)
            {
                bIgnoreAllTracksInAnimation = false;
            }

            if (bAllPropsInclInAnimation != AllPropsInclInAnimation)
            {
                AllPropsInclInAnimation = bAllPropsInclInAnimation;
                bSomethingChanged = true;
            }
            if (bHavePropsInclInAnimation != HavePropsInclInAnimation)
            {
                HavePropsInclInAnimation = bHavePropsInclInAnimation;
                bSomethingChanged |= true;
            }
            // A change to the ignore flag is not counted in the return value, so on its own it
            // does not ask the parent list to refresh.
            if (bIgnoreAllTracksInAnimation != IgnoreAllTracksInAnimation)
            {
                IgnoreAllTracksInAnimation = bIgnoreAllTracksInAnimation;
            }
            return bSomethingChanged;
        }
        //--------------------------------------
        private bool Update_IsSupported(AnimationObjectWrap objectWrap)
        {
            // A null wrap counts as unsupported; the result is set through the comparing setter.
            bool bNewIsSupported = false;
            if (objectWrap != null)
            {
                bNewIsSupported = objectWrap.IsSupported;
            }
            if (bNewIsSupported != IsSupported)
            {
                IsSupported = bNewIsSupported;
                return true;
            }
            return false;
        }
        //--------------------------------------
        private void Update_Properties(AnimationData animationData, AnimationObjectWrap objectWrap)
        {
            // Current view models are indexed by property ID. Each one matched against the wrap is
            // removed from this dictionary, so whatever is left at the end is stale and gets
            // dropped.
            Dictionary<ObjectPropertyID, AnimationProperty_ViewModel> filter = new Dictionary<ObjectPropertyID, AnimationProperty_ViewModel>();
            foreach (AnimationProperty_ViewModel propVM in m_PropertiesColl)
            {
                if (propVM != null)
                {
                    filter[propVM.ObjectPropertyID] = propVM;
                }
            }
            AnimationProperty_ViewModel selectedProp_InclInAnim = null;
            Dictionary<ObjectPropertyID, AnimationObjectProperty> wrapProps = null;
            // With no selected animation or no wrap, wrapProps stays null, the loop below is
            // skipped, and every existing property view model is removed.
            if ((animationData != null) && (objectWrap != null))
            {
                wrapProps = objectWrap.GetProperties(animationData);
            }
            if (wrapProps != null)
            {
                foreach (AnimationObjectProperty objectProp in wrapProps.Values)
                {
                    if ((objectProp != null) && (objectProp.ObjectPropertyID != null))
                    {
                        AnimationProperty_ViewModel propVM = null;
                        if (filter.ContainsKey(objectProp.ObjectPropertyID))
                        {
                            propVM = filter[objectProp.ObjectPropertyID]; ;
                            if (propVM != null)
                            {
                                bool bUpdateParentCollection = false;
                                // A known property refreshes itself. When it reports a
                                // list-relevant change, EditItem/CommitEdit on both views makes
                                // them re-run the filter and sort for that item, so it moves
                                // between the included and non-included lists or to its new sorted
                                // place.
                                propVM.ReadDataFromProperty(out bUpdateParentCollection);
                                if (bUpdateParentCollection)
                                {
                                    //--- for update view
                                    if (NonAnimatedPropsCollView != null)
                                    {
                                        NonAnimatedPropsCollView.EditItem(propVM);
                                        NonAnimatedPropsCollView.CommitEdit();
                                    }
                                    if (AnimatedPropsCollView != null)
                                    {
                                        AnimatedPropsCollView.EditItem(propVM);
                                        AnimatedPropsCollView.CommitEdit();
                                    }
                                }
                            }
                            filter.Remove(objectProp.ObjectPropertyID);
                        }
                        else
                        {
                            // A new property ID gets a new view model; both views pick it up
                            // through the shared collection and place it according to their
                            // filters.
                            propVM = new AnimationProperty_ViewModel(m_DialogVM, this, objectProp.ObjectPropertyID);
                            m_PropertiesColl.Add(propVM);
                        }
                        // This remembers the last included and selected property in the wrap's
                        // enumeration order; if several qualify, the last one wins.
                        if ((propVM != null) && (propVM.IsIncludedInAnimation) && (propVM.IsSelected))
                        {
                            selectedProp_InclInAnim = propVM;
                        }
                    }
                }
            }
            foreach (AnimationProperty_ViewModel propVM in filter.Values)
            {
                if (propVM != null)
                {
                    if ((selectedProp_InclInAnim != null) && (propVM == selectedProp_InclInAnim) && (m_DialogVM != null) && (m_DialogVM.Selected_InclInAnim_Property == selectedProp_InclInAnim))
                    {
                        m_DialogVM.Selected_InclInAnim_Property = null;
                        selectedProp_InclInAnim = null;
                    }
                    // Removing an item from the shared collection drops it from both views at
                    // once.
                    m_PropertiesColl.Remove(propVM);
                }
            }
            // After the sync, the dialog's included-property selection is set to the selected one
            // found, so the selection survives a refresh; nothing is set when none was found.
            if ((selectedProp_InclInAnim != null) && (m_DialogVM != null))
            {
                m_DialogVM.Selected_InclInAnim_Property = selectedProp_InclInAnim;
            }
        }
        //--------------------------------------
        public void ReadDataFromObject(out bool bUpdateParentCollection)
        {
            // The order matters: properties are synced first, because the inclusion flags computed
            // next read m_PropertiesColl. Only name and inclusion changes set the out flag, and
            // IsSupported is updated without affecting it.
            bUpdateParentCollection = false;

            AnimationObjectWrap objectWrap = ObjectWrap;
            AnimationData animationData = CurrentAnimationData;

            Update_Properties(animationData, objectWrap);
            bUpdateParentCollection |= Update_DisplayName(objectWrap);
            bUpdateParentCollection |= Update_PropsInclInAnimation(objectWrap);
            Update_IsSupported(objectWrap);

            // These three getters have no backing field and read per-animation state from the
            // wrap, so they are notified unconditionally in case the animation or wrap changed.
            NotifyPropertyChanged(() => IsExpanded_InclInAnim);
            NotifyPropertyChanged(() => IsExpanded_NotInclInAnim);
            NotifyPropertyChanged(() => IsSelected);
        }
        //--------------------------------------
        private bool Filter_NotInclInAnimation(object obj)
        {
            // Null items and anything that is not a property view model are excluded from both
            // views.
            if (obj == null)
                return false;
            AnimationProperty_ViewModel propVM = obj as AnimationProperty_ViewModel;
            if (propVM == null)
                return false;
            if (propVM.IsIncludedInAnimation)
                return false;
            return true;
        }
        //--------------------------------------
        private bool Filter_InclInAnimation(object obj)
        {
            if (obj == null)
                return false;
            AnimationProperty_ViewModel propVM = obj as AnimationProperty_ViewModel;
            if (propVM == null)
                return false;
            if (propVM.IsIncludedInAnimation)
                return true;
            return false;
        }
        //--------------------------------------
        private bool DeleteObject_CanExecuteCallback(DelegateCommand command, object parameter)
        {
            // Follows the camera rule set by Update_CanBeRemovedFromAnimation.
            return (CanBeRemovedFromAnimation);
        }
        //--------------------------------------
        private void DeleteObject_CommandExecute(DelegateCommand command, object parameter)
        {
            // The check is repeated here, so a direct Execute call cannot remove the camera even
            // if can-execute was bypassed.
            if (CanBeRemovedFromAnimation == false)
                return;
            // The object is removed by excluding all of its properties, and a single undo state is
            // recorded afterwards, so the whole removal is one undo step.
            RemoveAllPropsFromAnimation();
            if (m_DialogVM != null)
            {
                m_DialogVM.AddStateToUndoRedoColl();
            }
        }
        //--------------------------------------
        private void AddObject_CommandExecute(DelegateCommand command, object parameter)
        {
            AddAllPropsToAnimation();
            if (m_DialogVM != null)
            {
                m_DialogVM.AddStateToUndoRedoColl();
            }
        }
        //--------------------------------------
        private void IgnorePropertyTracks_CommandExecute(DelegateCommand command, object parameter)
        {
            // The new state is the opposite of the aggregate flag. For example, with two included
            // properties, one ignored and one not, the aggregate is false, so both become ignored.
            bool bNewState = !IgnoreAllTracksInAnimation;
            AnimationData animationData = CurrentAnimationData;
            if (animationData != null)
            {
                foreach (AnimationProperty_ViewModel propVM in m_PropertiesColl)
                {
                    // Only included properties are switched; non-included ones keep their ignore
                    // state.
                    if ((propVM != null) && (propVM.IsIncludedInAnimation))
                    {
                        propVM.Set_Ignore_PropertyTrack(animationData, bNewState, false);
                    }
                }
            }
            // The undo state is pushed even when no animation was selected and nothing changed.
            if (m_DialogVM != null)
            {
                m_DialogVM.AddStateToUndoRedoColl();
            }
        }
        //--------------------------------------
        private void ShowObjectOnDrawing_CommandExecute(DelegateCommand command, object parameter)
        {
            // The camera has no menu entry for this command, and the handler refuses it as well.
            if (AnimationUtils.CameraHandle == ObjectHandle)
                return;
            AnimationObjectWrap objectWrap = ObjectWrap;
            if (objectWrap == null)
                return;
            // A null or empty set of IDs ends the handler without touching the view.
            HashSet<McObjectId> objectsToHighligt = objectWrap.GetHighlightObjectsIdSet();
            if (objectsToHighligt == null)
                return;
            if (objectsToHighligt.Count == 0)
                return;
            // The object's highlight IDs are brought into view in the active sheet's active view;
            // with no active sheet nothing happens.
            McDocument doc = McDocumentsManager.GetActiveSheet();
            if (doc == null)
                return;
            doc.ActiveView.MakeObjectsVisible(objectsToHighligt.ToList());
        }
        #endregion

        #region Attributes
        //--- data
        private long                  m_ObjectHandle          = AnimationUtils.NonInitializedHandle;
        //--- references
        private AnimationDialog_ViewModel m_DialogVM = null;
        //--- view attributes
        private String m_strDisplayName = String.Empty;
        /// <summary>
        /// Both views are assigned in the constructor over m_PropertiesColl and are never replaced
        /// afterwards.
        /// </summary>
        private ListCollectionView m_NonAnimatedPropsCollView = null;
        private ListCollectionView m_AnimatedPropsCollView = null;
        /// <summary>
        /// This single collection backs both views; entries are added and removed only by
        /// Update_Properties.
        /// </summary>
        private ObservableCollection<AnimationProperty_ViewModel> m_PropertiesColl = new ObservableCollection<AnimationProperty_ViewModel>();
        private bool    m_bAllPropsInclInAnimation = false;
        private bool    m_bHavePropsInclInAnimation = false;
        /// <summary>
        /// It starts true and is corrected in the constructor for the camera handle.
        /// </summary>
        private bool    m_bCanBeRemovedFromAnimation = true;
        /// <summary>
        /// It starts false, so the first command styling uses the plain eye and the "ignore"
        /// description.
        /// </summary>
        private bool    m_bIgnoreAllTracksInAnimation = false;
        private bool    m_bIsSupported = false;
        //--- commands
        private UICommand   m_DeleteObjectCommand = null;
        private UICommand   m_AddObjectCommand = null;
        /// <summary>
        /// Created lazily by Update_IgnorePropertyTracksCommand and restyled there whenever
        /// IgnoreAllTracksInAnimation changes.
        /// </summary>
        private UICommand   m_IgnorePropertyTracksCommand = null;
        //--- context menu
        private List<UICommand> m_ContextMenu_CommandsList = new List<UICommand>();
        #endregion
    }
}
