/*
 * Represents one timeline rectangle that spans the time between two key frames of an animated
 * property, and lets the user select it, drag it and edit its start, end and duration. ReadData
 * copies indices, positions, snap times and deletability from the key-frame view models, while the
 * parent property view model holds the key frames, the selection state and the dialog. A drag is a
 * fixed sequence: BeginDrag records the origin, Drag shifts every key frame in the united range by
 * one corrected delta and re-reads the affected rectangles, and Drop writes the moved frames into
 * the animation data. DragDrop_Cancel undoes a drag instead of Drop. The IAnimationPropertySource
 * members expose start, current and end values and times plus the duration to a properties panel,
 * addressed by system name.
 */
using PeldeNor.AnimationApp;
using PeldeNor.AnimationCore;
using PeldeNor.wpfUI.Interfaces;
using PeldeNor.wpfUI.Windows;
using Pelvira;
using Pelvira.Wpf;
using Pelvira.Wpf.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeNor.wpfUI.ViewModels
{
    /// <summary>
    /// Класс описывает прямоугольник в интерфейсе, отображающий анимируемое свойство
    /// </summary>
    public class AnimationPropChangingRect_ViewModel : ViewModelBase, IAnimationSelectableItem, IAnimationPropertySource
    {
        #region Private vars

        /// <summary>
        /// Parent property view model that every key-frame lookup, the selection state and the
        /// dialog go through; many members return early or report nothing when it is null.
        /// </summary>
        private AnimationProperty_ViewModel m_PropertyVM;
        /// <summary>
        /// Read once in the constructor and never changed afterwards. When false, CanBeDeleted and
        /// IsItPossibleToDragDrop return false, SetPropertyValue refuses every edit, and
        /// GetPropertyInfo marks the editable fields with true.
        /// </summary>
        private bool m_bIsPropertySupported; //флаг, возвращающий признак того, что над этим объектом доступны все действия
        /// <summary>
        /// Both positions are set only through ReadData from KeyFramePosition, and each real change
        /// raises PropertyChanged and a redraw.
        /// </summary>
        private double m_StartPosition; //позиция прямоугольника - начало
        private double m_EndPosition; //позиция прямоугольника - конец

        /// <summary>
        /// -1 means no key frame. ReadData resets both indices to -1 before reading, so a null key
        /// frame leaves -1 behind.
        /// </summary>
        private int m_Start_KeyFrameIndex = -1; //индекс ключевого кадра начала прямоугольника
        private int m_End_KeyFrameIndex = -1; //индекс ключевого кадра конца прямоугольника

        /// <summary>
        /// Set from outside through the public setters. Drag, _Drop, DragDrop_Cancel and
        /// GetUnitedRectsKeyFrames all walk the inclusive range from start to end, so when start is
        /// greater than end they touch no frames.
        /// </summary>
        private int m_UnitedRects_StartIndex = -1; //индекс первого объекта, объединенного с данным
        private int m_UnitedRects_EndIndex = -1; //индекс последнего объекта, объединенного с данным
        private bool m_bCanBeDeleted;
        private bool m_bIsMouseHover = false;
        private bool m_bIsUsedForSnap = false;
        /// <summary>
        /// Timeline time recorded by BeginDrag. Drag and _Drop measure movement as the current
        /// position minus this value, so BeginDrag must run first; otherwise the delta is measured
        /// from zero.
        /// </summary>
        private TimeSpan m_BeginDragPosition = TimeSpan.Zero;
        /// <summary>
        /// Rebuilt by ReadData to hold the start frame's time and then the end frame's time, each
        /// only if that frame is present.
        /// </summary>
        private List<TimeSpan> m_SnapPositionsList = new List<TimeSpan>();
        #endregion vars

        /// <summary>
        /// Takes the support flag from the property once; with a null property it stays false and
        /// the rectangle is read-only. ReadData then fills the indices, positions and snap list.
        /// </summary>
        public AnimationPropChangingRect_ViewModel(AnimationProperty_ViewModel propertyVM,
                                                   AnimationKeyFrame_ViewModel startkeyFrame,
                                                   AnimationKeyFrame_ViewModel endkeyFrame)
        {
            m_PropertyVM = propertyVM;
            if (m_PropertyVM != null)
            {
                m_bIsPropertySupported = m_PropertyVM.IsSupported;
            }
            // ReadData goes through the StartPosition and EndPosition setters, so it may raise
            // PropertyChanged here. OnNeedRedraw cannot have a handler yet, so that redraw reaches
            // no one.
            ReadData(startkeyFrame, endkeyFrame);
        }

        /// <summary>
        /// Свойство, означающее, что над этим объектом доступны все действия
        /// </summary>
        public bool IsPropertySupported
        {
            get { return m_bIsPropertySupported; }
        }

        /// <summary>
        /// Raised by NeedRedraw with null event args whenever the position, selection, hover or
        /// snap highlight actually changes.
        /// </summary>
        public event EventHandler OnNeedRedraw;

        /// <summary>
        /// Индекс кл.кадра начала анимационного изменения
        /// </summary>
        public int Start_KeyFrameIndex
        {
            get
            {
                return m_Start_KeyFrameIndex;
            }
        }

        /// <summary>
        /// Индекс кл.кадра конца анимационного изменения
        /// </summary>
        public int End_KeyFrameIndex
        {
            get
            {
                return m_End_KeyFrameIndex;
            }
        }

        public double StartPosition
        {
            get { return m_StartPosition; }
            protected set
            {
                // The value is stored, announced and redrawn only when Util.FNE(value,
                // m_StartPosition) is true; otherwise the setter does nothing.
                if (Util.FNE(value, m_StartPosition))
                {
                    m_StartPosition = value;
                    NotifyPropertyChanged(() => StartPosition);
                    NeedRedraw();
                }
            }
        }

        public double EndPosition
        {
            get { return m_EndPosition; }
            protected set
            {
                // Same guard as StartPosition: nothing happens unless Util.FNE reports the new
                // value against the stored one.
                if (Util.FNE(value, m_EndPosition))
                {
                    m_EndPosition = value;
                    NotifyPropertyChanged(() => EndPosition);
                    NeedRedraw();
                }
            }
        }

        public int UnitedRects_StartIndex
        {
            get
            {
                return m_UnitedRects_StartIndex;
            }
            set
            {
                // Unlike the position setters, the united-range setters notify but never request a
                // redraw.
                if (value != m_UnitedRects_StartIndex)
                {
                    m_UnitedRects_StartIndex = value;
                    NotifyPropertyChanged(() => UnitedRects_StartIndex);
                }
            }
        }

        public int UnitedRects_EndIndex
        {
            get
            {
                return m_UnitedRects_EndIndex;
            }
            set
            {
                if (value != m_UnitedRects_EndIndex)
                {
                    m_UnitedRects_EndIndex = value;
                    NotifyPropertyChanged(() => UnitedRects_EndIndex);
                }
            }
        }

        /// <summary>
        /// Можно ли использовать данный прямоугольник как часть анимации, которую можно удалить
        /// </summary>
        public bool CanBeDeleted
        {
            get
            {
                // An unsupported property hides the stored flag, so the rectangle reports false
                // whatever ReadData computed.
                if (!m_bIsPropertySupported) return false;
                return m_bCanBeDeleted;
            }
            protected set
            {
                if (value != m_bCanBeDeleted)
                {
                    m_bCanBeDeleted = value;
                    NotifyPropertyChanged(() => CanBeDeleted);
                }
            }
        }

        #region IAnimationSelectableItem implementation

        public string DisplayName
        {
            get
            {
                // Every rectangle shows the same localized resource text as its name.
                return Resources.Strings.ChangeOfProperty;
            }
        }

        public bool IsSelected
        {
            get
            {
                // Selection is not stored here. The property view model keys it by this
                // rectangle's start key-frame index, so after ReadData changes that index the
                // rectangle reports the selection of the new index.
                if (m_PropertyVM == null) return false;
                return m_PropertyVM.Is_PropChangingRect_Selected(m_Start_KeyFrameIndex);
            }

            set
            {
                // Comparing with the current state stops a repeated set from notifying. With a
                // null property, setting true still notifies and redraws, but IsSelected keeps
                // returning false.
                bool OldValue = IsSelected;
                if (value != OldValue)
                {
                    if (m_PropertyVM != null)
                    {
                        m_PropertyVM.Set_Is_PropChangingRect_Selected(m_Start_KeyFrameIndex, value);
                    }

                    NotifyPropertyChanged(() => IsSelected);
                    NeedRedraw();
                }
            }
        }

        /// <summary>
        /// На этот объект навели мышь
        /// </summary>
        public bool IsMouseHover
        {
            get
            {
                return m_bIsMouseHover;
            }
            set
            {
                if (value != m_bIsMouseHover)
                {
                    m_bIsMouseHover = value;

                    NotifyPropertyChanged(() => IsMouseHover);
                    NeedRedraw();
                }
            }
        }

        /// <summary>
        /// Используется ли этот объект для подсвечивания в соответствии со снэпом
        /// </summary>
        public bool IsUsedForSnap
        {
            get
            {
                return m_bIsUsedForSnap;
            }
            set
            {
                if (value != m_bIsUsedForSnap)
                {
                    m_bIsUsedForSnap = value;

                    NotifyPropertyChanged(() => IsUsedForSnap);
                    NeedRedraw();
                }
            }
        }

        public ObjectPropertyID ObjectPropertyID
        {
            get
            {
                // Null when there is no property view model; GetDisplayProperties accepts that and
                // then shows all seven rows.
                if (m_PropertyVM != null)
                {
                    return m_PropertyVM.ObjectPropertyID;
                }
                return null;
            }
        }

        /// <summary>
        /// Можно ли выполнить над объектом операции перетаскивания и отпускания
        /// </summary>
        public bool IsItPossibleToDragDrop
        {
            get
            {
                // Drag support follows only the support flag; the null-property case is checked
                // separately inside Drag and _Drop.
                if (!m_bIsPropertySupported) return false;
                return true;
            }
        }

        /// <summary>
        /// Начать перетаскивание
        /// </summary>
        /// <param name="beginDragPosition"></param>
        public void BeginDrag(TimeSpan beginDragPosition)
        {
            // Only the origin is recorded; nothing moves until Drag is called.
            m_BeginDragPosition = beginDragPosition;
        }

        /// <summary>
        /// Перетаскиваем
        /// </summary>
        /// <param name="dragPosition"></param>
        /// <param name="snapKeyFrame">Если вернем кадр, то таймлайн покажет, что отсюда можно сделать snap позиции</param>
        public void Drag(TimeSpan dragPosition,
                         ref IAnimationSelectableItem snapKeyFrame)
        {
            // Moves the whole united range as one block by a single delta, so the spacing between
            // its key frames is kept. The delta is always measured from the BeginDrag origin, not
            // from the previous Drag call.
            if (!IsItPossibleToDragDrop) return;
            if (m_PropertyVM == null) return;

            TimeSpan delta_dragPosition = dragPosition - m_BeginDragPosition;

            AnimationKeyFrame_ViewModel StartKeyFrame = m_PropertyVM.GetKeyFrameViewModel(UnitedRects_StartIndex);
            AnimationKeyFrame_ViewModel EndKeyFrame = m_PropertyVM.GetKeyFrameViewModel(UnitedRects_EndIndex);

            if (StartKeyFrame == null) return;
            if (EndKeyFrame == null) return;

            // The start frame is tested first, and any adjustment it returns is folded into the
            // shared delta before the end frame is tested. Example: origin 2s, drag to 5s gives a
            // delta of 3s; a start frame at 1s is tried at 4s; if GetTimeInsideBorders returns
            // 3.5s, the delta becomes 2.5s, and an end frame at 6s is then tried at 8.5s.
            TimeSpan NewStartKeyFramePos = StartKeyFrame.Synchronized_KeyFrameTime + delta_dragPosition;
            bool bGetSnap_Start;
            TimeSpan NewStartKeyFramePos_inBorders = StartKeyFrame.GetTimeInsideBorders(NewStartKeyFramePos, true, false, true, out bGetSnap_Start);
            if (NewStartKeyFramePos != NewStartKeyFramePos_inBorders)
            {
                //пойман снап - поправляем deltaMove
                delta_dragPosition = delta_dragPosition + (NewStartKeyFramePos_inBorders - NewStartKeyFramePos);

                if (bGetSnap_Start)
                {
                    // The snap target is the key frame found at the adjusted time. Because the end
                    // check runs afterwards, an end snap overwrites a start snap when both occur.
                    snapKeyFrame = m_PropertyVM.GetKeyFrameViewModel(NewStartKeyFramePos_inBorders);
                }
            }

            TimeSpan NewEndKeyFramePos = EndKeyFrame.Synchronized_KeyFrameTime + delta_dragPosition;
            bool bGetSnap_End;
            TimeSpan NewEndKeyFramePos_inBorders = EndKeyFrame.GetTimeInsideBorders(NewEndKeyFramePos, false, true, true, out bGetSnap_End);
            if (NewEndKeyFramePos != NewEndKeyFramePos_inBorders)
            {
                //пойман снап - поправляем deltaMove
                delta_dragPosition = delta_dragPosition + (NewEndKeyFramePos_inBorders - NewEndKeyFramePos);

                if (bGetSnap_End)
                {
                    snapKeyFrame = m_PropertyVM.GetKeyFrameViewModel(NewEndKeyFramePos_inBorders);
                }
            }

            //перетаскиваем кадры
            for (int iKF = UnitedRects_StartIndex; iKF <= UnitedRects_EndIndex; iKF++)
            {
                // Every frame in the range gets the same corrected delta added to its
                // Synchronized_KeyFrameTime. The per-frame snap result is thrown away, because
                // snapping for the block was already decided above.
                AnimationKeyFrame_ViewModel keyFrame = m_PropertyVM.GetKeyFrameViewModel(iKF);
                if (keyFrame != null)
                {
                    IAnimationSelectableItem snapKeyFrameForKeyFrame = null;
                    keyFrame.Drag(keyFrame.Synchronized_KeyFrameTime + delta_dragPosition, false, false, ref snapKeyFrameForKeyFrame);
                }
            }

            //пересчитываем прямоугольники - чтобы они также показали перетаскивание на интерфейсе
            for (int iKF = UnitedRects_StartIndex; iKF <= UnitedRects_EndIndex; iKF++)
            {
                // Rectangles are looked up by their start index, including this one, and re-read
                // from their key frames so that they follow the moved frames on screen.
                AnimationPropChangingRect_ViewModel rect = m_PropertyVM.GetRectBy_StartIndex(iKF);
                if (rect != null)
                {
                    AnimationKeyFrame_ViewModel rect_StartKF = rect.GetKeyFrameViewModel(true);
                    AnimationKeyFrame_ViewModel rect_EndKF = rect.GetKeyFrameViewModel(false);

                    if (rect_StartKF != null && rect_EndKF != null)
                    {
                        rect.ReadData(rect_StartKF, rect_EndKF);
                    }
                }
            }

            if (m_PropertyVM.DialogVM != null)
            {
                // Refreshes the properties panel so that the shown times follow the drag.
                m_PropertyVM.DialogVM.Update_PropertiesForPanel();
            }
        }

        /// <summary>
        /// Отпустить
        /// </summary>
        public void Drop(TimeSpan dropPosition)
        {
            // On success the new state is recorded for undo and redo; on failure the dialog's
            // Update is called instead, and nothing is recorded.
            bool bResult = _Drop(dropPosition);

            if (m_PropertyVM != null && m_PropertyVM.DialogVM != null)
            {
                if (bResult)
                {
                    m_PropertyVM.DialogVM.AddStateToUndoRedoColl();
                }
                else
                {
                    m_PropertyVM.DialogVM.Update();
                }
            }
        }

        private bool _Drop(TimeSpan dropPosition)
        {
            // Repeats Drag's two-step delta correction for the drop position, without reporting
            // snaps, so that the committed positions match what Drag last showed for the same
            // position.
            if (!IsItPossibleToDragDrop) return false;
            if (m_PropertyVM == null) return false;

            TimeSpan delta_dragPosition = dropPosition - m_BeginDragPosition;

            AnimationKeyFrame_ViewModel StartKeyFrame = m_PropertyVM.GetKeyFrameViewModel(UnitedRects_StartIndex);
            AnimationKeyFrame_ViewModel EndKeyFrame = m_PropertyVM.GetKeyFrameViewModel(UnitedRects_EndIndex);

            if (StartKeyFrame == null) return false;
            if (EndKeyFrame == null) return false;

            TimeSpan NewStartKeyFramePos = StartKeyFrame.Synchronized_KeyFrameTime + delta_dragPosition;
            bool bGetSnap_Start;
            TimeSpan NewStartKeyFramePos_inBorders = StartKeyFrame.GetTimeInsideBorders(NewStartKeyFramePos, true, false, true, out bGetSnap_Start);
            if (NewStartKeyFramePos != NewStartKeyFramePos_inBorders)
            {
                //пойман снап - поправляем deltaMove
                delta_dragPosition = delta_dragPosition + (NewStartKeyFramePos_inBorders - NewStartKeyFramePos);
            }

            TimeSpan NewEndKeyFramePos = EndKeyFrame.Synchronized_KeyFrameTime + delta_dragPosition;
            bool bGetSnap_End;
            TimeSpan NewEndKeyFramePos_inBorders = EndKeyFrame.GetTimeInsideBorders(NewEndKeyFramePos, false, true, true, out bGetSnap_End);
            if (NewEndKeyFramePos != NewEndKeyFramePos_inBorders)
            {
                //пойман снап - поправляем deltaMove
                delta_dragPosition = delta_dragPosition + (NewEndKeyFramePos_inBorders - NewEndKeyFramePos);
            }

            // Bounds of the moved block after correction; the clean-up scan further down uses them
            // as an inclusive range.
            TimeSpan FinalStartKeyFramePos = StartKeyFrame.Synchronized_KeyFrameTime + delta_dragPosition;
            TimeSpan FinalEndKeyFramePos = EndKeyFrame.Synchronized_KeyFrameTime + delta_dragPosition;

            //запоминаем значения
            Dictionary<TimeSpan, PropertyTrackValue> dict_Values = new Dictionary<TimeSpan, PropertyTrackValue>();
            // Walks from the last frame to the first. Each frame's drag is cancelled, its value is
            // read at Synchronized_KeyFrameTime and stored under the shifted time. Any failed read
            // returns false before the animation data is touched.
            for (int iKF = UnitedRects_EndIndex; iKF >= UnitedRects_StartIndex; iKF--)
            {
                AnimationKeyFrame_ViewModel keyFrame = m_PropertyVM.GetKeyFrameViewModel(iKF);
                if (keyFrame != null)
                {
                    keyFrame.DragDrop_Cancel(false);
                    PropertyTrackValue propTrackValue;
                    bool bGetValue = m_PropertyVM.GetKeyFrameValue(keyFrame.Synchronized_KeyFrameTime, out propTrackValue);
                    if (!bGetValue) return false;
                    if (propTrackValue == null) return false;

                    TimeSpan keyFrameTime = keyFrame.Synchronized_KeyFrameTime + delta_dragPosition;
                    // Keys are the new times. Every frame is shifted by the same delta, so
                    // distinct old times stay distinct and no value is lost unless two frames
                    // already shared a time.
                    dict_Values[keyFrameTime] = propTrackValue;
                }
            }

            // These lookups run only after all values are captured, and before any deletion, so a
            // false return here still leaves the data unchanged.
            AnimationData currentAnimationData = m_PropertyVM.CurrentAnimationData;
            if (currentAnimationData == null)
            {
                return false;
            }

            IPropertyTrackInfo propInfo = m_PropertyVM.GetPropertyTrackInfo();
            if (propInfo == null)
            {
                return false;
            }

            //удаляем кадры
            for (int iKF = UnitedRects_EndIndex; iKF >= UnitedRects_StartIndex; iKF--)
            {
                // Deletes from the highest index down, so if removing a frame renumbers the frames
                // after it, the lower indices still to be deleted keep pointing at the same
                // frames.
                currentAnimationData.DeleteKeyFrame(propInfo.ObjectPropertyID, iKF);
            }

            //добавляем кадры
            foreach (TimeSpan keyFrameTime in dict_Values.Keys)
            {
                PropertyTrackValue newValue = dict_Values[keyFrameTime];
                // Re-adds each captured value at its shifted time. Insertion goes by time, so the
                // dictionary's enumeration order does not matter.
                currentAnimationData.AddKeyFrame(propInfo.ObjectPropertyID, keyFrameTime, newValue);
            }

            //удаляем все остальное между кадрами
            HashSet<TimeSpan> hashSet2Remove = new HashSet<TimeSpan>();
            // Frames inside the final span that are not among the moved ones are collected first
            // and then deleted by time, so the count and the indices do not change during the
            // scan. Example: if the block now spans 4s to 8s and an unmoved frame sits at 5s, that
            // frame is removed; a frame at 9s stays.
            for (int counter = 0; counter < propInfo.GetKeyFramesCount(); counter++)
            {
                TimeSpan position;
                PropertyTrackValue propTrackValue;
                bool bGetKeyFrameData = propInfo.GetKeyFrameData(counter, out position, out propTrackValue);
                if (bGetKeyFrameData)
                {
                    if (FinalStartKeyFramePos <= position && position <= FinalEndKeyFramePos)
                    {
                        if (!dict_Values.ContainsKey(position))
                        {
                            hashSet2Remove.Add(position);
                        }
                    }
                }
            }
            foreach (TimeSpan key2Remove in hashSet2Remove)
            {
                currentAnimationData.DeleteKeyFrame(propInfo.ObjectPropertyID, key2Remove);
            }

            return true;
        }

        /// <summary>
        /// Отменить перетаскивание (отпускание?)
        /// </summary>
        public void DragDrop_Cancel()
        {
            // Cancels every frame in the united range, then re-reads the rectangles and refreshes
            // the panel, which is the same tail as Drag, so the display returns to the unmoved
            // frames.
            for (int iKF = UnitedRects_StartIndex; iKF <= UnitedRects_EndIndex; iKF++)
            {
                AnimationKeyFrame_ViewModel keyFrame = m_PropertyVM.GetKeyFrameViewModel(iKF);
                if (keyFrame != null)
                {
                    keyFrame.DragDrop_Cancel(false);
                }
            }

            for (int iKF = UnitedRects_StartIndex; iKF <= UnitedRects_EndIndex; iKF++)
            {
                AnimationPropChangingRect_ViewModel rect = m_PropertyVM.GetRectBy_StartIndex(iKF);
                if (rect != null)
                {
                    AnimationKeyFrame_ViewModel rect_StartKF = rect.GetKeyFrameViewModel(true);
                    AnimationKeyFrame_ViewModel rect_EndKF = rect.GetKeyFrameViewModel(false);

                    if (rect_StartKF != null && rect_EndKF != null)
                    {
                        rect.ReadData(rect_StartKF, rect_EndKF);
                    }
                }
            }

            if (m_PropertyVM.DialogVM != null)
            {
                m_PropertyVM.DialogVM.Update_PropertiesForPanel();
            }
        }

        /// <summary>
        /// Получить список позиций, в которые может "перетаскиваться" объект 
        /// </summary>
        public List<TimeSpan> GetSnapPositions()
        {
            // Returns the internal list itself rather than a copy, and ReadData clears and refills
            // it, so holders of the list see later updates.
            return m_SnapPositionsList;
        }

        #endregion

        public void NeedRedraw()
        {
            // Raises OnNeedRedraw with this object as the sender and null event args.
            if (OnNeedRedraw != null)
            {
                OnNeedRedraw(this, null);
            }
        }

        #region IAnimationPropertySource implementation

        public List<string> GetDisplayProperties()
        {
            List<string> result = new List<string>();

            // Value rows are shown by default and hidden for camera position and for
            // assembly-scheme translation or rotation. Time rows and duration are always listed,
            // and each value row precedes its time row. Example: camera position yields StartTime,
            // CurrentTime, EndTime and Duration.
            bool bDisplay_StartValue = true;

            ObjectPropertyID objPropID = ObjectPropertyID;
            if (objPropID != null)
            {
                if (PropertyID.ePropertyOwnerType.Camera == objPropID.PropertyOwnerType)
                {
                    if (AnimationUtils.PropSysName_Position == objPropID.PropertySystemName)
                    {
                        //для анимации камер позиция не показывает начальное значение
                        bDisplay_StartValue = false;
                    }
                }
            }

            if (objPropID != null)
            {
                if (AnimationUtils.PropSysName_AssemblyScheme_Translation == objPropID.PropertySystemName ||
                    AnimationUtils.PropSysName_AssemblyScheme_Rotation == objPropID.PropertySystemName)
                {
                    //для сборок в схеме не показывем начальное значение
                    bDisplay_StartValue = false;
                }
            }

            if (bDisplay_StartValue)
            {
                result.Add(AnimationUtils.PropSysName_StartValue);
            }
            result.Add(AnimationUtils.PropSysName_StartTime);

            if (bDisplay_StartValue)
            {
                result.Add(AnimationUtils.PropSysName_CurrentValue);
            }
            result.Add(AnimationUtils.PropSysName_CurrentTime);

            if (bDisplay_StartValue)
            {
                result.Add(AnimationUtils.PropSysName_EndValue);
            }
            result.Add(AnimationUtils.PropSysName_EndTime);

            result.Add(AnimationUtils.PropSysName_Duration);
            return result;
        }

        public bool GetPropertyInfo(string strPropertySystemName, out AnimationPropertyInfo propertyInfo)
        {
            propertyInfo = null;

            if (AnimationUtils.PropSysName_StartTime == strPropertySystemName)
            {
                // The second argument is always true for the current time and current value, and
                // follows !m_bIsPropertySupported for start, end and duration. Unknown names
                // return false with a null info.
                propertyInfo = new AnimationPropertyInfo(Resources.Strings.StartTime, !m_bIsPropertySupported);
                return true;
            }
            if (AnimationUtils.PropSysName_StartValue == strPropertySystemName)
            {
                propertyInfo = new AnimationPropertyInfo(Resources.Strings.StartValue, !m_bIsPropertySupported);
                return true;
            }

            if (AnimationUtils.PropSysName_CurrentTime == strPropertySystemName)
            {
                propertyInfo = new AnimationPropertyInfo(Resources.Strings.CurrentTime, true);
                return true;
            }
            if (AnimationUtils.PropSysName_CurrentValue == strPropertySystemName)
            {
                propertyInfo = new AnimationPropertyInfo(Resources.Strings.CurrentValue, true);
                return true;
            }

            if (AnimationUtils.PropSysName_EndTime == strPropertySystemName)
            {
                propertyInfo = new AnimationPropertyInfo(Resources.Strings.EndTime, !m_bIsPropertySupported);
                return true;
            }
            if (AnimationUtils.PropSysName_EndValue == strPropertySystemName)
            {
                propertyInfo = new AnimationPropertyInfo(Resources.Strings.EndValue, !m_bIsPropertySupported);
                return true;
            }

            if (AnimationUtils.PropSysName_Duration == strPropertySystemName)
            {
                propertyInfo = new AnimationPropertyInfo(Resources.Strings.Duration, !m_bIsPropertySupported);
                return true;
            }

            return false;
        }

        public bool GetPropertyValue(string strPropertySystemName, out object propValue)
        {
            // string.Empty rather than null is handed back whenever no branch assigns a value.
            propValue = string.Empty;

            if (AnimationUtils.PropSysName_StartValue == strPropertySystemName ||
                    AnimationUtils.PropSysName_EndValue == strPropertySystemName)
            {
                // Start and end share a branch. The index is chosen first, and the chosen key
                // frame is then asked for its own Value property, or its Time property in the next
                // branch.
                int keyFrameIndex = m_Start_KeyFrameIndex;
                if (AnimationUtils.PropSysName_EndValue == strPropertySystemName)
                {
                    keyFrameIndex = m_End_KeyFrameIndex;
                }
                AnimationKeyFrame_ViewModel keyFrame = m_PropertyVM.GetKeyFrameViewModel(keyFrameIndex);
                if (keyFrame != null)
                {
                    return keyFrame.GetPropertyValue(AnimationUtils.PropSysName_Value, out propValue);
                }
            }
            else if (AnimationUtils.PropSysName_StartTime == strPropertySystemName ||
                    AnimationUtils.PropSysName_EndTime == strPropertySystemName)
            {
                int keyFrameIndex = m_Start_KeyFrameIndex;
                if (AnimationUtils.PropSysName_EndTime == strPropertySystemName)
                {
                    keyFrameIndex = m_End_KeyFrameIndex;
                }
                AnimationKeyFrame_ViewModel keyFrame = m_PropertyVM.GetKeyFrameViewModel(keyFrameIndex);
                if (keyFrame != null)
                {
                    return keyFrame.GetPropertyValue(AnimationUtils.PropSysName_Time, out propValue);
                }
            }
            else if (AnimationUtils.PropSysName_CurrentTime == strPropertySystemName)
            {
                if (m_PropertyVM.DialogVM != null)
                {
                    // Current time comes from the dialog's player position, converted to a string;
                    // without a dialog this returns false.
                    propValue = AnimationUtils.ConvertTimeSpanToString(m_PropertyVM.DialogVM.SelectedAnimation_PlayerPosition);
                    return true;
                }
            }
            else if (AnimationUtils.PropSysName_CurrentValue == strPropertySystemName)
            {
                // Current value is delegated to the property view model under the same system
                // name.
                return m_PropertyVM.GetPropertyValue(strPropertySystemName, out propValue);
            }
            else if (AnimationUtils.PropSysName_Duration == strPropertySystemName)
            {
                AnimationKeyFrame_ViewModel keyFrameStart = m_PropertyVM.GetKeyFrameViewModel(m_Start_KeyFrameIndex);
                if (keyFrameStart == null) return false;
                AnimationKeyFrame_ViewModel keyFrameEnd = m_PropertyVM.GetKeyFrameViewModel(m_End_KeyFrameIndex);
                if (keyFrameEnd == null) return false;

                // Duration is the end frame's KeyFrameTime minus the start frame's, converted to a
                // string. Example: a start at 2s and an end at 5.5s give 3.5s.
                propValue = AnimationUtils.ConvertTimeSpanToString(keyFrameEnd.KeyFrameTime - keyFrameStart.KeyFrameTime);
                return true;
            }

            return false;
        }

        public bool SetPropertyValue(string strPropertySystemName, object propertyValue, bool bSetInObject)
        {
            // Edits need a property view model and a supported property. Current time and current
            // value match no branch below and fall through to false, and any exception is
            // swallowed into false.
            if (m_PropertyVM == null) return false;

            if (!m_bIsPropertySupported)
            {
                return false;
            }

            try
            {
                if (AnimationUtils.PropSysName_StartValue == strPropertySystemName ||
                    AnimationUtils.PropSysName_EndValue == strPropertySystemName)
                {
                    int keyFrameIndex = m_Start_KeyFrameIndex;
                    if (AnimationUtils.PropSysName_EndValue == strPropertySystemName)
                    {
                        keyFrameIndex = m_End_KeyFrameIndex;
                    }
                    AnimationKeyFrame_ViewModel keyFrame = m_PropertyVM.GetKeyFrameViewModel(keyFrameIndex);
                    if (keyFrame != null)
                    {
                        // Forwards the edit to the chosen key frame's Value property, passing
                        // bSetInObject through unchanged.
                        return keyFrame.SetPropertyValue(AnimationUtils.PropSysName_Value, propertyValue, bSetInObject);
                    }
                }
                else if (AnimationUtils.PropSysName_StartTime == strPropertySystemName ||
                    AnimationUtils.PropSysName_EndTime == strPropertySystemName)
                {
                    int keyFrameIndex = m_Start_KeyFrameIndex;
                    if (AnimationUtils.PropSysName_EndTime == strPropertySystemName)
                    {
                        keyFrameIndex = m_End_KeyFrameIndex;
                    }
                    AnimationKeyFrame_ViewModel keyFrame = m_PropertyVM.GetKeyFrameViewModel(keyFrameIndex);
                    if (keyFrame != null)
                    {
                        return keyFrame.SetPropertyValue(AnimationUtils.PropSysName_Time, propertyValue, bSetInObject);
                    }
                }
                else if (AnimationUtils.PropSysName_Duration == strPropertySystemName)
                {
                    bool bValueConverted = false;

                    // A duration is accepted as a TimeSpan, or as a string that
                    // ConvertStringToTimeSpan can parse; any other type returns false.
                    TimeSpan newDuration = TimeSpan.Zero;
                    if (propertyValue is TimeSpan)
                    {
                        newDuration = (TimeSpan)propertyValue;
                        bValueConverted = true;
                    }
                    else if (propertyValue is string)
                    {
                        if (AnimationUtils.ConvertStringToTimeSpan((string)propertyValue, out newDuration))
                        {
                            bValueConverted = true;
                        }
                    }

                    if (!bValueConverted) return false;

                    AnimationKeyFrame_ViewModel keyFrameStart = m_PropertyVM.GetKeyFrameViewModel(m_Start_KeyFrameIndex);
                    if (keyFrameStart == null) return false;
                    AnimationKeyFrame_ViewModel keyFrameEnd = m_PropertyVM.GetKeyFrameViewModel(m_End_KeyFrameIndex);
                    if (keyFrameEnd == null) return false;

                    // Only the end frame moves: its time becomes the start time plus the new
                    // duration. Example: a start at 2s with a 3s duration sets the end frame to
                    // 5s, and the start frame stays at 2s.
                    TimeSpan endTime = keyFrameStart.KeyFrameTime + newDuration;
                    return keyFrameEnd.SetPropertyValue(AnimationUtils.PropSysName_Time, endTime, bSetInObject);
                }
            }
            catch
            {
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Прочитать данные о ключевых кадрах, представляемых данным прямоугольником
        /// </summary>
        public bool ReadData(AnimationKeyFrame_ViewModel startKeyFrame,
                             AnimationKeyFrame_ViewModel endKeyFrame)
        {
            // Clears the snap list and resets both indices before reading, so a null frame leaves
            // index -1 and adds no snap time. Its position, however, keeps the old value.
            m_SnapPositionsList.Clear();

            m_Start_KeyFrameIndex = -1;
            bool canBeDeleted_FirstPart = false;
            if (startKeyFrame != null)
            {
                canBeDeleted_FirstPart = !startKeyFrame.IsItFirstOrLast;
                m_Start_KeyFrameIndex = startKeyFrame.KeyFrameIndex;
                StartPosition = startKeyFrame.KeyFramePosition;
                m_SnapPositionsList.Add(startKeyFrame.KeyFrameTime);
            }
            m_End_KeyFrameIndex = -1;
            bool canBeDeleted_SecondPart = false;
            if (endKeyFrame != null)
            {
                canBeDeleted_SecondPart = !endKeyFrame.IsItFirstOrLast;
                m_End_KeyFrameIndex = endKeyFrame.KeyFrameIndex;
                EndPosition = endKeyFrame.KeyFramePosition;
                m_SnapPositionsList.Add(endKeyFrame.KeyFrameTime);
            }

            // Deletable when either end is not the first or last key frame. Example: a rectangle
            // from the first frame to a middle frame can be deleted, while one spanning exactly
            // the first and last frames cannot.
            CanBeDeleted = canBeDeleted_FirstPart | canBeDeleted_SecondPart;

            // Always returns true; there is no failing path.
            return true;
        }

        public AnimationKeyFrame_ViewModel GetKeyFrameViewModel(bool bStart)
        {
            // Resolves the stored start or end index through the property view model; it returns
            // null when there is no property view model.
            if (m_PropertyVM == null) return null;

            if (bStart)
            {
                return m_PropertyVM.GetKeyFrameViewModel(m_Start_KeyFrameIndex);
            }
            else
            {
                return m_PropertyVM.GetKeyFrameViewModel(m_End_KeyFrameIndex);
            }
        }

        /// <summary>
        /// Получить все ключевые кадры, связанные с объединенными прямоугольниками 
        /// </summary>
        /// <returns></returns>
        public List<AnimationKeyFrame_ViewModel> GetUnitedRectsKeyFrames()
        {
            // Collects the frames of the inclusive united range in ascending index order, and
            // skips indices whose lookup returns null.
            List<AnimationKeyFrame_ViewModel> result = new List<AnimationKeyFrame_ViewModel>();

            for (int iKF = UnitedRects_StartIndex; iKF <= UnitedRects_EndIndex; iKF++)
            {
                AnimationKeyFrame_ViewModel keyFrame = m_PropertyVM.GetKeyFrameViewModel(iKF);
                if (keyFrame != null)
                {
                    result.Add(keyFrame);
                }
            }

            return result;
        }
    }
}
