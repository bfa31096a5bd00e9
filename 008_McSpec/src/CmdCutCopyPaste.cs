/*
 * Cut, copy and paste of specification records through a record list held by SpecRoot. Cut and
 * copy first clear that list, then fill it with CutCopyRecord entries for the selected record, or
 * for each record child of a selected partition. Records that have a leader with other records are
 * skipped, and the last constructor argument is false for cut and true for copy. Paste is enabled
 * only when the stored list passes CanBePasted for the assembly unit and partition of the selected
 * node. Its Execute sends that object id and partition id to SpecRoot.ExecuteCommand with
 * eCmd_Paste. Cut and copy both end with RefreshCommands on the project manager.
 */
using System.Collections.Generic;
using System.Security;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;
using McSpec.ViewModels;

namespace McSpec
{
    /// <summary>
    /// вырезать
    /// </summary>
    public class CmdCut : CommandItem
    {
        public CmdCut() : base(Strings.Cut, 230)
        {
        }

        /// <summary>
        /// Refuses no selection, performance nodes, unsupported nodes, implementation folders,
        /// implementations and the additional-partitions folder. Unlike CmdCopy, it also requires a
        /// CreatingParent. A record whose leader is shared with other records is refused.
        /// </summary>
        override public bool CanExecute(object parameter)
        {
            SpecProjectManager_ViewModel? specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM == null)
                return false;

            var item = specProjMnVM.SelectedItem;
            if (item == null)
                return false;

            if (item.IsItPerformanceNode)
                return false;

            if (!item.IsSupported)
                return false;

            // пока только запись можно копировать
            if (item as SpecImplementationFolder_ViewModel != null || item as SpecImplementation_ViewModel != null)
                return false;

            if (item as SpecWiringAdditionalPartitionsFolder_ViewModel != null)
                    return false;

            if (item.CreatingParent == null)
                return false;

            SpecRecNodeViewModel? recordNode = item as SpecRecNodeViewModel;
            if (recordNode != null && recordNode.HaveLeaderWithOtherRecords)
                return false;

            return true;
        }
        /// <summary>
        /// The list is cleared before any check, so a cut that returns early still leaves SpecRoot
        /// with no records.
        /// </summary>
        override public void Execute(object parameter)
        {
            SpecRoot.Clear_CutCopyRecords();

            SpecProjectManager_ViewModel? specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM == null)
                return;

            var item = specProjMnVM.SelectedItem;
            if (item == null)
                return;
            if (!item.IsSupported)
                return;

            // Records are stored against the specification object of the parent assembly unit. A
            // node without one adds nothing, and the list stays cleared.
            SpecAssemblyUnitViewModel? auVM = item.GetParent_AssemblyUnit();
            if (auVM == null)
                return;

            Pelvira.Symbols.Specification.McSpecificationObject? specObj = auVM.SpecObject;
            if (specObj == null)
                return;

            List<CutCopyRecord> recsList = new List<CutCopyRecord>();
            // A selected partition contributes only its direct record children. Other child types
            // and records with a shared leader are skipped, so the stored list can be empty.
            SpecRecNodeViewModel? recVM = item as SpecRecNodeViewModel;
            if(recVM != null)
            {
                if(!recVM.HaveLeaderWithOtherRecords)
                    recsList.Add(new CutCopyRecord(specObj, recVM, false));
            }
            else
            {
                SpecPartitionNodeViewModel? prtVM = item as SpecPartitionNodeViewModel;
                if (prtVM != null)
                {
                    var vmChildren = prtVM.Children;
                    if (vmChildren != null)
                    {
                        foreach (var child in vmChildren)
                        {
                            SpecRecNodeViewModel? recVM2 = child as SpecRecNodeViewModel;
                            if (recVM2 != null)
                            {
                                if(!recVM2.HaveLeaderWithOtherRecords)
                                    recsList.Add(new CutCopyRecord(specObj, recVM2, false));
                            }
                        }
                    }
                }
            }
            SpecRoot.Set_CutCopyRecords(recsList);

            // Refreshes command states so that CmdPaste sees the new record list.
            specProjMnVM.RefreshCommands();
        }
    };

    /// <summary>
    /// копировать
    /// </summary>
    public class CmdCopy : CommandItem
    {
        public CmdCopy() : base(Strings.Copy, 231)
        {
        }

        /// <summary>
        /// Same checks as CmdCut.CanExecute, except that no CreatingParent is required.
        /// </summary>
        override public bool CanExecute(object parameter)
        {
            SpecProjectManager_ViewModel? specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM == null)
                return false;

            var item = specProjMnVM.SelectedItem;
            if (item == null)
                return false;

            if (item.IsItPerformanceNode)
                return false;

            if (!item.IsSupported)
                return false;

            // пока только запись можно копировать
            if (item as SpecImplementationFolder_ViewModel != null || item as SpecImplementation_ViewModel != null)
                return false;

            if (item as SpecWiringAdditionalPartitionsFolder_ViewModel != null)
                return false;

            SpecRecNodeViewModel? recordNode = item as SpecRecNodeViewModel;
            if(recordNode != null && recordNode.HaveLeaderWithOtherRecords)
                return false;

            return true;
        }
        override public void Execute(object parameter)
        {
            // Same flow as CmdCut.Execute; the only difference is the true argument passed to
            // CutCopyRecord.
            SpecRoot.Clear_CutCopyRecords();

            SpecProjectManager_ViewModel? specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM == null)
                return;

            var item = specProjMnVM.SelectedItem;
            if (item == null)
                return;
            if (!item.IsSupported)
                return;

            SpecAssemblyUnitViewModel? auVM = item.GetParent_AssemblyUnit();
            if (auVM == null)
                return;

            Pelvira.Symbols.Specification.McSpecificationObject? specObj = auVM.SpecObject;
            if (specObj == null)
                return;

            List<CutCopyRecord> recsList = new List<CutCopyRecord>();
            SpecRecNodeViewModel? recVM = item as SpecRecNodeViewModel;
            if (recVM != null)
            {
                if (!recVM.HaveLeaderWithOtherRecords)
                    recsList.Add(new CutCopyRecord(specObj, recVM, true));
            }
            else
            {
                SpecPartitionNodeViewModel? prtVM = item as SpecPartitionNodeViewModel;
                if (prtVM != null)
                {
                    var vmChildren = prtVM.Children;
                    if (vmChildren != null)
                    {
                        foreach (var child in vmChildren)
                        {
                            SpecRecNodeViewModel? recVM2 = child as SpecRecNodeViewModel;
                            if (recVM2 != null)
                            {
                                if (!recVM2.HaveLeaderWithOtherRecords)
                                    recsList.Add(new CutCopyRecord(specObj, recVM2, true));
                            }
                        }
                    }
                }
            }
            SpecRoot.Set_CutCopyRecords(recsList);

            specProjMnVM.RefreshCommands();
        }
    };

    /// <summary>
    /// вставить
    /// </summary>
    public class CmdPaste : CommandItem
    {
        public CmdPaste() : base(Strings.Paste, 232)
        {
        }

        /// <summary>
        /// Validates each stored record against the target object. A null list, a null entry, a
        /// Null source id or an unsupported source makes the result false, while an empty list
        /// passes once the target exists and is supported. A record also fails when targetPartID is
        /// at least 0 and differs from the record's PartitionID, unless that PartitionID is -1.
        /// Example: with targetPartID 4, a record from partition 7 fails and one with -1 passes;
        /// with targetPartID -1, partitions are not compared.
        /// </summary>
        public static bool CanBePasted(Pelvira.McObjectId targetSpecObjID, int targetPartID, List<CutCopyRecord> pasteRecsList)
        {
            if (targetSpecObjID.IsNull)
                return false;

            Pelvira.Symbols.Specification.McSpecificationObject? targetSpecObj = Pelvira.DatabaseServices.McObjectManager.GetObject(targetSpecObjID) as Pelvira.Symbols.Specification.McSpecificationObject;
            if (targetSpecObj == null)
                return false;
            if (!targetSpecObj.IsSupportedInCurrentConfiguration())
                return false;

            if (pasteRecsList == null)
                return false;
            foreach (var pasteRec in pasteRecsList)
            {
                if (pasteRec == null)
                    return false;

                if (pasteRec.SourceSpecObjID.IsNull)
                    return false;

                if (!pasteRec.IsSourceSpecSupported)
                    return false;

                // нельзя вложить собранный узел, сам в себя или в его потомков
                if (!pasteRec.IsCopied)
                {
                    // Only cut records reach this check. Their target may be neither the source
                    // object nor one for which McSpecHelper.IsItMyChild returns true. Copied
                    // records skip the check.
                    if (pasteRec.SourceSpecObjID == targetSpecObj.ID)
                        return false;

                    if (McSpecHelper.IsItMyChild(pasteRec.SourceSpecObjID, targetSpecObjID))
                        return false;
                }

                // при вырезании/копировании запись может храниться в родительском разделе (если запись добавлена из обозначения формата), поэтому для операций копировать-вырезать-вставить записи решили пока в родительские разделы не вкладывать
                // проверять и инвалидировать только, если пользователь это в принципе запросил (targetPartID = a.GetPartitionID(); инф. добавлена 07.08.2020)
                if (targetPartID >= 0 && pasteRec.PartitionID != -1 && pasteRec.PartitionID != targetPartID)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The stored list is checked first, so an empty list disables paste without looking at the
        /// selection. Only a partition node or an assembly-unit node can be a target; every other
        /// node type ends at false.
        /// </summary>
        override public bool CanExecute(object parameter)
        {
            List<CutCopyRecord>? cutCopyRecordsList = SpecRoot.Get_CutCopyRecords();
            if (cutCopyRecordsList == null)
                return false;
            if (cutCopyRecordsList.Count == 0)
                return false;

            SpecProjectManager_ViewModel? specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM == null)
                return false;

            var item = specProjMnVM.SelectedItem;
            if (item == null)
                return false;

            if (item.IsItPerformanceNode)
                return false;

            if (!item.IsSupported)
                return false;

            // пока только запись можно копировать
            if (item as SpecImplementationFolder_ViewModel != null || item as SpecImplementation_ViewModel != null)
                return false;

            if (item as SpecWiringAdditionalPartitionsFolder_ViewModel != null)
                return false;

            if (item as SpecPartitionNodeViewModel != null || item as SpecAssemblyUnitViewModel != null)
            {
                SpecAssemblyUnitViewModel? auVM = item as SpecAssemblyUnitViewModel;
                if (auVM == null)
                    auVM = item.GetParent_AssemblyUnit();

                // prtID stays -1 for an assembly-unit target, which makes CanBePasted skip the
                // partition match.
                int prtID = -1;
                SpecPartitionNodeViewModel? prtVM = item as SpecPartitionNodeViewModel;
                if (prtVM != null)
                {
                    prtID = prtVM.PartitionID;
                }
                if(auVM != null)
                {
                    if (!auVM.SpecObjID.IsNull)
                    {
                        return (CanBePasted(auVM.SpecObjID, prtID, cutCopyRecordsList));
                    }
                }
            }

            return false;
        }

        override public void Execute(object parameter)
        {
            SpecProjectManager_ViewModel? specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM == null)
                return;

            var item = specProjMnVM.SelectedItem;
            if (item == null)
                return;
            if (!item.IsSupported)
                return;

            // Resolves the target as CanExecute does: the selected assembly unit or the parent
            // assembly unit, plus the partition id or -1.
            SpecAssemblyUnitViewModel? auVM = item as SpecAssemblyUnitViewModel;
            if (auVM == null)
                auVM = item.GetParent_AssemblyUnit();

            int prtID = -1;
            SpecPartitionNodeViewModel? prtVM = item as SpecPartitionNodeViewModel;
            if (prtVM != null)
            {
                prtID = prtVM.PartitionID;
            }

            if(auVM != null)
            {
                if (!auVM.SpecObjID.IsNull)
                {
                    SpecRoot.ExecuteCommand(eSpecCommand.eCmd_Paste, auVM.SpecObjID, prtID);
                }
            }
        }
    }
}
