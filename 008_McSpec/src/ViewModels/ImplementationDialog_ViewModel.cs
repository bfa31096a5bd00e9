/*
 * Splits a specification's records into two groups, each wrapped in an Implementation_ViewModel
 * carrying the command that applies to it. Records shared by every performance have a negative
 * perf index and carry the add command. Records of the performance index passed to the constructor
 * carry the delete command. The add command copies a shared record into a new record tagged with
 * this index. The delete command removes a record from both the list and the specification, and
 * the empty-record command creates a fresh documentation record for this index. Designations and
 * denominations of loaded records also become autocomplete suggestions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

using Pelvira;
using Pelvira.Symbols.Specification;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;

namespace McSpec.ViewModels
{
    public class ImplementationDialog_ViewModel : ValidatingViewModel
    {
        #region Private fields
        private McSpecification m_spec = null;
        private ObservableCollection<Implementation_ViewModel> m_ConstContent = new ObservableCollection<Implementation_ViewModel>();
        private ObservableCollection<Implementation_ViewModel> m_ImplContent = new ObservableCollection<Implementation_ViewModel>();
        private CommandItem m_addCmd;
        private CommandItem m_deleteCmd;
        private ObservableCollection<AutoCompleteItem_ViewModel> m_DesignationList = new ObservableCollection<AutoCompleteItem_ViewModel>();
        private ObservableCollection<AutoCompleteItem_ViewModel> m_DenominationList = new ObservableCollection<AutoCompleteItem_ViewModel>();

        /// <summary>
        /// Stays -1 unless the constructor sets it; a negative index loads no records.
        /// </summary>
        private int m_PerfIndex = -1;

        protected List<ICommandItem> m_VariableDataCommands = new List<ICommandItem>();
        #endregion Private fields

        #region Construction
        public ImplementationDialog_ViewModel(McSpecification spec, int perfIndex)
        {
            m_spec = spec;
            m_PerfIndex = perfIndex;

            // Only the empty-record command goes into VariableDataCommands; the add and delete
            // commands are handed to each record's view model instead.
            m_VariableDataCommands.Add(new CommandItem(Strings.AddEmptyRecord,AddEmptyImplRecord_Execute, 364));
	        m_addCmd    = new CommandItem(Strings.AddToVariableData,          AddToImpl_Execute,         364);
            m_deleteCmd = new CommandItem(Strings.RemoveFromVariableData,     RemoveFromImpl_Execute,    365);

            // With a null spec or a negative performance index, both record lists and both
            // autocomplete lists stay empty.
            if (m_spec != null && m_PerfIndex >= 0)
            {
		        List<SpecRecord> recs = m_spec.GetAllRecords();
                if (recs != null && recs.Count > 0)
                {
                    foreach (SpecRecord rec in recs)
                    {
                        object perfIndexValue = rec.GetFieldCont((int)SpecStandartFields.e11_PerfIndex);
                        // Records whose perf-index field is not an Int32 are skipped entirely,
                        // autocomplete included. Records of another performance appear in neither
                        // list but still feed the autocomplete lists.
                        if (perfIndexValue is Int32)
                        {
                            Int32 i = (Int32)perfIndexValue;
                            // Example with m_PerfIndex 2: a record with index -1 goes to
                            // ConstContent with the add command, one with index 2 goes to
                            // ImplContent with the delete command, and one with index 1 goes to
                            // neither.
                            if (i < 0)
                            {
								ConstContent.Add(new Implementation_ViewModel(m_spec, rec.GetUID(), m_addCmd));
							}
                            else if (i == m_PerfIndex)
                            {
                                ImplContent.Add(new Implementation_ViewModel(m_spec, rec.GetUID(), m_deleteCmd));
                            }

                            object designation = rec.GetFieldCont((int)SpecStandartFields.e4_Designator);
                            if (designation != null)
                            {
                                // Each record adds its own entry, so a designation used by several
                                // records appears several times.
                                m_DesignationList.Add(new AutoCompleteItem_ViewModel(designation.ToString()));
                            }

                            object denomination_ = rec.GetFieldCont((int)SpecStandartFields.e5_Denomination);
                            if (denomination_ != null)
                            {
                                m_DenominationList.Add(new AutoCompleteItem_ViewModel(denomination_.ToString()));
                            }
                        }
                    }
                }
		    }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Номер варианта исполнения изделия в параметрической спецификации
        /// </summary>
        public int PerformanceIndex
        {
            get { return m_PerfIndex; }
        }

        /// <summary>
        /// Записи, общие для всех исполнений
        /// </summary>
        public ObservableCollection<Implementation_ViewModel> ConstContent
        {
            get { return m_ConstContent; }
        }

        /// <summary>
        /// Записи текущего исполнения
        /// </summary>
        public ObservableCollection<Implementation_ViewModel> ImplContent
        {
            get { return m_ImplContent; }
        }

        /// <summary>
        /// Обозначение
        /// </summary>
        public ObservableCollection<AutoCompleteItem_ViewModel> DesignationList
        {
            get { return m_DesignationList; }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public ObservableCollection<AutoCompleteItem_ViewModel> DenominationList
        {
            get { return m_DenominationList; }
        }

        /// <summary>
        /// Gets ordered commands collection.
        /// </summary>
        public IEnumerable<ICommandItem> VariableDataCommands
        {
            get { return this.m_VariableDataCommands; }
        }
        #endregion
        #region Command methods
        private void AddEmptyImplRecord_Execute(object parameter)
        {
            // parameter only has to be non-null; its value is not used otherwise.
            if (null == parameter || null == m_spec) { return; }

            // A null m_spec makes this command do nothing, like the other commands.
            int uid = m_spec.CreateRecord((int)SpecStandartPartitions.PbInvalid);
            if (uid >= 0)
            {
                SpecRecord rec = m_spec.GetRecordRef(uid);
                if (rec != null)
                {
                    // The record is created in the invalid partition, then retyped as
                    // documentation with a count of 1 and this performance index. That index puts
                    // it in ImplContent when the dialog is built again.
                    rec.SetFieldCont((int)SpecStandartFields.e0_RecType, SpecStandartPartitions.PbDocumentation);
                    rec.SetFieldCont((int)SpecStandartFields.e6_Count, 1);
                    rec.SetFieldCont((int)SpecStandartFields.e11_PerfIndex, m_PerfIndex);
                    m_ImplContent.Add(new Implementation_ViewModel(m_spec, uid, m_deleteCmd));
                }
            }
        }

        private void AddToImpl_Execute(object parameter)
        {
            if (null == parameter) { return; }

            Implementation_ViewModel imp = parameter as Implementation_ViewModel;
            if (null != imp)
            {
                // The source record is left in place and stays in ConstContent; the copy is a
                // separate new record.
                int resOriginalUID = imp.RecID;
                if (resOriginalUID >= 0 && m_spec != null)
                {
                    // Создание новой записи
                    int newUID = m_spec.CreateRecord((int)SpecStandartPartitions.PbInvalid);
                    if (newUID >= 0)
                    {
                        // Копируем данные
                        SpecRecord newRec = m_spec.GetRecordRef(newUID);
                        if (newRec != null)
                        {
                            m_spec.Copy(newRec, resOriginalUID);
                            // The index is written after Copy, so whatever Copy left in that field
                            // is replaced and the new record belongs to this performance.
                            newRec.SetFieldCont((int)SpecStandartFields.e11_PerfIndex, m_PerfIndex);
                            m_ImplContent.Add(new Implementation_ViewModel(m_spec, newUID, m_deleteCmd));
                        }
                    }
                }
            }
        }

        private void RemoveFromImpl_Execute(object parameter)
        {
            if (null == parameter) { return; }

            Implementation_ViewModel imp = parameter as Implementation_ViewModel;
            // Only items listed in ImplContent can be removed, so shared records cannot be deleted
            // through this command. The list entry is removed even when the record id is negative
            // or there is no specification.
            if (imp != null && m_ImplContent.Contains(imp))
            {
                m_ImplContent.Remove(imp);
                int resUID = imp.RecID;
                if (resUID >= 0 && m_spec != null)
                {
                    m_spec.RemoveRecord(resUID);
                }
            }
        }
        #endregion Command methods
    }
}
