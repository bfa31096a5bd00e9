/*
 * Keeps one ObjectStatusInfoViewModel per object id for the status window. The list is rebuilt by
 * SetObjectIds, and UpdateObjects refreshes only the entries for given ids. The update command
 * refreshes every entry, and the other commands expand or collapse all entries. Changing any of
 * the three visibility flags calls UpdatePresentation on every entry. Commands are created on
 * first access and then reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.Wpf.Extensions;
using Pelvira.DatabaseServices;

namespace Pelvira.Mc3D.GUI.StatusInfo
{
    class StatusInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null until SetObjectIds runs. Every consumer below checks for null before
        /// enumerating.
        /// </summary>
        private IEnumerable<ObjectStatusInfoViewModel> _objectStatusInfoCollection;
        private UICommand _collapseAllCommand;
        private UICommand _expandAllCommand;
        private UICommand _updateInformationCommand;
        /// <summary>
        /// All three filters start switched on. The window may overwrite them from stored settings.
        /// </summary>
        private bool _errorsVisible = true;
        private bool _warningsVisible = true;
        private bool _informationVisible = true;
        public StatusInfoViewModel()
        {
        }
        
        #region Properties

        public IEnumerable<ObjectStatusInfoViewModel> ObjectStatusInfoCollection
        {
            get => _objectStatusInfoCollection;

            // The list is replaced only through SetObjectIds. The check compares references, so a
            // newly built list always raises the change notification.
            private set
            {
                if (_objectStatusInfoCollection != value)
                {
                    _objectStatusInfoCollection = value;
                    NotifyPropertyChanged(nameof(ObjectStatusInfoCollection));
                }
            }
        }

        public bool IsErrorsVisible
        {
            get => _errorsVisible;

            // Only a real change notifies and refreshes the entries, so setting the same value
            // again does no work. The same pattern is used by the other two flags.
            set
            {
                if (_errorsVisible != value)
                {
                    _errorsVisible = value;
                    NotifyPropertyChanged(nameof(IsErrorsVisible));

                    UpdatePresentation();
                }
            }
        }

        public bool IsWarningsVisible
        {
            get => _warningsVisible;

            set
            {
                if (_warningsVisible != value)
                {
                    _warningsVisible = value;
                    NotifyPropertyChanged(nameof(IsWarningsVisible));

                    UpdatePresentation();
                }
            }
        }

        public bool IsInformationVisible
        {
            get => _informationVisible;

            set
            {
                if (_informationVisible != value)
                {
                    _informationVisible = value;
                    NotifyPropertyChanged(nameof(IsInformationVisible));

                    UpdatePresentation();
                }
            }
        }

        #endregion

        #region Commands

        public UICommand CollapseAllCommand
        {
            get
            {
                // Created on the first get and cached, so every binding receives the same command
                // instance. The image is loaded from a pack URI in the Mc3dGUI assembly.
                if (_collapseAllCommand == null)
                {
                    _collapseAllCommand = new UICommand()
                    {
                        Description = Resources.CmdName_CollapseAll,
                        EnabledImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/CollapseAll.png")),
                        ExecuteCallback = CollapseAllCommandExecuted,
                    };
                }

                return _collapseAllCommand;
            }
        }

        /// <summary>
        /// Collapses entries by setting IsExpanded to false on each one. ExpandAllCommandExecuted
        /// does the reverse.
        /// </summary>
        private void CollapseAllCommandExecuted(DelegateCommand command, object parameter)
        {
            if (ObjectStatusInfoCollection != null)
                foreach (var objectStatusInfo in ObjectStatusInfoCollection)
                    objectStatusInfo.IsExpanded = false;
        }

        public UICommand ExpandAllCommand
        {
            get
            {
                if (_expandAllCommand == null)
                {
                    _expandAllCommand = new UICommand()
                    {
                        Description = Resources.CmdName_ExpandAll,
                        EnabledImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/ExpandAll.png")),
                        ExecuteCallback = ExpandAllCommandExecuted,
                    };
                }

                return _expandAllCommand;
            }
        }

        private void ExpandAllCommandExecuted(DelegateCommand command, object parameter)
        {
            if (ObjectStatusInfoCollection != null)
                foreach (var objectStatusInfo in ObjectStatusInfoCollection)
                    objectStatusInfo.IsExpanded = true;
        }

        public UICommand UpdateInformationCommand
        {
            get
            {
                if (_updateInformationCommand == null)
                {
                    _updateInformationCommand = new UICommand()
                    {
                        Description = Resources.CmdName_Update,
                        EnabledImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/Update.png")),
                        ExecuteCallback = UpdateInformationCommandExecuted,
                    };
                }

                return _updateInformationCommand;
            }
        }

        /// <summary>
        /// Calls Update on every entry regardless of what changed, unlike UpdateObjects, which
        /// refreshes a subset.
        /// </summary>
        private void UpdateInformationCommandExecuted(DelegateCommand command, object parameter)
        {
            if(ObjectStatusInfoCollection != null)
            foreach (var objectStatusInfo in ObjectStatusInfoCollection)
               objectStatusInfo.Update();            
        }

        #endregion

        /// <summary>
        /// Builds a fresh list of entries and skips duplicate ids. Create may return null, and that
        /// id is then not recorded, so a later copy of it is tried again. For example, input [A, B,
        /// A] where both succeed gives two entries, A and B. Null input gives an empty list rather
        /// than a null one.
        /// </summary>
        public void SetObjectIds(IEnumerable<McObjectId> objectIds)
        {
            HashSet<McObjectId> substObjectIds = new HashSet<McObjectId>();
            List<ObjectStatusInfoViewModel> objectStatusInfoCollection = new List<ObjectStatusInfoViewModel>();

            if (objectIds != null)
                foreach (var objectId in objectIds)
                {
                    if (!substObjectIds.Contains(objectId))
                    {
                        var objectStatusInfoViewModel = ObjectStatusInfoViewModel.Create(this, objectId);
                        if (objectStatusInfoViewModel != null)
                        {
                            objectStatusInfoCollection.Add(objectStatusInfoViewModel);
                            substObjectIds.Add(objectId);
                        }
                    }
                }

            // Assigning a new list always passes the reference check, so the view is notified even
            // when the contents are equal.
            ObjectStatusInfoCollection = objectStatusInfoCollection;
        }

        /// <summary>
        /// Refreshes only the entries whose ObjectId appears in objectIds. It does nothing for null
        /// input or when no entries exist yet.
        /// </summary>
        public void UpdateObjects(IEnumerable<McObjectId> objectIds)
        {
            if (objectIds == null)
                return;

            var objectStatusInfoCollection = ObjectStatusInfoCollection;
            if (objectStatusInfoCollection == null || objectStatusInfoCollection.Count() == 0)
                return;

            // Reuses a HashSet the caller already built. Any other sequence is copied into a set
            // so each lookup below is a hash check.
            if (!(objectIds is HashSet<McObjectId> objectIds2))
            {
                objectIds2 = new HashSet<McObjectId>(objectIds);
            }   

            foreach (var objectStatusInfo in objectStatusInfoCollection)
                if (objectIds2.Contains(objectStatusInfo.ObjectId))
                    objectStatusInfo.Update();
        }

        private void UpdatePresentation()
        {
            if (ObjectStatusInfoCollection != null)
                foreach (var objectStatusInfo in ObjectStatusInfoCollection)
                    objectStatusInfo.UpdatePresentation();
        }
    }
}
