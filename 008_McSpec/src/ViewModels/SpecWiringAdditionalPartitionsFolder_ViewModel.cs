/*
 * Folder node for one wiring partition number. It lists one partition child for each partition ID
 * in the specification style, and fills each child with records that match both the wiring number
 * and that partition. Its title is a resource header followed by the style's editable header for
 * this wiring number. Expanded state is stored in SpecRoot under the parent assembly's spec object
 * ID and a filter on the wiring number. Children are rebuilt only when the project tree revision
 * has changed. When collapsed, it keeps one null child whenever the style defines any partitions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using Pelvira;
using Pelvira.TypedValues;
using Pelvira.Symbols.Specification;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;

namespace McSpec.ViewModels
{
	public class SpecWiringAdditionalPartitionsFolder_ViewModel : SpecBaseNodeViewModel
	{
		/// <summary>
		/// Revision at which the children were last rebuilt. -1 means they have never been rebuilt.
		/// </summary>
		long m_ProjectTreeRevision						= -1;
		McObjectId m_ParentSpecObjectID					= McObjectId.Null;
		/// <summary>
		/// FolderComparer orders sibling folders by this number.
		/// </summary>
		int m_iWiringPartitionNumber					= -1;
		Dictionary<SpecStandartFields, List<object>> m_filter = new Dictionary<SpecStandartFields, List<object>>();

		/// <summary>
		/// Initial title. Update_Name replaces it during the constructor's sync whenever the
		/// computed title differs.
		/// </summary>
		string m_strName						= "Set by";

		#region constructor / destructor

		public SpecWiringAdditionalPartitionsFolder_ViewModel(SpecAssemblyUnitViewModel parentNodeVM, McSpecification parentSpec, int iWiringPartitionNumber)
			: base(parentNodeVM)
		{
			m_iWiringPartitionNumber = iWiringPartitionNumber;

			// The filter and the parent ID are set before Synchronize, because Synchronize reads
			// IsExpanded, which uses both.
			m_filter.Add(SpecStandartFields.SPEC_RECORD_UFORALL_NBR, new List<object>() { m_iWiringPartitionNumber });

			SpecAssemblyUnitViewModel parentAssemblyVM = GetParent_AssemblyUnit();
			if (parentAssemblyVM != null)
				m_ParentSpecObjectID = parentAssemblyVM.SpecObjID;

			m_cmds.Add(new CmdCreateEntry(McObjectId.Null, true, false));

			Synchronize(parentNodeVM, parentSpec);
		}


		#endregion

		public int WiringPartitionNumber
		{
			get { return m_iWiringPartitionNumber; }
		}

		public override ImageSource Image
		{
			get { return ImageStore.Folder_ImageSource; }
			set
			{
				NotifyPropertyChanged(() => Image);
			}
		}

		public override string Name
		{
			get { return m_strName; }
		}

		public override bool IsExpanded
		{
			get { return SpecRoot.IsExpanded(m_ParentSpecObjectID, m_filter); }
			set
			{
				// Expanding saves the state and then rebuilds only the children; the title is not
				// recomputed here.
				SpecRoot.Set_IsExpanded(m_ParentSpecObjectID, m_filter, value);

				if (value)
				{
					McSpecification parentSpec = null;
					SpecAssemblyUnitViewModel assemblyVM = GetParent_AssemblyUnit();
					if (assemblyVM != null)
					{
						McSpecificationObject assemblySpec = assemblyVM.SpecObject;
						if (assemblySpec != null)
							parentSpec = assemblySpec.getSpecification();
					}
					InternalSynchronize(this.CreatingParent as SpecBaseNodeViewModel, parentSpec, true, false);
				}

				NotifyPropertyChanged(() => IsExpanded);
			}
		}

		protected override IComparer ChildrenComparer
		{
			get { return new FolderComparer(); }
		}

		#region methods

		public void Synchronize(SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec)
		{
			// Children are synchronised only while expanded. The title is always refreshed.
			InternalSynchronize(parentNodeVM, parentSpec, this.IsExpanded, true);
		}

		void InternalSynchronize(SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec, bool bSynchronizeChildren, bool bSynchronizeProperties)
		{
			if (bSynchronizeProperties)
				this.Update_IsSupported(parentNodeVM);

			SpecStyle specStyle = parentSpec.GetStyle();

			if (bSynchronizeProperties)
				Update_Name(specStyle);

			// Partition IDs come from the style in its own order, not from records. So a partition
			// with no matching records still gets a child.
			List<int> partitionIDs = new List<int>();
			if (specStyle != null)
			{
				int iSpecPartsCount = specStyle.GetPartitionCount();
				for (int i = 0; i < iSpecPartsCount; i++)
				{
					partitionIDs.Add(specStyle.GetPartitionId(i));
				}
			}

			if (bSynchronizeChildren)
			{
				// Revision gate: nothing is rebuilt until SpecRoot's revision differs from the one
				// stored after the last rebuild.
				if (this.m_ProjectTreeRevision != SpecRoot.ProjectTreeRevision)
				{
					// Leftovers after matching are removed, including any null placeholder added
					// while collapsed.
					List<ITreeViewModelEx> oldChildren = new List<ITreeViewModelEx>();
					oldChildren.AddRange(this.m_children);

					foreach (int partID in partitionIDs)
					{
						// Each child's filter combines this folder's wiring number with one
						// partition ID.
						Dictionary<SpecStandartFields, List<object>> filter = new Dictionary<SpecStandartFields, List<object>>();
						filter.Add(SpecStandartFields.SPEC_RECORD_UFORALL_NBR, new List<object>() { m_iWiringPartitionNumber });
						filter.Add(SpecStandartFields.SPEC_RECORD_GROUP, new List<object>() { partID });

						List<SpecRecord> recs = McSpecHelper.GetRecords(parentSpec, filter);

						Func<ITreeViewModelEx, bool> nodeSearchPredicate = (ITreeViewModelEx nodeVM) =>
						{
							SpecPartitionNodeViewModel partitionVM = nodeVM as SpecPartitionNodeViewModel;
							if (partitionVM != null)
								if (partitionVM.PartitionID == partID)
									return true;
							return false;
						};

						// An existing node for the partition is synchronised in place; otherwise a
						// new one is added.
						SpecPartitionNodeViewModel partNodeVM = this.m_children.FirstOrDefault(nodeSearchPredicate) as SpecPartitionNodeViewModel;
						if (partNodeVM != null)
						{
							partNodeVM.Synchronize(this, parentSpec, recs, filter);
							oldChildren.Remove(partNodeVM);
						}
						else
							this.m_children.Add(new SpecPartitionNodeViewModel(this, parentSpec, filter, recs));
					}

					foreach (SpecBaseNodeViewModel nodeVM in oldChildren)
						this.m_children.Remove(nodeVM);

					this.m_ProjectTreeRevision = SpecRoot.ProjectTreeRevision;
				}
			}
			else
			{
                // When collapsed, the placeholder depends on whether the style has partitions, not
                // on whether any records match.
                if (partitionIDs.Count > 0)
				{
					if (this.m_children.Count == 0)
						this.m_children.Add(null);
				}
				else
				{
					if (this.m_children.Count > 0)
						this.m_children.Clear();
				}
			}
		}

		/// <summary>
		/// Strips leading and trailing underscores from the header resource. If the style lookup
		/// for this wiring number succeeds, it appends a space and the editable header. Example:
		/// "_Header_" with editable header "X1" gives "Header X1". Returns true only when the title
		/// changed.
		/// </summary>
		bool Update_Name(SpecStyle specStyle)
		{
			string strName = McSpec.Resources.Strings.WiringAdditionalFoldersHeader;
			strName = strName.Trim('_');

			if (specStyle != null)
			{
				SpecWiringPartitionInfo info = new SpecWiringPartitionInfo();
				if (specStyle.GetWiringPartitionInfoByNumber(this.m_iWiringPartitionNumber, info))
				{
					strName += " ";
					strName += info.strEditableHeader;
				}
			}

			if (string.Compare(strName, this.m_strName) != 0)
			{
				this.m_strName = strName;
				NotifyPropertyChanged(() => Name);
				return true;
			}

			return false;
		}

		#endregion


	}
}
