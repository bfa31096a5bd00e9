/*
 * Shows the single status-info window and carries out repairs requested from it. Repair checks
 * CanRepair, stores the target id and action in static properties and runs a command registered by
 * Initialize; that command's handler, RepairCommand, reads the stored values and deletes, edits or
 * redefines the object. Before an edit or redefine opens a dialog, the window is hidden and a
 * CommandEnded handler is attached, which shows the window again when the matching command ends
 * and then detaches itself. Initialize must run before Repair so the command name is known to the
 * host.
 */
using System;

using System.Collections.Generic;

using System.Windows;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Wpf.Extensions;

using Pelvira.Mc3D.GUI.StatusInfo;

namespace Pelvira.Mc3D.GUI
{
    public static class StatusInfoService
    {
        #region Fields

        /// <summary>
        /// At most one window exists; the field is cleared when the window closes, so the next
        /// ShowStatusInfo creates a new one.
        /// </summary>
        static StatusInfoWindow StatusInfoWindowInstance;
        
        const string RepairCommandName = "statusInfoService_Repair";

        #endregion

        #region Internal methods

        internal static void Initialize()
        {
            McContext.RegisterCommand(RepairCommandName, new CommandDelegate(RepairCommand), Pelvira.Runtime.CommandFlags.Modal
                                                                                            | Pelvira.Runtime.CommandFlags.NoPaperSpace
                                                                                            | Pelvira.Runtime.CommandFlags.NoBlockEditor
                                                                                            | Pelvira.Runtime.CommandFlags.NoInternalLock);
        }

        internal static void Uninitialize()
        {
        }

        #endregion
        #region Public methods

        public static void ShowStatusInfo(IEnumerable<McObjectId> objectIds)
        {
            // An open window is reused and only given the new object ids.
            if (StatusInfoWindowInstance == null)
            {
                StatusInfoWindowInstance = new StatusInfoWindow();
                StatusInfoWindowInstance.DataContext = new StatusInfoViewModel();
                // Setting the owner keeps the window above the host's main window.
                new System.Windows.Interop.WindowInteropHelper(StatusInfoWindowInstance).Owner = McContext.MainWindowHandle;
                StatusInfoWindowInstance.Closed += StatusInfoWindow_Closed;
                StatusInfoWindowInstance.Show();
            }
            (StatusInfoWindowInstance.DataContext as StatusInfoViewModel).SetObjectIds(objectIds);
        }
        #endregion
        #region Private methods

        private static void StatusInfoWindow_Closed(object sender, EventArgs e)
        {
            StatusInfoWindowInstance = null;
        }

        /// <summary>
        /// These hold the request between Repair and the command handler, because the registered
        /// command takes no arguments.
        /// </summary>
        private static McObjectId ObjectIdToRepair { set; get; }
        private static HistoryItem.HealingActionType RepairAction { set; get; }
        private static string PendingCommandName { set; get; }

        private static void RepairCommand()
        {
            McObjectId objectId = ObjectIdToRepair;
            HistoryItem.HealingActionType repairAction = RepairAction;

            // A cleared or empty request does nothing.
            if (objectId.IsNull || repairAction == HistoryItem.HealingActionType.Nothing)
                return;
                
            if (repairAction == HistoryItem.HealingActionType.Delete)
            {
                if (objectId.IdentifiesObjectOfTypeID(Mc3dSolid.TypeID))
                {
                    Mc3dSolid histItem = objectId.GetObjectOfType<Mc3dSolid>();
                    // When the object is a part's host solid, the part's contents are erased
                    // before the solid itself.
                    if (histItem.HostSolidID == objectId)
                    {
                        List<McObjectId> partContents = histItem.GetPartContents(false);
                        if (partContents != null)
                        {
                            foreach (var id in partContents)
                            {
                                McObjectManager.Erase(id);
                            }
                        }
                    }
                }
                McObjectManager.Erase(objectId);
            }
            else if (repairAction == HistoryItem.HealingActionType.Edit)
            {
                McEntity hItem = objectId.GetObjectOfType<McEntity>();
                if (hItem != null)
                {
                    // hide the window before the command is started, otherwise the dialog will be hidden by the status window.
                    HideStatusInfoWindow();

                    hItem.OnEdit(Point3d.Origin, McEntity.EditFlags.Modal);
                }
            }
            else if (repairAction == HistoryItem.HealingActionType.Redefine)
            {
                if (objectId.IdentifiesObjectOfTypeID(CoordSysObject.TypeID))
                {
                    CoordSysObject hItem = objectId.GetObjectOfType<CoordSysObject>();
                    if (hItem != null && !hItem.IsGCSObject)
                    {
                        // hide the window before the command is started, otherwise the dialog will be hidden by the status window.
                        HideStatusInfoWindow();

                        hItem.OnEdit();
                    }
                }
                else if (objectId.IdentifiesObjectOfTypeID(PlanarSketch.TypeID))
                {
                    // hide the window before the command is started, otherwise the dialog will be hidden by the status window.
                    HideStatusInfoWindow();

                    // Records the name of the command about to run, so the CommandEnded handler
                    // waits for it instead of for the repair command.
                    PendingCommandName = "psredefine";

                    // The sketch is put in the selection set before the redefine command starts.
                    McObjectManager.SelectionSet.SetSelection(new McObjectId[] { objectId });
                    McContext.ExecuteCommand("psredefine");
                }
            }

            // Clears the target, so another run of the command without a new request returns
            // early.
            ObjectIdToRepair = McObjectId.Null;
        }

        private static void HideStatusInfoWindow()
        {
            if (StatusInfoWindowInstance != null)
            {
                StatusInfoWindowInstance.Hide();
                GlobalEvents.CommandEnded += GlobalEvents_CommandEnded;
            }
        }

        private static void GlobalEvents_CommandEnded(object sender, StringEventArgs e)
        {
            // Matches the pending command if one was recorded, otherwise the repair command
            // itself, ignoring case; for example, a redefine waits for the end of psredefine, not
            // of the repair command.
            string commandName = (PendingCommandName != null) ? PendingCommandName : RepairCommandName;
            if (e.Value.ToLower() != commandName.ToLower())
                return;

            if (StatusInfoWindowInstance != null)
            {
                StatusInfoWindowInstance.Show();
            }
            GlobalEvents.CommandEnded -= GlobalEvents_CommandEnded;

            // Cleared so the next hide waits for the repair command again.
            PendingCommandName = null;
        }

        public static bool CanRepair (McObjectId objectId, HistoryItem.HealingActionType repairAction)
        {
            if (objectId.IsNull || repairAction == HistoryItem.HealingActionType.Nothing)
                return false;

            // No repair is offered while any command is running.
            if (McObjectManager.IsInCommand)
                return false;

            // Delete is allowed even for suppressed objects; it only requires that the object is
            // not being edited and depends on nothing being edited.
            if (repairAction == HistoryItem.HealingActionType.Delete)
                return !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(objectId);

            // Redefine applies only to coordinate system objects that are not GCS objects, and to
            // planar sketches.
            if (repairAction == HistoryItem.HealingActionType.Redefine)
            {
                if (objectId.IdentifiesObjectOfTypeID(CoordSysObject.TypeID))
                {
                    CoordSysObject hItem = objectId.GetObjectOfType<CoordSysObject>();
                    if (hItem == null || hItem.IsGCSObject)
                        return false;
                }
                else if (!objectId.IdentifiesObjectOfTypeID(PlanarSketch.TypeID))
                {
                    return false;
                }
            }

            // Edit and Redefine also require the object not to be suppressed.
            return !InternalTools.IsObjectSuppressed(objectId)
                && !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(objectId);
        }

        public static void Repair(McObjectId objectId, HistoryItem.HealingActionType repairAction)
        {
            if (!CanRepair(objectId, repairAction))
                return;

            ObjectIdToRepair = objectId;
            RepairAction = repairAction;

            McContext.ExecuteCommand(RepairCommandName);
        }

        #endregion
    }
}
