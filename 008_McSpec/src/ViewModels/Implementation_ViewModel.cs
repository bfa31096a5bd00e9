/*
 * Presents one specification record, identified by its id, as editable properties for a list row.
 * Partition, designation, denomination and count are read from and written to the specification on
 * every access rather than cached. With no specification, a negative id or a field of another
 * type, reads fall back to no partition, an empty string or 0. The constructor builds the list of
 * all the specification's partitions for choosing the record's partition, and keeps the one
 * command the row offers.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Pelvira;
using Pelvira.Symbols.Specification;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;

namespace McSpec.ViewModels
{
    public class Implementation_ViewModel : ViewModelBase
    {
        #region Private fields
        private McSpecification m_spec = null;
        private int m_RecID = -1;

        /// <summary>
        /// Holds at most one command, the one passed to the constructor; a null command leaves it
        /// empty.
        /// </summary>
        private List<ICommandItem> m_cmds = new List<ICommandItem>();
        private List<Partition_ViewModel> m_PartitionList = new List<Partition_ViewModel>();
        #endregion
        #region Construction
        public Implementation_ViewModel(McSpecification spec, int recID, ICommandItem cmd)
        {
            m_spec = spec;
            m_RecID = recID;

            if (cmd != null) { m_cmds.Add(cmd); }

            if (null != m_spec)
            {
                // Partitions are listed in the specification's index order, each with its name
                // looked up by id.
                int iCount = m_spec.GetPartitionCount();
                for (int i = 0; i < iCount; i++)
                {
                    int iPartID = m_spec.GetPartitionId(i);
                    m_PartitionList.Add(new Partition_ViewModel(iPartID, m_spec.GetPartitionName(iPartID)));
                }
            }
        }
        #endregion

        #region Public properies

        /// <summary>
        /// Gets a collection of partation viewmodels.
        /// </summary>
        public List<Partition_ViewModel> PartitionsList
        {
            get { return m_PartitionList; }
        }

        /// <summary>
        /// Номер раздела
        /// </summary>
        public Partition_ViewModel Partition
        {
            get
            {
                int iPartID = -1;
                // The record type field may hold either a partition id or a partition name; a name
                // is resolved to an id through the specification.
                object recordType = GetRecordData((int)SpecStandartFields.e0_RecType);
                if (recordType is int)
                {
                    iPartID = (int)recordType;
                }
                else if (recordType is string)
                {
                    string partitionName = recordType as string;
                    if (partitionName != null && m_spec != null)
                    {
                        iPartID = m_spec.GetPartitionIdByName(partitionName);
                    }
                }

                // Returns null when the resolved id matches no partition in the list, which
                // includes the fallback of -1 unless some partition has that id.
                return m_PartitionList.FirstOrDefault(x => x.PartitionID == iPartID);
            }
            set
            {
                int iPartID = -1;
                Partition_ViewModel pVal = value;
                if (pVal != null)
                {
                    iPartID = pVal.PartitionID;
                }

                // A null value writes -1 into the record type field, and the change notification
                // is raised even if the write failed.
                SetRecordData(iPartID, (int)SpecStandartFields.e0_RecType);
                this.NotifyPropertyChanged(() => this.Partition);
            }
        }

        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public int RecID
        {
            get { return m_RecID; }
        }

        /// <summary>
        /// Обозначение
        /// </summary>
        public string Designation
        {
            get
            {
                string result = string.Empty;
                object designation = GetRecordData((int)SpecStandartFields.e4_Designator);
                if (designation != null)
                {
                    result = designation.ToString();
                }
                return result;
            }
            set
            {
                SetRecordData(value, (int)SpecStandartFields.e4_Designator);
                this.NotifyPropertyChanged(() => this.Designation);
            }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Denomination
        {
            get
            {
                string result = string.Empty;
                object denomination = GetRecordData((int)SpecStandartFields.e5_Denomination);
                if (denomination != null)
                {
                    result = denomination.ToString();
                }
                return result;
            }
            set
            {
                SetRecordData(value,  (int)SpecStandartFields.e5_Denomination);
                this.NotifyPropertyChanged(() => this.Denomination);
            }
        }

        /// <summary>
        /// Количество
        /// </summary>
        public int Count
        {
            get
            {
                int result = 0;
                object count = GetRecordData((int)SpecStandartFields.e6_Count);
                // A value of any type other than Int32 reads as 0.
                if (count is Int32)
                {
                    result = (int)count;
                }
                return result;
            }
            set
            {
                // Zero and negative values are stored as 0; for example -3 is stored as 0 and 5 as
                // 5.
                int iCount = 0; // Количество не может быть отрицательным
                if (value > 0) { iCount = value; }
                SetRecordData(iCount, (int)SpecStandartFields.e6_Count);
                this.NotifyPropertyChanged(() => this.Count);
            }
        }

        /// <summary>
        /// Gets ordered commands collection.
        /// </summary>
        public IEnumerable<ICommandItem> Commands
        {
            get { return this.m_cmds; }
        }
        #endregion

        #region handling records
        private object GetRecordData(int field)
        {
            if (m_spec != null && m_RecID >= 0)
            {
                return m_spec.GetRecordData(m_RecID, field);
            }
            return null;
        }

        /// <summary>
        /// Returns false without calling the specification when it is null or the id is negative;
        /// the property setters ignore this result.
        /// </summary>
        private bool SetRecordData(object val, int field)
        {
            return (m_spec != null && m_RecID >= 0 && m_spec.SetRecordData(m_RecID, field, val));
        }
        #endregion
    }
}
