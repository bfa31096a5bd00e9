/*
 * Wraps one status record of a history item for display: its description, a severity mapped to
 * Status, a visibility flag driven by the root view model's severity filters, and a lazily built
 * menu of repair actions. Each menu entry carries a DelegateCommand whose can-execute and execute
 * handlers pass the chosen action to StatusInfoService, falling back to the owning object's id
 * when the action names no target. The owning ObjectStatusInfoViewModel calls UpdatePresentation
 * when filters change and reads IsVisible and Status to compute its own state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Pelvira;
using Pelvira.Wpf.Menus;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Mc3D.GUI.StatusInfo
{
    class StatusInfoRecordViewModel : ViewModelBase
    {
        #region Fields

        ObjectStatusInfoViewModel _parent;
        /// <summary>
        /// The wrapped record supplies the description, severity and healing actions; it is only
        /// read here.
        /// </summary>
        HistoryItem.StatusInfoData.InfoRecord _statusInfoRecord;

        /// <summary>
        /// Built on the first read of RepairMenu and then reused.
        /// </summary>
        MenuItemCollection _repairMenu;
        bool _visible;

        #endregion
        #region Constructors

        /// <summary>
        /// Visibility starts false until UpdatePresentation runs.
        /// </summary>
        public StatusInfoRecordViewModel(ObjectStatusInfoViewModel parent, HistoryItem.StatusInfoData.InfoRecord statusInfoRecord)
        {
            _parent = parent;
            _statusInfoRecord = statusInfoRecord;
        }

        #endregion
        #region Properties

        public string Description
        {
            get { return _statusInfoRecord.Description; }
        }

        public bool IsVisible
        {
            get { return _visible; }
            private set
            {
                if (_visible != value)
                {
                    _visible = value;
                    NotifyPropertyChanged(nameof(IsVisible));
                }
            }
        }


        public Status Status
        {
            get
            {
                // Any severity other than Warning or Error is shown as Information.
                switch (_statusInfoRecord.Severity)
                {
                    case HistoryItem.ErrorSeverity.Warning: return Status.Warning;
                    case HistoryItem.ErrorSeverity.Error: return Status.Error;
                    default: return Status.Information;
                }
            }
        }

        public MenuItemCollection RepairMenu
        {
            get
            {
                // The menu is built once; later reads return the same collection, even when it
                // ended up empty.
                if (_repairMenu != null)
                    return _repairMenu;

                _repairMenu = new MenuItemCollection();
                List<HistoryItem.HealingAction> repairActions = _statusInfoRecord.HealingActions;
                if (repairActions != null && repairActions.Count > 0)
                {
                    foreach(var repairAction in repairActions)
                    {
                        // Splits the ApplicableActions flags into single actions in the fixed
                        // order Delete, Edit, Redefine; for example Delete|Redefine yields two
                        // menu items, with Delete first.
                        List<HistoryItem.HealingActionType> repairTypes = new List<HistoryItem.HealingActionType>();
                        if ((repairAction.ApplicableActions & HistoryItem.HealingActionType.Delete) != 0)
                            repairTypes.Add(HistoryItem.HealingActionType.Delete);
                        if ((repairAction.ApplicableActions & HistoryItem.HealingActionType.Edit) != 0)
                            repairTypes.Add(HistoryItem.HealingActionType.Edit);
                        if ((repairAction.ApplicableActions & HistoryItem.HealingActionType.Redefine) != 0)
                            repairTypes.Add(HistoryItem.HealingActionType.Redefine);
                        if (repairTypes.Count > 0)
                        {
                            foreach (var repairType in repairTypes)
                            {
                                // A null target means the action applies to the record's owning
                                // object.
                                McObjectId targetObjectId = repairAction.TargetObjectId;
                                if (targetObjectId.IsNull)
                                    targetObjectId = _parent.ObjectId;

                                MenuItemViewModel repairMenuItem = new MenuItemViewModel();

                                // Name lookup: history items and constraints use their Name, and
                                // any other id falls back to its string form; if the object can't
                                // be opened, the name stays null and the header ends after the
                                // colon.
                                string objName = null;
                                if (targetObjectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
                                {
                                    HistoryItem hItem = targetObjectId.GetObjectOfType<HistoryItem>();
                                    if (hItem != null)
                                        objName = hItem.Name;
                                }
                                else if (targetObjectId.IdentifiesObjectOfTypeID(Mc3dConstraint.TypeID))
                                {
                                    Mc3dConstraint cItem = targetObjectId.GetObjectOfType<Mc3dConstraint>();
                                    if (cItem != null)
                                        objName = cItem.Name;
                                }
                                else
                                {
                                    objName = targetObjectId.ToString();
                                }

                                // Redefine uses the same icons as Edit; only the header text
                                // differs.
                                switch (repairType)
                                {
                                    case HistoryItem.HealingActionType.Delete:
                                        repairMenuItem.Header = $"{Resources.CmdName_Delete}: {objName}";
                                        repairMenuItem.NormalImage = new BitmapImage(new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/Utilize.png"));
                                        repairMenuItem.GrayedImage = new BitmapImage(new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/UtilizeGo.png"));
                                        break;
                                    case HistoryItem.HealingActionType.Edit:
                                        repairMenuItem.Header = $"{Resources.CmdName_Edit}: {objName}";
                                        repairMenuItem.NormalImage = new BitmapImage(new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/Edit.png"));
                                        repairMenuItem.GrayedImage = new BitmapImage(new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/EditGo.png"));
                                        break;
                                    case HistoryItem.HealingActionType.Redefine:
                                        repairMenuItem.Header = $"{Resources.CmdName_Redefine}: {objName}";
                                        repairMenuItem.NormalImage = new BitmapImage(new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/Edit.png"));
                                        repairMenuItem.GrayedImage = new BitmapImage(new Uri("pack://application:,,,/Mc3dGUI;component/StatusInfo/Resources/EditGo.png"));
                                        break;
                                }

                                repairMenuItem.Command = new DelegateCommand(RepairCommandExecuted, CanExecuteRepairCommand);
                                // The parameter holds exactly one action with the record's
                                // original target, which may be null; both command handlers apply
                                // the owning-object fallback themselves.
                                repairMenuItem.CommandParameter = new HistoryItem.HealingAction()
                                {
                                    ApplicableActions = repairType,
                                    TargetObjectId = repairAction.TargetObjectId
                                };

                                _repairMenu.Add(repairMenuItem);
                            }
                        }
                    }
                }

                return _repairMenu;
            }
        }

        #endregion
        #region Events

        private bool CanExecuteRepairCommand(DelegateCommand command, object parameter)
        {
            // Anything that is not a HealingAction disables the item.
            if (!(parameter is HistoryItem.HealingAction))
                return false;

            HistoryItem.HealingAction repairAction = (HistoryItem.HealingAction)parameter;
            // Availability is decided live by StatusInfoService.CanRepair, so an item becomes
            // disabled while a command runs or while the object is involved in an edit.
            return StatusInfoService.CanRepair((!repairAction.TargetObjectId.IsNull) ? repairAction.TargetObjectId : _parent.ObjectId, repairAction.ApplicableActions);
        }

        private void RepairCommandExecuted(DelegateCommand command, object parameter)
        {
            if (!(parameter is HistoryItem.HealingAction))
                return;

            HistoryItem.HealingAction repairAction = (HistoryItem.HealingAction)parameter;
            // Repair checks CanRepair again before starting the registered repair command.
            StatusInfoService.Repair((!repairAction.TargetObjectId.IsNull) ? repairAction.TargetObjectId : _parent.ObjectId, repairAction.ApplicableActions);
        }

        #endregion
        #region Methods

        public void UpdatePresentation()
        {
            // Filter flags come from the root view model, reached through the owning object.
            StatusInfoViewModel root = _parent.Parent;

            bool visible;
            // Status only yields Error, Warning or Information, so the default branch is not
            // reached with the current mapping.
            switch (Status)
            {
                case Status.Error:
                    visible = root.IsErrorsVisible;
                    break;
                case Status.Warning:
                    visible = root.IsWarningsVisible;
                    break;
                case Status.Information:
                    visible = root.IsInformationVisible;
                    break;
                default:
                    visible = false;
                    break;   
            }

            IsVisible = visible;
        }
        
        #endregion
    }
}
