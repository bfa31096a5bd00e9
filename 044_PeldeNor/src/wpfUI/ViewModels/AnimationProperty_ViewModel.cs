/*
 * Presents one animated property of one object in the animation dialog's tree, mirroring model
 * state from AnimationObjectProperty and AnimationData into bindable properties and collections.
 * ReadDataFromProperty, run from the constructor and callable again, pulls the name, inclusion,
 * ignore flag, support, duration and key frames, plus change rectangles between differing adjacent
 * key frames. It then computes how far each key frame may be dragged. Key frame and rectangle view
 * models are reused by index across refreshes and indexed in sorted dictionaries for lookup. Edits
 * go back to the model through GetProperty, which resolves the model property afresh on each call,
 * and command handlers then push an undo state to the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using PeldeNor.AnimationCore;
using PeldeNor.AnimationApp;

namespace PeldeNor.wpfUI.ViewModels
{
    /// <summary>
    /// Класс описывает свойства с ключевыми кадрами, присутствующие в анимации.
    /// </summary>
    public class AnimationProperty_ViewModel : AnimationTreeNodeViewModel,
        PeldeNor.wpfUI.Interfaces.IAnimationPropertySource
    {

        #region Private Members

        /// <summary>
        /// Dialog that holds the shared selection (AnimationSelectedItem,
        /// Selected_InclInAnim_Property), the player position and the undo/redo history; every use
        /// is null-checked, so without a dialog those updates are simply skipped.
        /// </summary>
        private AnimationDialog_ViewModel m_DialogVM = null;
        /// <summary>
        /// Owning object view model; source of CurrentAnimationData, of the object wrapper used by
        /// GetProperty, of the removability flag and of the object handle compared against the
        /// camera handle.
        /// </summary>
        private AnimationObject_ViewModel m_ObjectVM = null;
        private string m_strDisplayName = String.Empty;
        /// <summary>
        /// Identifies this property within its object; GetProperty looks the model property up by
        /// it, and its PropertySystemName selects the translation/rotation path when values are
        /// set.
        /// </summary>
        private PeldeNor.AnimationCore.ObjectPropertyID m_ObjPropID = null;
        /// <summary>
        /// These four cached values mirror the model and are refreshed by the Update_* helpers;
        /// their setters raise notifications only on an actual change.
        /// </summary>
        private bool m_bIgnoreInAnimation = false;
        private bool m_bIsSupported = false;
        private bool m_IsIncludedInAnimation = false;
        private double m_DurationInSeconds = 0.0;
        /// <summary>
        /// Key frame index to view model, rebuilt on every Update_KeyFramesCollection; sorted by
        /// index, used by GetKeyFrameViewModel, by the rectangle pairing and by the border
        /// calculation.
        /// </summary>
        private SortedDictionary<Int32, AnimationKeyFrame_ViewModel> m_IndexToKeyFrameDict
            = new SortedDictionary<Int32, AnimationKeyFrame_ViewModel>();
        /// <summary>
        /// Bound key frame collection; items are kept and reused across refreshes, and new ones are
        /// appended, so its order follows creation rather than index.
        /// </summary>
        private ObservableCollection<AnimationKeyFrame_ViewModel> m_KeyFramesCollection
            = new ObservableCollection<AnimationKeyFrame_ViewModel>();
        /// <summary>
        /// Change rectangles keyed by their start key frame index; the border calculation walks it
        /// in ascending start order.
        /// </summary>
        private SortedDictionary<int, AnimationPropChangingRect_ViewModel> m_StartIndex_ToRectDict
            = new SortedDictionary<Int32, AnimationPropChangingRect_ViewModel>();
        /// <summary>
        /// The same rectangles keyed by end key frame index, so the united-range walk can find the
        /// rectangle that ends where another starts.
        /// </summary>
        private SortedDictionary<int, AnimationPropChangingRect_ViewModel> m_EndIndex_ToRectDict
            = new SortedDictionary<Int32, AnimationPropChangingRect_ViewModel>();
        private ObservableCollection<AnimationPropChangingRect_ViewModel> m_PropChangingRectsCollection
            = new ObservableCollection<AnimationPropChangingRect_ViewModel>();
        /// <summary>
        /// Starts as true; the constructor copies the owning object's value in.
        /// </summary>
        private bool m_bCanBeRemovedFromAnimation = true;
        private Pelvira.Wpf.ViewModels.Commands.UICommand m_DeletePropertyCommand = null;
        private Pelvira.Wpf.ViewModels.Commands.UICommand m_AddPropertyCommand = null;
        private Pelvira.Wpf.ViewModels.Commands.UICommand m_IgnorePropertyTrackCommand = null;

        #endregion

        #region Constructors

        /// <summary>
        /// The references are stored first because Update_CanBeRemovedFromAnimation and
        /// ReadDataFromProperty reach the model through them via CurrentAnimationData and
        /// GetProperty.
        /// </summary>
        public AnimationProperty_ViewModel(
            AnimationDialog_ViewModel dialogVM,
            AnimationObject_ViewModel objectVM,
            PeldeNor.AnimationCore.ObjectPropertyID objPropID
            )
        {
            m_DialogVM = dialogVM;
            m_ObjectVM = objectVM;
            m_ObjPropID = objPropID;

            // Copies the owning object's removability once; the delete command's can-execute
            // callback reports this value and nothing else in the class recomputes it.
            this.Update_CanBeRemovedFromAnimation();


            // DeleteProperty_Command
            m_DeletePropertyCommand = new Pelvira.Wpf.ViewModels.Commands.UICommand(
                PeldeNor.Resources.Strings.DeletePropertyFromAnimation,
                DeleteProperty_CommandExecute,
                DeleteProperty_CanExecuteCallback);
            m_DeletePropertyCommand.Description
                = PeldeNor.Resources.Strings.DeletePropertyFromAnimation;
            // The same icon is used for enabled and disabled states, so the icon does not change
            // with availability.
            m_DeletePropertyCommand.EnabledImage   = ImageCache.RedMinus_16x16;
            m_DeletePropertyCommand.DisabledImage  = ImageCache.RedMinus_16x16;

            // AddProperty_Command
            m_AddPropertyCommand = new Pelvira.Wpf.ViewModels.Commands.UICommand(
                PeldeNor.Resources.Strings.AddPropertyToAnimation,
                AddProperty_CommandExecute,
                null);
            m_AddPropertyCommand.Description
                = PeldeNor.Resources.Strings.AddPropertyToAnimation;
            m_AddPropertyCommand.EnabledImage   = ImageCache.Plus_16x16;
            m_AddPropertyCommand.DisabledImage  = ImageCache.Plus_16x16;

            //IgnoreInAnimationTrackCommand
            this.Update_IgnoreInAnimationCommand();


            // Чтение данных из свойства
            Boolean bUpdateParentCollection;
            // Fills every bindable value from the model; the flag saying whether the parent
            // collection needs updating is discarded here. The ignore command already exists at
            // this point from the call above, which matters because the IgnoreInAnimation setter
            // inside this read only refreshes the command when the value changes.
            this.ReadDataFromProperty(out bUpdateParentCollection);
        }


        #endregion

        #region Public   Properties

        /// <summary>
        /// Свойство открытого диалога анимации.
        /// </summary>
        public AnimationDialog_ViewModel DialogVM
        {
            get { return m_DialogVM; }
        }

        /// <summary>
        /// Системное имя свойства
        /// </summary>
        public PeldeNor.AnimationCore.ObjectPropertyID ObjectPropertyID
        {
            get { return m_ObjPropID; }
        }

        /// <summary>
        /// Имя, отображаемое в UI
        /// </summary>
        public String DisplayName
        {
            get { return m_strDisplayName; }
            protected set
            {
                // Notifies only on an actual change; Update_DisplayName makes the same comparison
                // to report whether anything changed.
                if (value != m_strDisplayName)
                {
                    m_strDisplayName = value;
                    this.NotifyPropertyChanged(() => this.DisplayName);
                }
            }
        }

        /// <summary>
        /// Данные анимации для управляемого свойства.
        /// </summary>
        public PeldeNor.AnimationCore.AnimationData CurrentAnimationData
        {
            get
            {
                // Always delegates to the object view model, so it follows whichever animation
                // that object currently points at; null when there is no object view model.
                if (m_ObjectVM != null)
                    return m_ObjectVM.CurrentAnimationData;
                return null;
            }
        }

        /// <summary>
        /// Свойство, отражающее признак игнорирования (false - объект в анимации участвует, true - объект в анимации не участвует).
        /// </summary>
        public Boolean IgnoreInAnimation
        {
            get { return m_bIgnoreInAnimation; }
            protected set
            {
                if (value != m_bIgnoreInAnimation)
                {
                    m_bIgnoreInAnimation = value;
                    this.NotifyPropertyChanged(() => this.IgnoreInAnimation);
                    // Swaps the ignore command's description and icon to match the new state.
                    this.Update_IgnoreInAnimationCommand();
                }
            }
        }

        /// <summary>
        /// Поддерживается ли свойство в анимации.
        /// </summary>
        public Boolean IsSupported
        {
            get { return m_bIsSupported; }
            protected set
            {
                if (value != m_bIsSupported)
                {
                    m_bIsSupported = value;
                    this.NotifyPropertyChanged(() => this.IsSupported);
                }
            }
        }

        /// <summary>
        /// Свойство включено в анимацию.
        /// </summary>
        public Boolean IsIncludedInAnimation
        {
            get { return m_IsIncludedInAnimation; }
            protected set
            {
                if (value != m_IsIncludedInAnimation)
                {
                    m_IsIncludedInAnimation = value;
                    this.NotifyPropertyChanged(() => this.IsIncludedInAnimation);
                }
            }
        }

        /// <summary>
        /// Свойство выделено.
        /// Правильная реализация этого свойства требует избежать рекурсивного за½ацикливания.
        /// Будьте осторожны при редактировании этой группы методов.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                // Selection is stored in the model with separate flags for the included and
                // not-included states, so the getter reads whichever one matches the current
                // inclusion; false when the model cannot be reached.
                AnimationData animationData = this.CurrentAnimationData;
                AnimationObjectProperty animObjProp = this.GetProperty();
                if (animationData != null && animObjProp != null)
                {
                    if (animObjProp.Get_IsIncludedInAnimation(animationData))
                        return animObjProp.Get_Is_InclInAnim_Selected(animationData);
                    else
                        return animObjProp.Get_Is_NotInclInAnim_Selected(animationData);
                }
                return false;
            }
            set
            {
                // Stays false when the model is unreachable, which keeps the dialog's
                // included-property selection from being set below.
                Boolean bAnimPropIsIncluded = false;
                AnimationData animationData = this.CurrentAnimationData;
                AnimationObjectProperty animObjProp = this.GetProperty();
                if (animationData != null && animObjProp != null)
                {
                    // Признак выделения запоминаем в свойстве
                    bAnimPropIsIncluded = animObjProp.Get_IsIncludedInAnimation(animationData);
                    // Writes only the flag that matches the current inclusion, so the other
                    // state's flag keeps its earlier value and reappears if inclusion changes.
                    if (bAnimPropIsIncluded)
                        animObjProp.Set_Is_InclInAnim_Selected(animationData, value);
                    else
                        animObjProp.Set_Is_NotInclInAnim_Selected(animationData, value);

                    // Выделяем или снимаем выделение в 3D-модели
                    animObjProp.HighlightOwnerObject(value);
                }
                // Raised after the model is written so bound views reread the getter.
                this.NotifyPropertyChanged(() => this.IsSelected);

                // Keeps the dialog's Selected_InclInAnim_Property in step: it is set to this only
                // when selected and included, and cleared only if it currently points at this, so
                // deselecting one property never clears another's selection.
                if (m_DialogVM != null)
                {
                    // Reads back through the getter rather than using value, so if the model could
                    // not be reached this is false and the clearing branch runs.
                    if (this.IsSelected)
                    {
                        if (bAnimPropIsIncluded)
                            m_DialogVM.Selected_InclInAnim_Property = this;
                    }
                    else
                    {
                        if (m_DialogVM.Selected_InclInAnim_Property == this)
                            m_DialogVM.Selected_InclInAnim_Property = null;
                    }
                }
            }
        }

        /// <summary>
        /// Продолжительность трека анимации, в секундах.
        /// </summary>
        public Double DurationInSeconds
        {
            get { return m_DurationInSeconds; }
            protected set
            {
                // Assigns and notifies only when Pelvira.Util.FNE returns true for the new and old
                // values, the same test Update_DurationInSeconds uses.
                if (Pelvira.Util.FNE(value, m_DurationInSeconds))
                {
                    m_DurationInSeconds = value;
                    this.NotifyPropertyChanged(() => this.DurationInSeconds);
                }
            }
        }

        /// <summary>
        /// Коллекция визуальных моделей ключевых кадров всех свойств
        /// </summary>
        public ObservableCollection<AnimationKeyFrame_ViewModel> KeyFramesCollection
        {
            get { return m_KeyFramesCollection; }
        }

        /// <summary>
        /// Коллекция визуальных моделей прямоугольников, указывающих на изменение свойв всех объектов.
        /// </summary>
        public ObservableCollection<AnimationPropChangingRect_ViewModel> PropChangingRectsCollection
        {
            get { return m_PropChangingRectsCollection; }
        }

        /// <summary>
        /// Может ли быть удалено свойство из анимации.
        /// </summary>
        public Boolean CanBeRemovedFromAnimation
        {
            get { return m_bCanBeRemovedFromAnimation; }
            private set
            {
                if (value != m_bCanBeRemovedFromAnimation)
                {
                    m_bCanBeRemovedFromAnimation = value;
                    this.NotifyPropertyChanged(() => this.CanBeRemovedFromAnimation);
                }
            }
        }

        /// <summary>
        /// Команда "Удалить свойство из анимации".
        /// </summary>
        public Pelvira.Wpf.ViewModels.Commands.UICommand DeletePropertyCommand
        {
            get { return m_DeletePropertyCommand; }
        }


        /// <summary>
        /// Команда "Добавить свойство в анимацию".
        /// </summary>
        public Pelvira.Wpf.ViewModels.Commands.UICommand AddPropertyCommand
        {
            get { return m_AddPropertyCommand; }
        }

        /// <summary>
        /// Команда "Игнорировать изменения свойства в анимации".
        /// </summary>
        public Pelvira.Wpf.ViewModels.Commands.UICommand IgnorePropertyTrackCommand
        {
            get{ return m_IgnorePropertyTrackCommand; }
        }

        #endregion

        #region Public   Methods

        /// <summary>
        /// Находит в модели соответствующий свойству анимируемый объект и возвращает свойство объекта.
        /// </summary>
        public PeldeNor.AnimationCore.AnimationObjectProperty GetProperty()
        {
            // Any missing link (object view model, property id, animation data or object wrapper)
            // yields null, and every caller in this class treats null as nothing to do or as
            // false.
            if (m_ObjectVM == null)
                return null;
            if (m_ObjPropID == null)
                return null;
            AnimationData animData = this.CurrentAnimationData;
            if (animData == null)
                return null;
            AnimationObjectWrap objWrap = m_ObjectVM.ObjectWrap;
            if (objWrap == null)
                return null;
            return objWrap.GetProperty(animData, m_ObjPropID);
        }

        /// <summary>
        /// Возвращает информацию о треке свойства для объекта.
        /// </summary>
        public AnimationCore.IPropertyTrackInfo GetPropertyTrackInfo()
        {
            // Track info is obtained per animation data, so it always reflects the current
            // animation; null when either the animation or the property is missing.
            AnimationData animData = this.CurrentAnimationData;
            if (animData == null)
                return null;
            AnimationObjectProperty animObjProp = this.GetProperty();
            if (animObjProp == null)
                return null;
            return animObjProp.GetPropTrackInfo(animData);
        }

        /// <summary>
        /// Добавляет свойство в анимацию.
        /// </summary>
        /// <returns>true - если свойство добавлено в анимацию; иначе - false.</returns>
        public Boolean AddPropertyToAnimation()
        {
            // Returns false without touching the model when the animation or property cannot be
            // resolved; otherwise the model's result is passed through. This view model is not
            // refreshed here.
            AnimationData animationData = this.CurrentAnimationData;

            if (animationData == null)
                return false;

            AnimationObjectProperty animObjProp = this.GetProperty();
            if (animObjProp == null)
                return false;

            return animObjProp.AddPropertyToAnimation(animationData);
        }

        /// <summary>
        /// Удаляет свойство из анимации.
        /// </summary>
        public Boolean RemovePropertyFromAnimation()
        {
            // Passes true as the second argument to the model call; like adding, it does not
            // refresh this view model.
            AnimationData animationData = this.CurrentAnimationData;

            if (animationData == null)
                return false;

            AnimationObjectProperty animObjProp = this.GetProperty();
            if (animObjProp == null)
                return false;
            
            return animObjProp.RemovePropertyFromAnimation(animationData, true);
        }


        /// <summary>
        /// Получить соответствующую ключевому кадру визуальную модель ключевого кадра.
        /// </summary>
        public AnimationKeyFrame_ViewModel GetKeyFrameViewModel(TimeSpan keyFrameTime)
        {
            // Maps the time to an index through the track info, then looks the view model up; null
            // when the time is not a key frame time or no view model exists for that index.
            IPropertyTrackInfo propTrackInfo = this.GetPropertyTrackInfo();
            if (propTrackInfo == null)
                return null;

            Int32 iKeyFrameIndex;
            if (!propTrackInfo.GetKeyFrameIndex(keyFrameTime, out iKeyFrameIndex))
                return null;

            return this.GetKeyFrameViewModel(iKeyFrameIndex);
        }


        /// <summary>
        /// Получить соответствующую ключевому кадру визуальную модель ключевого кадра.
        /// </summary>
        public AnimationKeyFrame_ViewModel GetKeyFrameViewModel(Int32 iKeyFrameIndex)
        {
            // The dictionary is filled only by Update_KeyFramesCollection, so lookups see the
            // state of the last refresh, not the live track.
            if (m_IndexToKeyFrameDict == null)
                return null;

            if (!m_IndexToKeyFrameDict.ContainsKey(iKeyFrameIndex))
                return null;

            return m_IndexToKeyFrameDict[iKeyFrameIndex];
        }


        /// <summary>
        /// Получить соответствующую прямоугольнику изменения свойства визуальную модель прямоугольника.
        /// </summary>
        public AnimationPropChangingRect_ViewModel GetRectBy_StartIndex(Int32 iRectStartIndex)
        {
            // Keys are rectangle start indices as recorded at the last refresh; an index where no
            // rectangle starts returns null, which ends the rightward walk of the united-range
            // calculation.
            if (m_StartIndex_ToRectDict == null)
                return null;

            if (!m_StartIndex_ToRectDict.ContainsKey(iRectStartIndex))
                return null;

            return m_StartIndex_ToRectDict[iRectStartIndex];
        }

        /// <summary>
        /// Получить соответствующую прямоугольнику изменения свойства визуальную модель прямоугольника.
        /// </summary>
        public AnimationPropChangingRect_ViewModel GetRectBy_EndIndex(Int32 iRectEndIndex)
        {
            // An index where no rectangle ends returns null, which ends the leftward walk of the
            // united-range calculation.
            if (m_EndIndex_ToRectDict == null)
                return null;

            if (!m_EndIndex_ToRectDict.ContainsKey(iRectEndIndex))
                return null;

            return m_EndIndex_ToRectDict[iRectEndIndex];
        }



        /// <summary>
        /// Признак, определяющий, выделен ли ключевой кадр.
        /// Правильная реализация этого свойства требует избежать рекурсивного за½ацикливания.
        /// Будьте осторожны при редактировании этой группы методов.
        /// </summary>
        public Boolean Is_KeyFrame_Selected(Int32 iKeyFrameIndex)
        {
            // Key frame selection lives in the animation data, keyed by owner object handle,
            // property id and index, so it outlives view model recreation; a negative index or an
            // unreachable model gives false.
            AnimationData animData = this.CurrentAnimationData;
            if (animData == null)
                return false;
            if (iKeyFrameIndex < 0)
                return false;
            AnimationObjectProperty animObjProp = this.GetProperty();
            if (animObjProp == null)
                return false;
            AnimationObjectWrap animObjWrap = animObjProp.Owner;
            if (animObjWrap == null)
                return false;

            return animData.Is_KeyFrame_Selected(
                    animObjWrap.ObjectHandle,
                    animObjProp.ObjectPropertyID,
                    iKeyFrameIndex
                );
        }

        /// <summary>
        /// Признак, определяющий, выделен ли ключевой кадр.
        /// Правильная реализация этого свойства требует избежать рекурсивного за½ацикливания.
        /// Будьте осторожны при редактировании этой группы методов.
        /// </summary>
        public void Set_Is_KeyFrame_Selected(Int32 iKeyFrameIndex, Boolean isSelected)
        {
            // Uses the same key as Is_KeyFrame_Selected; a negative index or unreachable model
            // makes it do nothing, and no notification is raised here.
            AnimationData animData = this.CurrentAnimationData;
            if (animData == null)
                return;
            if (iKeyFrameIndex < 0)
                return;
            AnimationObjectProperty animObjProp = this.GetProperty();
            if (animObjProp == null)
                return;
            AnimationObjectWrap animObjWrap = animObjProp.Owner;
            if (animObjWrap == null)
                return;

            animData.Set_Is_KeyFrame_Selected(
                    animObjWrap.ObjectHandle,
                    animObjProp.ObjectPropertyID,
                    iKeyFrameIndex,
                    isSelected
                );
        }


        /// <summary>
        /// Признак, определяющий, выделен ли прямоугольник изменения свойства.
        /// Правильная реализация этого свойства требует избежать рекурсивного за½ацикливания.
        /// Будьте осторожны при редактировании этой группы методов.
        /// </summary>
        public Boolean Is_PropChangingRect_Selected(Int32 iRectStartIndex)
        {
            // Rectangles are identified in the animation data's selection store by their start key
            // frame index.
            AnimationData animData = this.CurrentAnimationData;
            if (animData == null)
                return false;
            if (iRectStartIndex < 0)
                return false;
            AnimationObjectProperty animObjProp = this.GetProperty();
            if (animObjProp == null)
                return false;
            AnimationObjectWrap animObjWrap = animObjProp.Owner;
            if (animObjWrap == null)
                return false;

            return animData.Is_PropChangingRect_Selected(
                    animObjWrap.ObjectHandle,
                    animObjProp.ObjectPropertyID,
                    iRectStartIndex
                );
        }

        /// <summary>
        /// Признак, определяющий, выделен ли прямоугольник изменения свойства.
        /// Правильная реализация этого свойства требует избежать рекурсивного за½ацикливания.
        /// Будьте осторожны при редактировании этой группы методов.
        /// </summary>
        public void Set_Is_PropChangingRect_Selected(Int32 iRectStartIndex, Boolean isSelected)
        {
            // Uses the same key as Is_PropChangingRect_Selected; a negative start index or
            // unreachable model makes it do nothing.
            AnimationData animData = this.CurrentAnimationData;
            if (animData == null)
                return;
            if (iRectStartIndex < 0)
                return;
            AnimationObjectProperty animObjProp = this.GetProperty();
            if (animObjProp == null)
                return;
            AnimationObjectWrap animObjWrap = animObjProp.Owner;
            if (animObjWrap == null)
                return;

            animData.Set_Is_PropChangingRect_Selected(
                    animObjWrap.ObjectHandle,
                    animObjProp.ObjectPropertyID,
                    iRectStartIndex,
                    isSelected
                );
        }




        /// <summary>
        /// Читает данные из модели в визуальную модель.
        /// </summary>
        public void ReadDataFromProperty(out Boolean bUpdateParentCollection)
        {
            // Only changes of the display name or of inclusion set the flag; the other updates'
            // results are ignored.
            bUpdateParentCollection = false;

            AnimationObjectProperty animObjProp = this.GetProperty();
            AnimationData animData = this.CurrentAnimationData;
            AnimationCore.IPropertyTrackInfo propTrackInfo = null;
            if (animData != null && animObjProp != null)
                propTrackInfo = animObjProp.GetPropTrackInfo(animData);

            // The |= keeps the flag true once either update reports a change.
            bUpdateParentCollection |= this.Update_DisplayName(animObjProp);
            bUpdateParentCollection |= this.Update_IsIncludedInAnimation(animData, animObjProp);
            this.Update_IgnoreInAnimation(animData, animObjProp);
            this.Update_IsSupported(animObjProp);
            // Order matters: Update_KeyFrameBorders reads DurationInSeconds and the rectangle
            // dictionaries that Update_KeyFramesCollection fills.
            this.Update_DurationInSeconds(propTrackInfo);
            this.Update_KeyFramesCollection(propTrackInfo);
            this.Update_KeyFrameBorders(animData);

            // Raised unconditionally because IsSelected has no backing field and its getter reads
            // model state that may have changed.
            this.NotifyPropertyChanged(() => this.IsSelected);
        }



        Boolean Update_DisplayName(AnimationObjectProperty objectProp)
        {
            // Empty name when the property cannot be resolved; returns true only when the shown
            // name changes.
            String strDisplayName = String.Empty;
            if (objectProp != null)
                strDisplayName = objectProp.DisplayName;

            if (strDisplayName != this.DisplayName)
            {
                DisplayName = strDisplayName;
                return true;
            }
            return false;
        }

        void Update_CanBeRemovedFromAnimation()
        {
            // Removable by default when there is no object view model.
            Boolean bCanBeRemovedFromAnimation = true;
            if (m_ObjectVM != null)
                bCanBeRemovedFromAnimation = m_ObjectVM.CanBeRemovedFromAnimation;
            CanBeRemovedFromAnimation = bCanBeRemovedFromAnimation;
        }

        Boolean Update_IgnoreInAnimation(
            AnimationData animationData, AnimationObjectProperty objectProp)
        {
            // Falls back to not ignored when the model is unreachable; assigning through the
            // property also refreshes the ignore command.
            Boolean bIgnoreInAnimation = false;
            if (animationData != null && objectProp != null)
                bIgnoreInAnimation = objectProp.Get_IgnoreInAnimation(animationData);

            if (bIgnoreInAnimation != this.IgnoreInAnimation)
            {
                this.IgnoreInAnimation = bIgnoreInAnimation;
                return true;
            }
            return false;
        }

        void Update_IgnoreInAnimationCommand()
        {
            // Created on first use with a fixed internal name and no can-execute callback, so both
            // the constructor and the IgnoreInAnimation setter can call this in either order.
            if (m_IgnorePropertyTrackCommand == null)
            {
                m_IgnorePropertyTrackCommand = new Pelvira.Wpf.ViewModels.Commands.UICommand(
                    "IgnorePropertyTrackCommand", IgnorePropertyTrack_CommandExecute, null);
            }
            // Reads the field, so the constructor call uses the initial false and shows the ignore
            // description with the open-eye icon; once ignored, the command offers to stop
            // ignoring and shows the crossed-out eye.
            if (m_bIgnoreInAnimation)
            {
                m_IgnorePropertyTrackCommand.Description
                    = PeldeNor.Resources.Strings.DisableIgnorePropertyDuringAnimation;
                m_IgnorePropertyTrackCommand.EnabledImage   = ImageCache.EyeCrossedOut_16x16;
                m_IgnorePropertyTrackCommand.DisabledImage  = ImageCache.EyeCrossedOut_16x16;
            }
            else
            {
                m_IgnorePropertyTrackCommand.Description
                    = PeldeNor.Resources.Strings.IgnorePropertyDuringAnimation;
                m_IgnorePropertyTrackCommand.EnabledImage   = ImageCache.Eye_16x16;
                m_IgnorePropertyTrackCommand.DisabledImage  = ImageCache.Eye_16x16;
            }
        }

        Boolean Update_IsSupported(AnimationObjectProperty objectProp)
        {
            // Unsupported when the property cannot be resolved; GetPropertyInfo then marks both
            // shown values read-only.
            Boolean bIsSupported = false;
            if (objectProp != null)
                bIsSupported = objectProp.IsSupported;

            if (bIsSupported != this.IsSupported)
            {
                this.IsSupported = bIsSupported;
                return true;
            }
            return false;
        }

        Boolean Update_IsIncludedInAnimation(
            AnimationData animationData, AnimationObjectProperty objectProp)
        {
            // Not included when the animation or property is missing.
            Boolean bIsIncludedInAnimation = false;
            if (animationData != null && objectProp != null)
                bIsIncludedInAnimation = objectProp.Get_IsIncludedInAnimation(animationData);

            if (bIsIncludedInAnimation != this.IsIncludedInAnimation)
            {
                this.IsIncludedInAnimation = bIsIncludedInAnimation;
                return true;
            }
            return false;
        }


        Boolean Update_DurationInSeconds(AnimationCore.IPropertyTrackInfo propTrackInfo)
        {
            // A missing track gives zero, so a 2.5 s track yields 2.5 and no track yields 0.0;
            // this value becomes the default right drag border for every key frame.
            TimeSpan durationTimeSpan = TimeSpan.Zero;
            if (propTrackInfo != null)
                durationTimeSpan = propTrackInfo.Duration;
            Double dDurationInSeconds = durationTimeSpan.TotalSeconds;
            if (Pelvira.Util.FNE(dDurationInSeconds, this.DurationInSeconds))
            {
                this.DurationInSeconds = dDurationInSeconds;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Synchronises key frame and rectangle view models with the track: existing view models
        /// are reused by index so their state and bindings persist, new ones are created only for
        /// new indices, surplus ones are removed, and the model's selection is pushed into the
        /// dialog.
        /// </summary>
        void Update_KeyFramesCollection(AnimationCore.IPropertyTrackInfo propTrackInfo)
        {
            // Скопируем содержимое коллекции в словарь для сохранения порядка.
            Dictionary<Int32, AnimationKeyFrame_ViewModel> oldIndexToKeyFrameDict =
                new Dictionary<Int32, AnimationKeyFrame_ViewModel>();
            // Indexes the existing view models by their KeyFrameIndex; entries still left in this
            // map after the loop below are the ones to delete.
            foreach (AnimationKeyFrame_ViewModel keyFrameViewModel in m_KeyFramesCollection)
            {
                if (keyFrameViewModel != null)
                    oldIndexToKeyFrameDict[keyFrameViewModel.KeyFrameIndex] = keyFrameViewModel;
            }

            AnimationKeyFrame_ViewModel selectedKeyFrameViewModel = null;

            // Пересоздадим всю коллекцию и словарь целиком
            m_IndexToKeyFrameDict.Clear();
            // Holds only the values GetKeyFrameData actually returned; rectangles are built from
            // adjacent entries of this map, so a key frame whose data could not be read is skipped
            // and its neighbours are compared directly.
            Dictionary<Int32, AnimationCore.PropertyTrackValue> trackValueDict =
                new Dictionary<Int32, AnimationCore.PropertyTrackValue>();

            Int32 iNumberOfKeyFrames = 0;
            AnimationCore.PropertyTrackValue trackValue;
            TimeSpan keyFrameTime;

            if (propTrackInfo != null)
            {
                // Every index from 0 to count minus 1 gets a view model, even when its data could
                // not be read.
                iNumberOfKeyFrames = propTrackInfo.GetKeyFramesCount();

                for (Int32 iKeyFrameIndex = 0; iKeyFrameIndex < iNumberOfKeyFrames; iKeyFrameIndex++)
                {
                    if (propTrackInfo.GetKeyFrameData(iKeyFrameIndex, out keyFrameTime, out trackValue))
                    {
                        trackValueDict[iKeyFrameIndex] = trackValue;
                    }

                    AnimationKeyFrame_ViewModel keyFrameViewModel = null;
                    // Taking the match out of the old map marks it as kept.
                    if (oldIndexToKeyFrameDict.ContainsKey(iKeyFrameIndex))
                    {
                        keyFrameViewModel = oldIndexToKeyFrameDict[iKeyFrameIndex];
                        oldIndexToKeyFrameDict.Remove(iKeyFrameIndex);
                    }

                    // New view models are appended, so after additions the collection order can
                    // differ from index order; the sorted dictionary keeps index order.
                    if (keyFrameViewModel == null)
                    {
                        keyFrameViewModel = new AnimationKeyFrame_ViewModel(
                            this, iKeyFrameIndex, propTrackInfo);
                        m_KeyFramesCollection.Add(keyFrameViewModel);
                    }
                    else
                    {
                        // Reused view models reread their time and value from the track.
                        keyFrameViewModel.ReadData(propTrackInfo);
                    }

                    m_IndexToKeyFrameDict[iKeyFrameIndex] = keyFrameViewModel;

                    // If several key frames are selected in the model, the last one in index order
                    // is the one pushed to the dialog.
                    if (keyFrameViewModel.IsSelected)
                        selectedKeyFrameViewModel = keyFrameViewModel;
                }
            }

            // Удаляем лишние данные из коллекции и из словаря.
            foreach (AnimationKeyFrame_ViewModel keyFrameViewModel in oldIndexToKeyFrameDict.Values)
            {
                // Leftovers are indices beyond the new count, e.g. going from 5 key frames to 3
                // removes the view models for indices 3 and 4; the dialog's selected item is
                // cleared first if it points at one of them.
                if (keyFrameViewModel != null)
                {
                    if (keyFrameViewModel.IsSelected
                        && m_DialogVM != null
                        && m_DialogVM.AnimationSelectedItem == keyFrameViewModel)
                    {
                        m_DialogVM.AnimationSelectedItem = null;
                    }
                    m_KeyFramesCollection.Remove(keyFrameViewModel);
                }
            }

            // Выделим в UI
            if (selectedKeyFrameViewModel != null
                && m_DialogVM != null)
            {
                // Done after the removals, so a selection cleared above is replaced by the
                // surviving selected key frame.
                m_DialogVM.AnimationSelectedItem = selectedKeyFrameViewModel;
            }


            AnimationPropChangingRect_ViewModel selectedPropChangingRectViewModel = null;

            // Скопируем содержимое коллекции в словарь для сохранения порядка.
            m_StartIndex_ToRectDict.Clear();
            // Both rectangle dictionaries are rebuilt from scratch; old rectangles are keyed by
            // start index so one starting at the same key frame can be reused.
            m_EndIndex_ToRectDict.Clear();
            Dictionary<Int32, AnimationPropChangingRect_ViewModel> oldRectsDict =
                new Dictionary<Int32, AnimationPropChangingRect_ViewModel>();
            foreach (AnimationPropChangingRect_ViewModel rectViewModel in m_PropChangingRectsCollection)
            {
                if (rectViewModel != null)
                    oldRectsDict[rectViewModel.Start_KeyFrameIndex] = rectViewModel;
            }

            // Пересоздадим всю коллекцию целиком
            Int32 iCountOfTrackValues = trackValueDict.Count;
            // Compares each pair of adjacent read values and makes a rectangle only where they
            // differ; with values A, B, B, C at indices 0 to 3, pairs 0-1 and 2-3 get rectangles
            // and 1-2 does not because B equals B.
            for (Int32 iTrackIndex = 0; iTrackIndex < iCountOfTrackValues - 1; iTrackIndex++)
            {
                Int32 iNextTrackIndex = iTrackIndex + 1;
                if (iNextTrackIndex >= iCountOfTrackValues)
                    break;

                // The loop counts positions in the map, and the keys at those positions give the
                // key frame indices that bound the rectangle.
                AnimationCore.PropertyTrackValue trackValue1 = trackValueDict.ElementAt(iTrackIndex).Value;
                AnimationCore.PropertyTrackValue trackValue2 = trackValueDict.ElementAt(iNextTrackIndex).Value;
                if (trackValue1 != null && trackValue2 != null)
                {
                    // Equality is decided by PropertyTrackValue.Equals; equal neighbours mean no
                    // change and so no rectangle.
                    if (!trackValue1.Equals(trackValue2))
                    {
                        Int32 iViewStartIndex = trackValueDict.ElementAt(iTrackIndex).Key;
                        AnimationKeyFrame_ViewModel keyFramePairViewModel1 = null;
                        if (m_IndexToKeyFrameDict.ContainsKey(iViewStartIndex))
                            keyFramePairViewModel1 = m_IndexToKeyFrameDict[iViewStartIndex];
                        if (keyFramePairViewModel1 != null)
                        {
                            Int32 iViewEndIndex = trackValueDict.ElementAt(iNextTrackIndex).Key;
                            AnimationKeyFrame_ViewModel keyFramePairViewModel2 = null;
                            if (m_IndexToKeyFrameDict.ContainsKey(iViewEndIndex))
                                keyFramePairViewModel2 = m_IndexToKeyFrameDict[iViewEndIndex];

                            if (keyFramePairViewModel2 != null)
                            {
                                AnimationPropChangingRect_ViewModel propChangingRectViewModel = null;
                                // Reuse is by start index only; a reused rectangle is re-pointed
                                // at the current pair of key frames via ReadData.
                                if (oldRectsDict.ContainsKey(iViewStartIndex))
                                {
                                    propChangingRectViewModel = oldRectsDict[iViewStartIndex];
                                    if (propChangingRectViewModel != null)
                                        oldRectsDict.Remove(iViewStartIndex);
                                }

                                if (propChangingRectViewModel == null)
                                {
                                    propChangingRectViewModel = new AnimationPropChangingRect_ViewModel(
                                        this,
                                        keyFramePairViewModel1,
                                        keyFramePairViewModel2
                                    );

                                    m_PropChangingRectsCollection.Add(propChangingRectViewModel);
                                }
                                else
                                {
                                    propChangingRectViewModel.ReadData(
                                        keyFramePairViewModel1,
                                        keyFramePairViewModel2
                                    );
                                }

                                // Registered under its own reported start and end indices, which
                                // the lookups, the united-range walk and the border calculation
                                // all rely on.
                                m_StartIndex_ToRectDict[propChangingRectViewModel.Start_KeyFrameIndex]
                                    = propChangingRectViewModel;
                                m_EndIndex_ToRectDict[propChangingRectViewModel.End_KeyFrameIndex]
                                    = propChangingRectViewModel;

                                // As with key frames, the last selected rectangle found is the one
                                // pushed to the dialog.
                                if (propChangingRectViewModel.IsSelected)
                                    selectedPropChangingRectViewModel = propChangingRectViewModel;
                            }
                        }
                    }
                }
            }

            // Удаляем лишние данные из коллекции и из словаря.
            foreach (AnimationPropChangingRect_ViewModel propChangingRectViewModel in oldRectsDict.Values)
            {
                // Rectangles whose start no longer opens a changing pair are removed, clearing the
                // dialog selection first if it points at them.
                if (propChangingRectViewModel != null)
                {
                    if (propChangingRectViewModel.IsSelected
                        && m_DialogVM != null
                        && m_DialogVM.AnimationSelectedItem == propChangingRectViewModel)
                    {
                        m_DialogVM.AnimationSelectedItem = null;
                    }
                    m_PropChangingRectsCollection.Remove(propChangingRectViewModel);
                }
            }

            // Проставим свойства UnitedRects_StartIndex и UnitedRects_EndIndex.
            foreach (AnimationPropChangingRect_ViewModel rectViewModel in m_PropChangingRectsCollection)
            {
                // Computes for each rectangle the run of touching rectangles by following
                // end-to-start links leftwards and start-to-end links rightwards; with rectangles
                // 0-1, 1-2 and 3-4, both 0-1 and 1-2 get the united range 0 to 2, while 3-4 gets 3
                // to 4 because no rectangle ends at 3.
                if (rectViewModel != null)
                {
                    Int32 iRectStartIndex = rectViewModel.Start_KeyFrameIndex;
                    AnimationPropChangingRect_ViewModel connectedRectViewModel = null;
                    do
                    {
                        // Walks left while some rectangle ends at the current start index.
                        connectedRectViewModel = this.GetRectBy_EndIndex(iRectStartIndex);
                        if (connectedRectViewModel != null)
                            iRectStartIndex = connectedRectViewModel.Start_KeyFrameIndex;
                    } while (connectedRectViewModel != null);
                    rectViewModel.UnitedRects_StartIndex = iRectStartIndex;

                    Int32 iRectEndIndex = rectViewModel.End_KeyFrameIndex;
                    connectedRectViewModel = null;
                    do
                    {
                        // Mirror walk to the right while some rectangle starts at the current end
                        // index.
                        connectedRectViewModel = this.GetRectBy_StartIndex(iRectEndIndex);
                        if (connectedRectViewModel != null)
                            iRectEndIndex = connectedRectViewModel.End_KeyFrameIndex;
                    } while (connectedRectViewModel != null);
                    rectViewModel.UnitedRects_EndIndex = iRectEndIndex;
                }
            }


            // Выделим в UI
            if (selectedPropChangingRectViewModel != null
                && m_DialogVM != null)
            {
                // Applied after the key frame selection, so a selected rectangle takes the
                // dialog's selected item over a selected key frame.
                m_DialogVM.AnimationSelectedItem = selectedPropChangingRectViewModel;
            }
        }


        /// <summary>
        /// Устанавливает визуальным моделям ключевых кадров свойства 
        /// левый и правый пределы перемещения.
        /// </summary>
        void Update_KeyFrameBorders(AnimationData animationData)
        {
            // Nothing to do without key frames. For each key frame the left border starts at 0 and
            // the right at DurationInSeconds, and the rectangles narrow them so a key frame cannot
            // be dragged past its neighbours where the value changes.
            if (m_KeyFramesCollection == null)
                return;
            if (m_KeyFramesCollection.Count == 0)
                return;

            // Fallback minimum gap between the two ends of a rectangle when there is no animation
            // data.
            Double dMinDistanceInSeconds = 0.1;
            if (animationData != null)
                dMinDistanceInSeconds = animationData.MinDistanceInSeconds;

                foreach (AnimationKeyFrame_ViewModel keyFrameViewModel in m_KeyFramesCollection)
                {
                    if (keyFrameViewModel == null)
                        continue;
                    Int32 iKeyFrameIndex = keyFrameViewModel.KeyFrameIndex;
                    if (iKeyFrameIndex < 0)
                        continue;

                    // Сами границы - левая и правая.
                    Double dLeftBorder_Seconds = 0.0;
                    Double dRightBorder_Seconds = this.DurationInSeconds;

                    // Rectangles are visited in ascending start order, so each one lying at or
                    // left of the key frame overwrites the left border and the last such one wins;
                    // the first one starting at or right of it sets the right border and ends the
                    // scan.
                    foreach (Int32 iRectStartIndex in m_StartIndex_ToRectDict.Keys)
                    {
                        AnimationPropChangingRect_ViewModel rect = m_StartIndex_ToRectDict[iRectStartIndex];
                        if (rect != null)
                        {
                            // A key frame that is a rectangle's end may not come closer than the
                            // minimum gap to that rectangle's start; a key frame further right may
                            // not pass the rectangle's end.
                            if (iKeyFrameIndex >= rect.End_KeyFrameIndex)
                            {
                                Boolean bIsEndKeyFrame = false;
                                AnimationKeyFrame_ViewModel leftKeyFrameViewModel = null;
                                if (iKeyFrameIndex == rect.End_KeyFrameIndex)
                                {
                                    leftKeyFrameViewModel =
                                        this.GetKeyFrameViewModel(rect.Start_KeyFrameIndex);
                                    bIsEndKeyFrame = true;
                                }
                                else
                                {
                                    leftKeyFrameViewModel =
                                        this.GetKeyFrameViewModel(rect.End_KeyFrameIndex);
                                }

                                if (leftKeyFrameViewModel != null)
                                {
                                    dLeftBorder_Seconds = leftKeyFrameViewModel.KeyFrameTime.TotalSeconds;
                                    if (bIsEndKeyFrame)
                                        dLeftBorder_Seconds += dMinDistanceInSeconds;
                                }
                            }
                            // Example with key frames at 0, 1, 2 and 3 s, rectangles 0-1 and 2-3,
                            // gap 0.1 and duration 3: key frame 0 gets 0 to 0.9, key frame 1 gets
                            // 0.1 to 2, key frame 2 gets 1 to 2.9 and key frame 3 gets 2.1 to 3.
                            if (iKeyFrameIndex <= rect.Start_KeyFrameIndex)
                            {
                                Boolean bIsStartKeyFrame = false;
                                AnimationKeyFrame_ViewModel rightKeyFrameViewModel = null;
                                if (iKeyFrameIndex == rect.Start_KeyFrameIndex)
                                {
                                    rightKeyFrameViewModel =
                                        this.GetKeyFrameViewModel(rect.End_KeyFrameIndex);
                                    bIsStartKeyFrame = true;
                                }
                                else
                                {
                                    rightKeyFrameViewModel =
                                        this.GetKeyFrameViewModel(rect.Start_KeyFrameIndex);
                                }

                                // Without the right-hand key frame view model the right border
                                // stays at the track duration.
                                if (rightKeyFrameViewModel == null)
                                    break;

                                dRightBorder_Seconds = rightKeyFrameViewModel.KeyFrameTime.TotalSeconds;
                                // A key frame before the rectangle stops at the rectangle's start
                                // key frame; only the rectangle's own start keeps the minimum gap
                                // from its end.
                                if (!bIsStartKeyFrame)
                                    break;

                                dRightBorder_Seconds -= dMinDistanceInSeconds;
                                break;
                            }
                        }
                    }

                    // Key frames bounded by no rectangle keep 0 and the full duration.
                    keyFrameViewModel.LeftBorder_Seconds  = dLeftBorder_Seconds;
                    keyFrameViewModel.RightBorder_Seconds = dRightBorder_Seconds;
                }
        }


        /// <summary>
        /// Получить число ключевых кадров в треке свойства.
        /// </summary>
        public Int32 GetKeyFramesCount()
        {
            // Reads the live track, so it can differ from KeyFramesCollection.Count until the next
            // refresh.
            IPropertyTrackInfo propTrackInfo = this.GetPropertyTrackInfo();

            if (propTrackInfo != null)
                return propTrackInfo.GetKeyFramesCount();

            return 0;
        }

        /// <summary>
        /// Получить значение свойства, соответствующее заданному моменту времени.
        /// </summary>
        public Boolean GetKeyFrameValue(TimeSpan keyFrameTime, out AnimationCore.PropertyTrackValue keyFrameValue)
        {
            // The out value is null when the track is missing; otherwise the track decides both
            // the result and the value.
            keyFrameValue = null;
            AnimationCore.IPropertyTrackInfo propTrackInfo = this.GetPropertyTrackInfo();
            if (propTrackInfo == null)
                return false;

            return propTrackInfo.GetKeyFrameValue(keyFrameTime, out keyFrameValue);
        }

        /// <summary>
        /// Получить значение свойства, соответствующее заданному индексу ключевого кадра.
        /// </summary>
        public Boolean GetKeyFrameValue(
            Int32 iKeyFrameIndex, out TimeSpan keyFrameTime, out AnimationCore.PropertyTrackValue keyFrameValue)
        {
            // The zero time and null value are kept when the track is missing.
            keyFrameValue = null;
            keyFrameTime = TimeSpan.Zero;

            AnimationCore.IPropertyTrackInfo propTrackInfo = this.GetPropertyTrackInfo();
            if (propTrackInfo == null)
                return false;

            return propTrackInfo.GetKeyFrameData(iKeyFrameIndex, out keyFrameTime, out keyFrameValue);
        }

        /// <summary>
        /// Установить новое значение ключевого кадра с заданным индексом.
        /// </summary>
        public Boolean SetKeyFrameValue(
            Int32 iKeyFrameIndex,
            AnimationCore.PropertyTrackValue keyFrameValue,
            Boolean bSetInObject
        )
        {
            // Refuses to write into a property that is not included in the animation.
            if (keyFrameValue == null)
                return false;

            AnimationData animData = this.CurrentAnimationData;
            if (animData == null)
                return false;

            AnimationObjectProperty animObjProp = this.GetProperty();
            if (animObjProp == null)
                return false;

            if (!animObjProp.Get_IsIncludedInAnimation(animData))
                return false;

            // Подготовка значения к установке
            AnimationCore.PropertyTrackValue trackValue = keyFrameValue;
            // Assembly-scheme translation and rotation are not written to the owner object
            // directly; instead, after the key frame is stored, the owner's absolute transform
            // matrix is recomputed from the animation data.
            Boolean bDoubleNotifyInObject = false;
            if (AnimationUtils.PropSysName_AssemblyScheme_Translation == m_ObjPropID.PropertySystemName ||
                AnimationUtils.PropSysName_AssemblyScheme_Rotation    == m_ObjPropID.PropertySystemName)
            {
                bDoubleNotifyInObject = true;
            }
            // For other properties with bSetInObject, the value is written to the object and read
            // back, and the read-back value is what the key frame stores; a failed write, read or
            // conversion returns false before the animation is touched.
            if (bSetInObject && !bDoubleNotifyInObject)
            {
                if (!animObjProp.SetValue_ToOwnerObject(trackValue.GetValue()))
                    return false;
                Object objTrackValue = animObjProp.GetValue_FromOwnerObject();
                if (objTrackValue == null)
                    return false;
                trackValue = AnimationCore.PropertyTrackValue.CreateInstance(objTrackValue);
                if (trackValue == null)
                    return false;
            }

            // Установка данных в анимацию
            Boolean bRes = animObjProp.SetKeyFrameValue(animData, iKeyFrameIndex, trackValue);

            // Оповещение заказчика о месте (а не только о содержимом) 3D-объекта в пространстве.
            if (bRes && bSetInObject && bDoubleNotifyInObject)
            {
                // Only owners that are McEntityWrap instances get the transform update; other
                // owners just keep the stored key frame.
                AnimationCore.McEntityWrap ownerEntityWrap = animObjProp.Owner as AnimationCore.McEntityWrap;
                if (ownerEntityWrap != null)
                    ownerEntityWrap.UpdateObjectAbsTfmMatrix(animData);
            }

            return bRes;
        }

        /// <summary>
        /// Установить новое время ключевого кадра с заданным индексом.
        /// </summary>
        public Boolean SetKeyFrameTime(Int32 iKeyFrameIndex, TimeSpan newKeyFrameTime)
        {
            // Unlike SetKeyFrameValue this does not check inclusion; the model call's result is
            // returned as is.
            AnimationData animData = this.CurrentAnimationData;
            if (animData == null)
                return false;

            AnimationObjectProperty animObjProp = this.GetProperty();
            if (animObjProp == null)
                return false;

            // Установка данных в анимацию
            return animObjProp.SetKeyFrameTime(animData, iKeyFrameIndex, newKeyFrameTime);
        }



        #endregion

        #region External Command Callback handlers

        Boolean DeleteProperty_CanExecuteCallback(
            Pelvira.Wpf.ViewModels.Commands.DelegateCommand command, Object parameter)
        {
            // Reads the flag fixed at construction, so availability follows the owning object's
            // removability at that time.
            return this.CanBeRemovedFromAnimation;
        }

        void DeleteProperty_CommandExecute(
            Pelvira.Wpf.ViewModels.Commands.DelegateCommand command, Object parameter)
        {
            // Nothing happens, not even an undo entry, when the owning object is the camera.
            if (m_ObjectVM != null && PeldeNor.AnimationApp.AnimationUtils.CameraHandle == m_ObjectVM.ObjectHandle)
                return;

            // The undo state is recorded whether or not the removal succeeded.
            this.RemovePropertyFromAnimation();

            if (m_DialogVM != null)
                m_DialogVM.AddStateToUndoRedoColl();
        }

        void AddProperty_CommandExecute(
            Pelvira.Wpf.ViewModels.Commands.DelegateCommand command, Object parameter)
        {
            // The undo state is pushed regardless of the result, and this command has no
            // can-execute check.
            this.AddPropertyToAnimation();

            if (m_DialogVM != null)
                m_DialogVM.AddStateToUndoRedoColl();
        }



        void IgnorePropertyTrack_CommandExecute(
            Pelvira.Wpf.ViewModels.Commands.DelegateCommand command, Object parameter)
        {
            AnimationData animData = this.CurrentAnimationData;
            if (animData == null)
                return;
            AnimationObjectProperty animObjProp = this.GetProperty();
            if (animObjProp == null)
                return;

            // Toggles from the model's current flag rather than the cached IgnoreInAnimation, and
            // records an undo state.
            this.Set_Ignore_PropertyTrack(animData, !animObjProp.Get_IgnoreInAnimation(animData), true);
        }

        public void Set_Ignore_PropertyTrack(
            AnimationData animationData, Boolean bIgnore, Boolean bAddStateToUndoRedoColl)
        {
            // The cached IgnoreInAnimation and the command's look are not changed here; they
            // follow the model on the next ReadDataFromProperty.
            if (animationData == null)
                return;
            AnimationObjectProperty animObjProp = this.GetProperty();
            if (animObjProp == null)
                return;

            animObjProp.Set_IgnoreInAnimation(animationData, bIgnore);
            // With false, no undo state is recorded by this call.
            if (bAddStateToUndoRedoColl)
            {
                if (m_DialogVM != null)
                    m_DialogVM.AddStateToUndoRedoColl();
            }
        }

        #endregion

        #region Interfaces.IAnimationPropertySource

        /// <summary>
        /// Получить набор имен свойств, которые источник может предоставить для отображения в окне свойств.
        /// </summary>
        public List<String> GetDisplayProperties()
        {
            // Returns the same two entries on every call: the current value and the current time.
            List<String> propertyNames = new List<string>();
            propertyNames.Add(AnimationUtils.PropSysName_CurrentValue);
            propertyNames.Add(AnimationUtils.PropSysName_CurrentTime);

            return propertyNames;
        }

        /// <summary>
        /// Получить информацию о выбранном отображаемом свойстве (имя и доступные только для чтения).
        /// </summary>
        public Boolean GetPropertyInfo(String strPropertySystemName, out AnimationPropertyInfo propertyInfo)
        {
            propertyInfo = null;
            // Both entries are read-only exactly when the property is unsupported; unknown names
            // give false and a null info.
            if (AnimationUtils.PropSysName_CurrentValue == strPropertySystemName)
            {
                propertyInfo = new AnimationPropertyInfo(
                    PeldeNor.Resources.Strings.Value, !this.IsSupported);
                return true;
            }
            else if (AnimationUtils.PropSysName_CurrentTime == strPropertySystemName)
            {
                propertyInfo = new AnimationPropertyInfo(
                    PeldeNor.Resources.Strings.Time, !this.IsSupported);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Получить значение выбранного отображаемого свойства.
        /// </summary>
        public Boolean GetPropertyValue(String strPropertySystemName, out Object propValue)
        {
            // Defaults to a boxed 0.0, which remains in the out value whenever false is returned.
            propValue = 0.0;
            if (AnimationUtils.PropSysName_CurrentValue == strPropertySystemName)
            {
                AnimationData animData = this.CurrentAnimationData;
                if (animData == null)
                    return false;
                AnimationObjectProperty animObjProp = this.GetProperty();
                if (animObjProp == null)
                    return false;
                // If the model cannot supply the value, control falls through to return false.
                if (animObjProp.GetValue_FromAnimationData(animData, out propValue))
                    return true;
            }
            else if (AnimationUtils.PropSysName_CurrentTime == strPropertySystemName)
            {
                if (m_DialogVM == null)
                    return false;
                // The time is the dialog's player position converted to a string, not a key frame
                // time.
                propValue = AnimationUtils.ConvertTimeSpanToString(
                    m_DialogVM.SelectedAnimation_PlayerPosition);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Установить значение выбранного отображаемого свойства.
        /// </summary>
        public Boolean SetPropertyValue(String strPropertySystemName, Object propertyValue, Boolean bSetInObject)
        {
            // Any exception in either branch ends in the empty catch and the method returns false.
            try
            {
                if (AnimationUtils.PropSysName_CurrentValue == strPropertySystemName)
                {
                    if (propertyValue == null)
                        return false;

                    AnimationData animData = this.CurrentAnimationData;
                    if (animData == null)
                        return false;

                    AnimationObjectProperty animObjProp = this.GetProperty();
                    if (animObjProp == null)
                        return false;

                    // Same translation/rotation handling as SetKeyFrameValue, but the value goes
                    // to the model overload without an index, with true as its last argument.
                    object objPropertyValue = propertyValue;
                    Boolean bDoubleNotifyInObject = false;
                    if (AnimationUtils.PropSysName_AssemblyScheme_Translation == m_ObjPropID.PropertySystemName ||
                        AnimationUtils.PropSysName_AssemblyScheme_Rotation == m_ObjPropID.PropertySystemName)
                    {
                        bDoubleNotifyInObject = true;
                    }
                    if (bSetInObject && !bDoubleNotifyInObject)
                    {
                        if (!animObjProp.SetValue_ToOwnerObject(objPropertyValue))
                            return false;
                        objPropertyValue = animObjProp.GetValue_FromOwnerObject();
                        if (objPropertyValue == null)
                            return false;
                    }

                    // Установка данных в анимацию
                    Boolean bRes = animObjProp.SetKeyFrameValue(animData, objPropertyValue, true);

                    // Оповещение заказчика о месте (а не только о содержимом) 3D-объекта в пространстве.
                    if (bRes && bSetInObject && bDoubleNotifyInObject)
                    {
                        // Same owner transform refresh as in SetKeyFrameValue, only after a
                        // successful store.
                        AnimationCore.McEntityWrap ownerEntityWrap = animObjProp.Owner as AnimationCore.McEntityWrap;
                        if (ownerEntityWrap != null)
                            ownerEntityWrap.UpdateObjectAbsTfmMatrix(animData);
                    }

                    return bRes;
                }
                else if (AnimationUtils.PropSysName_CurrentTime == strPropertySystemName)
                {
                    if (m_DialogVM == null)
                        return false;
                    // Accepts a TimeSpan or a string that ConvertStringToTimeSpan can parse; any
                    // other type gives false.
                    Boolean bOk = false;
                    TimeSpan playerPosition = TimeSpan.Zero;
                    if (propertyValue is TimeSpan)
                    {
                        playerPosition = (TimeSpan) propertyValue;
                        bOk = true;
                    }
                    else if (propertyValue is String && 
                        AnimationUtils.ConvertStringToTimeSpan((String) propertyValue, out playerPosition))
                    {
                        bOk = true;
                    }
                    if (!bOk)
                        return false;
                    // The position must lie between zero and the selected animation's duration
                    // inclusive; with a 10 s animation, 10 s is accepted while 10.1 s or -1 s is
                    // rejected.
                    if (playerPosition < TimeSpan.Zero)
                        return false;
                    if (playerPosition > m_DialogVM.SelectedAnimationDuration)
                        return false;
                    m_DialogVM.SelectedAnimation_PlayerPosition = playerPosition;
                    return true;
                }
            }
            catch
            {
            }
            // Reached for unknown names, for failed value lookups and after swallowed exceptions.
            return false;
        }

        #endregion

    }
}
