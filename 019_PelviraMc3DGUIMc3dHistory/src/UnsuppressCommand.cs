using System;
using System.Collections.Generic;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Objects;
using Pelvira.Wpf.Controls;
using MCADDO = Pelvira.DatabaseServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// The command to unsuppress an history item or one of its part.
	/// </summary>
	/// <remarks>
	/// Implementation details are subject to change without notice.<br/>
	/// All operations with Mc3dHistoryCommands members may be thread-unsafe.<br/>
	/// </remarks>
	public class UnsuppressCommand : SuppressUnsuppressCommandBase
	{
		#region Constructor
		private UnsuppressCommand()
		{
			Header = Resources.CommandHeader_Unsuppress;

			// Unlike SuppressCommand, this command stays enabled on read-only items.
			CanExecuteIfItemIsReadonly = true;
		}
		#endregion

		#region MenuCommandBase Members
		/// <summary>
		/// Returns <see langword="true"/> if the command is supported for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to check.</param>
		/// <returns>True or false.</returns>
		public override bool SupportedByItem(TreeItemViewModel item)
		{
			if (item is OccurrenceTreeItemViewModel)
			{
				OccurrenceTreeItemViewModel itemObject = (OccurrenceTreeItemViewModel)item;
				// This mirrors SuppressCommand: only suppressed occurrences other than the first
				// qualify.
				return itemObject.ObjectIsSuppressed && !itemObject.IsFirst;
			}

			if (item is PlanarSketchTreeItemViewModel || item is FeatureTreeItemViewModel ||
				item is ConstraintTreeItemViewModel)
				return ((ObjectTreeItemViewModel)item).ObjectIsSuppressed;

			if (item is ViewTreeItemViewModel)
				return ((ViewTreeItemViewModel)item).ObjectIsSuppressed;

			if (item is SolidTreeItemViewModel)
			{
				McParametricObject solidObject = ((ObjectTreeItemViewModel)item).ObjectId.GetObjectOfType<McParametricObject>();
				if (solidObject != null)
				{
					if (!solidObject.DbEntity.ParentId.IsNull)
						return ((ObjectTreeItemViewModel)item).ObjectIsSuppressed;
				}
			}

			return base.SupportedByItem(item);
		}

		/// <summary>
		/// Returns <see langword="true"/> if the command is available for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to check.</param>
		/// <returns>True or false.</returns>
		protected override bool CanExecuteForItem(TreeItemViewModel item)
		{
			if (base.CanExecuteForItem(item))
			{
				VirtualObjectTreeItemViewModel treeItem = item as VirtualObjectTreeItemViewModel;
				// The tree item must also report that it can be safely unsuppressed.
				return treeItem != null && treeItem.ObjectIsSuppressed && treeItem.ObjectCanBeSafelyUnsuppressed;
			}
			return false;
		}

		/// <summary>
		/// Executes the command for the specified tree items.
		/// </summary>
		/// <param name="items">The <see cref="TreeItemViewModel"/> presenting items that to execute command.</param>
		protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
		{
			if (items == null)
				return;

			// The selection is grouped the same way as in SuppressCommand.
			Dictionary<McObjectId, List<ArrayElementIndex>> arrayFeaturePart = new Dictionary<McObjectId, List<ArrayElementIndex>>();
			List<McObjectId> constraintItems = new List<McObjectId>();
			List<McObjectId> itemObjectsIds = new List<McObjectId>();
			foreach (TreeItemViewModel item in items)
			{
				if (item is OccurrenceTreeItemViewModel)
				{
					OccurrenceTreeItemViewModel treeItem = (OccurrenceTreeItemViewModel)item;
					ArrayFeature arrayFeature = treeItem.GetArrayFeature();
					if (arrayFeature != null)
					{
						List<ArrayElementIndex> indices = null;
						if (!arrayFeaturePart.TryGetValue(arrayFeature.ID, out indices))
						{
							indices = new List<ArrayElementIndex>();
							arrayFeaturePart.Add(arrayFeature.ID, indices);
						}

						if (!indices.Contains(treeItem.Index))
							indices.Add(treeItem.Index);
					}
				}
				else if (item is ConstraintTreeItemViewModel)
				{
					constraintItems.Add(((ConstraintTreeItemViewModel)item).ObjectId);
				}
				else if (item is ObjectTreeItemViewModel)
				{
					McObjectId id = ((ObjectTreeItemViewModel)item).ObjectId;
					if (!itemObjectsIds.Contains(id))
						itemObjectsIds.Add(id);
				}
			}

			// Objects are unsuppressed in dependency order, as in SuppressCommand.
			itemObjectsIds = Service.ReorderObjectsDueToTheirDepends(itemObjectsIds, false, false);
			foreach (McObjectId id in itemObjectsIds)
			{
				HistoryItem historyItem = id.GetObjectOfType<HistoryItem>();
				if (historyItem != null && historyItem.CanBeSafelyUnsuppressed)
				{
					// The loop covers cases where one call does not clear the suppressed state,
					// and a false return ends it, so it cannot spin.
					while (historyItem.IsSuppressed)
					{
						if (!historyItem.Unsuppress())
							break;
					}
				}
			}

			// Constraints come after objects, and each must be suppressed and report
			// CanBeUnsuppressed; constraints on selected objects are not skipped, unlike in
			// SuppressCommand.
			foreach (McObjectId id in constraintItems)
			{
				Mc3dConstraint constraint = id.GetObjectOfType<Mc3dConstraint>();
				if (constraint != null && constraint.Suppressed && constraint.CanBeUnsuppressed)
				{
					constraint.Suppressed = false;
				}
			}

			// Occurrences of an array unsuppressed above are kept, so that array's selected
			// elements come back too; elements of an array that is still suppressed are left as
			// they are.
			foreach (McObjectId arrayFeatureId in arrayFeaturePart.Keys)
			{
				ArrayFeature arrayFeature = arrayFeatureId.GetObjectOfType<ArrayFeature>();
				if (arrayFeature != null && !arrayFeature.IsSuppressed)
				{
					foreach (ArrayElementIndex index in arrayFeaturePart[arrayFeatureId])
					{
						if (arrayFeature.IsElementSuppressed(index))
							arrayFeature.UnsuppressElement(index);
					}
				}
			}
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Gets the single instance of the <see cref="UnsuppressCommand"/>.
		/// </summary>
		public static readonly UnsuppressCommand Instance = new UnsuppressCommand();
		#endregion
	}
}
