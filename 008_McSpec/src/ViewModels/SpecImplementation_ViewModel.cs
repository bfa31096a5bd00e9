/*
 * A folder node that groups specification records under one performance index, labelled with that
 * index as two digits. Its expanded state lives in SpecRoot, keyed by the parent assembly's spec
 * object ID and a filter on the index. When expanded, it keeps one partition child per group key
 * in the content. Each child gets the records that match both the group and the index. Children
 * are rebuilt only when SpecRoot's project tree revision has changed. When collapsed, it holds a
 * single null child if there is content, and none otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using Pelvira;
using Pelvira.Symbols.Specification;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;

namespace McSpec.ViewModels
{
	public class SpecImplementation_ViewModel : SpecBaseNodeViewModel
	{
		/// <summary>
		/// Revision at which the children were last rebuilt. -1 means they have never been rebuilt.
		/// </summary>
		long m_ProjectTreeRevision						= -1;
		McObjectId m_ParentSpecObjectID					= McObjectId.Null;
		/// <summary>
		/// Key for the expanded-state lookup. It holds only the performance-index criterion.
		/// </summary>
		Dictionary<SpecStandartFields, List<object>> m_filter = new Dictionary<SpecStandartFields, List<object>>();

		int m_PerfIndex									= -1;

		#region constructor / destructor

		public SpecImplementation_ViewModel(SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec, int performanceIndex, Dictionary<int, List<SpecRecord>> content)
			: base(parentNodeVM)
		{
			m_PerfIndex = performanceIndex;

			// The parent ID and the filter must be set before Synchronize, because Synchronize
			// reads IsExpanded, which uses both.
			SpecAssemblyUnitViewModel parentAssemblyVM = GetParent_AssemblyUnit();
			if (parentAssemblyVM != null)
				m_ParentSpecObjectID = parentAssemblyVM.SpecObjID;

			m_filter.Add(SpecStandartFields.SPEC_RECORD_PERFORMANCE_INDEX, new List<object>() { m_PerfIndex });

			Synchronize(parentNodeVM, parentSpec, content);
		}


		#endregion

		public int PerformanceIndex
		{
			get { return m_PerfIndex; }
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
			// D2 pads to two digits: index 3 shows as "03" and index 12 as "12".
			get { return m_PerfIndex.ToString("D2"); }
		}

		public override bool IsExpanded
		{
			get { return SpecRoot.IsExpanded(m_ParentSpecObjectID, m_filter); }
			set
			{
				// Expanding saves the state first and then rebuilds the children from the
				// assembly's current specification. The content comes from GetImplRecords for this
				// index, not from the constructor's argument. Properties are not refreshed here.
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
					InternalSynchronize(this.CreatingParent as SpecBaseNodeViewModel, parentSpec, true, false, 
						McSpecHelper.GetImplRecords(parentSpec, this.m_PerfIndex));
				}

				NotifyPropertyChanged(() => IsExpanded);
			}
		}

		protected override IComparer ChildrenComparer
		{
			// Partition children are ordered by PartSortIndex and then by name.
			get { return new FolderComparer(); }
		}

		#region methods

		public void Synchronize(SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec, Dictionary<int, List<SpecRecord>> content)
		{
			// Children are synchronised only while the node is expanded; otherwise the placeholder
			// branch runs.
			InternalSynchronize(parentNodeVM, parentSpec, this.IsExpanded, true, content);
		}

		void InternalSynchronize(SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec, bool bSynchronizeChildren, bool bSynchronizeProperties,
			Dictionary<int, List<SpecRecord>> content)
		{
			if (bSynchronizeProperties)
				this.Update_IsSupported(parentNodeVM);

			if (bSynchronizeChildren)
			{
				// Revision gate: further calls within the same revision leave the children
				// untouched, even if the content passed in differs.
				if (this.m_ProjectTreeRevision != SpecRoot.ProjectTreeRevision)
				{
					// Snapshot of the current children. Whatever is left in it after matching gets
					// removed, so stale partitions and any null placeholder drop out.
					List<ITreeViewModelEx> oldChildren = new List<ITreeViewModelEx>();
					oldChildren.AddRange(this.m_children);
					if (content != null && parentSpec != null)
					{
						// Only the dictionary keys are used. Each partition's records are queried
						// again from parentSpec with the group and index filters.
						foreach (int partID in content.Keys)
						{
							Dictionary<SpecStandartFields, List<object>> filter = new Dictionary<SpecStandartFields, List<object>>();
							filter.Add(SpecStandartFields.SPEC_RECORD_GROUP, new List<object>() { partID });
							filter.Add(SpecStandartFields.SPEC_RECORD_PERFORMANCE_INDEX, new List<object>() { m_PerfIndex });

							List<SpecRecord> recs = McSpecHelper.GetRecords(parentSpec, filter);

							Func<ITreeViewModelEx, bool> nodeSearchPredicate = (ITreeViewModelEx nodeVM) =>
							{
								SpecPartitionNodeViewModel partitionVM = nodeVM as SpecPartitionNodeViewModel;
								if (partitionVM != null)
									if (partitionVM.PartitionID == partID)
										return true;
								return false;
							};

							// An existing partition node is reused and synchronised in place. A
							// new node is created only for a group not seen before.
							SpecPartitionNodeViewModel partNodeVM = this.m_children.FirstOrDefault(nodeSearchPredicate) as SpecPartitionNodeViewModel;
							if (partNodeVM != null)
							{
								partNodeVM.Synchronize(this, parentSpec, recs, filter);
								oldChildren.Remove(partNodeVM);
							}
							else
								this.m_children.Add(new SpecPartitionNodeViewModel(this, parentSpec, filter, recs));
						}
					}

					foreach (SpecBaseNodeViewModel nodeVM in oldChildren)
						this.m_children.Remove(nodeVM);

					this.m_ProjectTreeRevision = SpecRoot.ProjectTreeRevision;
				}
			}
			else
			{
				if (content != null && content.Keys.Count > 0)
				{
					// Collapsed with content: add one null child. Repeated calls do not add more.
					if (this.m_children.Count == 0)
						this.m_children.Add(null);
				}
				else
				{
					// With no content, all children are cleared, including the placeholder.
					if (this.m_children.Count > 0)
						this.m_children.Clear();
				}
			}
		}

		#endregion
	}
}
