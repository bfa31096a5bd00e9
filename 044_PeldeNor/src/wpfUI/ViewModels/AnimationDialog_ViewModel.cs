using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using PeldeNor.AnimationApp;
using PeldeNor.AnimationCore;
using PeldeNor.Resources;
using PeldeNor.wpfUI.Interfaces;
using PeldeNor.wpfUI.Views;
using Renlelia.Settings;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Wpf;
using Pelvira.Wpf.AttachedProperties;
using Pelvira.Wpf.ViewModels;


namespace PeldeNor.wpfUI.ViewModels
{
    /// <summary>
    /// View model представления AnimationDialog_View. Строит данные для визуализации характеристик анимации "мобильной" сборки.
    /// </summary>
    public class AnimationDialog_ViewModel : ViewModelBase, IPlayerSettingsSource
    {
        #region private fields
        /// <summary>
        /// Данные настроек воспроизведения анимации.
        /// </summary>
        private IPlayerSettings m_PlayerSettings = new PlayerSettings();
        /// <summary>
        /// Папка для сохранения анимации в формате видео
        /// </summary>
        private string m_strRecordedVideoDirectory = string.Empty;
        /// <summary>
        /// Состояние окна - показаны все элементы управления или скрыты некоторые.
        /// </summary>
        private bool m_bDialog_DisplayExtended = true;
        /// <summary>
        /// Менеджер, управляющий мобильной сборкой анимации
        /// </summary>
        private AnimationDialogManager m_AnimDlgManager;
        /// <summary>
        /// Идет обновление диалога: состояние в базу undo/redo не добавляется.
        /// </summary>
        private bool m_Updating_DontAddStateToUndoRedo;
        /// <summary>
        /// Имеются изменения, но еще не применены к документу
        /// </summary>
        private bool m_DelayApllyingChanges;
        /// <summary>
        /// Сообщение вывести пользователю
        /// </summary>
        private string m_strMessage = string.Empty;
        /// <summary>
        /// Признак того, что содержимое сообщения Message - ошибка.
        /// </summary>
        private bool m_bIsItErrorMessage;
        /// <summary>
        /// Содержимое сообщения Message следует отображать.
        /// </summary>
        private bool m_bDisplayMessage;

        ///КЛЮЧЕВЫЕ СВОЙСТВА

        /// <summary>
        /// Коллекция-обертка для коллекции m_AnimationsItemsCollection.
        /// </summary>
        private ListCollectionView m_AnimationsItemsCollView;
        /// <summary>
        /// Коллекция для списка выбора анимации, т.е. мобильной сборки.
        /// </summary>
        private ObservableCollection<AnimationComboboxItemViewModel> m_AnimationsItemsCollection = new ObservableCollection<AnimationComboboxItemViewModel>();
        /// <summary>
        /// Текущая выбранная анимация, т.е. мобильная сборка, ViewModel для дальнейшего получения остальных данных.
        /// </summary>
        private AnimationComboboxItemViewModel m_SelectedAnimationItemViewModel;
        /// <summary>
        /// Наименование элемента, из которого взяты свойства, отображаемые на панели справа.
        /// Используется в PropertyGrid, чтобы свойства справа были сгруппированы по элементу.
        /// </summary>
        private string m_PropertySourceName = string.Empty;
        /// <summary>
        /// Элемент, считающийся текущим (выделенным), чтобы дальше по нему можно было получить и отдать перечень его характеристик для отображения и редактирования на панели справа.
        /// </summary>
        private IAnimationPropertySource m_PropertySourceForPanel;
        /// <summary>
        /// Дополнительное свойство текущей выбранной анимации, т.е. мобильной сборки: доступно ли отображение траекторий анимируемых объектов мобильной сборки.
        /// </summary>
        private bool m_bSelectedAnimation_ShowObjectsTrajectoryAvailable;
        /// <summary>
        /// Дополнительное свойство текущей выбранной анимации, т.е. мобильной сборки, которое позволяет отображать или нет траекторию объектов мобильной сборки.
        /// </summary>
        private bool m_bSelectedAnimation_DisplayObjectsTrajectory;
        /// <summary>
        /// Текущая выбранная характеристика объекта, которая включена в текущую выбранную анимацию. По ней ищутся ее ключевые кадры для отображения на панели внизу.
        /// </summary>
        private AnimationProperty_ViewModel m_Selected_InclInAnim_Property;
        /// <summary>                       
        /// Текущий выделенный ключевой кадр или диапазон изменения характеристики объекта.
        /// </summary>                      
        private IAnimationSelectableItem m_AnimationSelectedItem;

        ///ПОКАЗЫВАЕМЫЕ КЛЮЧЕВЫЕ КАДРЫ

        /// <summary>
        /// Коллекция-обертка для коллекции m_ObjectsColl, состоящая исключительно из объектов и характеристик объектов, не включенных в анимацию.
        /// </summary>
        private ListCollectionView m_NotInclObjectsCollView;
        /// <summary>
        /// Коллекция-обертка для коллекции m_ObjectsColl, состоящая исключительно из объектов и характеристик объектов, включеных в анимацию.
        /// </summary>
        private ListCollectionView m_ObjectsInAnimCollView;
        /// <summary>
        /// Коллекция, состоящая из всех объектов анимации.
        /// </summary>
        private ObservableCollection<AnimationObject_ViewModel> m_ObjectsColl = new ObservableCollection<AnimationObject_ViewModel>();
        /// <summary>
        /// Коллекция свойств, отображаемых в PropertyGrid на панели справа.
        /// </summary>
        private ObservableCollection<PanelProperty_ViewModel> m_PanelPropertiesCollection = new ObservableCollection<PanelProperty_ViewModel>();
        /// <summary>
        /// Коллекция ColorItemViewModel для выпадающего списка выбора цвета в форме настроек проигрывателя анимации.
        /// </summary>
        private static List<ColorItemViewModel> m_ColorsItemSource;

        ///СВОЙСТВА ДЛЯ АНИМИРОВАНИЯ И ЗАПИСИ В ВИДЕО

        /// <summary>
        /// Признак запущенного показа анимации.
        /// </summary>
        private bool m_IsAnimationPlayStarted;
        /// <summary>
        /// Признак записи видео с текущей анимацией.
        /// </summary>
        private bool m_IsVideoRecording;

        ///КОМАНДЫ.

        /// <summary>
        /// Коллекция-обертка для данных на левой нижней панели внизу: здесь кнопка "Справка".
        /// </summary>
        protected List<ICommand> m_LeftBottomToolbar_Commands = new List<ICommand>();
        /// <summary>
        /// Команды управления анимацией.
        /// </summary>
        private List<AnimationDialog_Command> m_AnimationDataCommandsList = new List<AnimationDialog_Command>();
        /// <summary>
        /// Команды для показа функционала проигрывания анимации.
        /// </summary>
        private List<AnimationDialog_Command> m_AnimationPlayerCommandsList = new List<AnimationDialog_Command>();
        /// <summary>
        /// Команды для показа проигрывания анимации.
        /// </summary>
        private List<AnimationDialog_Command> m_AnimationPlayerSimpleViewCommandsList = new List<AnimationDialog_Command>();
        /// <summary>
        /// Команды управления состоянием анимации.
        /// </summary>
        private List<AnimationDialog_Command> m_StatesCommandsList = new List<AnimationDialog_Command>();
        /// <summary>
        /// Команды управления ключевыми кадрами.
        /// </summary>
        private List<AnimationDialog_Command> m_KeyFramesCommandsList = new List<AnimationDialog_Command>();
        /// <summary>
        /// Команды управления позицией камеры.
        /// </summary>
        private List<AnimationDialog_Command> m_CameraPositionCommands = new List<AnimationDialog_Command>();

        ///КОМАНДЫ ДЛЯ УПРАВЛЕНИЯ ПАТТЕРНОМ КОМАНДЫ "Команды управления состоянием анимации"

        /// <summary>
        /// Команды управления состоянием анимации - Сохранить информацию об анимации в текущий документ.
        /// </summary>
        private AnimationDialog_Command m_Command_Save;
        /// <summary>
        /// Команды управления состоянием анимации - Вернуться к предыдущему состоянию.
        /// </summary>
        private AnimationDialog_Command m_Command_Undo;
        /// <summary>
        /// Команды управления состоянием анимации - Перейти к следующему состоянию.
        /// </summary>
        private AnimationDialog_Command m_Command_Redo;

        ///КОМАНДЫ ДЛЯ УПРАВЛЕНИЯ ПАТТЕРНОМ КОМАНДЫ "Команды управления ключевыми кадрами"

        /// <summary>
        /// Команда управления ключевыми кадрами - получить значения из предыдущего ключевого кадра.
        /// </summary>
        private AnimationDialog_Command m_Command_GetValueFromPrevKeyFrame;
        /// <summary>
        /// Команда управления ключевыми кадрами - получить значения из следующего ключевого кадра.
        /// </summary>
        private AnimationDialog_Command m_Command_GetValueFromNextKeyFrame;
        /// <summary>
        /// Команда управления ключевыми кадрами - перейти к предыдущему ключевому кадру.
        /// </summary>
        private AnimationDialog_Command m_Command_GoToPrevKeyFrame;
        /// <summary>
        /// Команда управления ключевыми кадрами - перейти к следующему ключевому кадру.
        /// </summary>
        private AnimationDialog_Command m_Command_GoToNextKeyFrame;
        /// <summary>
        /// Команда управления ключевыми кадрами - перейти к началу анимации.
        /// </summary>
        private AnimationDialog_Command m_Command_GoToAnimationBegin;
        /// <summary>
        /// Команда управления ключевыми кадрами - перейти к концу анимации.
        /// </summary>
        private AnimationDialog_Command m_Command_GoToAnimationEnd;
        /// <summary>
        /// Команда управления ключевыми кадрами - добавить ключевой кадр.
        /// </summary>
        private AnimationDialog_Command m_Command_AddKeyFrame;
        /// <summary>
        /// Команда управления ключевыми кадрами - удалить выбранные ключевые кадры и диапазоны их изменений в характеристиках.
        /// </summary>
        private AnimationDialog_Command m_Command_DeleteSelectedItem;

        /// <summary>
        /// Признак того, что на время перетаскивания изменения позиции плейера не были применены к объектам.
        /// </summary>
        private bool m_bDragDrop_PlayerPosChangesAreNotApplied;
        /// <summary>
        /// Признак того, что в таймлайне перетаскивают ключевой кадр или диапазон изменения характеристики.
        /// </summary>
        private bool m_bIsDraggingElement;
        #endregion private fields

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="animationDlgManager">Менеджер диалога анимации.</param>
        public AnimationDialog_ViewModel(AnimationDialogManager animationDlgManager)
        {
            ///КОМАНДЫ
            m_LeftBottomToolbar_Commands.Add(new HelpCommand(HelpID));

            ///КЛЮЧЕВЫЕ КОЛЛЕКЦИИ
            m_AnimationsItemsCollView = new ListCollectionView(m_AnimationsItemsCollection);
            // The view is sorted by handle, so the combobox order does not depend on the order in
            // which items are added in Update_AnimationsItemsCollection.
            if (m_AnimationsItemsCollView != null)
            {
                m_AnimationsItemsCollView.SortDescriptions.Add(new SortDescription("AnimationDataHandle", ListSortDirection.Ascending));
            }

            ///КЛЮЧЕВЫЕ УПРАВЛЯЮЩИЕ ЭЛЕМЕНТЫ VIEWMODEL
            m_AnimDlgManager = animationDlgManager;
            // With a valid manager, the dialog is filled from the manager's current state. The
            // fallback path below reads the active document instead.
            if (m_AnimDlgManager != null)
            {
                // The manager reads player settings back through this view model, so it is
                // registered before the first Update.
                m_AnimDlgManager.PlayerSettingsSource = this;
                Update();
            }

            // Fallback so the view model never works without a manager. Later null checks against
            // m_AnimDlgManager are defensive only, since it is non-null from here on.
            if (m_AnimDlgManager == null)
            {
                Logger.LogError($"AnimationDialog_ViewModel error: AnimationDialogManager is null");
                m_AnimDlgManager = new AnimationDialogManager(this);
                ReadDataFromDocument();
            }
            // Handlers are subscribed after the first Update, so events raised during that first
            // refresh are not handled here.
            m_AnimDlgManager.On_SelectedAnimation_PlayerPosition_Changed += On_SelectedAnimation_PlayerPosition_Changed;
            m_AnimDlgManager.On_SelectedAnimation_PlayerStartStop += On_SelectedAnimation_PlayerStartStop;
            m_AnimDlgManager.On_SelectedAnimation_PlayingComplete += On_SelectedAnimation_PlayingComplete;
            m_AnimDlgManager.On_DelayApplyingChanges_Changed += DocAnimManager_On_DelayApplyingChanges_Changed;

            ///СВОЙСТВА ДЛЯ ПОРОЖДЕНИЯ КОЛЛЕКЦИЙ-ОБЕРТОК ДЛЯ ОБЪЕКТОВ, ВХОДЯЩИХ И НЕВХОДЯЩИХ В АНИМАЦИЮ, ДЛЯ ОТОБРАЖЕНИЯ И СОРТИРОВКИ СВОЙСТВ
            m_NotInclObjectsCollView = new ListCollectionView(m_ObjectsColl);
            if (m_NotInclObjectsCollView != null)
            {
                m_NotInclObjectsCollView.CustomSort = new AnimationObjectsComparer();
                m_NotInclObjectsCollView.Filter = Filter_NotInclInAnimation;
            }
            m_ObjectsInAnimCollView = new ListCollectionView(m_ObjectsColl);
            if (m_ObjectsInAnimCollView != null)
            {
                m_ObjectsInAnimCollView.CustomSort = new AnimationObjectsComparer();
                m_ObjectsInAnimCollView.Filter = Filter_InclInAnimation;
            }

            ///КОМАНДЫ, СГРУППИРОВАННЫЕ ПО ПАТТЕРНУ НА ДИАЛОГЕ
            m_AnimationDataCommandsList.Add(new Command_CreateDefaultAnimation(this));
            m_AnimationDataCommandsList.Add(new Command_CreateDefaultAssemblyScheme(this));
            m_AnimationDataCommandsList.Add(new Command_CreateDefaultDiversityScheme(this));
            m_AnimationDataCommandsList.Add(new Command_DeleteSelectedAnimation(this));
            // A null entry is a separator placeholder. Every loop over a command list skips nulls.
            m_AnimationDataCommandsList.Add(null);

            Command_Play cmdPlay = new Command_Play(this);
            Command_ReversePlay cmdReversePlay = new Command_ReversePlay(this);
            Command_Pause cmdPause = new Command_Pause(this);
            Command_Stop cmdStop = new Command_Stop(this);

            m_AnimationPlayerCommandsList.Add(cmdPlay);
            m_AnimationPlayerCommandsList.Add(cmdReversePlay);
            m_AnimationPlayerCommandsList.Add(cmdPause);
            m_AnimationPlayerCommandsList.Add(cmdStop);
            m_AnimationPlayerCommandsList.Add(null);
            m_AnimationPlayerCommandsList.Add(new Command_VideoRecording(this));
            m_AnimationPlayerCommandsList.Add(new Command_VideoReverseRecording(this));
            m_AnimationPlayerCommandsList.Add(new Command_OpenRecordedVideoDirectory(this));
            m_AnimationPlayerCommandsList.Add(null);

            // The simple view reuses the same four command instances as the full player list, so
            // one UpdateCommand call refreshes both toolbars.
            m_AnimationPlayerSimpleViewCommandsList.Add(cmdPlay);
            m_AnimationPlayerSimpleViewCommandsList.Add(cmdReversePlay);
            m_AnimationPlayerSimpleViewCommandsList.Add(cmdPause);
            m_AnimationPlayerSimpleViewCommandsList.Add(cmdStop);

            m_Command_Save = new Command_Save(this);
            m_Command_Undo = new Command_Undo(this);
            m_Command_Redo = new Command_Redo(this);
            // The layout of the states toolbar depends on the null separators and their order;
            // Update_Commands tolerates them.
            m_StatesCommandsList.Add(null);
            m_StatesCommandsList.Add(m_Command_Save);
            m_StatesCommandsList.Add(null);
            m_StatesCommandsList.Add(m_Command_Undo);
            m_StatesCommandsList.Add(m_Command_Redo);

            m_Command_GetValueFromPrevKeyFrame = new Command_GetValueFromPrevKeyFrame(this);
            m_Command_GetValueFromNextKeyFrame = new Command_GetValueFromNextKeyFrame(this);
            m_Command_GoToPrevKeyFrame = new Command_GoToPrevKeyFrame(this);
            m_Command_GoToNextKeyFrame = new Command_GoToNextKeyFrame(this);
            m_Command_GoToAnimationBegin = new Command_GoToBeginningOfAnimation(this);
            m_Command_GoToAnimationEnd = new Command_GoToEndOfAnimation(this);
            m_Command_AddKeyFrame = new Command_AddKeyFrame(this);
            m_Command_DeleteSelectedItem = new Command_DeleteSelectedItem(this);
            // The order of this list is the left-to-right button order on the key-frame toolbar.
            // The GetValueFrom commands are not in the list and are refreshed separately in
            // Update_KeyFramesCommands.
            m_KeyFramesCommandsList.Add(m_Command_GoToAnimationBegin);
            m_KeyFramesCommandsList.Add(m_Command_GoToPrevKeyFrame);
            m_KeyFramesCommandsList.Add(m_Command_AddKeyFrame);
            m_KeyFramesCommandsList.Add(m_Command_DeleteSelectedItem);
            m_KeyFramesCommandsList.Add(m_Command_GoToNextKeyFrame);
            m_KeyFramesCommandsList.Add(m_Command_GoToAnimationEnd);
            m_CameraPositionCommands.Add(new Command_CameraPos_SetToAnimation(this));
        }

        #region ОБЩИЕ ДАННЫЕ
        /// <summary>
        /// Данные настроек воспроизведения анимации.
        /// </summary>
        public IPlayerSettings PlayerSettings => m_PlayerSettings;
        /// <summary>
        /// Папка для сохранения анимации в формате видео
        /// </summary>
        public string RecordedVideoDirectory
        {
            get => m_strRecordedVideoDirectory;
            set
            {
                if (value != m_strRecordedVideoDirectory)
                {
                    m_strRecordedVideoDirectory = value;
                    NotifyPropertyChanged(() => RecordedVideoDirectory);
                }
            }
        }
        #endregion ОБЩИЕ ДАННЫЕ

        #region ДАННЫЕ ОКНА
        /// <summary>
        /// Код помощи для HelpCommand с названием нужной вкладки.
        /// </summary>
        public string HelpID => "MCS_HELP_3D_ANIMATION_DIALOG";
        /// <summary>
        /// Менеджер списка объектов.
        /// </summary>
        public IAnimationObjectsManager IObjectManager
        {
            get
            {
                if (m_AnimDlgManager != null) { return m_AnimDlgManager.IObjectManager; }
                return null;
            }
        }
        /// <summary>
        /// Текущие данные об анимации.
        /// </summary>
        public AnimationData SelectedAnimationData
        {
            get
            {
                if (m_AnimDlgManager != null) { return m_AnimDlgManager.SelectedAnimationData; }
                return null;
            }
        }
        /// <summary>
        /// Состояние окна - показаны все элементы управления или скрыты некоторые.
        /// </summary>
        public bool Dialog_DisplayExtended
        {
            get => m_bDialog_DisplayExtended;
            set
            {
                if (value != m_bDialog_DisplayExtended)
                {
                    m_bDialog_DisplayExtended = value;
                    NotifyPropertyChanged(() => Dialog_DisplayExtended);
                    // Raised with null sender and null args; subscribers must not read either.
                    if (On_Dialog_DisplayExtended_Changed != null) { On_Dialog_DisplayExtended_Changed(null, null); }
                }
            }
        }
        /// <summary>
        /// Событие смены состояния окна - показаны все элементы управления или скрыты некоторые.
        /// </summary>
        public event EventHandler On_Dialog_DisplayExtended_Changed;
        #endregion ДАННЫЕ ОКНА


        #region СОСТОЯНИЕ ДИАЛОГА


        /// <summary>
        /// Существует предыдущее состояние анимации для возврата.
        /// </summary>
        public bool CanUndo => (m_AnimDlgManager != null) && (m_AnimDlgManager.CanUndo);
        /// <summary>
        /// Существует следующее состояние анимации для перехода.
        /// </summary>
        public bool CanRedo => (m_AnimDlgManager != null) && (m_AnimDlgManager.CanRedo);

        /// <summary>
        /// Строка для отображения текущего состояния undo/redo.
        /// </summary>
        public string UndoRedoState
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // "0/0" is shown only when there is no manager.
                if (m_AnimDlgManager == null) { sb.Append("0/0"); }
                else
                {
                    // CurrentStateIndex is zero-based and shown one-based. For example, index 2 of
                    // 5 states is shown as "3/5".
                    sb.Append(m_AnimDlgManager.CurrentStateIndex + 1);
                    sb.Append("/");
                    sb.Append(m_AnimDlgManager.TotalStatesCount);
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// Есть ли изменения анимации
        /// </summary>
        public bool HasChanges
        {
            get
            {
                if (m_AnimDlgManager == null) { return false; }
                return m_AnimDlgManager.HasChanges;
            }
        }

        /// <summary>
        /// Имеются изменения, но еще не применены к документу
        /// </summary>
        public bool DelayApllyingChanges
        {
            get => m_DelayApllyingChanges;
            private set
            {
                if (value != m_DelayApllyingChanges)
                {
                    m_DelayApllyingChanges = value;
                    NotifyPropertyChanged(() => DelayApllyingChanges);
                    // Starting a delayed change hides any message, so an old error does not stay
                    // next to changes that are still pending.
                    if (m_DelayApllyingChanges)
                    {
                        if (!string.IsNullOrEmpty(Message)) { SetDialogMessage(false, string.Empty); }
                    }
                }
            }
        }


        /// <summary>
        /// Содержимое сообщения Message следует отображать.
        /// </summary>
        public bool DisplayMessage
        {
            get => m_bDisplayMessage;
            private set
            {
                if (value != m_bDisplayMessage)
                {
                    m_bDisplayMessage = value;
                    NotifyPropertyChanged(() => DisplayMessage);
                    // Showing a message stops the delayed-apply timer, so pending changes are not
                    // applied while the user reads it. This pairs with the rule above: a new
                    // pending change clears the message.
                    if (m_bDisplayMessage)
                    {
                        if (m_AnimDlgManager != null) { m_AnimDlgManager.DelayBeforeApplChangesTimer_Stop(); }
                    }
                }
            }
        }
        /// <summary>
        /// Сообщение вывести пользователю
        /// </summary>
        public string Message
        {
            get => m_strMessage;
            private set
            {
                if (value != m_strMessage)
                {
                    m_strMessage = value;
                    NotifyPropertyChanged(() => Message);
                    // Message and DisplayMessage always agree: an empty or null text hides the
                    // message and any other text shows it.
                    if (string.IsNullOrEmpty(m_strMessage)) { DisplayMessage = false; }
                    else { DisplayMessage = true; }
                }
            }
        }
        /// <summary>
        /// Признак того, что содержимое сообщения Message - ошибка.
        /// </summary>
        public bool IsItErrorMessage
        {
            get => m_bIsItErrorMessage;
            private set
            {
                if (value != m_bIsItErrorMessage)
                {
                    m_bIsItErrorMessage = value;
                    NotifyPropertyChanged(() => IsItErrorMessage);
                }
            }
        }


        ///СВОЙСТВА КЛЮЧЕВЫХ КОЛЛЕКЦИЙ
        /// <summary>
        /// Коллекция-обертка для коллекции m_AnimationsItemsCollection.
        /// </summary>
        public ListCollectionView AnimationsItemsCollView => m_AnimationsItemsCollView;
        /// <summary>
        /// Текущая выбранная анимация, т.е. мобильная сборка, ViewModel для дальнейшего получения остальных данных.
        /// </summary>
        public AnimationComboboxItemViewModel SelectedAnimationItemViewModel
        {
            get => m_SelectedAnimationItemViewModel;
            set
            {
                // The false argument means a selection made through the combobox records no undo
                // state. Update(true) then rebuilds the dialog and clears old messages.
                Set_SelectedAnimationItemViewModel(value, false);
                Update(true);       //ОБНОВИТЬ ВСЁ ОСТАЛЬНОЕ С ОЧИСТКОЙ СООБЩЕНИЯ
            }
        }
        /// <summary>
        /// Имя текущей выбранной анимации, редактируемое, т.е. мобильная сборка.
        /// </summary>
        public string SelectedAnimationName
        {
            get
            {
                AnimationComboboxItemViewModel selAnimModel = SelectedAnimationItemViewModel;
                if (selAnimModel != null) { return selAnimModel.DisplayName; }
                return string.Empty;
            }
            set
            {
                // The comparison uses the current display name, so typing the same name again
                // records nothing.
                if (value != SelectedAnimationName)
                {
                    AnimationComboboxItemViewModel selAnimModel = SelectedAnimationItemViewModel;
                    if (selAnimModel != null) { SetAnimationData_DisplayName(selAnimModel.AnimationDataHandle, value); }
                    // Notification is raised even when the rename is refused (proxy or unreadable
                    // data). The binding then re-reads the unchanged name, which reverts the edit
                    // box.
                    NotifyPropertyChanged(() => SelectedAnimationName);
                }
            }
        }
        /// <summary>
        /// Дополнительное свойство текущей выбранной анимации, т.е. мобильной сборки
        /// - является ли анимация шаблонной (proxy).
        /// </summary>
        public bool IsSelectedAnimationProxy => 
            ((SelectedAnimationItemViewModel != null) && (SelectedAnimationItemViewModel.IsItProxy));
        /// <summary>
        /// Дополнительное свойство текущей выбранной анимации, т.е. мобильной сборки: доступно ли отображение траекторий анимируемых объектов мобильной сборки.
        /// </summary>
        public bool SelectedAnimation_ShowObjectsTrajectoryAvailable
        {
            get => m_bSelectedAnimation_ShowObjectsTrajectoryAvailable;
            private set
            {
                if (value != m_bSelectedAnimation_ShowObjectsTrajectoryAvailable)
                {
                    m_bSelectedAnimation_ShowObjectsTrajectoryAvailable = value;
                    NotifyPropertyChanged(() => SelectedAnimation_ShowObjectsTrajectoryAvailable);
                }
            }
        }
        /// <summary>
        /// Дополнительное свойство текущей выбранной анимации, т.е. мобильной сборки, которое позволяет отображать или нет траекторию объектов мобильной сборки.
        /// </summary>
        public bool SelectedAnimation_ShowObjectsTrajectory
        {
            get => m_bSelectedAnimation_DisplayObjectsTrajectory;
            set
            {
                if (value != m_bSelectedAnimation_DisplayObjectsTrajectory)
                {
                    // Set_DisplayObjectsTrajectory returns false when the change is refused, for
                    // example for a proxy animation. Only then is the UI notified, so the checkbox
                    // returns to the stored value. On success the field is refreshed by the Update
                    // inside AddStateToUndoRedoColl.
                    if (!Set_DisplayObjectsTrajectory(value))
                    {
                        NotifyPropertyChanged(() => SelectedAnimation_ShowObjectsTrajectory);
                    }
                }
            }
        }

        /// <summary>
        /// Текущая выбранная характеристика объекта, которая включена в текущую выбранную анимацию. По ней ищутся ее ключевые кадры для отображения на панели внизу.
        /// </summary>
        public AnimationProperty_ViewModel Selected_InclInAnim_Property
        {
            get => m_Selected_InclInAnim_Property;
            set
            {
                ObjectPropertyID newObjPropID = null;
                if (value != null) { newObjPropID = value.ObjectPropertyID; }
                ObjectPropertyID oldObjPropID = null;
                if (m_Selected_InclInAnim_Property != null) { oldObjPropID = m_Selected_InclInAnim_Property.ObjectPropertyID; }
                // Both IDs null means there was no selection and there still is none; the equality
                // check below treats two distinct but equal IDs as the same selection.
                if (ReferenceEquals(newObjPropID, oldObjPropID)) { return; }                                           //УЖЕ ВЫБРАНО
                if ((newObjPropID != null) && (oldObjPropID != null) && (newObjPropID.Equals(oldObjPropID))) { return; }        //УЖЕ ВЫБРАНО

                /////////ДЕЙСТВИЯ СВЯЗАННЫЕ СО СНЯТИЕМ ВЫБОРА С ПРЕЖНЕГО СВОЙСТВА
                if ((m_Selected_InclInAnim_Property != null) &&
                    (m_Selected_InclInAnim_Property.IsIncludedInAnimation) &&
                    (m_Selected_InclInAnim_Property.IsSelected))
                {
                    // Only a property that is in the animation carries the selection mark, so
                    // deselecting a property outside it does nothing here.
                    m_Selected_InclInAnim_Property.IsSelected = false;
                }

                /////////ЗАПИСЬ В ПЕРЕМЕННУЮ
                m_Selected_InclInAnim_Property = value;

                /////////ДЕЙСТВИЯ СВЯЗАННЫЕ С ВЫБОРОМ НОВОГО СВОЙСТВА
                if ((m_Selected_InclInAnim_Property != null) &&
                    (m_Selected_InclInAnim_Property.IsIncludedInAnimation) &&
                    (!m_Selected_InclInAnim_Property.IsSelected))
                {
                    //СТАВИТСЯ true, кроме случая, когда выбранное свойство записано равным null
                    m_Selected_InclInAnim_Property.IsSelected = true;
                }

                /////////КОМАНДЫ ПО ОБРАБОТКЕ КЛ.КАДРОВ
                Update_KeyFramesCommands();

                /////////ВЫБОР ТЕКУЩЕГО КЛЮЧЕВОГО КАДРА
                SelectKeyFrameAtCurrPlayerPos();

                /////////ОБНОВЛЕНИЕ ПАНЕЛИ СПРАВА
                Update_PropertySourceForPanel();

                /////////ОПОВЕСТИТЬ ОБ ИЗМЕНЕНИИ СВОЙСТВА
                NotifyPropertyChanged(() => Selected_InclInAnim_Property);
            }
        }
        /// <summary>
        /// Текущий выделенный ключевой кадр или диапазон изменения характеристики объекта.
        /// </summary>
        public IAnimationSelectableItem AnimationSelectedItem
        {
            get => m_AnimationSelectedItem;
            set
            {
                // The comparison is by reference. Setting the same item again does nothing and
                // does not redraw it.
                if (value != m_AnimationSelectedItem)
                {
                    if (m_AnimationSelectedItem != null)
                    {
                        // Either branch leads to a redraw: changing IsSelected is assumed to
                        // redraw the item; otherwise NeedRedraw is called directly.
                        if (m_AnimationSelectedItem.IsSelected) { m_AnimationSelectedItem.IsSelected = false; }
                        else { m_AnimationSelectedItem.NeedRedraw(); }
                    }
                    m_AnimationSelectedItem = value;
                    if (m_AnimationSelectedItem != null)
                    {
                        if (!m_AnimationSelectedItem.IsSelected) { m_AnimationSelectedItem.IsSelected = true; }
                        else { m_AnimationSelectedItem.NeedRedraw(); }
                    }
                    Update_KeyFramesCommands();
                    Update_PropertySourceForPanel();

                    /////////ОПОВЕСТИТЬ ОБ ИЗМЕНЕНИИ СВОЙСТВА
                    NotifyPropertyChanged(() => AnimationSelectedItem);
                }
            }
        }
        /// <summary>
        /// Элемент, считающийся текущим (выделенным), чтобы дальше по нему можно было получить и отдать перечень его характеристик для отображения и редактирования на панели справа.
        /// </summary>
        public IAnimationPropertySource PropertySourceForPanel
        {
            get => m_PropertySourceForPanel;
            private set
            {
                // The panel is rebuilt only when the source object changes. Value changes within
                // the same source go through Update_PropertiesForPanel.
                if (value != m_PropertySourceForPanel)
                {
                    m_PropertySourceForPanel = value;
                    NotifyPropertyChanged(() => PropertySourceForPanel);
                    RebuildPanelPropsCollection();
                    if (On_PropertySourceForPanel_Changed != null) { On_PropertySourceForPanel_Changed(this, null); }
                }
            }
        }

        /// <summary>
        /// Событие - изменился элемент, считающийся текущим (выделенным), чтобы дальше по нему можно было
        /// получить и отдать перечень его характеристик для отображения и редактирования на панели справа.
        /// </summary>
        public event EventHandler On_PropertySourceForPanel_Changed;

        /// <summary>
        /// Наименование элемента, из которого взяты свойства, отображаемые на панели справа.
        /// Используется в PropertyGrid, чтобы свойства справа были сгруппированы по элементу.
        /// </summary>
        public string PropertySourceName
        {
            get => m_PropertySourceName;
            private set
            {
                if (value != m_PropertySourceName)
                {
                    m_PropertySourceName = value;
                    NotifyPropertyChanged(() => PropertySourceName);
                }
            }
        }
        /// <summary>
        /// Коллекция свойств, отображаемых в PropertyGrid на панели справа.
        /// </summary>
        public ObservableCollection<PanelProperty_ViewModel> PanelPropertiesCollection => m_PanelPropertiesCollection;
        /// <summary>
        /// Коллекция ColorItemViewModel для выпадающего списка выбора цвета в форме настроек проигрывателя анимации.
        /// </summary>
        public static List<ColorItemViewModel> ColorsItemSource => m_ColorsItemSource;

        /// <summary>
        /// Количество цифр после запятой в свойстве SecondsValue для TimeSpan при отображении его напрямую в тексте
        /// или при присваивании получаемого значения свойству TimeSpan.
        /// </summary>
        public int SecondsValue_DigitsAfterPoint => AnimationUtils.SecondsValue_DigitsAfterPoint;
        /// <summary>
        /// Продолжительность выбранной анимации.
        /// </summary>
        public TimeSpan SelectedAnimationDuration
        {
            get
            {
                if ((m_AnimDlgManager != null) && (m_AnimDlgManager.SelectedAnimationData != null))
                { return m_AnimDlgManager.SelectedAnimationData.Duration; }
                return TimeSpan.Zero;
            }
            set
            {
                if ((m_AnimDlgManager != null) && (m_AnimDlgManager.SelectedAnimationData != null))
                {
                    // An unchanged duration records no undo state, but the notifications below
                    // still run so a rejected or equal input is redisplayed.
                    if (value != m_AnimDlgManager.SelectedAnimationData.Duration)
                    {
                        m_AnimDlgManager.SelectedAnimationData.Duration = value;
                        AddStateToUndoRedoColl();
                    }
                }
                //ОБНОВИТЬ НА ПАНЕЛИ
                NotifyPropertyChanged(() => SelectedAnimationDuration);
                NotifyPropertyChanged(() => SelectedAnimationDuration_String);
            }
        }
        /// <summary>
        /// Строковое представление продолжительности выбранной анимации, редактируемое.
        /// </summary>
        public string SelectedAnimationDuration_String
        {
            get { return AnimationUtils.ConvertTimeSpanToString(SelectedAnimationDuration); }
            set
            {
                bool bOk = false;
                TimeSpan newTimeSpan;
                if (AnimationUtils.ConvertStringToTimeSpan(value, out newTimeSpan))
                {
                    // Negative times parse but are rejected, just like unparsable text. Raising
                    // the notification makes the binding show the previous value again.
                    if (newTimeSpan >= TimeSpan.Zero)
                    {
                        SelectedAnimationDuration = newTimeSpan;
                        bOk = true;
                    }
                }
                if (!bOk) //НЕ УДАЛОСЬ Распарсить строку - вернуть прежнее значение
                {
                    NotifyPropertyChanged(() => SelectedAnimationDuration_String);
                }
            }
        }
        /// <summary>
        /// Текущая позиция плейера выбранной анимации, редактируемая.
        /// </summary>
        public TimeSpan SelectedAnimation_PlayerPosition
        {
            get
            {
                if (m_AnimDlgManager != null) { return m_AnimDlgManager.SelectedAnimation_PlayerPosition; }
                return TimeSpan.Zero;
            }
            set
            {
                // When the position really changes, the manager raises
                // On_SelectedAnimation_PlayerPosition_Changed, and that handler sends the
                // notifications, so this returns early. An equal value, or no manager, only
                // refreshes the display.
                if ((m_AnimDlgManager != null)&& (m_AnimDlgManager.SelectedAnimation_PlayerPosition != value))
                {
                    m_AnimDlgManager.SelectedAnimation_PlayerPosition = value;
                    return;
                }
                //ОБНОВИТЬ НА ПАНЕЛИ
                NotifyPropertyChanged(() => SelectedAnimation_PlayerPosition);
                NotifyPropertyChanged(() => SelectedAnimation_PlayerPosition_String);
            }
        }
        /// <summary>
        /// Строковое представление текущей позиции плейера выбранной анимации, редактируемое.
        /// </summary>
        public string SelectedAnimation_PlayerPosition_String
        {
            get { return AnimationUtils.ConvertTimeSpanToString(SelectedAnimation_PlayerPosition); }
            set
            {
                bool bOk = false;
                TimeSpan newTimeSpan;
                if (AnimationUtils.ConvertStringToTimeSpan(value, out newTimeSpan))
                {
                    if (newTimeSpan >= TimeSpan.Zero)
                    {
                        SelectedAnimation_PlayerPosition = newTimeSpan;
                        bOk = true;
                    }
                }
                if (!bOk) //НЕ УДАЛОСЬ Распарсить строку - вернуть прежнее значение
                {
                    NotifyPropertyChanged(() => SelectedAnimation_PlayerPosition_String);
                }
            }
        }
        /// <summary>
        /// Масштаб отображения характеристик объекта в panel_props.
        /// </summary>
        public double SelectedAnimation_PropertyTrackScale
        {
            get
            {
                if ((m_AnimDlgManager != null) && (m_AnimDlgManager.SelectedAnimationData != null))
                { return m_AnimDlgManager.SelectedAnimationData.PropertyTrackScale; }
                return 1.0;
            }
            set
            {
                if ((m_AnimDlgManager != null) && (m_AnimDlgManager.SelectedAnimationData != null))
                {
                    // FNE treats nearly equal doubles as equal, so tiny changes from scale
                    // gestures do not count. The scale change records no undo state.
                    if (Pelvira.Util.FNE(value, m_AnimDlgManager.SelectedAnimationData.PropertyTrackScale))
                    {
                        m_AnimDlgManager.SelectedAnimationData.PropertyTrackScale = value;
                    }
                }
                //ОБНОВИТЬ НА ПАНЕЛИ
                NotifyPropertyChanged(() => SelectedAnimation_PropertyTrackScale);
            }
        }
        /// <summary>
        /// Воспроизводится анимация?
        /// </summary>
        public bool IsAnimationPlayStarted
        {
            get => m_IsAnimationPlayStarted;
            private set
            {
                if (value != m_IsAnimationPlayStarted)
                {
                    m_IsAnimationPlayStarted = value;
                    NotifyPropertyChanged(() => IsAnimationPlayStarted);
                    // Any change of play state refreshes all commands, because most of them are
                    // disabled during playback.
                    Update_Commands();
                }
            }
        }
        /// <summary>
        /// Признак записи видео с текущей анимацией.
        /// </summary>
        public bool IsVideoRecording
        {
            get => m_IsVideoRecording;
            private set
            {
                if (value != m_IsVideoRecording)
                {
                    m_IsVideoRecording = value;
                    NotifyPropertyChanged(() => IsVideoRecording);
                    Update_PlayerCommands();
                }
            }
        }


        /// <summary>
        /// Коллекция для списка выбора анимации, т.е. мобильной сборки.
        /// </summary>
        public ObservableCollection<AnimationComboboxItemViewModel> AnimationsItemsCollection => m_AnimationsItemsCollection;
        #endregion СОСТОЯНИЕ ДИАЛОГА


        #region СВОЙСТВА ПОКАЗЫВАЕМЫЕ КЛЮЧЕВЫЕ КАДРЫ ||890
        /// <summary>
        /// Коллекция-обертка для коллекции m_ObjectsColl, состоящая исключительно из объектов и характеристик объектов, не включенных в анимацию.
        /// </summary>
        public ListCollectionView NotInclObjectsCollView => m_NotInclObjectsCollView;
        /// <summary>
        /// Коллекция-обертка для коллекции m_ObjectsColl, состоящая исключительно из объектов и характеристик объектов, включеных в анимацию.
        /// </summary>
        public ListCollectionView ObjectsInAnimCollView => m_ObjectsInAnimCollView;

        #endregion СВОЙСТВА ПОКАЗЫВАЕМЫЕ КЛЮЧЕВЫЕ КАДРЫ ||890


        #region КОМАНДЫ
        /// <summary>
        /// Коллекция-обертка для данных на левой нижней панели внизу: здесь кнопка "Справка".
        /// </summary>
        public IEnumerable<ICommand> LeftBottomToolbar_Commands => m_LeftBottomToolbar_Commands;
        /// <summary>
        /// Команды управления анимацией.
        /// </summary>
        public List<AnimationDialog_Command> AnimationDataCommandsList => m_AnimationDataCommandsList;
        /// <summary>
        /// Команды для показа функционала проигрывания анимации.
        /// </summary>
        public List<AnimationDialog_Command> AnimationPlayerCommandsList => m_AnimationPlayerCommandsList;
        /// <summary>
        /// Команды для показа проигрывания анимации.
        /// </summary>
        public List<AnimationDialog_Command> AnimationPlayerSimpleViewCommandsList => m_AnimationPlayerSimpleViewCommandsList;
        /// <summary>
        /// Команды управления состоянием анимации - Сохранить информацию об анимации в текущий документ.
        /// </summary>
        public AnimationDialog_Command Command_Save => m_Command_Save;
        /// <summary>
        /// Команды управления состоянием анимации - Вернуться к предыдущему состоянию.
        /// </summary>
        public AnimationDialog_Command Command_Undo => m_Command_Undo;
        /// <summary>
        /// Команды управления состоянием анимации - Перейти к следующему состоянию.
        /// </summary>
        public AnimationDialog_Command Command_Redo => m_Command_Redo;
        /// <summary>
        /// Команды управления состоянием анимации.
        /// </summary>
        public List<AnimationDialog_Command> StatesCommandsList => m_StatesCommandsList;

        /// <summary>
        /// Команда управления ключевыми кадрами - получить значения из предыдущего ключевого кадра.
        /// </summary>
        public AnimationDialog_Command Command_GetValueFromPrevKeyFrame => m_Command_GetValueFromPrevKeyFrame;
        /// <summary>
        /// Команда управления ключевыми кадрами - получить значения из следующего ключевого кадра.
        /// </summary>
        public AnimationDialog_Command Command_GetValueFromNextKeyFrame => m_Command_GetValueFromNextKeyFrame;
        /// <summary>
        /// Команда управления ключевыми кадрами - перейти к предыдущему ключевому кадру.
        /// </summary>
        public AnimationDialog_Command Command_GoToPrevKeyFrame => m_Command_GoToPrevKeyFrame;
        /// <summary>
        /// Команда управления ключевыми кадрами - перейти к следующему ключевому кадру.
        /// </summary>
        public AnimationDialog_Command Command_GoToNextKeyFrame => m_Command_GoToNextKeyFrame;
        /// <summary>
        /// Команда управления ключевыми кадрами - перейти к началу анимации.
        /// </summary>
        public AnimationDialog_Command Command_GoToAnimationBegin => m_Command_GoToAnimationBegin;
        /// <summary>
        /// Команда управления ключевыми кадрами - перейти к концу анимации.
        /// </summary>
        public AnimationDialog_Command Command_GoToAnimationEnd => m_Command_GoToAnimationEnd;
        /// <summary>
        /// Команда управления ключевыми кадрами - добавить ключевой кадр.
        /// </summary>
        public AnimationDialog_Command Command_AddKeyFrame => m_Command_AddKeyFrame;
        /// <summary>
        /// Команда управления ключевыми кадрами - удалить выбранные ключевые кадры и диапазоны их изменений в характеристиках.
        /// </summary>
        public AnimationDialog_Command Command_DeleteSelectedItem => m_Command_DeleteSelectedItem;
        /// <summary>
        /// Команды управления ключевыми кадрами.
        /// </summary>
        public List<AnimationDialog_Command> KeyFramesCommandsList => m_KeyFramesCommandsList;
        /// <summary>
        /// Команды управления позицией камеры.
        /// </summary>
        public List<AnimationDialog_Command> CameraPositionCommands => m_CameraPositionCommands;


        /// <summary>
        /// Признак того, что в таймлайне перетаскивают ключевой кадр или диапазон изменения характеристики.
        /// </summary>
        public bool IsDraggingElement
        {
            get => m_bIsDraggingElement;
            set => Set_IsDraggingElement(value, true);
        }
        #endregion КОМАНДЫ



        #region МЕТОДЫ

        #region ОБЩИЕ ДАННЫЕ
        /// <summary>
        /// Добавить текущее состояние в коллекцию undo/redo и обновить диалог.
        /// </summary>
        public bool AddStateToUndoRedoColl() { return AddStateToUndoRedoColl(true); }
        /// <summary>
        /// Добавить текущее состояние в коллекцию undo/redo.
        /// </summary>
        public bool AddStateToUndoRedoColl(bool bCallUpdate)
        {
            // Re-entrancy guard: calls made from inside Update must not record a state or start
            // another Update, which would recurse.
            if (m_Updating_DontAddStateToUndoRedo) { return false; }
            if (m_AnimDlgManager == null) { return false; }
            bool bRetVal = m_AnimDlgManager.AddStateToUndoRedoColl();
            // Every recorded state is followed by a full refresh unless the caller passes false,
            // as SaveAnimationDataToDocument does before writing, so the dialog is not rebuilt
            // twice.
            if (bCallUpdate) { Update(); }
            return bRetVal;
        }
        /// <summary>
        /// Вернуться к предыдущему состоянию анимации.
        /// </summary>
        public void Undo()
        {
            if (m_AnimDlgManager == null) { return; }
            m_AnimDlgManager.Undo();
            Update();
        }
        /// <summary>
        /// Перейти к следующему состоянию анимации.
        /// </summary>
        public void Redo()
        {
            if (m_AnimDlgManager == null) { return; }
            m_AnimDlgManager.Redo();
            Update();
        }
        /// <summary>
        /// Чтение информации об анимации из документа.
        /// </summary>
        public hresult ReadDataFromDocument()
        {
            McDocument doc = McDocumentsManager.GetActiveSheet();
            if (doc == null) { return hresult.e_Fail; }         //НЕТ АКТИВНОГО ДОКУМЕНТА
            string strOutErr;
            // Assumes a non-null manager. The constructor calls this method only after creating a
            // fallback manager.
            hresult hr = m_AnimDlgManager.readFromDocument(doc.ID, true, true, out strOutErr);
            // An empty error string clears any previous message, so a successful read also hides
            // an earlier error.
            if (string.IsNullOrEmpty(strOutErr)) { SetDialogMessage(false, string.Empty); } else { SetDialogMessage(true, strOutErr); }
            // The error message is not cleared here, so an error just set by the read stays
            // visible.
            Update(false);
            return hr;
        }
        /// <summary>
        /// Запись информации об анимации в документ.
        /// </summary>
        public hresult WriteDataToDocument()
        {
            if (m_AnimDlgManager == null) { return hresult.e_Fail; }         //НЕТ МЕНЕДЖЕРА
            string strOutErr;
            hresult hr = m_AnimDlgManager.writeToDocument(out strOutErr);
            if (string.IsNullOrEmpty(strOutErr))
            { SetDialogMessage(false, string.Empty); return hr; }
            else 
            { SetDialogMessage(true, strOutErr); return hr; }
        }
        /// <summary>
        /// Сохранить данные анимации в документ и перечитать их оттуда.
        /// </summary>
        public void SaveAnimationDataToDocument()
        {
            // The state is recorded before writing so the saved content is also an undo point.
            // After a successful write the data is re-read from the document; after a failure only
            // the dialog is refreshed and the in-memory data is kept.
            AddStateToUndoRedoColl(false);
            // ReadDataFromDocument ends with its own Update, so the success branch does not call
            // Update again.
            if (WriteDataToDocument().IsSuccess())
            {
                ReadDataFromDocument();
            }
            else
            {
                Update();
            }
        }
        /// <summary>
        /// Обновить элемент, свойства которого отображаются на панели справа.
        /// </summary>
        private void Update_PropertySourceForPanel()
        {
            /////////ВЫДЕЛЕННЫЙ ЭЛЕМЕНТ ТАЙМЛАЙНА, ИНАЧЕ ВЫБРАННОЕ СВОЙСТВО
            IAnimationPropertySource propSourceForPanel = AnimationSelectedItem;
            // A selected timeline item (key frame or change range) wins over the selected
            // property. With neither, the panel source becomes null and the panel is emptied.
            if (propSourceForPanel == null) { propSourceForPanel = Selected_InclInAnim_Property; }
            PropertySourceForPanel = propSourceForPanel;
        }
        /// <summary>
        /// Перестроить коллекцию свойств панели справа по текущему элементу.
        /// </summary>
        private void RebuildPanelPropsCollection()
        {
            /////////ОБНОВИТЬ НАЗВАНИЕ ИСТОЧНИКА ОТОБРАЖАЕМЫХ ПАРАМЕТРОВ
            IAnimationPropertySource propSource = PropertySourceForPanel;
            string strPropertySourceName = string.Empty;
            if (propSource != null) { strPropertySourceName = propSource.DisplayName; }
            PropertySourceName = strPropertySourceName;
            /////////ОБНОВИТЬ КОЛЛЕКЦИЮ СВОЙСТВ
            PanelPropertiesCollection.Clear();
            List<string> displayPropertiesList = null;
            if (propSource != null) { displayPropertiesList = propSource.GetDisplayProperties(); }
            if ((displayPropertiesList != null) && (displayPropertiesList.Count > 0))
            {
                foreach (string strProperty in displayPropertiesList)
                {
                    if (!string.IsNullOrEmpty(strProperty))
                    {
                        PanelProperty_ViewModel model = new PanelProperty_ViewModel(this, propSource, strProperty);
                        PanelPropertiesCollection.Add(model);
                    }
                }
            }
        }
        /// <summary>
        /// Обновить значения свойств на панели справа.
        /// </summary>
        public void Update_PropertiesForPanel()
        {
            /////////ОБНОВИТЬ КОЛЛЕКЦИЮ СВОЙСТВ
            if (PanelPropertiesCollection == null) { return; }
            foreach (PanelProperty_ViewModel panelViewModel in PanelPropertiesCollection)
            {
                if (panelViewModel != null) { panelViewModel.UpdateProperty(); }
            }
        }

        /// <summary>
        /// Сигнал о запуске, остановке, паузе плейера (показ анимации).
        /// </summary>
        private void On_SelectedAnimation_PlayerStartStop(object sender, EventArgs e)
        {
            bool bIsAnimationPlayed = false;
            if (m_AnimDlgManager != null) { bIsAnimationPlayed = m_AnimDlgManager.IsAnimationPlayStarted; }
            // The main window is locked while playback runs and unlocked as soon as the manager
            // reports it stopped.
            AnimationUtils.LockMainWindow(bIsAnimationPlayed);
            if (!string.IsNullOrEmpty(Message)) { SetDialogMessage(false, string.Empty); }
            Update_IsAnimationPlayStarted();
            Update_IsVideoRecording();
        }
        /// <summary>
        /// Сигнал об окончании показа анимации и/или записи видео.
        /// </summary>
        private void On_SelectedAnimation_PlayingComplete(object sender, RecordVideoCompleteResult recordVideoCompleteResult)
        {
            bool bIsAnimationPlayed = false;
            if (m_AnimDlgManager != null) { bIsAnimationPlayed = m_AnimDlgManager.IsAnimationPlayStarted; }
            AnimationUtils.LockMainWindow(bIsAnimationPlayed);
            // A null result means nothing to report, so any message is cleared. Otherwise the
            // recorder's own text and error flag are shown.
            if (recordVideoCompleteResult != null)
            { SetDialogMessage(recordVideoCompleteResult.Error, recordVideoCompleteResult.Message); }
            else
            { SetDialogMessage(false, string.Empty); }
        }
        /// <summary>
        /// Сигнал о смене текущей позиции плейера выбранной анимации.
        /// </summary>
        private void On_SelectedAnimation_PlayerPosition_Changed(object sender, EventArgs e)
        {
            // During playback this handler only refreshes the position fields. Commands, key-frame
            // selection and panel values are refreshed once playback is no longer running, so
            // there is no heavy work on every frame.
            if (!IsAnimationPlayStarted)    //ЕСЛИ ПЛЕЙ ЗАКОНЧЕН
            {
                if (!string.IsNullOrEmpty(Message)) { SetDialogMessage(false, string.Empty); }
                Update_PlayerCommands();
                Update_KeyFramesCommands();
                SelectKeyFrameAtCurrPlayerPos();
                Update_PropertiesForPanel();
            }
            NotifyPropertyChanged(() => SelectedAnimation_PlayerPosition);
            NotifyPropertyChanged(() => SelectedAnimation_PlayerPosition_String);
        }
        #region УПРАВЛЕНИЕ АНИМАЦИЕЙ

        /// <summary>
        /// Асинхронный показ текущей выбранной анимации.
        /// </summary>
        public bool Animation_Play(bool bReverse)
        {
            if (m_AnimDlgManager == null) { return false; }
            return m_AnimDlgManager.Animation_Play(bReverse);
        }
        /// <summary>
        /// Пауза асинхронного показа текущей выбранной анимации или ее видеозаписи.
        /// </summary>
        public bool Animation_Pause()
        {
            if (m_AnimDlgManager == null) { return false; }
            return m_AnimDlgManager.Animation_Pause();
        }
        /// <summary>
        /// Остановка асинхронного показа текущей выбранной анимации или ее видеозаписи.
        /// </summary>
        public bool Animation_Stop()
        {
            if (m_AnimDlgManager == null) { return false; }
            return m_AnimDlgManager.Animation_Stop();
        }
        #endregion УПРАВЛЕНИЕ АНИМАЦИЕЙ


        /// <summary>
        /// Обновить свойство: имеются изменения, но еще не применены к документу.
        /// </summary>
        private void Update_DelayApllyingChanges()
        {
            bool bNewVal = false;
            // A drag counts as a pending change even if the manager has nothing pending, so the
            // "not yet applied" state holds for the whole drag.
            if (m_AnimDlgManager != null) { bNewVal = m_AnimDlgManager.DelayApplyingChanges || IsDraggingElement; }
            if (DelayApllyingChanges != bNewVal) { DelayApllyingChanges = bNewVal; }
        }
        /// <summary>
        /// Сигнал о смене свойства: имеются изменения, но еще не применены к документу
        /// </summary>
        private void DocAnimManager_On_DelayApplyingChanges_Changed(object sender, EventArgs e)
        {
            Update_DelayApllyingChanges();
        }
        /// <summary>
        /// Выбрать ключевой кадр текущего выбранного свойства на текущей позиции плейера.
        /// </summary>
        private void SelectKeyFrameAtCurrPlayerPos()
        {
            AnimationKeyFrame_ViewModel selectMe = null;                //КЛЮЧЕВОЙ КАДР, КОТОРЫЙ БУДЕТ ВЫДЕЛЕН
            AnimationProperty_ViewModel selProp = Selected_InclInAnim_Property;
            if (selProp != null)
            {
                /////////ИЩЕМ КЛЮЧЕВОЙ КАДР В ТЕКУЩЕМ ТАЙМЛАЙНЕ ДЛЯ СВОЙСТВА
                TimeSpan playerPos = SelectedAnimation_PlayerPosition;
                // By default this is the key frame located exactly at the player position, or null
                // if none is there.
                selectMe = selProp.GetKeyFrameViewModel(playerPos);

                /////////ЕСЛИ ВЫДЕЛЕН ДИАПАЗОН ИЗМЕНЕНИЯ И ПОЗИЦИЯ ВНУТРИ НЕГО - БЕРЕМ ЕГО НАЧАЛЬНЫЙ ИЛИ КОНЕЧНЫЙ КЛЮЧЕВОЙ КАДР
                AnimationPropChangingRect_ViewModel selPropRect = this.AnimationSelectedItem as AnimationPropChangingRect_ViewModel;
                if ((selPropRect != null) && (selProp != null))
                {
                    TimeSpan curFrameTime, nextFrameTime;
                    PropertyTrackValue curTrackValue, nextTrackValue;
                    // When a change range is selected, the range takes priority over the default
                    // lookup: a position strictly inside it keeps the range selected, and a
                    // position on either end switches to that end's key frame.
                    if (selProp.GetKeyFrameValue(selPropRect.Start_KeyFrameIndex, out curFrameTime, out curTrackValue) &&
                        selProp.GetKeyFrameValue(selPropRect.End_KeyFrameIndex, out nextFrameTime, out nextTrackValue))
                    {
                        // The bounds are inclusive. For example, with a range from 1.0 s to 3.0 s,
                        // a position of 1.0 s selects the start key frame, 3.0 s selects the end
                        // key frame, and 2.0 s returns early and keeps the range selected.
                        if ((playerPos >= curFrameTime) && (playerPos <= nextFrameTime))
                        {
                            AnimationKeyFrame_ViewModel selectedKeyFrame = null;
                            if (playerPos == curFrameTime)
                            {
                                selectedKeyFrame = selPropRect.GetKeyFrameViewModel(true);
                            }
                            else if (playerPos == nextFrameTime)
                            {
                                selectedKeyFrame = selPropRect.GetKeyFrameViewModel(false);
                            }
                            // An early return leaves AnimationSelectedItem untouched; a null
                            // assignment below would clear it.
                            if (selectedKeyFrame != null) { selectMe = selectedKeyFrame; }
                            else { return; }
                        }
                    }
                }
            }
            /////////УСТАНОВКА ТЕКУЩЕГО ВЫДЕЛЕННОГО ЭЛЕМЕНТА
            AnimationSelectedItem = selectMe;
        }

        #region МЕТОДЫ ВЫЗЫВАЕМЫЕ ИЗ КОМАНД ПАТТЕРНА КОМАНД "Команды управления ключевыми кадрами"

        /// <summary>
        /// Методы таких команд возвращают, было ли действительно что-то изменено в анимации.
        /// Добавить ключевой кадр к выбранному свойству объекта.
        /// </summary>
        public bool AddKeyFrame()
        {
            /////////ВЫБРАНО ЛИ СВОЙСТВО ОБЪЕКТА? 
            if (Selected_InclInAnim_Property == null) { return false; }
            AnimationObjectProperty objProp = Selected_InclInAnim_Property.GetProperty();
            if (objProp == null) { return false; }

            ///ЕСЛИ СВОЙСТВО НЕ ПОДДЕРЖИВАЕТСЯ, АНИМИРОВАТЬ ЕГО НЕ СТОИТ
            if (!objProp.IsSupported)
            {
                return false;
            }
            if (objProp.Owner == null)
            {
                return false;
            }
            if (m_AnimDlgManager == null) { return false; }
            /////////ДОБАВИТЬ КЛЮЧЕВОЙ КАДР С ТЕКУЩИМИ ЗНАЧЕНИЯМИ В ТЕКУЩЕЙ ПОЗИЦИИ ПЛЕЙЕРА
            bool bRetVal = m_AnimDlgManager.AddKeyFrame(objProp.Owner.ObjectHandle, Selected_InclInAnim_Property.ObjectPropertyID, true);
            if (bRetVal)
            {
                // A successful add records a state, which also refreshes everything. A failed add
                // still refreshes so the UI matches the data.
                AddStateToUndoRedoColl(true);
                return bRetVal;
            }

            /////////КАДР НЕ ДОБАВЛЕН - ПРОСТО ОБНОВИТЬ ДИАЛОГ
            Update();
            return bRetVal;
        }
        /// <summary>
        /// Удалить выбранный ключевой кадр.
        /// </summary>
        public bool DeleteKeyFrame()
        {
            if (AnimationSelectedItem == null) { return false; }
            AnimationKeyFrame_ViewModel keyFrameVM = this.AnimationSelectedItem as AnimationKeyFrame_ViewModel;
            if (keyFrameVM == null) { return false; }
            
            ///СВОЙСТВО ДОЛЖНО ПОДДЕРЖИВАТЬСЯ
            if (!keyFrameVM.IsPropertySupported) { return false; }
            if (m_AnimDlgManager == null) { return false; }
            /////////УДАЛИТЬ КЛЮЧЕВОЙ КАДР
            if (keyFrameVM.IsSelected) { keyFrameVM.IsSelected = false; }
            // Selected_InclInAnim_Property is assumed non-null because a selected key frame
            // belongs to it; a null here throws.
            bool bRetVal = m_AnimDlgManager.DeleteKeyFrame(Selected_InclInAnim_Property.ObjectPropertyID,
                keyFrameVM.KeyFrameIndex);
            if (bRetVal)
            {
                AddStateToUndoRedoColl(true);
            }
            return bRetVal;
        }
        /// <summary>
        /// Удалить выбранный диапазон характеристики.
        /// </summary>
        public bool DeletePropChangeRect()
        {
            if (AnimationSelectedItem == null) { return false; }
            AnimationPropChangingRect_ViewModel selPropRect = this.AnimationSelectedItem as AnimationPropChangingRect_ViewModel;
            if (selPropRect == null) { return false; }

            ///СВОЙСТВО ДОЛЖНО ПОДДЕРЖИВАТЬСЯ
            if (!selPropRect.IsPropertySupported) { return false; }
            if (m_AnimDlgManager == null) { return false; }

            /////////УДАЛИТЬ КЛЮЧЕВЫЕ КАДРЫ ДИАПАЗОНА
            if (selPropRect.IsSelected) { selPropRect.IsSelected = false; }
            // The end key frame is deleted before the start key frame. Deleting the start first
            // could shift the end frame's index if indices are positions in a list. Either
            // deletion succeeding is reported as success.
            bool bRetVal = m_AnimDlgManager.DeleteKeyFrame(Selected_InclInAnim_Property.ObjectPropertyID,
                selPropRect.End_KeyFrameIndex);
            bRetVal = m_AnimDlgManager.DeleteKeyFrame(Selected_InclInAnim_Property.ObjectPropertyID,
                selPropRect.Start_KeyFrameIndex) || bRetVal;
            // A state is recorded even if neither deletion succeeded, and that call refreshes the
            // dialog.
            AddStateToUndoRedoColl(true);

            return bRetVal;
        }
        /// <summary>
        /// Взять позицию камеры из анимации.
        /// </summary>
        public void TakeCameraPosFromAnimation()
        {
            if (m_AnimDlgManager == null) { return; }
            // Reading the camera from the animation changes nothing in the animation, so no undo
            // state is recorded. Storing the camera position below does record one.
            m_AnimDlgManager.TakeCameraPosFromAnimation(true);
        }
        /// <summary>
        /// Задать текущую позицию камеры в анимации в текущей позиции плейера.
        /// </summary>
        public void SetCurrentCameraPosToAnimation()
        {
            if (m_AnimDlgManager == null) { return; }
            m_AnimDlgManager.SetCurrentCameraPosToAnimation();
            AddStateToUndoRedoColl(true);
        }
        #endregion МЕТОДЫ ВЫЗЫВАЕМЫЕ ИЗ КОМАНД ПАТТЕРНА КОМАНД "Команды управления ключевыми кадрами"


        /// <summary>
        /// Просьба к AnimationDialogManager выбрать объекты для получения их трансляции в анимацию мобильной сборки.
        /// </summary>
        public void Async_SelectTranslation()
        {
            if (m_AnimDlgManager == null) { return; }
            m_AnimDlgManager.Async_SelectTranslation();
        }
        /// <summary>
        /// Просьба к AnimationDialogManager выбрать объекты для получения их вращений в анимацию мобильной сборки.
        /// </summary>
        public void Async_SelectRotation()
        {
            if (m_AnimDlgManager == null) { return; }
            m_AnimDlgManager.Async_SelectRotation();
        }
        /// <summary>
        /// Открыть папку для файлов видеоанимации.
        /// </summary>
        public bool OpenRecordedVideoDirectory()
        {
            if (m_PlayerSettings == null) 
            {
                SetDialogMessage(true, Strings.Error_PlayerSettingsIsNull);
                return false; 
            }
            string strDirPath = m_PlayerSettings.RecordedVideoSavePath;
            if (string.IsNullOrEmpty(strDirPath))
            {
                SetDialogMessage(true, Strings.Error_VideoExportPathIsNullOrEmpty);
                return false; 
            }
            // The existence check here allows a specific error message. OpenFolder checks again
            // and fails quietly.
            if (!System.IO.Directory.Exists(strDirPath))
            {
                SetDialogMessage(true, Strings.Error_RecVideoDirDoesntExist);
                return false;
            }
            if (!OpenFolder(strDirPath))
            { 
                SetDialogMessage(true, Strings.Error_FailOpenRecVideoDir);
                return false;
            }
            return true;
        }

        #endregion ОБЩИЕ ДАННЫЕ


        /// <summary>
        /// Обновление всех команд.
        /// </summary>
        public void Update_Commands()   //ВСЕХ команд как ICommand
        {
            #region КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления анимацией"
            if (m_AnimationDataCommandsList != null)
            {
                foreach (var command in m_AnimationDataCommandsList)
                {
                    // UpdateCommand recalculates the command's state and RaiseCanExecuteChanged
                    // makes WPF re-query it; both are needed for the buttons to change.
                    if (command != null) { command.UpdateCommand(); command.RaiseCanExecuteChanged(); }
                }
            }
            #endregion КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления анимацией"

            #region КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления состоянием анимации"
            if (m_StatesCommandsList != null)
            {
                foreach (var command in m_StatesCommandsList)
                {
                    if (command != null) { command.UpdateCommand(); command.RaiseCanExecuteChanged(); }
                }
            }
            #endregion КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления состоянием анимации"

            #region КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления проигрывателем анимации"
            Update_PlayerCommands();
            #endregion КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления проигрывателем анимации"

            #region КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления ключевыми кадрами"
            Update_KeyFramesCommands();
            #endregion КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления ключевыми кадрами"
        }
        /// <summary>
        /// Обновление всех команд проигрывателя анимации.
        /// </summary>
        private void Update_PlayerCommands()
        {
            #region КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления проигрывателем анимации"
            if (m_AnimationPlayerCommandsList != null)
            {
                foreach (var command in m_AnimationPlayerCommandsList)
                {
                    if (command != null) { command.UpdateCommand(); command.RaiseCanExecuteChanged(); }
                }
            }
            #endregion КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления проигрывателем анимации"
        }
        /// <summary>
        /// Обновление всех команд ключевых кадров.
        /// </summary>
        private void Update_KeyFramesCommands()
        {
            #region КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления ключевыми кадрами"
            if (m_Command_GetValueFromPrevKeyFrame != null)
            { m_Command_GetValueFromPrevKeyFrame.UpdateCommand(); m_Command_GetValueFromPrevKeyFrame.RaiseCanExecuteChanged(); }
            if (m_Command_GetValueFromNextKeyFrame != null)
            { m_Command_GetValueFromNextKeyFrame.UpdateCommand(); m_Command_GetValueFromNextKeyFrame.RaiseCanExecuteChanged(); }
            // A selected key frame has commands of its own, which are refreshed with the toolbar.
            AnimationKeyFrame_ViewModel keyFrameVM = m_AnimationSelectedItem as AnimationKeyFrame_ViewModel;
            if (keyFrameVM != null) { keyFrameVM.Update_Commands(); }
            if (m_KeyFramesCommandsList != null)
            {
                foreach (var command in m_KeyFramesCommandsList)
                {
                    if (command != null) { command.UpdateCommand(); command.RaiseCanExecuteChanged(); }
                }
            }
            #endregion КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления ключевыми кадрами"
        }

        #region КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления позицией камеры"
        /// <summary>
        /// Обновление всех команд позиции камеры.
        /// </summary>
        private void Update_CameraPosCommands()
        {
            if (m_CameraPositionCommands != null)
            {
                foreach (var command in m_AnimationPlayerCommandsList)
                {
                    if (command != null) { command.UpdateCommand(); command.RaiseCanExecuteChanged(); }
                }
            }
        }
        #endregion КОМАНДЫ ПАТТЕРНА КОМАНД "Команды управления позицией камеры"

        private void Update_IsAnimationPlayStarted()
        {
            bool bValue = false;
            if (m_AnimDlgManager != null) { bValue = m_AnimDlgManager.IsAnimationPlayStarted; }
            IsAnimationPlayStarted = bValue;
        }
        private void Update_IsVideoRecording()
        {
            bool bValue = false;
            if (m_AnimDlgManager != null) { bValue = m_AnimDlgManager.IsVideoRecording; }
            IsVideoRecording = bValue;
        }

        #region СВОЙСТВА И МЕТОДЫ ДЛЯ ЭЛЕМЕНТА-СПИСКА ВЫБОРА АНИМАЦИИ, Т.Е. МОБИЛЬНОЙ СБОРКИ
        /// <summary>
        /// Обновить m_AnimationsItemsCollection, являющуюся источником списка выбора анимации, т.е. мобильной сборки.
        /// </summary>
        private void Update_AnimationsItemsCollection()
        {
            if (m_AnimationsItemsCollection == null) { return; }
            Dictionary<long, AnimationComboboxItemViewModel> animDataViewModelDictionary = new Dictionary<long, AnimationComboboxItemViewModel>();
            // The dictionary holds the view models that are not yet matched to data. Whatever
            // remains after the loop no longer exists in the manager and is removed. Add throws if
            // two items share a handle.
            foreach (AnimationComboboxItemViewModel viewItem in m_AnimationsItemsCollection)
            {
                if (viewItem != null) { animDataViewModelDictionary.Add(viewItem.AnimationDataHandle, viewItem); }
            }
            if (m_AnimDlgManager != null)
            {
                List<long> animDataHandlesList = m_AnimDlgManager.GetAnimationDataHandles();
                if (animDataHandlesList != null)
                {
                    foreach (long hAnimData in animDataHandlesList)
                    {
                        IAnimationDataWrapper animDataWrap;
                        if (m_AnimDlgManager.GetAnimationData(hAnimData, out animDataWrap))
                        {
                            if (animDataWrap != null)
                            {
                                AnimationComboboxItemViewModel viewModel = null;
                                if (animDataViewModelDictionary.ContainsKey(hAnimData))
                                {
                                    viewModel = animDataViewModelDictionary[hAnimData];
                                    animDataViewModelDictionary.Remove(hAnimData);
                                }
                                if (viewModel == null)
                                {
                                    // New view models are added in the manager's order; the sorted
                                    // view still shows them by handle.
                                    viewModel = new AnimationComboboxItemViewModel(animDataWrap);
                                    m_AnimationsItemsCollection.Add(viewModel);
                                }
                                else
                                {
                                    #region ОБНОВЛЕНИЕ ДАННЫХ ИЗ ДОКУМЕНТА
                                    bool bChanges = false;
                                    viewModel.ReadDataFromAnimation(animDataWrap, out bChanges);
                                    if (bChanges)
                                    {
                                        if (AnimationsItemsCollView != null)
                                        {
                                            // EditItem with CommitEdit makes the sorted view
                                            // reposition a changed item, which a property change
                                            // alone would not do.
                                            AnimationsItemsCollView.EditItem(viewModel);
                                            AnimationsItemsCollView.CommitEdit();
                                        }
                                    }
                                    #endregion ОБНОВЛЕНИЕ ДАННЫХ ИЗ ДОКУМЕНТА
                                }
                            }
                        }
                    }
                }
            }
            foreach (long hKey in animDataViewModelDictionary.Keys)
            {
                AnimationComboboxItemViewModel viewModel = animDataViewModelDictionary[hKey];
                if (viewModel != null)
                {
                    m_AnimationsItemsCollection.Remove(viewModel);
                }
            }
        }
        /// <summary>
        /// Обновить m_SelectedAnimationItemViewModel - текущий выбранный элемент списка m_AnimationsItemsCollection.
        /// </summary>
        private void Update_SelectedAnimationItemViewModel()
        {
            AnimationComboboxItemViewModel newModel = null;
            if ((m_AnimDlgManager != null) && (m_AnimationsItemsCollection != null) && (m_AnimationsItemsCollection.Count > 0))
            {
                // The selection follows the manager's handle. If no item matches, the selection
                // becomes null.
                long hAnimData = m_AnimDlgManager.DlgSelectedAnimationDataHandle;
                foreach (var viewModel in m_AnimationsItemsCollection)
                {
                    if (viewModel == null) { continue; }
                    if (viewModel.AnimationDataHandle == hAnimData)
                    {
                        newModel = viewModel;
                        break;
                    }
                }
            }
            Set_SelectedAnimationItemViewModel(newModel, false);
        }
        /// <summary>
        /// Установить новый текущий элемент списка m_AnimationsItemsCollection.
        /// </summary>
        /// <param name="newSelectedItem">Новый выбираемый элемент.</param>
        /// <param name="bAddStateToUndoRedoColl">Добавить состояние в undo-redo?</param>
        private void Set_SelectedAnimationItemViewModel(AnimationComboboxItemViewModel newSelectedItem, bool bAddStateToUndoRedoColl)
        {
            if (newSelectedItem != m_SelectedAnimationItemViewModel)
            {
                // The old animation is deselected before the new one is selected, so at most one
                // animation is selected in the manager. The new item may be null, leaving none
                // selected.
                if (m_SelectedAnimationItemViewModel != null)
                {
                    SetAnimationData_IsSelected(m_SelectedAnimationItemViewModel.AnimationDataHandle, false);
                }
                m_SelectedAnimationItemViewModel = newSelectedItem;
                if (m_SelectedAnimationItemViewModel != null)
                {
                    SetAnimationData_IsSelected(m_SelectedAnimationItemViewModel.AnimationDataHandle, true);
                }
                // Callers in this file pass false, so changing the selected animation records no
                // undo state of its own.
                if (bAddStateToUndoRedoColl) { AddStateToUndoRedoColl(true); }
                NotifyPropertyChanged(() => SelectedAnimationItemViewModel);
                NotifyPropertyChanged(() => SelectedAnimationName);
                NotifyPropertyChanged(() => IsSelectedAnimationProxy);
                Update_ShowObjectsTrajectory();
                Update_ShowObjectsTrajectoryAvailable();
            }
        }
        #endregion СВОЙСТВА И МЕТОДЫ ДЛЯ ЭЛЕМЕНТА-СПИСКА ВЫБОРА АНИМАЦИИ, Т.Е. МОБИЛЬНОЙ СБОРКИ


        #region СВОЙСТВА И МЕТОДЫ ПОКАЗЫВАЕМЫХ КЛЮЧЕВЫХ КАДРОВ ||X90

        /// <summary>
        /// Обновление всего отображаемого в диалоге.
        /// </summary>
        public void Update() { Update(false); }
        /// <summary>
        /// Обновление всего отображаемого в диалоге, с возможностью задать очистку сообщения об ошибке.
        /// </summary>
        /// <param name="bClearErrorMessage">Очищать текст сообщения об ошибке?</param>
        public void Update(bool bClearErrorMessage)
        {
            // While this flag is set, AddStateToUndoRedoColl returns false without touching the
            // manager, so property setters fired by the refresh below cannot push undo states. It
            // is cleared only at the end of this method; an exception in between leaves undo
            // recording off until the next full Update.
            m_Updating_DontAddStateToUndoRedo = true;

            /////////ОЧИСТИТЬ ПРЕДЫДУЩЕЕ СООБЩЕНИЕ ОБ ОШИБКЕ
            if (bClearErrorMessage)
            {
                if (!string.IsNullOrEmpty(Message)) { SetDialogMessage(false, string.Empty); }
            }

            /////////ОТМЕНИТЬ ТЕКУЩЕЕ ПЕРЕТАСКИВАНИЕ
            if (IsDraggingElement)
            {
                if (this.AnimationSelectedItem != null) { this.AnimationSelectedItem.DragDrop_Cancel(); }
                Set_IsDraggingElement(false, false);
                m_bDragDrop_PlayerPosChangesAreNotApplied = false;
            }

            /////////ОБНОВИТЬ КОЛЛЕКЦИЮ ДЛЯ СПИСКА ВЫБОРА АНИМАЦИИ
            Update_AnimationsItemsCollection();
            /////////ОБНОВИТЬ ТЕКУЩИЙ ВЫБРАННЫЙ ЭЛЕМЕНТ СПИСКА
            Update_SelectedAnimationItemViewModel();
            NotifyPropertyChanged(() => SelectedAnimationName);

            /////////ОБНОВИТЬ СВОЙСТВА ОТОБРАЖЕНИЯ ТРАЕКТОРИЙ ОБЪЕКТОВ
            Update_ShowObjectsTrajectory();
            Update_ShowObjectsTrajectoryAvailable();
            // A proxy animation always shows an error message after Update, even when the caller
            // asked to clear messages, because that clearing happens earlier.
            if ((SelectedAnimationItemViewModel != null) && (SelectedAnimationItemViewModel.IsItProxy))
            {
                SetDialogMessage(true, Strings.Error_AnimationData_MakeMeProxy);
            }
            /////////ОБНОВИТЬ КОЛЛЕКЦИИ ДЛЯ ОБЪЕКТОВ, СОСТОЯЩИХ ИЗ СВОЙСТВ ОБЪЕКТОВ
            Dictionary<long, AnimationObject_ViewModel> dictAllObjectsVM = new Dictionary<long, AnimationObject_ViewModel>();
            // This mirrors the animations list: matched objects are updated in place, new handles
            // get new view models, and leftovers are removed. Duplicate handles are skipped here
            // instead of throwing.
            foreach (AnimationObject_ViewModel viewModel in m_ObjectsColl)
            {
                if (viewModel != null)
                {
                    long hObject = viewModel.ObjectHandle;
                    if (!dictAllObjectsVM.ContainsKey(hObject)) { dictAllObjectsVM.Add(hObject, viewModel); }
                }
            }
            List<AnimationObjectWrap> allObjWrapList = null;
            if (m_AnimDlgManager != null) { allObjWrapList = m_AnimDlgManager.AllObjectsList; }
            if (allObjWrapList != null)
            {
                foreach (AnimationObjectWrap objWrap in allObjWrapList)
                {
                    if (objWrap != null)
                    {
                        AnimationObject_ViewModel objectViewModel = null;
                        long hObject = objWrap.ObjectHandle;
                        if (dictAllObjectsVM.ContainsKey(hObject))
                        {
                            objectViewModel = dictAllObjectsVM[hObject];
                            dictAllObjectsVM.Remove(hObject);
                        }

                        /////////ОБНОВИТЬ СУЩЕСТВУЮЩИЙ ИЛИ СОЗДАТЬ НОВЫЙ VIEWMODEL ОБЪЕКТА
                        if (objectViewModel != null)
                        {
                            bool bChanges = false;
                            objectViewModel.ReadDataFromObject(out bChanges);
                            if (bChanges)
                            {
                                if (NotInclObjectsCollView != null)
                                {
                                    // Both views are told about the edit so their filters and
                                    // sorting are re-evaluated. An object can move between lists
                                    // when its included properties change.
                                    NotInclObjectsCollView.EditItem(objectViewModel);
                                    NotInclObjectsCollView.CommitEdit();
                                }
                                if (ObjectsInAnimCollView != null)
                                {
                                    ObjectsInAnimCollView.EditItem(objectViewModel);
                                    ObjectsInAnimCollView.CommitEdit();
                                }
                            }
                        }
                        else
                        {
                            m_ObjectsColl.Add(new AnimationObject_ViewModel(this, hObject));
                        }
                    }
                }
            }
            foreach (AnimationObject_ViewModel viewModel in dictAllObjectsVM.Values)
            {
                if (viewModel != null)
                {
                    m_ObjectsColl.Remove(viewModel);
                }
            }
            #endregion СВОЙСТВА И МЕТОДЫ ПОКАЗЫВАЕМЫХ КЛЮЧЕВЫХ КАДРОВ ||X90

            #region ОБРАБОТКА ПОКАЗЫВАЕМЫХ ПОЛЕЙ, ВЫБРАННЫЕ ЭЛЕМЕНТЫ ПО ТРЕБОВАНИЮ ОКНА
            if (AnimationSelectedItem != null)
            {
                // The selection is dropped when the item no longer has its selected mark after the
                // rebuild. The same applies to a property that is no longer in the animation.
                if (!AnimationSelectedItem.IsSelected) { AnimationSelectedItem = null; }
            }
            if (Selected_InclInAnim_Property != null)
            {
                if ((!Selected_InclInAnim_Property.IsIncludedInAnimation) || (!Selected_InclInAnim_Property.IsSelected)) 
                { Selected_InclInAnim_Property = null; }
            }
            #endregion ОБРАБОТКА ПОКАЗЫВАЕМЫХ ПОЛЕЙ, ВЫБРАННЫЕ ЭЛЕМЕНТЫ ПО ТРЕБОВАНИЮ ОКНА

            #region СВОЙСТВА ПОКАЗАТЕЛЕИ ДО КЛЮЧЕВЫХ КАДРОВ ВКЛЮЧИТЕЛЬНО
            NotifyPropertyChanged(() => SelectedAnimationDuration);
            NotifyPropertyChanged(() => SelectedAnimationDuration_String);
            NotifyPropertyChanged(() => SelectedAnimation_PlayerPosition);
            NotifyPropertyChanged(() => SelectedAnimation_PlayerPosition_String);
            NotifyPropertyChanged(() => SelectedAnimation_PropertyTrackScale);
            #endregion СВОЙСТВА ПОКАЗАТЕЛЕИ ДО КЛЮЧЕВЫХ КАДРОВ ВКЛЮЧИТЕЛЬНО

            #region СВОЙСТВА ПОКАЗЫВАЕМЫЕ КЛЮЧЕВЫЕ КАДРЫ ||890
            Update_Commands();
            // When no timeline item is left selected, the key frame under the player, if any,
            // becomes the selection.
            if (AnimationSelectedItem == null) { SelectKeyFrameAtCurrPlayerPos(); }
            #endregion СВОЙСТВА ПОКАЗЫВАЕМЫЕ КЛЮЧЕВЫЕ КАДРЫ ||890
            Update_PropertiesForPanel();

            NotifyPropertyChanged(() => UndoRedoState);
            m_Updating_DontAddStateToUndoRedo = false;
        }


        #region МЕТОДЫ КОМАНД УПРАВЛЕНИЯ МОБИЛЬНОЙ СБОРКОЙ
        /// <summary>
        /// Создать мобильную сборку со всеми возможными ключевыми кадрами для последующего оформления.
        /// </summary>
        public bool CreateDefaultAnimation()
        {
            if (m_AnimDlgManager == null) { return false; }
            // The first argument picks an assembly scheme; compare CreateDefaultAssemblyScheme,
            // which passes true.
            m_AnimDlgManager.CreateDefaultAnimation(false, true);
            AddStateToUndoRedoColl(true);
            return true;
        }
        /// <summary>
        /// Создать сборочную схему по умолчанию.
        /// </summary>
        public bool CreateDefaultAssemblyScheme()
        {
            if (m_AnimDlgManager == null) { return false; }
            m_AnimDlgManager.CreateDefaultAnimation(true, true);
            AddStateToUndoRedoColl(true);
            return true;
        }
        /// <summary>
        /// Асинхронно создать схему DiversityScheme по умолчанию.
        /// </summary>
        public bool CreateDefaultDiversityScheme(IntPtr parentWindowHandle)
        {
            if (m_AnimDlgManager == null) { return false; }
            // The diversity scheme is created asynchronously, so no undo state is recorded here.
            // The parent handle is not used.
            m_AnimDlgManager.Async_CreateDiversityScheme();
            return true;
        }
        /// <summary>
        /// Удалить выбранную мобильную сборку.
        /// </summary>
        public bool DeleteSelectedAnimation()
        {
            if (m_AnimDlgManager == null) { return false; }
            if (this.SelectedAnimationItemViewModel == null) { return false; }
            // The undo state is recorded after deletion, so the deletion itself can be undone.
            m_AnimDlgManager.DeleteAnimation(SelectedAnimationItemViewModel.AnimationDataHandle, true);
            AddStateToUndoRedoColl(true);
            return true;
        }

        /// <summary>
        /// Задать DisplayName для данных анимации.
        /// </summary>
        /// <param name="animationDataHandle">Идентификатор объекта с данными анимации.</param>
        /// <param name="strNewDisplayname">Новое значение имени для показа анимации.</param>
        public bool SetAnimationData_DisplayName(long animationDataHandle, string strNewDisplayname)
        {
            if (m_AnimDlgManager == null) { return false; }
            IAnimationDataWrapper animDataWrap;
            if (!m_AnimDlgManager.GetAnimationData(animationDataHandle, out animDataWrap)) { return false; }   //НЕ УДАЛОСЬ ПОЛУЧИТЬ ДАННЫЕ АНИМАЦИИ
            if (animDataWrap == null) { return false; }
            // A proxy animation cannot be renamed; false tells the caller nothing changed.
            if (animDataWrap.IsItProxy) { return false; }   //ЕСЛИ ЭТО ШАБЛОННАЯ АНИМАЦИЯ (proxy), ТО ИЗМЕНЕНИЕ ЕЕ НАИМЕНОВАНИЯ НЕДОПУСТИМО
            AnimationData data = animDataWrap.Data;
            if (data == null) { return false; }
            data.Name = strNewDisplayname;
            AddStateToUndoRedoColl(true);
            return true;
        }
        /// <summary>
        /// Выбрать другую анимацию.
        /// </summary>
        /// <param name="animationDataHandle">Идентификатор объекта с данными анимации.</param>
        /// <param name="isSelected">True - выбрать анимацию, False - снять выбор анимации.</param>
        public bool SetAnimationData_IsSelected(long animationDataHandle, bool isSelected)
        {
            if (m_AnimDlgManager == null) { return false; }
            // Deselecting clears the manager's whole selection, not only the given handle; the
            // handle is used only when selecting.
            if (isSelected) { m_AnimDlgManager.SelectAnimation(animationDataHandle); }
            else { m_AnimDlgManager.ClearAnimationSelection(); }
            return true;
        }
        /// <summary>
        /// Задать для текущей выбранной анимации, т.е. мобильной сборки, отображение траектории объектов и добавить состояние в undo-redo.
        /// </summary>
        /// <param name="bDisplayTrajectory">Значение свойства, которое должно быть присвоено.</param>
        private bool Set_DisplayObjectsTrajectory(bool bDisplayTrajectory)
        {
            AnimationComboboxItemViewModel animationDataVM = this.SelectedAnimationItemViewModel;
            if (animationDataVM == null) { return false; }
            if (m_AnimDlgManager == null) { return false; }
            IAnimationDataWrapper animDataWrap;
            if (!m_AnimDlgManager.GetAnimationData(animationDataVM.AnimationDataHandle, out animDataWrap)) { return false; }   //НЕ УДАЛОСЬ ПОЛУЧИТЬ ДАННЫЕ АНИМАЦИИ
            if (animDataWrap == null) { return false; }
            if (animDataWrap.IsItProxy) { return false; }   //ЕСЛИ ЭТО ШАБЛОННАЯ АНИМАЦИЯ (proxy), ТО ИЗМЕНЕНИЕ ЭТОГО СВОЙСТВА НЕДОПУСТИМО
            AnimationData data = animDataWrap.Data;
            if (data == null) { return false; }

            /////////ОТОБРАЖАТЬ ТРАЕКТОРИИ ОБЪЕКТОВ
            data.DisplayObjectsTrajectory = bDisplayTrajectory;

            AddStateToUndoRedoColl(true);
            return true;
        }
        /// <summary>
        /// Дополнительное свойство текущей выбранной анимации, т.е. мобильной сборки, которое позволяет отображать или нет траекторию объектов мобильной сборки.
        /// </summary>
        private bool Update_ShowObjectsTrajectory()
        {
            bool bNewVal = false;
            AnimationComboboxItemViewModel animationDataVM = this.SelectedAnimationItemViewModel;
            if (animationDataVM != null)
            { bNewVal = animationDataVM.ShowObjectsTrajectory; }

            if (bNewVal != m_bSelectedAnimation_DisplayObjectsTrajectory)
            {
                m_bSelectedAnimation_DisplayObjectsTrajectory = bNewVal;
                NotifyPropertyChanged(() => SelectedAnimation_ShowObjectsTrajectory);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Дополнительное свойство текущей выбранной анимации, т.е. мобильной сборки: доступно ли отображение траекторий анимируемых объектов мобильной сборки.
        /// </summary>
        private bool Update_ShowObjectsTrajectoryAvailable()
        {
            bool bNewVal = false;
            AnimationComboboxItemViewModel animationDataVM = this.SelectedAnimationItemViewModel;
            // Trajectories are offered only for non-proxy assembly schemes.
            if ((animationDataVM != null) && (!animationDataVM.IsItProxy) && (animationDataVM.IsItAssemblyScheme))
            { bNewVal = true; }
            if (bNewVal != this.SelectedAnimation_ShowObjectsTrajectoryAvailable)
            {
                SelectedAnimation_ShowObjectsTrajectoryAvailable = bNewVal;
                return true;
            }
            return false;
        }
        #endregion МЕТОДЫ КОМАНД УПРАВЛЕНИЯ МОБИЛЬНОЙ СБОРКОЙ


        #region МЕТОДЫ ПЕРЕТАСКИВАНИЯ ЭЛЕМЕНТОВ ТАЙМЛАЙНА
        /// <summary>
        /// Установить свойство: идет перетаскивание ключевого кадра.
        /// </summary>
        /// <param name="isDraggingElement">Значение свойства.</param>
        /// <param name="bStopTimerOrApplChanges">Остановить таймер применения изменений или применить отложенные изменения?</param>
        private void Set_IsDraggingElement(bool isDraggingElement, bool bStopTimerOrApplChanges)
        {
            if (isDraggingElement == m_bIsDraggingElement) { return; }
            m_bIsDraggingElement = isDraggingElement;
            NotifyPropertyChanged(() => IsDraggingElement);
            Update_DelayApllyingChanges();
            if (bStopTimerOrApplChanges)
            {
                // At the start of a drag, the pending apply timer is stopped without applying
                // changes, and the flag records whether changes were held back. At the end of the
                // drag, those changes are applied once.
                if (m_bIsDraggingElement)
                {
                    if (m_AnimDlgManager != null) { m_bDragDrop_PlayerPosChangesAreNotApplied = m_AnimDlgManager.DelayBeforeApplChangesTimer_StopWithoutApplyChanges(); }
                }
                else
                {
                    if (m_bDragDrop_PlayerPosChangesAreNotApplied)
                    {
                        if (m_AnimDlgManager != null) { m_AnimDlgManager.ApplyChangesToObjects(); }
                        m_bDragDrop_PlayerPosChangesAreNotApplied = false;
                    }
                }
            }
        }
        #endregion МЕТОДЫ ПЕРЕТАСКИВАНИЯ ЭЛЕМЕНТОВ ТАЙМЛАЙНА


        #region ПРИВАТНЫЕ МЕТОДЫ
        /// <summary>
        /// Предикат для коллекции для объектов и характеристик объектов, не включенных в анимацию.
        /// </summary>
        private bool Filter_NotInclInAnimation(object obj)
        {
            if (obj == null) { return false; }
            AnimationObject_ViewModel viewModel = obj as AnimationObject_ViewModel;
            if (viewModel == null) { return false; }
            // An object appears in the "not included" list while at least one of its properties is
            // outside the animation.
            if (viewModel.AllPropsInclInAnimation) { return false; }
            return true;
        }
        /// <summary>
        /// Предикат для коллекции для объектов и характеристик объектов, включенных в анимацию.
        /// </summary>
        private bool Filter_InclInAnimation(object obj)
        {
            if (obj == null) { return false; }
            AnimationObject_ViewModel viewModel = obj as AnimationObject_ViewModel;
            if (viewModel == null) { return false; }
            if (viewModel.HavePropsInclInAnimation) { return true; }
            return false;
        }
        /// <summary>
        /// Open the file explorer at the specified path.
        /// </summary>
        /// <param name="folderPath">The path of the folder to open.</param>
        private bool OpenFolder(string folderPath)
        {
            try
            {
                ///ПРОВЕРКА НА СУЩЕСТВОВАНИЕ ДИРЕКТОРИИ
                if (System.IO.Directory.Exists(folderPath))
                {
                    ///ОТКРЫТЬ ПАПКУ В ПРОВОДНИКЕ
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                    {
                        Arguments = folderPath,
                        FileName = "explorer.exe"
                    });
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
            return false;
        }
        #endregion ПРИВАТНЫЕ МЕТОДЫ


        #region МЕТОДЫ ДЛЯ ОБРАБОТКИ КОМАНД
        /// <summary>
        /// Записать видео с текущей анимацией.
        /// </summary>
        public void Animation_Record(bool bReverse, RegStorage regStorage)
        {
            if (m_AnimDlgManager == null)
            {
                SetDialogMessage(true, Strings.VideoRecordingError);
                return;
            }
            AnimationData animData = m_AnimDlgManager.SelectedAnimationData;
            if (animData == null)
            {
                SetDialogMessage(true, Strings.Error_NoAnimationDataSelected);
                return;
            }
            if (m_PlayerSettings == null)
            {
                SetDialogMessage(true, Strings.Error_PlayerSettingsIsNull);
                return;
            }
            if (m_PlayerSettings.VideoFormat == null)
            {
                SetDialogMessage(true, Strings.Error_VideoFormatIsNotSelected);
                return;
            }
            string strFileExtension = m_PlayerSettings.VideoFormat.VideoFileExtension;
            if (string.IsNullOrEmpty(strFileExtension))
            {
                SetDialogMessage(true, Strings.Error_VideoFormatIsEmpty);
                return;
            }
            string strOutError;
            using (var sfd = new System.Windows.Forms.SaveFileDialog())
            {
                sfd.Title = Strings.VideoRecording;
                sfd.AddExtension = true;
                string strVideoSavePath = string.Empty;
                if (!string.IsNullOrEmpty(m_PlayerSettings.RecordedVideoSavePath))
                {
                    if (System.IO.Directory.Exists(m_PlayerSettings.RecordedVideoSavePath))
                    {
                        strVideoSavePath = m_PlayerSettings.RecordedVideoSavePath;
                    }
                }
                if (!string.IsNullOrEmpty(strVideoSavePath))
                {
                    sfd.InitialDirectory = strVideoSavePath;
                    sfd.RestoreDirectory = false;
                }
                else { sfd.RestoreDirectory = true; }
                StringBuilder sbFileNameAndExt = new StringBuilder();
                // The last used file name is suggested first. Otherwise the animation name is used
                // with '.' and ':' replaced by '_', so it cannot be read as an extension or drive
                // separator. For example, "Sb.1:A" becomes "Sb_1_A.<ext>".
                if (!string.IsNullOrEmpty(m_PlayerSettings.RecordedVideoName_woExtenseion))
                {
                    sbFileNameAndExt.Append(m_PlayerSettings.RecordedVideoName_woExtenseion);
                }
                else
                {
                    // Assumes animData.Name is non-null; a null name throws on Replace.
                    string strFileName = animData.Name;
                    strFileName = strFileName.Replace('.', '_');
                    strFileName = strFileName.Replace(':', '_');
                    sbFileNameAndExt.Append(strFileName);
                }
                sbFileNameAndExt.Append(".");
                sbFileNameAndExt.Append(strFileExtension);
                sfd.FileName = sbFileNameAndExt.ToString();
                StringBuilder sbFilter = new StringBuilder();
                sbFilter.Append(m_PlayerSettings.VideoFormat.DisplayName);
                // The filter has the "Name|*.ext" form that SaveFileDialog requires, with only the
                // current format offered.
                sbFilter.Append("|*.");
                sbFilter.Append(strFileExtension);
                sfd.Filter = sbFilter.ToString();

                // Cancel returns silently without a message.
                if (sfd.ShowDialog() != System.Windows.Forms.DialogResult.OK) { return; }
                string strFilePath = sfd.FileName;
                if (string.IsNullOrEmpty(strFilePath))
                {
                    SetDialogMessage(true, Strings.Error_RecordVideoNameIsNullOrEmpty);
                    return;
                }
                // The chosen folder and name are remembered in the settings before recording
                // starts, so they are kept even if recording fails. They are written to the
                // registry only when a storage is given.
                m_PlayerSettings.RecordedVideoSavePath = System.IO.Path.GetDirectoryName(strFilePath);
                m_PlayerSettings.RecordedVideoName_woExtenseion = System.IO.Path.GetFileNameWithoutExtension(strFilePath);
                if (regStorage != null) { m_PlayerSettings.WriteToRegistry(regStorage); }
            }
            if (!m_AnimDlgManager.Animation_Record(bReverse, out strOutError))
            {
                SetDialogMessage(true, strOutError);
            }
        }
        /// <summary>
        /// Показать настройки плейера анимации.
        /// </summary>
        /// <param name="parentWindowHelper">IntPtr владельца диалога.</param>
        public bool ShowPlayerSettingsDialog(IntPtr parentWindowHelper)
        {
            try
            {
                IPlayerSettings playerSettings = null;
                // The settings dialog edits a clone, so cancelling leaves m_PlayerSettings
                // unchanged. On OK, a clone of the edited copy replaces it; nothing is written to
                // the registry here.
                if (m_PlayerSettings != null) { playerSettings = m_PlayerSettings.Clone(); }
                if (playerSettings == null) { playerSettings = new PlayerSettings(); }
                PlayerSettingsDialog_ViewModel playerSettingsDlgVM = new PlayerSettingsDialog_ViewModel(playerSettings);
                PlayerSettingsDialog playerSettingsDlg = new PlayerSettingsDialog(parentWindowHelper, playerSettingsDlgVM);
                playerSettingsDlg.ShowDialog(parentWindowHelper);
                Window playerSettingsWindow = playerSettingsDlg;
                // Only an explicit OK counts; a null or false result means the dialog was
                // cancelled.
                bool? bCloseByOK = WindowAttached.GetIsClosedByOKButton(playerSettingsWindow);
                if ((bCloseByOK != null) && (bCloseByOK == true))
                {
                    if (playerSettingsDlgVM.PlayerSettings != null)
                    {
                        m_PlayerSettings = playerSettingsDlgVM.PlayerSettings.Clone();
                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogError(ex);
            }
            return false;
        }
        /// <summary>
        /// Записать настройки плейера анимации в реестр.
        /// </summary>
        /// <param name="regStorage">Раздел реестра для сохранения/чтения.</param>
        public bool PlayerSettings_WriteToRegistry(RegStorage regStorage)
        {
            if (regStorage == null) { return false; }
            if (m_PlayerSettings == null) { return false; }
            return m_PlayerSettings.WriteToRegistry(regStorage);
        }
        /// <summary>
        /// Прочитать настройки плейера анимации из реестра.
        /// </summary>
        /// <param name="regStorage">Раздел реестра для сохранения/чтения.</param>
        public bool PlayerSettings_ReadFromRegistry(RegStorage regStorage)
        {
            if (regStorage == null) { return false; }
            PlayerSettings playerSettings = new PlayerSettings();
            // The current settings are replaced only when the whole read succeeds; a failed read
            // keeps the previous settings.
            if (!playerSettings.ReadFromRegistry(regStorage)) { return false; }
            m_PlayerSettings = playerSettings;
            return true;
        }
        #endregion МЕТОДЫ ДЛЯ ОБРАБОТКИ КОМАНД


        #region ВНУТРЕННИЕ МЕТОДЫ
        /// <summary>
        /// Задать сообщение.
        /// </summary>
        /// <param name="isItError">Является ли сообщение ошибкой?</param>
        /// <param name="strMessage">Текст сообщения.</param>
        private void SetDialogMessage(bool isItError, string strMessage)
        {
            // The error flag is set before the text, so the message is never shown with the
            // previous message's flag.
            IsItErrorMessage = isItError;
            Message = strMessage;
        }

        /// <summary>
        /// Статический конструктор
        /// </summary>
        static AnimationDialog_ViewModel()
        {
            ///ИНИЦИАЛИЗАЦИЯ СПИСКА ЦВЕТОВ ДЛЯ КОМБОБОКСОВ ВЫБОРА ЦВЕТА
            List<ColorItemViewModel> colorsItemSource = new List<ColorItemViewModel>();
            // The color list is shared by every instance, and it starts with the ByLayer and
            // ByBlock entries.
            colorsItemSource.Add(new ColorItemViewModel(McDbEntity.ByLayer));
            colorsItemSource.Add(new ColorItemViewModel(McDbEntity.ByBlock));
            m_ColorsItemSource = colorsItemSource;
        }
        #endregion ВНУТРЕННИЕ МЕТОДЫ
        #endregion МЕТОДЫ
    }
}
