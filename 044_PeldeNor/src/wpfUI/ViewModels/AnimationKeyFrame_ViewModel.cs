using System;
using System.Collections.Generic;

using Pelvira;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

using PeldeNor.AnimationApp;
using PeldeNor.AnimationCore;
using PeldeNor.wpfUI.Interfaces;
using PeldeNor.wpfUI.CmdLogic;
using Pelvira.Core;

namespace PeldeNor.wpfUI.ViewModels
{
    ///////////////////////////////////////////////////////////////////////////////////////////////////
    public class AnimationKeyFrame_ViewModel : ViewModelBase, IAnimationSelectableItem, IAnimationPropertySource
    {
        #region Fields

            private AnimationProperty_ViewModel     m_PropertyVM;
            private bool                            m_bIsPropertySupported;

            private int                             m_KeyFrameIndex = -1;
            private TimeSpan                        m_TrackDuration = TimeSpan.Zero;
            private bool                            m_IsItFirstOrLast;

            private TimeSpan                        m_DragDropTime = TimeSpan.Zero;
            private bool                            m_bDragDrop;

            private TimeSpan                        m_KeyFrameTime = TimeSpan.Zero;

            private double                          m_LeftBorder_Seconds;
            private double                          m_RightBorder_Seconds = Double.PositiveInfinity;

            private double                          m_KeyFramePosition;
            private bool                            m_bIsMouseHover;
            private bool                            m_bIsUsedForSnap;

            private List<TimeSpan>                  m_SnapPositionsList = new List<TimeSpan>();

            private List<AnimationDialog_Command>   m_ValuePropCommandsList = new List<AnimationDialog_Command>();
            #endregion

        #region Construction

            public AnimationKeyFrame_ViewModel(AnimationProperty_ViewModel propertyVM, int iKeyFrameIndex, IPropertyTrackInfo propTrackInfo)
            {
                m_PropertyVM        = propertyVM;
                m_KeyFrameIndex     = iKeyFrameIndex;

                // команды
                Command_GetValueFromPrevKeyFrame valuePropCommand_GetValue_PrevKeyFrame = Command_GetValueFromPrevKeyFrame.CreateInstance(this);
                // A command is left out when CreateInstance returns null, so the value's command
                // list can have fewer than two entries.
                if (valuePropCommand_GetValue_PrevKeyFrame != null)
                {
                    m_ValuePropCommandsList.Add(valuePropCommand_GetValue_PrevKeyFrame);
                }
                Command_GetValueFromNextKeyFrame valuePropCommand_GetValue_NextKeyFrame = Command_GetValueFromNextKeyFrame.CreateInstance(this);
                if (valuePropCommand_GetValue_NextKeyFrame != null)
                {
                    m_ValuePropCommandsList.Add(valuePropCommand_GetValue_NextKeyFrame);
                }

                if (m_PropertyVM != null)
                {
                    // Support is read once here. A later change to the property's IsSupported does
                    // not reach this frame.
                    m_bIsPropertySupported = m_PropertyVM.IsSupported;
                }

                // информация о КК трека
                ReadData(propTrackInfo);
            }
            #endregion

        #region Properties and events

            /// <summary>
            /// VM свойства, к которому относится данная КК.
            /// </summary>
            public AnimationProperty_ViewModel PropertyVM
            {
                get { return m_PropertyVM; }
            }

            /// <summary>
            /// Является ли свойство, к которому относится данная КК, поддержаным 
            /// для анимации или нет.
            /// </summary>
            public bool IsPropertySupported
            {
                get { return m_bIsPropertySupported; }
            }

            /// <summary>
            /// Событие, вызываемое для перерисовки ключевого кадра на таймлайне.
            /// </summary>
            public event EventHandler OnNeedRedraw;
            #endregion

        #region IAnimationSelectableItem methods

            /// <summary>
            /// Индекс ключевого кадра в треке.
            /// </summary>
            public int KeyFrameIndex
            {
                get { return m_KeyFrameIndex; }
            }
            /// <summary>
            /// Является ли ключевой кадр первым или последним в треке.
            /// </summary>
            public bool IsItFirstOrLast
            {
                get { return m_IsItFirstOrLast; }
                protected set 
                {
                    if (value != m_IsItFirstOrLast)
                    {
                        m_IsItFirstOrLast = value;
                        NotifyPropertyChanged(() => IsItFirstOrLast);
                    }
                }
            }

            /// <summary>
            /// Длительность анимационного трека.
            /// </summary>
            public TimeSpan TrackDuration
            {
                get { return m_TrackDuration; }
            }

            /// <summary>
            /// Временная позиция (отн. начала трека) ключевого кадра.
            /// </summary>
            public TimeSpan KeyFrameTime
            {
                // During a drag the displayed time is the temporary drag time.
                // Synchronized_KeyFrameTime always returns the stored time.
                get
                {
                    if (m_bDragDrop)
                    {
                        return m_DragDropTime;
                    }
                    return m_KeyFrameTime;
                }
                // Each change updates the timeline position, and that in turn may request a
                // redraw.
                private set
                {
                    // Если активный DragDrop - то изменяем m_DragDropTime
                    if (m_bDragDrop)
                    {
                        if (value != m_DragDropTime)
                        {
                            m_DragDropTime = value;
                            NotifyPropertyChanged(() => KeyFrameTime);
                            Update_KeyFramePosition();
                        }
                    }
                    // иначе изменяем m_KeyFrameTime
                    else if (value != m_KeyFrameTime)
                    {
                        m_KeyFrameTime = value;
                        NotifyPropertyChanged(() => KeyFrameTime);
                        Update_KeyFramePosition();
                    }
                }
            }

            /// <summary>
            /// Временная позиция (отн. начала трека) ключевого кадра независимо от состояния DragDrop.
            /// </summary>
            public TimeSpan Synchronized_KeyFrameTime
            {
                get { return m_KeyFrameTime; }
            }

            /// <summary>
            /// Левая граница перемещения для DragDrop (в секундах).
            /// </summary>
            public Double LeftBorder_Seconds
            {
                get { return m_LeftBorder_Seconds; }
                set { m_LeftBorder_Seconds = value; }
            }
            /// <summary>
            /// Правая граница перемещения для DragDrop (в секундах).
            /// </summary>
            public Double RightBorder_Seconds
            {
                get { return m_RightBorder_Seconds; }
                set { m_RightBorder_Seconds = value; }
            }

            /// <summary>
            /// Позиция ключевого кадра на таймлайне (в долях длительности трека).
            /// </summary>
            public double KeyFramePosition
            {
                get { return m_KeyFramePosition; }
                private set
                {
                    if (Util.FNE(value, m_KeyFramePosition))
                    {
                        m_KeyFramePosition = value;
                        NotifyPropertyChanged(() => KeyFramePosition);
                        NeedRedraw();
                    }
                }
            }

            /// <summary>
            /// Отображаемое имя ключевого кадра.
            /// </summary>
            public String DisplayName
            {
                get { return PeldeNor.Resources.Strings.KeyFrame; }
            }

            /// <summary>
            /// Выделен ли ключевой кадр.
            /// </summary>
            public bool IsSelected
            {
                get 
                {
                    if (m_PropertyVM != null)
                    {
                        return m_PropertyVM.Is_KeyFrame_Selected(m_KeyFrameIndex);
                    }
                    return false;
                }
                set
                {
                    // Selection state is kept in the property view model by index and not in this
                    // object, so it follows the index and not the time.
                    bool bCurrentValue = IsSelected;
                    if (value != bCurrentValue)
                    {
                        if (m_PropertyVM != null)
                        {
                            m_PropertyVM.Set_Is_KeyFrame_Selected(m_KeyFrameIndex, value);
                        }
                        NotifyPropertyChanged(() => IsSelected);
                        NeedRedraw();
                    }
                }
            }

            /// <summary>
            /// Находится ли ключевой кадр под курсором мыши.
            /// </summary>
            public bool IsMouseHover
            {
                get { return m_bIsMouseHover; }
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
            /// Является ли ключевой кадр привязкой для DragDrop-а.
            /// </summary>
            public bool IsUsedForSnap
            {
                get { return m_bIsUsedForSnap; }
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

            /// <summary>
            /// Анимируемое свойство, которому принадлежит КК.
            /// </summary>
            public ObjectPropertyID ObjectPropertyID
            {
                get 
                {
                    if (m_PropertyVM != null)
                    {
                        return m_PropertyVM.ObjectPropertyID;
                    }

                    return null;
                }
            }

            /// <summary>
            /// Можно ли применять DragDrop для данной КК или нет.
            /// </summary>
            public bool IsItPossibleToDragDrop
            {
                get
                {
                    if (m_bIsPropertySupported == false)
                    {
                        return false;
                    }

                    return true;
                }
            }

            /// <summary>
            /// Начало операции DragDrop для данного ключевого кадра.
            /// </summary>
            /// <param name="beginDragPosition">Начальное положение DragDrop</param>
            public void BeginDrag(TimeSpan beginDragPosition)
            {
            }

            /// <summary>
            /// Операция DragDrop для данного ключевого кадра.
            /// </summary>
            /// <param name="dragPosition">Положение DragDrop.</param>
            /// <param name="snapKeyFrame">База для выравнивания.</param>
            public void Drag(TimeSpan dragPosition, ref IAnimationSelectableItem snapKeyFrame)
            {
                Drag(dragPosition, true, true, ref snapKeyFrame);
            }
            /// <summary>
            /// bCheckBorders false skips clamping and leaves snapKeyFrame unchanged.
            /// bUpdatePropsAndRects false skips refreshing rects and the panel, so the caller has
            /// to do that.
            /// </summary>
            public void Drag(TimeSpan dragPosition, bool bCheckBorders, bool bUpdatePropsAndRects, ref IAnimationSelectableItem snapKeyFrame)
            {
                if (IsItPossibleToDragDrop == false)
                {
                    return;
                }
                if (m_PropertyVM == null)
                {
                    return;
                }

                // если это первый вызов drag в новой операции, то для самого текущего кf меняется состояние
                if (m_bDragDrop == false)
                {
                    m_bDragDrop = true;
                }

                TimeSpan newKeyFrameTime = dragPosition;
                if (bCheckBorders)
                {
                    bool bWasOutsideBorders;
                    // проверить, не выходим ли мы за границы допустимой области
                    newKeyFrameTime = GetTimeInsideBorders(dragPosition, true, true, true, out bWasOutsideBorders);

                    // если мы вышли за границы допустимой области, то для выравнивания получаем
                    // ключевой кадр, расположенный возле границы, соблюдая которую мы вышли за границу допустимой области
                    if (bWasOutsideBorders)
                    {
                        snapKeyFrame = m_PropertyVM.GetKeyFrameViewModel(newKeyFrameTime);
                    }
                }

                // The time is set before the rects and the panel are refreshed, because both read
                // the current drag time.
                KeyFrameTime = newKeyFrameTime;

                if (bUpdatePropsAndRects)
                {
                    // обновим VM прямоугольников изменения свойства
                    Update_DependendPropChangingRect();

                    // обновим отображаемые данные 
                    if (m_PropertyVM.DialogVM != null)
                    {
                        m_PropertyVM.DialogVM.Update_PropertiesForPanel();
                    }
                }
            }

            /// <summary>
            /// Окончание операции DragDrop для данного ключевого кадра.
            /// </summary>
            /// <param name="dropPosition">Положение Drop.</param>
            public void Drop(TimeSpan dropPosition)
            {
                if (IsItPossibleToDragDrop == false)
                {
                    return;
                }
                if (m_PropertyVM == null)
                {
                    return;
                }

                m_bDragDrop = false;
                m_DragDropTime = TimeSpan.Zero;

                // установим новое время в VM КК
                SetPropertyValue(AnimationApp.AnimationUtils.PropSysName_Time, dropPosition, false);

                // добавим шаг в undo-redo
                if (m_PropertyVM.DialogVM != null)
                {
                    m_PropertyVM.DialogVM.AddStateToUndoRedoColl();
                }
            }

            public void DragDrop_Cancel()
            {
                DragDrop_Cancel(true);
            }

            public void DragDrop_Cancel(bool bUpdatePropsAndRects)
            {
                if (m_PropertyVM == null)
                {
                    return;
                }
                // A cancel with no DialogVM exits early and leaves the frame in drag mode.
                if (m_PropertyVM.DialogVM == null)
                {
                    return;
                }

                // Leaving drag mode makes KeyFrameTime return the stored time again. The position
                // is then recomputed so the frame returns to its place before the drag.
                m_bDragDrop = false;
                m_DragDropTime = TimeSpan.Zero;

                Update_KeyFramePosition();

                if (bUpdatePropsAndRects)
                {
                    // обновим VM прямоугольников изменения свойства
                    Update_DependendPropChangingRect();

                    // обновим отображаемые данные 
                    if (m_PropertyVM.DialogVM != null)
                    {
                        m_PropertyVM.DialogVM.Update_PropertiesForPanel();
                    }
                }
            }

            /// <summary>
            /// Получить список позиций ключевого кадра, привязываясь к которым можно перемещать ключевые кадры.
            /// </summary>
            /// <returns>Список позиций (для одинаковых времен позиция в списке - всего одна)</returns>
            public List<TimeSpan> GetSnapPositions()
            {
                // The internal list is returned itself, so a caller's change to it alters this
                // frame's snap data.
                return m_SnapPositionsList;
            }

            /// <summary>
            /// Оповещение о том, что нужно перерисовать ключевой кадр на таймлайне.
            /// </summary>
            public void NeedRedraw()
            {
                // Sender is this frame and the event arguments are null.
                if (OnNeedRedraw != null)
                {
                    OnNeedRedraw(this, null);
                }
            }
            #endregion

        #region IAnimationPropertySource methods

            /// <summary>
            /// Получить список системных имен для параметров ключевого кадра на таймлайне.
            /// </summary>
            /// <returns>Список системных имен для параметров ключевого кадра на таймлайне.</returns>
            public List<String> GetDisplayProperties()
            {
                List<String> propSysNamesList = new List<String>();
                propSysNamesList.Add(AnimationUtils.PropSysName_Value);
                propSysNamesList.Add(AnimationUtils.PropSysName_Time);

                return propSysNamesList;
            }

            /// <summary>
            /// Получить информацию о параметре ключевого кадра по его системному имени.
            /// </summary>
            /// <param name="strPropertySystemName">Системное имя параметра ключевого кадра на таймлайне.</param>
            /// <param name="propertyInfo">Информация о параметре.</param>
            /// <returns>Найден ли параметр с таким свойством или нет.</returns>
            public bool GetPropertyInfo(String strPropertySystemName, out AnimationPropertyInfo propertyInfo)
            {
                propertyInfo = null;

                // Value
                if (AnimationUtils.PropSysName_Value == strPropertySystemName)
                {
                    // The second argument marks the value as read-only when the property is not
                    // supported for animation.
                    propertyInfo = new AnimationPropertyInfo(Resources.Strings.Value, (m_bIsPropertySupported == false));

                    // The list is handed over itself, not a copy, so later changes to it reach the
                    // panel.
                    propertyInfo.CommandsList = m_ValuePropCommandsList;

                    return true;
                }

                
                // Time
                if (AnimationUtils.PropSysName_Time == strPropertySystemName)
                {
                    propertyInfo = new AnimationPropertyInfo(Resources.Strings.Time, (m_bIsPropertySupported == false));
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Получить значение параметра по его системному имени.
            /// </summary>
            /// <param name="strPropertySystemName">Системное имя параметра.</param>
            /// <param name="propValue">Значение параметра.</param>
            /// <returns>Получения значения параметра (найден параметр или нет).</returns>
            public bool GetPropertyValue(String strPropertySystemName, out Object propValue)
            {
                // The default value is a boxed double 0, so callers get a number even when false
                // is returned.
                propValue = (double)0;

                if (m_PropertyVM == null)
                {
                    return false;
                }

                // Value
                if (AnimationUtils.PropSysName_Value == strPropertySystemName)
                {
                    PropertyTrackValue propertyTrackValue;
                    TimeSpan keyFrameTimeSpan;
                    // получим VM КК
                    if (m_PropertyVM.GetKeyFrameValue(KeyFrameIndex, out keyFrameTimeSpan, out propertyTrackValue))
                    {
                        if (propertyTrackValue != null)
                        {
                            propValue = propertyTrackValue.GetValue();
                            return true;
                        }
                    }
                }

                // Time
                if (AnimationUtils.PropSysName_Time == strPropertySystemName)
                {
                    // возвращаем время в формате строки
                    propValue = AnimationUtils.ConvertTimeSpanToString(KeyFrameTime);
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Установить значение параметра по его системному имени.
            /// </summary>
            /// <param name="strPropertySystemName">Системное имя параметра.</param>
            /// <param name="propertyValue">Новое значение параметра.</param>
            /// <param name="bSetInObject">Установить данный параметр в издательский интерфейс объекта или нет.</param>
            /// <returns>Получения значения параметра (найден параметр или нет).</returns>
            public bool SetPropertyValue(String strPropertySystemName, Object propertyValue, bool bSetInObject)
            {
                if (m_PropertyVM == null)
                {
                    return false;
                }
                
                // если KeyFrame не анимируемый - то выходим
                if (m_bIsPropertySupported == false)
                {
                    return false;
                }

                try
                {
                    // Value
                    if (AnimationUtils.PropSysName_Value == strPropertySystemName)
                    {
                        PropertyTrackValue newPropertyValue = PropertyTrackValue.CreateInstance(propertyValue);
                        // A value that CreateInstance cannot wrap is rejected before the track is
                        // touched.
                        if (newPropertyValue == null)
                        {
                            return false;
                        }

                        if (m_PropertyVM.SetKeyFrameValue(KeyFrameIndex, newPropertyValue, bSetInObject))
                        {
                            return true;
                        }
                    }

                    // Time
                    if (AnimationUtils.PropSysName_Time == strPropertySystemName)
                    {
                        bool bCorrectTimeValue          = false;
                        // определяем значение нового времени для ключевого кадра
                        TimeSpan newTimeSpan        = TimeSpan.Zero;

                        // ... в виде данных близких к int64 (TimeSpan)
                        if (propertyValue is TimeSpan)
                        {
                            newTimeSpan = (TimeSpan)propertyValue;
                            bCorrectTimeValue = true;
                        }
                        // ... или в виде строки
                        else if (propertyValue is String)
                        {
                            String sTime = (String)propertyValue;

                            // получим время в TimeSpan
                            if (AnimationUtils.ConvertStringToTimeSpan(sTime, out newTimeSpan))
                            {
                                bCorrectTimeValue = true;
                            }
                        }

                        if (bCorrectTimeValue)
                        {
                            // проверим, не выходим ли мы за границы допустимой области
                            newTimeSpan = GetTimeInsideBorders(newTimeSpan, true);

                            // попробуем получить старое значение ключевого кадра (а вдруг оно никуда не сдвинется, зачем тогда рекурсия?)
                            bool bWereThereChangingProps            = false;
                            TimeSpan oldKeyFrameTimeSpan            = newTimeSpan;

                            List<AnimationPropChangingRect_ViewModel>   changingRectsList   = Get_DependedPropChangingRect();
                            PropertyTrackValue propertyTrackValue;
                            // The old time is read only when neighbouring rects exist. Otherwise
                            // oldKeyFrameTimeSpan stays equal to newTimeSpan, so nothing is
                            // deleted below.
                            if ((changingRectsList != null) && (changingRectsList.Count > 0) && m_PropertyVM.GetKeyFrameValue(KeyFrameIndex, out oldKeyFrameTimeSpan, out propertyTrackValue))
                            {
                                bWereThereChangingProps     = true;
                            }


                            // The time is written into the track first; frames strictly between
                            // the old and new times are deleted only after that write succeeds,
                            // and only when the move changed the time.
                            if (m_PropertyVM.SetKeyFrameTime(KeyFrameIndex, newTimeSpan))
                            {
                                // если зацепили чужую КК, то отбросим ее
                                if ((bWereThereChangingProps) && (oldKeyFrameTimeSpan != newTimeSpan))
                                {
                                    AnimationData animData              = m_PropertyVM.CurrentAnimationData;
                                    IPropertyTrackInfo propertyTrackInfo   = m_PropertyVM.GetPropertyTrackInfo();

                                    if ((animData != null) && (propertyTrackInfo != null))
                                    {
                                        TimeSpan smallerTimeSpan    = oldKeyFrameTimeSpan;
                                        TimeSpan biggerTimeSpan     = newTimeSpan;
                                        if (newTimeSpan < oldKeyFrameTimeSpan)
                                        {
                                            smallerTimeSpan         = newTimeSpan;
                                            biggerTimeSpan          = oldKeyFrameTimeSpan;
                                        }

                                        // получим порядковые номера КК, которых удалим
                                        HashSet<TimeSpan> keyFramesTimeSet = new HashSet<TimeSpan>();
                                        for (int i = 0; i < propertyTrackInfo.GetKeyFramesCount(); i++)
                                        {
                                            TimeSpan keyFrameTimeSpan;
                                            PropertyTrackValue keyFrameValue;
                                            if (propertyTrackInfo.GetKeyFrameData(i, out keyFrameTimeSpan, out keyFrameValue))
                                            {
                                                // Both ends are excluded, so the moved frame at
                                                // either time is never deleted. Example: old 2 s,
                                                // new 5 s, frames at 3 s and 4 s are deleted, a
                                                // frame at 5 s is kept.
                                                if ((smallerTimeSpan < keyFrameTimeSpan) && (keyFrameTimeSpan < biggerTimeSpan))
                                                {
                                                    keyFramesTimeSet.Add(keyFrameTimeSpan);
                                                }
                                            }
                                        }
                                        // Deletion starts only after the scan has finished, so the
                                        // loop above reads a track that is not changing.
                                        foreach (TimeSpan timeKey in keyFramesTimeSet)
                                        {
                                            animData.DeleteKeyFrame(propertyTrackInfo.ObjectPropertyID, timeKey);
                                        }
                                    }
                                }


                                // For a selected frame the player moves to the new time, so the
                                // panel shows the value at that frame.
                                if (this.IsSelected)
                                {
                                    if (m_PropertyVM.DialogVM != null)
                                    {
                                        m_PropertyVM.DialogVM.SelectedAnimation_PlayerPosition = newTimeSpan;
                                    }
                                }

                                return true;
                            }
                        }
                    }
                }
                catch 
                { 
                }

                return false;
            }

        #endregion

        #region Operations with key frame

            /// <summary>
            /// Чтение информации о KeyFrame.
            /// </summary>
            /// <param name="propTrackInfo"></param>
            public void ReadData(IPropertyTrackInfo propTrackInfo)
            {
                m_SnapPositionsList.Clear();
               
                // если производился DragDrop, то удалим эти изменения,
                // установив m_DragDropTime в TimeSpan.Zero
                m_bDragDrop = false;
                m_DragDropTime = TimeSpan.Zero;

                if (propTrackInfo != null)
                {
                    // получим информацию о КК из трека анимируемого свойства
                    TimeSpan keyFrameTime = TimeSpan.Zero;
                    TimeSpan keyFrameTimeSpan;
                    PropertyTrackValue keyFrameValue;
                    // If the index has no data in the track, the time falls back to zero.
                    if (propTrackInfo.GetKeyFrameData(KeyFrameIndex, out keyFrameTimeSpan, out keyFrameValue))
                    {
                        keyFrameTime = keyFrameTimeSpan;
                    }

                    // определим, является ли КК первой или последней
                    int iKeyFramesCount = propTrackInfo.GetKeyFramesCount();
                    // An index of 0 or count-1 counts as first or last. With a single frame both
                    // hold.
                    IsItFirstOrLast = (KeyFrameIndex == 0) || (KeyFrameIndex == (iKeyFramesCount - 1));

                    // подсчитаем длину трека
                    m_TrackDuration = propTrackInfo.Duration;
                            
                    // установим данные о ключевом кадре
                    m_KeyFrameTime = keyFrameTime;
                    Update_KeyFramePosition();

                    // обновим список привязки
                    m_SnapPositionsList.Add(m_KeyFrameTime);
                }

                // обновим VM команды нажания кнопок "вставить значение из предыдущей КК" и "вставить значение из следующей КК"
                Update_Commands();
            }

            /// <summary>
            /// Обновить позицию ключевого кадра на таймлайне (в долях длительности трека).
            /// </summary>
            private void Update_KeyFramePosition()
            {
                // KeyFramePosition
                double dKf_Position_Seconds = KeyFrameTime.TotalSeconds;
                double dTrackDuration_Seconds = m_TrackDuration.TotalSeconds;
                double dKeyFramePosition = 0.0;
                if (Util.FGT(dKf_Position_Seconds, 0.0) &&
                    Util.FGT(dTrackDuration_Seconds, 0.0))
                {
                    dKeyFramePosition = dKf_Position_Seconds / dTrackDuration_Seconds;
                }

                // проверки на адекватность значения позиции ключевого кадра
                if (Util.FLT(dKeyFramePosition, 0.0))
                {
                    String sPropSysName = "<<PropSysName_Empty>>";
                    if (ObjectPropertyID != null)
                    {
                        sPropSysName = ObjectPropertyID.PropertySystemName;
                    }
                    Logger.LogError("Negative keyframe position. Property: {0}. KeyFrame index: {1}. Position in seconds: {2:f}", sPropSysName, m_KeyFrameIndex, dKf_Position_Seconds);

                    dKeyFramePosition = 0.0;
                }
                if (Util.FGT(dKeyFramePosition, 1.0))
                {
                    String sPropSysName = "<<PropSysName_Empty>>";
                    if (ObjectPropertyID != null)
                    {
                        sPropSysName = ObjectPropertyID.PropertySystemName;
                    }
                    Logger.LogError("Keyframe position is greater than animation duration. " +
                        "Property: {0}. KeyFrame index: {1}. Position in seconds: {2:f}. Animation duration in seconds: {3:f}",
                        sPropSysName, m_KeyFrameIndex, dKf_Position_Seconds, dTrackDuration_Seconds);
                    dKeyFramePosition = 1.0;
                }

                // изменим значение позиции тогда и только тогда, когда
                // отображения нужно обновить
                KeyFramePosition = dKeyFramePosition;
            }

            /// <summary>
            /// Проверить, что время заданной КК не выходит за допустимые диапазоны.
            /// </summary>
            /// <param name="keyFrameTime">Время ключевого кадра</param>
            /// <param name="bRoundValue">Округлять ли полученное значение до заданного количества знаков после запятой?</param>
            /// <returns>Время, лежащее в диапазоне от LeftBorder_Seconds до RightBorder_Seconds (с округлением)</returns>
            public TimeSpan GetTimeInsideBorders(TimeSpan keyFrameTime, bool bRoundValue)
            {
                bool bWasOutsideBorders;
                return GetTimeInsideBorders(keyFrameTime, true, true, bRoundValue, out bWasOutsideBorders);
            }

            /// <summary>
            /// Проверить, что время заданной КК не выходит за допустимые диапазоны.
            /// </summary>
            /// <param name="keyFrameTime">Время ключевого кадра</param>
            /// <param name="bApplyLeftBorder">Проверять ли на превышение левой границы?</param>
            /// <param name="bApplyRightBorder">Проверять ли на превышение правой границы?</param>
            /// <param name="bRoundValue">Округлять ли полученное значение до заданного количества знаков после запятой?</param>
            /// <param name="bWasOutsideBorders">Были ли выходы за границы допустимой области?</param>
            /// <returns>Время, лежащее в диапазоне от LeftBorder_Seconds до RightBorder_Seconds (с округлением)</returns>
            public TimeSpan GetTimeInsideBorders(TimeSpan keyFrameTime, bool bApplyLeftBorder, bool bApplyRightBorder, bool bRoundValue, out bool bWasOutsideBorders)
            {
                TimeSpan retTimeSpan = keyFrameTime;
                bWasOutsideBorders = false;

                // Infinite borders mean no limit on that side. The right border starts at
                // +infinity, so it has no limit until one is set. The left border starts at 0, so
                // negative times are clamped to 0.
                if (bApplyLeftBorder && (Double.IsInfinity(LeftBorder_Seconds) == false) && (Util.FLT(retTimeSpan.TotalSeconds, LeftBorder_Seconds)))
                {
                    retTimeSpan = TimeSpan.FromSeconds(LeftBorder_Seconds);
                    bWasOutsideBorders = true;
                }
                // The right check runs on the value after the left clamp. If the left border is
                // greater than the right border, the right border wins.
                if (bApplyRightBorder && (Double.IsInfinity(RightBorder_Seconds) == false) && (Util.FGT(retTimeSpan.TotalSeconds, RightBorder_Seconds)))
                {
                    retTimeSpan = TimeSpan.FromSeconds(RightBorder_Seconds);
                    if (bWasOutsideBorders == false)
                    {
                        bWasOutsideBorders = true;
                    }
                }

                // Rounding is applied after clamping, so the result can lie just outside a border.
                // Example: right border 1.23456 s with 2 digits becomes 1.23 s.
                if (bRoundValue)
                {
                    // Rounding reads m_PropertyVM without a null check, so this method expects a
                    // property view model to be set.
                    if (m_PropertyVM.DialogVM != null)
                    {
                        if (m_PropertyVM.DialogVM.SecondsValue_DigitsAfterPoint >= 0)
                        {
                            try
                            {
                                // A value too large for TimeSpan makes FromSeconds throw. The
                                // exception is swallowed and the unrounded time is kept.
                                retTimeSpan = TimeSpan.FromSeconds(Math.Round(retTimeSpan.TotalSeconds, m_PropertyVM.DialogVM.SecondsValue_DigitsAfterPoint));
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                return retTimeSpan;
            }

        #endregion

        #region Work with ViewModels of rectangles which displays current changing

            /// <summary>
            /// Получить список VM прямоугольников изменения свойства, максимально близких к данной КК (слева и справа)
            /// </summary>
            public List<AnimationPropChangingRect_ViewModel> Get_DependedPropChangingRect()
            {
                List<AnimationPropChangingRect_ViewModel> retList = new List<AnimationPropChangingRect_ViewModel>();

                if (m_PropertyVM == null)
                {
                    return retList;
                }

                AnimationPropChangingRect_ViewModel changingRect_Left = m_PropertyVM.GetRectBy_EndIndex(KeyFrameIndex);
                if (changingRect_Left != null)
                {
                    retList.Add(changingRect_Left);
                }

                AnimationPropChangingRect_ViewModel changingRect_Right = m_PropertyVM.GetRectBy_StartIndex(KeyFrameIndex);
                if (changingRect_Right != null)
                {
                    retList.Add(changingRect_Right);
                }

                return retList;
            }

            /// <summary>
            /// Обновить преображения связанных с данной КК VM прямоугольников изменения свойства
            /// </summary>
            public void Update_DependendPropChangingRect()
            {
                List<AnimationPropChangingRect_ViewModel> dependedRectsList = Get_DependedPropChangingRect();
                if (dependedRectsList == null)
                {
                    return;
                }
                if (dependedRectsList.Count == 0)
                {
                    return;
                }

                foreach (AnimationPropChangingRect_ViewModel rectVM in dependedRectsList)
                {
                    if (rectVM != null)
                    {
                        AnimationKeyFrame_ViewModel leftKeyFrameVM = m_PropertyVM.GetKeyFrameViewModel(rectVM.Start_KeyFrameIndex);
                        AnimationKeyFrame_ViewModel rightKeyFrameVM = m_PropertyVM.GetKeyFrameViewModel(rectVM.End_KeyFrameIndex);

                        // A rect is refreshed only when the frame view models at both of its ends
                        // exist.
                        if ((leftKeyFrameVM != null) && (rightKeyFrameVM != null))
                        {
                            rectVM.ReadData(leftKeyFrameVM, rightKeyFrameVM);
                        }
                    }
                }
            }
        #endregion

        #region Work with commands

            /// <summary>
            /// Обновить состояния команд в VM данного ключевого кадра.
            /// </summary>
            public void Update_Commands()
            {
                if (m_ValuePropCommandsList == null)
                {
                    return;
                }
                if (m_ValuePropCommandsList.Count == 0)
                {
                    return;
                }

                foreach (AnimationDialog_Command cmd in m_ValuePropCommandsList)
                {
                    if (cmd != null)
                    {
                        cmd.RaiseCanExecuteChanged();
                    }
                }
            }

        #endregion
 
    }
}
