/*
 * Builds the create-entry command with its per-partition children, and the delete-record command.
 * A public CmdCreateEntry with a Null object id and subcommands enabled follows SpecRoot's
 * active-unit changes. On each change it rebuilds one child per partition of that unit's
 * specification style, and each child carries only a partition id. Execute collects a field filter
 * from the selected tree node, adds the partition id unless the node already supplied one, and
 * hands both to SpecRoot.ExecuteCommand_Create. CmdDelete resolves the owning object id and record
 * id of the selected record and calls SpecRoot.ExecuteCommand_Delete.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;
using McSpec.ViewModels;

namespace McSpec
{
    /// <summary>
    /// создать запись в активном узле
    /// </summary>
    public class CmdCreateEntry : CommandItem
    {
        /// <summary>
        /// Object whose specification supplies the partitions. Null means the active assembly unit
        /// is read from SpecRoot each time the children are rebuilt.
        /// </summary>
        Pelvira.McObjectId m_SpecObjectID = Pelvira.McObjectId.Null;
        /// <summary>
        /// Stays -1 on the parent command and is set only by the private constructor for a
        /// partition child. It is written into the create filter unless the selection already gives
        /// a PartitionID.
        /// </summary>
        int m_PartitionID = -1;
        /// <summary>
        /// When false, Update_PartitionsSubcommands returns at once and the child list stays empty.
        /// </summary>
        bool m_bCreatePartitionsSubcommands;
        /// <summary>
        /// When true, Execute ignores the selection and sends a Null object id with only the
        /// partition id in the filter.
        /// </summary>
        bool m_bCreateIn_ActiveAssemblyUnit;
        /// <summary>
        /// Cleared and refilled in place by Update_PartitionsSubcommands, so Children always
        /// returns this same list instance.
        /// </summary>
        List<ICommandItem> m_children = new List<ICommandItem>();
        public CmdCreateEntry(Pelvira.McObjectId SpecObjectID, bool bCreatePartitionsSubcommands, bool bCreateIn_ActiveAssemblyUnit) : base(Strings.CreateEntry, 508)
        {
            m_bCreateIn_ActiveAssemblyUnit = bCreateIn_ActiveAssemblyUnit;
            m_bCreatePartitionsSubcommands = bCreatePartitionsSubcommands;
            m_SpecObjectID = SpecObjectID;

            // Only a command that tracks the active unit and builds subcommands subscribes. A
            // command bound to a fixed object id builds its children once, here.
            if (m_SpecObjectID.IsNull & bCreatePartitionsSubcommands)
            {
                SpecRoot.ActiveAssemblyUnit_Changed += this.OnActiveAssemblyUnit_Changed;
            }
            Update_PartitionsSubcommands();
        }

        override public IEnumerable<ICommandItem> Children
        {
            get
            {
                return m_children;
            }
        }

        /// <summary>
        /// Requires a SpecProjectManager_ViewModel. A selected node that is a performance node or
        /// unsupported disables the command, while no selection is allowed. After that the result
        /// depends only on RootsAssemblyUnitsCollection: a null or empty collection gives false.
        /// </summary>
        override public bool CanExecute(object parameter)
        {
            SpecProjectManager_ViewModel? specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM == null)
                return false;

            SpecBaseNodeViewModel? item = specProjMnVM.SelectedItem;
            if (item != null)
            {
                if (item.IsItPerformanceNode)
                    return false;

                if (!item.IsSupported)
                    return false;
            }

            var rootsAssemblyUnitsCollection = specProjMnVM.RootsAssemblyUnitsCollection;
            if (rootsAssemblyUnitsCollection != null)
            {
                if (rootsAssemblyUnitsCollection.Count > 0)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Builds the field filter for the new record. Example: a selected partition whose Filter
        /// maps a field to the list [A, B] yields that field = A, because only the first value of
        /// each non-empty list is used.
        /// </summary>
        override public void Execute(object parameter)
        {
            Pelvira.McObjectId au_soID = Pelvira.McObjectId.Null;
            Dictionary<Pelvira.Symbols.Specification.SpecStandartFields, object> dictFilter = new Dictionary<Pelvira.Symbols.Specification.SpecStandartFields, object>();

            if (!m_bCreateIn_ActiveAssemblyUnit)
            {
                SpecProjectManager_ViewModel? specProjMnVM = parameter as SpecProjectManager_ViewModel;
                if (specProjMnVM != null)
                {
                    SpecBaseNodeViewModel? item = specProjMnVM.SelectedItem;
                    if (item != null)
                    {
                        // The target is the selected assembly unit itself, or else its nearest
                        // parent assembly unit. If neither exists, au_soID stays Null.
                        SpecAssemblyUnitViewModel? auVM = item as SpecAssemblyUnitViewModel;
                        if (auVM == null)
                            auVM = item.GetParent_AssemblyUnit();
                        if (auVM != null)
                        {
                            au_soID = auVM.SpecObjID;
                        }

                        SpecPartitionNodeViewModel? prtVM = item as SpecPartitionNodeViewModel;
                        if (prtVM != null)
                        {
                            Dictionary<Pelvira.Symbols.Specification.SpecStandartFields, List<object>>? dictProps = prtVM.Filter;
                            if (dictProps != null)
                            {
                                foreach (Pelvira.Symbols.Specification.SpecStandartFields key in dictProps.Keys)
                                {
                                    var listFilter = dictProps[key];
                                    if (listFilter != null && listFilter.Count > 0)
                                        dictFilter[key] = listFilter[0];
                                }
                            }
                        }
                        // For the additional-partitions folder, Placement is set to the
                        // additional-electrical placement, overwriting any Placement already taken
                        // from a filter.
                        if (item is SpecWiringAdditionalPartitionsFolder_ViewModel)
                        {
                            dictFilter[Pelvira.Symbols.Specification.SpecStandartFields.Placement] = (int)Pelvira.Symbols.Specification.eSpecPlacement.ePlacement_AdditionElectrical;
                        }
                    }
                }
            }
            // A PartitionID supplied by the selected partition's filter wins. Otherwise
            // m_PartitionID is used, which is -1 on the parent command.
            if(!dictFilter.ContainsKey(Pelvira.Symbols.Specification.SpecStandartFields.PartitionID))
                dictFilter[Pelvira.Symbols.Specification.SpecStandartFields.PartitionID] = m_PartitionID;

            SpecRoot.ExecuteCommand_Create(au_soID, dictFilter);
        }

        /// <summary>
        /// Raised by SpecRoot.ActiveAssemblyUnit_Changed, so the partition children follow the
        /// newly active unit.
        /// </summary>
        private void OnActiveAssemblyUnit_Changed(object? sender, EventArgs e)
        {
            this.Update_PartitionsSubcommands();
        }

        /// <summary>
        /// Clears the children before any lookup, so a missing unit, specification or style leaves
        /// the list empty rather than stale. Each partition of the style becomes one child, in
        /// style order. The child is named after the partition, and its image index is picked from
        /// the partition id, with -1 for ids not listed.
        /// </summary>
        public void Update_PartitionsSubcommands()
        {
            if (!m_bCreatePartitionsSubcommands)
                return;

            Pelvira.Symbols.Specification.McSpecificationObject? au = null;
            if (m_SpecObjectID.IsNull) // use active assembly unit
            {
                au = SpecRoot.GetActiveAssemblyUnit();
            }
            else
            {
                au = Pelvira.DatabaseServices.McObjectManager.GetObject(m_SpecObjectID) as Pelvira.Symbols.Specification.McSpecificationObject;
            }

            m_children.Clear();
            if (au == null)
                return;

            Pelvira.Symbols.Specification.McSpecification? mcSpec = au.getSpecification();
            if (mcSpec == null)
                return;

            Pelvira.Symbols.Specification.SpecStyle? style = mcSpec.GetStyle();
            if (style == null)
                return;

            // get and create partitions subcommands
            int iPrtCnt = style.GetPartitionCount();
            for (int iPrtIdx = 0; iPrtIdx < iPrtCnt; iPrtIdx++)
            {
                int prtID = style.GetPartitionId(iPrtIdx);

                int imageIdx = -1;
                if (prtID == (int)Pelvira.Symbols.Specification.ePartitions.prtInstruments)
                    imageIdx = 225;
                else if (prtID == (int)Pelvira.Symbols.Specification.ePartitions.prtElectrical)
                    imageIdx = 384;
                else if (prtID == (int)Pelvira.Symbols.Specification.ePartitions.prtOuterEquipment)
                    imageIdx = 331;
                else if (prtID == (int)Pelvira.Symbols.Specification.ePartitions.prtSoftware)
                    imageIdx = 569;
                else if (prtID == (int)Pelvira.Symbols.Specification.ePartitions.prtComplexes)
                    imageIdx = 25;
                else if (prtID == (int)Pelvira.Symbols.Specification.ePartitions.prtAssemblyUnits)
                    imageIdx = 282;
                else if (prtID == (int)Pelvira.Symbols.Specification.ePartitions.prtMaterials)
                    imageIdx = 583;
                else if (prtID == (int)Pelvira.Symbols.Specification.ePartitions.prtWiring)
                    imageIdx = 609;

                // The child inherits m_bCreateIn_ActiveAssemblyUnit but not m_SpecObjectID. Its
                // subcommand flag stays false, so it has no children and no event subscription.
                m_children.Add(new CmdCreateEntry(prtID, style.GetPartitionName(prtID), imageIdx, m_bCreateIn_ActiveAssemblyUnit));
            }
        }

        /// <summary>
        /// Partition child: after the base constructor sets the default text, Name is replaced with
        /// the style's partition name.
        /// </summary>
        private CmdCreateEntry(int iPartitionID, String displayName, int ImageIndex, bool bCreateIn_ActiveAssemblyUnit) : base(Strings.CreateEntry, ImageIndex)
        {
            m_bCreateIn_ActiveAssemblyUnit = bCreateIn_ActiveAssemblyUnit;
            m_PartitionID = iPartitionID;
            this.Name = displayName;
        }
    }

    /// <summary>
    /// удалить запись из спецификации
    /// </summary>
    public class CmdDelete : CommandItem
    {
        public CmdDelete() : base(Strings.Delete, 3)
        {
        }

        /// <summary>
        /// Enabled only when the selected node is supported, is not a performance node, and is a
        /// SpecRecNodeViewModel.
        /// </summary>
        override public bool CanExecute(object parameter)
        {
            var specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM == null)
                return false;

            var item = specProjMnVM.SelectedItem;
            if (item == null)
                return false;

            if (item.IsItPerformanceNode)
                return false;

            if (!item.IsSupported)
                return false;

            if (item as SpecRecNodeViewModel != null)
                return true;
            return false;
        }
        override public void Execute(object parameter)
        {
            var specProjMnVM = parameter as SpecProjectManager_ViewModel;
            if (specProjMnVM == null)
                return;

            var item = specProjMnVM.SelectedItem as SpecRecNodeViewModel;
            if (item == null)
                return;

            if (!item.IsSupported)
                return;

            Pelvira.McObjectId specObjID = Pelvira.McObjectId.Null;
            int recID = -1;

            // A record under an assembly unit is deleted by its parent's object id and its
            // RecordID. With no parent, a node that is itself a SpecAssemblyUnitViewModel is sent
            // with recID -1. Otherwise specObjID stays Null and nothing is sent.
            SpecAssemblyUnitViewModel? auParentVM = item.GetParent_AssemblyUnit();
            if (auParentVM != null)
            {
                specObjID = auParentVM.SpecObjID;
                recID = item.RecordID;
            }
            else
            {
                SpecAssemblyUnitViewModel? thisAuVM = item as SpecAssemblyUnitViewModel;
                if (thisAuVM != null)
                {
                    specObjID = thisAuVM.SpecObjID;
                }
            }
            if (!specObjID.IsNull)
            {
                SpecRoot.ExecuteCommand_Delete(specObjID, recID);
            }
        }
    };
}
