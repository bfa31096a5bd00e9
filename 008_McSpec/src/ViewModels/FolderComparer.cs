/*
 * Orders mixed tree children for sorting. Partition nodes come before everything else and sort by
 * PartSortIndex, then Name. Wiring-partition folders sort by their wiring partition number and
 * come after partition nodes. Record nodes sort by SortOrder. Any pair that matches none of these
 * cases compares as equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace McSpec.ViewModels
{
	public class FolderComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			// Both `as` casts give null for other types, so the null checks below also serve as
			// type tests.
			SpecWiringAdditionalPartitionsFolder_ViewModel xfolder = x as SpecWiringAdditionalPartitionsFolder_ViewModel;
			SpecWiringAdditionalPartitionsFolder_ViewModel yfolder = y as SpecWiringAdditionalPartitionsFolder_ViewModel;
			// With two folders the order is ascending by wiring number: folder 3 against folder 5
			// gives -2, so folder 3 comes first.
			if(xfolder != null && yfolder != null)
				return xfolder.WiringPartitionNumber - yfolder.WiringPartitionNumber;
			// A folder against a partition node sorts after it. Against any other node it falls
			// through to the checks below.
			if(xfolder != null)
			{
				if( y is SpecPartitionNodeViewModel)
					return 1;
			}
			else if(yfolder != null)
			{
				if(x is SpecPartitionNodeViewModel)
					return -1;
			}

			if(x is SpecPartitionNodeViewModel)
			{
				// The same reference counts as equal before any field is read.
				if(x == y)
					return 0;
				if(y is SpecPartitionNodeViewModel)
				{
					SpecPartitionNodeViewModel lhsNode = x as SpecPartitionNodeViewModel;
					SpecPartitionNodeViewModel rhsNode = y as SpecPartitionNodeViewModel;
					if(lhsNode != null && rhsNode != null)
					{
						int lhsIndex = lhsNode.PartSortIndex;
						int rhsIndex = rhsNode.PartSortIndex;

						// When the indices tie, the name string comparison decides the order
						// between the two partitions.
						if (lhsIndex == rhsIndex)
							return lhsNode.Name.CompareTo(rhsNode.Name);

						return lhsIndex - rhsIndex;
					}
					else
						Pelvira.AplicationServices.McContext.DebugOutputMessage("Warning: null object in sort method.");
				}
				else
					return -1;
			}
			else
			{
				// A non-partition x against a partition y sorts after it, which mirrors the -1
				// returned above.
				if(y is SpecPartitionNodeViewModel)
					return 1;
				SpecRecNodeViewModel lhs = x as SpecRecNodeViewModel;
				SpecRecNodeViewModel rhs = y as SpecRecNodeViewModel;
				if(lhs != null && rhs != null)
					return lhs.SortOrder - rhs.SortOrder;
				else
					Pelvira.AplicationServices.McContext.DebugOutputMessage("Warning: null object in sort method.");
			}

			// This is reached when neither pair of casts matched, for example a folder against a
			// record node.
			return 0;
		}
	}
}
