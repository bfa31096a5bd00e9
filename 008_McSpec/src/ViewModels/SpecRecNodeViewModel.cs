/*
 * View model for one specification record shown as a tree leaf. Synchronize copies the record's
 * group, designation, denomination, number and flags into change-notifying properties, and derives
 * the display name, image and type label from them. Partition-dependent values are recomputed only
 * when the group changes. It also checks the specification's leader lists to see whether this
 * record shares a leader with other records, and whether its partition can have positions. At the
 * end of each sync it refreshes the property-grid descriptors built by InitTypeDescriptor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;

using Pelvira;
using Pelvira.Symbols.Specification;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;

namespace McSpec.ViewModels
{
	public class SpecRecNodeViewModel : SpecBaseNodeViewModel
	{
		/// <summary>
		/// Stays -1 when the node is built from a null record.
		/// </summary>
		int m_RecordID							= -1;
		string m_strDesignation					= string.Empty;
		string m_strDenomination				= string.Empty;
		/// <summary>
		/// Empty means the name has not been built yet. Synchronize uses this to force the first
		/// name build.
		/// </summary>
		string m_strName						= string.Empty;
		ImageSource m_Image						= null;
		/// <summary>
		/// -1 when the record has no integer group field. That value selects no image and an empty
		/// type label.
		/// </summary>
		int m_PartitionID						= -1;
		/// <summary>
		/// -1 when the record has no integer number field. FolderComparer orders record nodes by
		/// this value.
		/// </summary>
		int m_iSortOrder						= -1;
		string m_RecordType						= string.Empty;
		bool m_bRecHasInsertionsAttr			= false;
		bool m_bCanHaveLeaders					= false;
		bool m_bHaveLeaderWithOtherRecords		= false;

		#region properties

		public int RecordID
		{
			get { return m_RecordID; }
			set
			{
				if (m_RecordID != value)
				{
					m_RecordID = value;
					NotifyPropertyChanged(() => RecordID);
				}
			}
		}

		public string Designation
		{
			get { return m_strDesignation; }
			protected set
			{
				if (value != m_strDesignation)
				{
					m_strDesignation = value;
					NotifyPropertyChanged(() => Designation);
				}
			}
		}
		public string Denomination
		{
			get { return m_strDenomination; }
			protected set
			{
				if (value != m_strDenomination)
				{
					m_strDenomination = value;
					NotifyPropertyChanged(() => Denomination);
				}
			}
		}
		/// <summary>
		/// The setter assigns the name directly, but Synchronize overwrites it whenever the
		/// designation, denomination or partition changes.
		/// </summary>
		public override string Name
		{
			get { return m_strName; }
			set
			{
				if (value != m_strName)
				{
					m_strName = value;
					NotifyPropertyChanged(() => Name);
				}
			}
		}

		public override ImageSource Image
		{
			get { return m_Image; }
			set
			{
				if (value != m_Image)
				{
					m_Image = value;
					NotifyPropertyChanged(() => Image);
				}
			}
		}

		/// <summary>
		/// This and the setters below are private, so these values change only through the Update_
		/// methods.
		/// </summary>
		public int PartitionID
		{
			get { return m_PartitionID; }
			private set
			{
				if (value != m_PartitionID)
				{
					m_PartitionID = value;
					NotifyPropertyChanged(() => PartitionID);
				}
			}
		}

		public int SortOrder
		{
			get { return m_iSortOrder; }
			private set
			{
				if (value != m_iSortOrder)
				{
					m_iSortOrder = value;
					NotifyPropertyChanged(() => SortOrder);
				}
			}
		}

		public string RecordType
		{
			get { return m_RecordType; }
			private set
			{
				if (value != m_RecordType)
				{
					m_RecordType = value;
					NotifyPropertyChanged(() => RecordType);
				}
			}
		}

		public bool RecHasInsertionsAttr
		{
			get { return m_bRecHasInsertionsAttr; }
			private set
			{
				if (value != m_bRecHasInsertionsAttr)
				{
					m_bRecHasInsertionsAttr = value;
					NotifyPropertyChanged(() => RecHasInsertionsAttr);
				}
			}
		}

		public bool CanHaveLeaders
		{
			get { return m_bCanHaveLeaders; }
			private set
			{
				if (value != m_bCanHaveLeaders)
				{
					m_bCanHaveLeaders = value;
					NotifyPropertyChanged(() => CanHaveLeaders);
				}
			}
		}

		public bool HaveLeaderWithOtherRecords
		{
			get { return m_bHaveLeaderWithOtherRecords; }
			private set
			{
				if (value != m_bHaveLeaderWithOtherRecords)
				{
					m_bHaveLeaderWithOtherRecords = value;
					NotifyPropertyChanged(() => HaveLeaderWithOtherRecords);
				}
			}
		}

		#endregion

		#region constructor

		public SpecRecNodeViewModel(SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec, SpecRecord rec)
			: base(parentNodeVM)
		{
			// RecordID is set without a change notification, and Synchronize never changes it
			// afterwards.
			if (rec != null)
				m_RecordID = rec.GetUID();
			Synchronize(parentNodeVM, parentSpec, rec);
		}




		#endregion

		#region methods

		public virtual void Synchronize(SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec, SpecRecord rec)
		{
			// Flags and leader state are refreshed on every call, regardless of the change checks
			// below.
			this.Update_IsSupported(parentNodeVM);
			Update_RecHasInsertionsAttr(rec);
			Update_HaveLeaderWithOtherRecords(parentSpec, rec);

			// Name is rebuilt on first load, or if partition, designation or denomination changed.
			bool bUpdateName = string.IsNullOrEmpty(m_strName);

			// A partition change also re-derives the leader capability, image and type label,
			// which depend only on the group. The type label must be current before Update_Name,
			// which falls back to it.
			if (Update_PartitionID(rec))
			{
				Update_CanHaveLeaders(parentSpec, rec);
				Update_Image();
				Update_RecordType();
				bUpdateName = true;
			}

			if (Update_Designation(rec))
				bUpdateName = true;
			if (Update_Denomination(rec))
				if (!bUpdateName)
					bUpdateName = true;

			if (bUpdateName)
				Update_Name();

			// Only a changed sort number triggers CommitEdit; changes to other fields do not.
			if (Update_SortOrder(rec))
				this.CommitEdit();
				
			// Descriptors refresh last, so they see the fields updated above.
			Update_Properties();
		}

		/// <summary>
		/// A missing record or field counts as an empty string. So a record that loses its
		/// designation clears it, and the method reports a change, which makes Synchronize rebuild
		/// the name.
		/// </summary>
		protected bool Update_Designation(SpecRecord rec)
		{
			string strDesignation = string.Empty;
			if (rec != null)
			{
				object designation = rec.GetFieldCont((int)SpecStandartFields.SPEC_RECORD_DESIGNATION);
				if (designation != null)
					strDesignation = designation.ToString();
			}
			if (string.Compare(strDesignation, this.Designation) != 0)
			{
				this.Designation = strDesignation;
				return true;
			}
			return false;
		}

		protected bool Update_Denomination(SpecRecord rec)
		{
			string strDenomination = string.Empty;
			if (rec != null)
			{
				object denomination = rec.GetFieldCont((int)SpecStandartFields.SPEC_RECORD_DENOMINATION);
				if (denomination != null)
					strDenomination = denomination.ToString();
			}
			if (string.Compare(strDenomination, this.Denomination) != 0)
			{
				this.Denomination = strDenomination;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Joins designation and denomination with one space and skips empty parts. When both are
		/// empty, it uses the type label in parentheses. Example: "A.01" and "Bolt" give "A.01
		/// Bolt". Both empty with partition -1, whose type label is empty, gives "()".
		/// </summary>
		protected bool Update_Name()
		{
			StringBuilder result = new StringBuilder(this.Designation);
			string tmpStr = this.Denomination;
			if (!string.IsNullOrEmpty(tmpStr))
			{
				if (result.Length > 0)
					result.Append(" ");
				result.Append(tmpStr);
			}
			if (result.Length == 0)
			{
				result.Append("(");
				result.Append(this.RecordType);
				result.Append(")");
			}

			string tmpName = result.ToString();
			if (string.Compare(tmpName, m_strName) != 0)
			{
				// Writes the field and raises the notification directly, without going through the
				// Name setter.
				m_strName = tmpName;
				NotifyPropertyChanged(() => Name);
				return true;
			}
			return false;
		}

		/// <summary>
		/// A missing or non-integer group value maps to -1. The result tells Synchronize whether
		/// the partition-dependent values must be recomputed.
		/// </summary>
		protected bool Update_PartitionID(SpecRecord rec)
		{
			int partligionID = -1;

			if (rec != null)
			{
				object partID = rec.GetFieldCont((int)SpecStandartFields.SPEC_RECORD_GROUP);
				if (partID is int)
					partligionID = (int)partID;
			}

			if (partligionID != this.PartitionID)
			{
				this.PartitionID = partligionID;
				return true;
			}

			return false;
		}

		protected void Update_Image()
		{
			// Groups 0 through 7 each map to a fixed image. Any other value, including -1, clears
			// the image.
			if (0 == this.m_PartitionID)
				this.Image = ImageStore.Document_ImageSource;
			else if (1 == this.m_PartitionID)
				this.Image = ImageStore.Complex_ImageSource;
			else if (2 == this.m_PartitionID)
				this.Image = ImageStore.AssemblyUnit_ImageSource;
			else if (3 == this.m_PartitionID)
				this.Image = ImageStore.Detail_ImageSource;
			else if (4 == this.m_PartitionID)
				this.Image = ImageStore.StandardProduct_ImageSource;
			else if (5 == this.m_PartitionID)
				this.Image = ImageStore.OtherProduct_ImageSource;
			else if (6 == this.m_PartitionID)
				this.Image = ImageStore.Material_ImageSource;
			else if (7 == this.m_PartitionID)
				this.Image = ImageStore.Kit_ImageSource;
			else
				this.Image = null;
		}

		protected void Update_RecordType()
		{
			string type = string.Empty;
			// Uses the same 0 through 7 mapping to resource labels. Any other group leaves an
			// empty label.
			if (0 == this.m_PartitionID)
				type = McSpec.Resources.Strings.Document;
			else if (1 == this.m_PartitionID)
				type = McSpec.Resources.Strings.Complex;
			else if (2 == this.m_PartitionID)
				type = McSpec.Resources.Strings.AssemblyUnit;
			else if (3 == this.m_PartitionID)
				type = McSpec.Resources.Strings.Detail;
			else if (4 == this.m_PartitionID)
				type = McSpec.Resources.Strings.StandardProduct;
			else if (5 == this.m_PartitionID)
				type = McSpec.Resources.Strings.AnotherProduct;
			else if (6 == this.m_PartitionID)
				type = McSpec.Resources.Strings.Material;
			else if (7 == this.m_PartitionID)
				type = McSpec.Resources.Strings.Kit;

			if (string.Compare(this.RecordType, type) != 0)
				this.RecordType = type; 
		}

		/// <summary>
		/// Reads the record number field. A missing or non-integer value gives -1, and a change is
		/// reported to Synchronize.
		/// </summary>
		protected bool Update_SortOrder(SpecRecord rec)
		{
			int number = -1;
			if (rec != null)
			{
				object sortOrder = rec.GetFieldCont((int)SpecStandartFields.SPEC_RECORD_NBR);
				if (sortOrder is int)
					number = (int)sortOrder;
			}

			if (number != this.SortOrder)
			{
				this.SortOrder = number;
				return true;
			}

			return false;
		}

		protected void Update_RecHasInsertionsAttr(SpecRecord rec)
		{
			bool bHasInsertionsAttr = false;

			if (rec != null)
			{
				object recFlags = rec.GetFieldCont((int)SpecStandartFields.SPEC_RECORD_FLAGS);
				// Tests the bit with value 2: flags 6 gives 6 & 2 = 2, so true; flags 5 gives 0,
				// so false. Non-integer flags count as false.
				if (recFlags is int)
					bHasInsertionsAttr = (((int)recFlags & 2) == 2);
			}

			if (bHasInsertionsAttr != this.RecHasInsertionsAttr)
				this.RecHasInsertionsAttr = bHasInsertionsAttr;
		}

		/// <summary>
		/// Reads the group field from the record again instead of using PartitionID. Without a
		/// spec, a record or an integer group, the result is false.
		/// </summary>
		protected void Update_CanHaveLeaders(McSpecification parentSpec, SpecRecord rec)
		{
			bool bCanHaveLeader = false;
			
			if (parentSpec != null && rec != null)
			{
				int partitionID = -1;

				object partID = rec.GetFieldCont((int)SpecStandartFields.SPEC_RECORD_GROUP);
				if (partID is int)
				{
					partitionID = (int)partID;
					bCanHaveLeader = parentSpec.IsPartitionHasPositions(partitionID);
				}
			}

			if (bCanHaveLeader != this.CanHaveLeaders)
				this.CanHaveLeaders = bCanHaveLeader;
		}

		/// <summary>
		/// True when any leader with more than one item lists this record's UID. Leaders with a
		/// single item do not count. A missing record skips the scan and leaves the value false.
		/// </summary>
		protected void Update_HaveLeaderWithOtherRecords(McSpecification parentSpec, SpecRecord rec)
		{
			bool bHaveLeaderWithOtherRecords = false;
			
			int recID = -1;
			if (rec != null)
				recID = rec.GetUID();

			if (parentSpec != null && recID >= 0)
			{
				List<SpecLeaderInfo> leaders = parentSpec.GetLeaders();
				if (leaders != null)
					foreach (SpecLeaderInfo leaderInfo in leaders)
						if (leaderInfo != null && leaderInfo.items != null && leaderInfo.items.Count > 1)
							foreach (SpecLeaderItemInfo leaderItemInfo in leaderInfo.items)
								if (leaderItemInfo.iRecordId == recID)
								{
									bHaveLeaderWithOtherRecords = true;
									// break leaves only the item loop. The outer loop goes on over
									// the remaining leaders, which cannot turn the result back to
									// false.
									break;
								}
			}

			if (bHaveLeaderWithOtherRecords != this.HaveLeaderWithOtherRecords)
				this.HaveLeaderWithOtherRecords = bHaveLeaderWithOtherRecords;
		}

		protected void Update_Properties()
		{
			// Does nothing until InitTypeDescriptor has built m_TD. After that, each spec
			// descriptor reloads from this node, and one TypeDescriptor notification follows.
			if (this.m_TD == null)
				return;

			foreach (System.ComponentModel.PropertyDescriptor pd in this.m_TD.GetProperties())
			{
				if (pd != null)
				{
					SpecTreeNode_PropertyDescriptor spd = pd as SpecTreeNode_PropertyDescriptor;
					if (spd != null)
						spd.Update(this);
				}
			}

			this.NotifyPropertyChanged(() => this.TypeDescriptor);
		}

		protected override void InitTypeDescriptor()
		{
			// The descriptor is built only once per node. Without an assembly-unit parent that has
			// a spec object ID, it stays empty for good. The descriptors keep the RecordID current
			// at build time.
			if (this.m_TD == null)
			{
				m_TD = new SpecTreeNode_TypeDescriptor();

				SpecAssemblyUnitViewModel assemblyUnitVM = GetParent_AssemblyUnit();
				if (assemblyUnitVM == null || assemblyUnitVM.SpecObjID.IsNull)
					return;

				m_TD.AddProperty(new SpecContent_PropertyDescriptor(this, Strings.Designation, assemblyUnitVM.SpecObjID, this.RecordID, SpecStandartFields.SPEC_RECORD_DESIGNATION, typeof(string)));
				m_TD.AddProperty(new SpecContent_PropertyDescriptor(this, Strings.Denomination, assemblyUnitVM.SpecObjID, this.RecordID, SpecStandartFields.SPEC_RECORD_DENOMINATION, typeof(string)));
			}
		}


		#endregion

	}
}
