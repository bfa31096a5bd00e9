/*
 * Holds the list of per-object status view models shown by the status window, plus three filters
 * for errors, warnings and information. SetObjectIds rebuilds the list from object ids.
 * UpdateObjects refreshes only the shown items whose ObjectId is in a given set. Changing a filter
 * raises its property change and then asks each item to recompute its own presentation, so the
 * filtering itself happens inside the items. The three toolbar commands are created on first read
 * and act on whatever list is current when they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

using Pelvira.Wpf.Controls;
using System.Windows.Media.Imaging;
using Pelvira.Common.Service.CommandLine;

namespace Pelvira.Mc3D.GUI.StatusInfo
{
    /// <summary>
    /// ViewModel окна отображения расширенной информации о статусе объектов
    /// </summary>
    internal class StatusInfoViewModel : ViewModelBase
    {
        public StatusInfoViewModel()
        : base()
        {
        }

        #region Свойства (Properties)

        /// <summary>
        /// Коллекция отображаемых объектов
        /// </summary>
        public IEnumerable<ObjectStatusInfoViewModel> ObjectStatusInfoCollection
        {
            get { return _objectStatusInfoCollection; }
            // Only SetObjectIds assigns this, and it always passes a newly built List, so the
            // reference comparison below raises a change notification on every such call even when
            // the contents are the same.
            private set
            {
                if (_objectStatusInfoCollection != value)
                {
                    _objectStatusInfoCollection = value;
                    NotifyPropertyChanged("ObjectStatusInfoCollection");
                }
            }
        }
        /// <summary>
        /// Null until SetObjectIds first runs; every reader in this class checks for null before
        /// iterating.
        /// </summary>
        private IEnumerable<ObjectStatusInfoViewModel> _objectStatusInfoCollection;

        /// <summary>
        /// Отображать ошибки
        /// </summary>
        public bool IsErrorsVisible
        {
            get { return _errorsVisible; }
            set
            {
                if (_errorsVisible != value)
                {
                    _errorsVisible = value;
                    // The property change is raised first, then UpdatePresentation walks the
                    // current list so each item applies the new filter value.
                    NotifyPropertyChanged("IsErrorsVisible");
                    //Обновление присутствия
                    UpdatePresentation();
                }
            }
        }
        /// <summary>
        /// All three filters start as true, so a new view model shows every kind of record until
        /// the window applies saved values.
        /// </summary>
        private bool _errorsVisible = true;

        /// <summary>
        /// Отображать предупреждения
        /// </summary>
        public bool IsWarningsVisible
        {
            get { return _warningsVisible; }
            set
            {
                if (_warningsVisible != value)
                {
                    _warningsVisible = value;
                    NotifyPropertyChanged("IsWarningsVisible");
                    //Обновление присутствия
                    UpdatePresentation();
                }
            }
        }
        private bool _warningsVisible = true;

        /// <summary>
        /// Отображать информацию
        /// </summary>
        public bool IsInformationVisible
        {
            get { return _informationVisible; }
            set
            {
                if (_informationVisible != value)
                {
                    _informationVisible = value;
                    NotifyPropertyChanged("IsInformationVisible");
                    //Обновление присутствия
                    UpdatePresentation();
                }
            }
        }
        private bool _informationVisible = true;

        #region Команды

        /// <summary>
        /// Команда свертывания всех элементов
        /// </summary>
        public UICommand CollapseAllCommand
        {
            get
            {
                // Built once and cached in the field, so bindings that read the property
                // repeatedly get the same command instance.
                if (_collapseAllCommand == null)
                {
                    _collapseAllCommand = new UICommand
                    {
                        Description = Resources.CmdName_CollapseAll,
                        EnabledImage = new BitmapImage( new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/CollapseAll.png")),
                        ExecuteCallback = CollapseAllCommandExecuted
                    };
                }
                return _collapseAllCommand;
            }
        }
        private UICommand _collapseAllCommand;

        private void CollapseAllCommandExecuted(DelegateCommand command, object parameter)
        {
            var collection = ObjectStatusInfoCollection;
            // Touches only the items of the current top-level list; with no list set yet the
            // command does nothing.
            if (collection != null)
                foreach (var item in collection)
                    item.IsExpanded = false;
        }

        /// <summary>
        /// Команда развертывания всех элементов
        /// </summary>
        public UICommand ExpandAllCommand
        {
            get
            {
                if (_expandAllCommand == null)
                {
                    _expandAllCommand = new UICommand
                    {
                        Description = Resources.CmdName_ExpandAll,
                        EnabledImage = new BitmapImage(new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/ExpandAll.png")),
                        ExecuteCallback = ExpandAllCommandExecuted
                    };
                }
                return _expandAllCommand;
            }
        }
        private UICommand _expandAllCommand;

        private void ExpandAllCommandExecuted(DelegateCommand command, object parameter)
        {
            var collection = ObjectStatusInfoCollection;
            if (collection != null)
                foreach (var item in collection)
                    item.IsExpanded = true;
        }

        /// <summary>
        /// Команда обновления информации
        /// </summary>
        public UICommand UpdateInformationCommand
        {
            get
            {
                if (_updateInformationCommand == null)
                {
                    _updateInformationCommand = new UICommand
                    {
                        Description = Resources.CmdName_Update,
                        EnabledImage = new BitmapImage(new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/Update.png")),
                        ExecuteCallback = UpdateInformationCommandExecuted
                    };
                }
                return _updateInformationCommand;
            }
        }
        private UICommand _updateInformationCommand;

        private void UpdateInformationCommandExecuted(DelegateCommand command, object parameter)
        {
            var collection = ObjectStatusInfoCollection;
            // Asks each shown item to refresh itself, regardless of the current filters.
            if (collection != null)
                foreach (var item in collection)
                    item.Update();
        }
        #endregion // Команды

        #endregion // Свойства (Properties)

        #region Методы (Methods)

        /// <summary>
        /// Установить отображаемые объекты
        /// </summary>
        /// <param name="objectIds">Идентификаторы объектов</param>
        public void SetObjectIds(IEnumerable<McObjectId> objectIds)
        {
            // itemsIds records only ids whose item was actually created. Example: ids A, B, A, all
            // creatable, give two items A then B, in first-seen order. If Create returns null for
            // A, the second A is tried again rather than skipped.
            HashSet<McObjectId> itemsIds = new HashSet<McObjectId>();
            List<ObjectStatusInfoViewModel>  items = new List<ObjectStatusInfoViewModel>();
            if (objectIds != null)
            {
                foreach (var id in objectIds)
                {
                    if (!itemsIds.Contains(id))
                    {
                        var item = ObjectStatusInfoViewModel.Create(this, id);
                        if (item != null)
                        {
                            items.Add(item);
                            itemsIds.Add(id);
                        }
                    }
                }
            }
            // A null objectIds still assigns an empty list, which clears the display instead of
            // keeping the previous items.
            ObjectStatusInfoCollection = items;
        }

        /// <summary>
        /// Обновить указанные объекты, если они отображены
        /// </summary>
        /// <param name="objectIds">Идентификаторы объектов, которые будут обновлены</param>
        public void UpdateObjects(IEnumerable<McObjectId> objectIds)
        {
            if (objectIds == null)
                return;

            var collection = ObjectStatusInfoCollection;
            // Returns before building any set when nothing is shown.
            if (collection == null || collection.Count() == 0)
                return;

            // A caller that already passes a HashSet, as the window does, has it used directly;
            // any other sequence is copied into one so each lookup below is a hash check. Ids not
            // shown are ignored, and items whose ids are absent are left untouched.
            var ids = objectIds as HashSet<McObjectId>;
            if (ids == null)
                ids = new HashSet<McObjectId>(objectIds);
            foreach (var item in collection)
            {
                if (ids.Contains(item.ObjectId))
                    item.Update();
            }
        }

        /// <summary>
        /// Обновить присутствие элементов
        /// </summary>
        private void UpdatePresentation()
        {
            // Called from each filter setter; a null list means there is nothing to re-evaluate.
            var collection = ObjectStatusInfoCollection;
            if (collection != null)
            {
                foreach (var item in collection)
                    item.UpdatePresentation();
            }
        }

        #endregion // Методы (Methods)
    }
}
