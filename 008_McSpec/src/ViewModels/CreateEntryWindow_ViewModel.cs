/*
 * Backs a dialog that creates one specification entry. It holds the entered denomination,
 * designation, format, count, standard size and standard, plus the selectable partitions and the
 * command lists for the format and material fields. Choosing a partition through SelectedPartition
 * or ChangeSelectedPartition fills in default count, format and designation for that partition
 * type, then revalidates every property. The validation rules for Format and Count depend on the
 * selected partition, so those fields are required only for some partition types. RefreshCommands
 * re-queries the format commands whenever the partition or the bound format object changes.
 */
using System;
using System.Linq;

using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.Symbols.Specification;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;

using McSpec.Resources;
using McSpec.ViewModels;

namespace McSpec.ViewModels
{
    public class CreateEntryWindow_ViewModel : ValidatingViewModel
    {
        /*
        0 Докум./Уст.단./Assembly
        1 Сборочн./Комплекс./Complex
        2 Сб.ед.или Комп./Ут.ед.или комп./Assembly unit or CAU
        3 Деталь
        4 Станд. изд./Std. Product
        5 Проч. изд./Other Product
        6 Материал./Material
        7 Комплект
        */

        #region Private fields
        private nint m_WindowHandle = 0;
        private string m_denomination;
        private string m_desigantion;
        /// <summary>
        /// Commands offered next to the format field, in the order the constructor adds them;
        /// RefreshCommands re-queries only this list.
        /// </summary>
        private ObservableCollection<ICommandItem> m_formatCmds = new ObservableCollection<ICommandItem>();
        private ObservableCollection<ICommandItem> m_materialCmds = new ObservableCollection<ICommandItem>();
        /// <summary>
        /// Filled once in the constructor from the dictionary passed in; SelectedPartition expects
        /// its value to be one of these instances.
        /// </summary>
        private ObservableCollection<PartitionComboboxData> m_Partitions = new ObservableCollection<PartitionComboboxData>();
        private PartitionComboboxData m_selectedPartition;
        public string m_format;
        private int m_count = 0;
        /// <summary>
        /// Id of the object bound to the format field; McObjectId.Null means none is bound.
        /// </summary>
        private McObjectId m_formatID = McObjectId.Null;
        #endregion
        /// <summary>
        /// specPartitions maps partition id to display name, and a null dictionary gives an empty
        /// partition list. No partition is selected after construction, and with none selected the
        /// Format and Count rules both pass.
        /// </summary>
        public CreateEntryWindow_ViewModel(Dictionary<int, string> specPartitions)
        {
            Denomination = "";
            Designation = "";
            Format = "";
            // Count starts at 1, which already satisfies the count rule for partitions that
            // require at least one item.
            Count = 1;
            StandardSize = "";
            Standard = "";

            m_formatCmds.Add(new CmdBindFormatID_ToModel());
            m_formatCmds.Add(new CmdRemoveFormatID_FromModel());
            m_formatCmds.Add(new CmdTakeValueFromFormat());

            m_materialCmds.Add(new CmdGetMaterial());

            m_formatID = McObjectId.Null;

            if (null != specPartitions)
            {
                // Partitions appear in the dictionary's enumeration order.
                foreach (int id in specPartitions.Keys)
                {
                    m_Partitions.Add(new PartitionComboboxData(id, specPartitions[id]));
                }
            }

            //validation
            AddPropertyValidationRule(() => Denomination, Denomination_ValidationRule);
            AddPropertyValidationRule(() => Format, Format_ValidationRule);
            AddPropertyValidationRule(() => Count, Count_ValidationRule);

        }

        /// <summary>
        /// Denomination validation rule
        /// </summary>
        /// <returns>Validation result of a Denomination</returns>
        private string Denomination_ValidationRule()
        {
            // Null and empty both fail; a string of spaces passes.
            if (string.IsNullOrEmpty(m_denomination))
            {
                return "Denomination is empty";
            }
            return null;
        }

        /// <summary>
        /// Format validation rule
        /// </summary>
        /// <returns>Validation result of a Format</returns>
        private string Format_ValidationRule()
        {
            PartitionComboboxData pPartition = SelectedPartition;
            if (null != pPartition)
            {
                // Format is required only for partitions 0, 2 and 3. For example, with partition 4
                // selected an empty Format passes, while with partition 3 it returns the error.
                // Selecting 0, 2 or 3 also sets Format to Strings.WithoutDrawing, so this rule
                // fails only if the user clears it.
                if (0 == pPartition.PartitionID || //Документ
                    3 == pPartition.PartitionID || //Деталь
                    2 == pPartition.PartitionID)   //Сборочная единица
                {
                    if (string.IsNullOrEmpty(Format))
                    {
                        return "Format is empty";
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Count validation rule
        /// </summary>
        /// <returns>Validation result of a Count</returns>
        private string Count_ValidationRule()
        {
            PartitionComboboxData pPartition = SelectedPartition;
            if (null != pPartition)
            {
                // Every partition except 0 and 1 needs a count of at least 1. SelectedPartition
                // resets partitions 0 and 1 to a count of 0, and they are not checked here, so 0
                // is accepted for them.
                if (3 == pPartition.PartitionID || //Деталь
                    2 == pPartition.PartitionID || //Сборочная единица
                    4 == pPartition.PartitionID || //Стандартные изделия
                    5 == pPartition.PartitionID || //Прочие изделия
                    6 == pPartition.PartitionID || //Материалы
                    7 == pPartition.PartitionID)   //Комплект
                {
                    if (Count < 1)
                    {
                        return Strings.CountMustBeGreaterThan0;
                    }
                }
            }
            return null;
        }

        public IntPtr WindowHandle
        {
            get { return this.m_WindowHandle; }
            set { this.m_WindowHandle = value; }
        }

        /// <summary>
        /// Gets or sets denomination
        /// </summary>
        public string Denomination
        {
            get { return m_denomination; }
            set
            {
                if (m_denomination != value)
                {
                    m_denomination = value;
                    this.NotifyPropertyChanged(() => this.Denomination);
                }
            }
        }

        /// <summary>
        /// Gets or sets Designation
        /// </summary>
        public string Designation
        {
            get { return m_desigantion; }
            set
            {
                if (m_desigantion != value)
                {
                    m_desigantion = value;
                    this.NotifyPropertyChanged(() => this.Designation);
                }
            }
        }

        /// <summary>
        /// Gets or sets selected Partition
        /// </summary>
        public PartitionComboboxData SelectedPartition
        {
            get { return m_selectedPartition; }
            set
            {
                // Only a different instance changes anything. Reassigning the current partition
                // skips the defaults and validation but still refreshes commands below. Defaults
                // are applied before ValidateAllProperties, so the rules judge the new values.
                if (!Object.ReferenceEquals(m_selectedPartition, value))
                {
                    if (null != value)
                    {
                        // A partition not taken from Partitions only logs a debug message; the
                        // assignment still goes ahead.
                        if (!m_Partitions.Contains(value))
                        {
                            McContext.DebugOutputMessage("Error: incorrect changing selected node type in Create entry window. Please use CreateEntryWindowDaraModel.ChangeSelectedNodeType method.");
                        }
                    }

                    // Set sets in Partitions
                    if (null != m_selectedPartition) { m_selectedPartition.IsSelected = false; }

                    // The old item is unflagged before the new one is stored and flagged, so at
                    // most one partition has IsSelected set.
                    m_selectedPartition = value;

                    // Get sets in Partitions
                    if (null != m_selectedPartition) { m_selectedPartition.IsSelected = true; }

                    // Defaults by partition: 0 gives Count 0 and Strings.WithoutDrawing; 1 gives
                    // Count 0 and a null format; 2 and 3 keep Count and get
                    // Strings.WithoutDrawing. Partitions 4 and 5 get a null format and an empty
                    // designation, and 6 and 7 get a null format. Denomination is never touched.
                    if (null != m_selectedPartition)
                    {
                        // Set default values:
                        if (0 == m_selectedPartition.PartitionID ||  //Док/Уст/Ассембли
                            1 == m_selectedPartition.PartitionID)    //Сборочная/Комплекс/Комплекс
                        {
                            this.Count = 0;
                            // Raised explicitly because the Count setter stays silent when the
                            // count was already 0.
                            this.NotifyPropertyChanged<int>(() => this.Count);
                        }

                        // Set default values: 
                        if (1 == m_selectedPartition.PartitionID || //Сборочная/Комплекс/Комплекс
                            4 == m_selectedPartition.PartitionID || //Станд. изд./Std. Product
                            5 == m_selectedPartition.PartitionID || //Проч. изд./Other Product
                            6 == m_selectedPartition.PartitionID || //Материал./Material
                            7 == m_selectedPartition.PartitionID)   //Комплект
                        {
                            this.Format = null;
                        }
                        else
                        {
                            this.Format = Strings.WithoutDrawing;
                        }
                        // Raised even when Format already held the default, since the setter only
                        // notifies on a change.
                        this.NotifyPropertyChanged< string >(() => this.Format);
                        
                        if (4 == m_selectedPartition.PartitionID || //Станд. изд./Std. Product//StandardProduct
                            5 == m_selectedPartition.PartitionID)   //Проч. изд./Other Product //OtherProduct
                        {
                            this.Designation = string.Empty;
                        }
                    }

                    // Notify
                    this.NotifyPropertyChanged(() => this.SelectedPartition);

                    // Validation
                    this.ValidateAllProperties();
                }
                // Runs on every set, including a repeated value, so the format commands
                // re-evaluate against the current partition.
                this.RefreshCommands();
            }
        }

        /// <summary>
        /// Gets or sets format
        /// </summary>
        public string Format
        {
            get { return m_format; }
            set
            {
                if (m_format != value)
                {
                    m_format = value;
                    this.NotifyPropertyChanged(() => this.Format);
                }
            }
        }

        /// <summary>
        /// Gets or sets count
        /// </summary>
        public int Count
        {
            get { return m_count; }
            set
            {
                if (m_count != value)
                {
                    m_count = value;
                    this.NotifyPropertyChanged(() => this.Count);
                }
            }
        }
        public string StandardSize { get; set; }

        public string Standard { get; set; }

        public List<string> FormatValues
        {
            get { return Constants.FormatValues; }
        }
        /// <summary>
        /// Gets DrawingID Value
        /// </summary>
        public McObjectId FormatID
        {
            get { return m_formatID; }
            set 
            {
                // A new id both notifies and re-queries the format commands' CanExecute state;
                // assigning the same id does neither.
                if (m_formatID != value)
                {
                    m_formatID = value;
                    this.NotifyPropertyChanged(() => this.FormatID);
                    this.RefreshCommands();
                }
            }
        }

        /// <summary>
        ///  Gets or sets autocomplete values for designation field
        /// </summary>
        public IEnumerable AutoComplete_Designation { get; set; }

        /// <summary>
        /// Gets or sets autocomplete values for denomination field
        /// </summary>
        public IEnumerable AutoComplete_Denomination { get; set; }

        /// <summary>
        /// Gets collection of commands that linked to format.
        /// </summary>
        public ObservableCollection<ICommandItem> FormatCommands
        {
            get { return this.m_formatCmds; }
        }
        /// <summary>
        /// Gets collection of commands that linked to material.
        /// </summary>
        public ObservableCollection<ICommandItem> MaterialCommands
        {
            get { return this.m_materialCmds; }
        }

        /// <summary>
        /// Gets collection of partitions
        /// </summary>
        public ObservableCollection<PartitionComboboxData> Partitions
        {
            get { return this.m_Partitions; }
        }

        /// <summary>
        /// Only the format commands are refreshed, and items that are not CommandItem instances are
        /// skipped; the material commands are never refreshed here.
        /// </summary>
        public void RefreshCommands()
        {
            foreach (ICommandItem cmd in m_formatCmds)
            {
                CommandItem pCmd = cmd as CommandItem;
                if (null != pCmd)
                {
                    pCmd.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Selects the partition by it's ID.
        /// </summary>
        public bool ChangeSelectedPartition(int iPartitionID)
        {
            // Selects the first partition with the given id through SelectedPartition, so defaults
            // and validation apply. If no partition has that id, it returns false and the
            // selection stays as it was.
            foreach (PartitionComboboxData pData in m_Partitions)
            {
                if (pData.PartitionID == iPartitionID)
                {
                    this.SelectedPartition = pData;
                    return true;
                }
            }
            return false;
        }

    }
}
