using System.Collections.Generic;
using Pelvira.DatabaseServices;
using Pelvira.Objects;
using Pelvira.Wpf.Controls;
using MODA = Pelvira.ApplicationServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// The command to suppress an history item or one of its part.
	/// </summary>
	/// <remarks>
	/// Implementation details are subject to change without notice.<br/>
	/// All operations with Mc3dHistoryCommands members may be thread-unsafe.<br/>
	/// </remarks>
	public class SuppressCommand : SuppressUnsuppressCommandBase
	{
		#region Constructor
		private SuppressCommand()
		{
			Header = Resources.CommandHeader_Suppress;
		}
		#endregion

		#region CmdRequiredMenuCommandBase Members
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
				// The first occurrence of an array can never be suppressed; only later occurrences
				// can.
				return !itemObject.ObjectIsSuppressed && !itemObject.IsFirst;
			}

			// These items are supported only while they are still unsuppressed.
			if (item is PlanarSketchTreeItemViewModel || item is FeatureTreeItemViewModel ||
				item is ConstraintTreeItemViewModel)
				return !((ObjectTreeItemViewModel)item).ObjectIsSuppressed;

			if (item is ViewTreeItemViewModel)
				return !((ViewTreeItemViewModel)item).ObjectIsSuppressed;

			if (item is SolidTreeItemViewModel)
			{
				// A solid qualifies only when it has a parent; top-level solids fall through to
				// the base class.
				McParametricObject solidObject = ((ObjectTreeItemViewModel)item).ObjectId.GetObjectOfType<McParametricObject>();
				if (solidObject != null)
				{
					if (!solidObject.DbEntity.ParentId.IsNull)
						return !((ObjectTreeItemViewModel)item).ObjectIsSuppressed;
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
				// Only virtual-object items that are not already suppressed are available.
				VirtualObjectTreeItemViewModel treeItem = item as VirtualObjectTreeItemViewModel;
				return treeItem != null && !treeItem.ObjectIsSuppressed;
			}
			return false;
		}

		/// <summary>
		/// Executes the command for the specified tree items.
		/// </summary>
		/// <param name="items">The <see cref="TreeItemViewModel"/> presenting items that to execute command.</param>
		protected sealed override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
		{
			if (items == null)
				return;

			// The selection is split three ways: array occurrences grouped by their ArrayFeature
			// with duplicate indices dropped, constraint ids, and other object ids without
			// duplicates.
			Dictionary<McObjectId, List<ArrayElementIndex>> arrayFeaturePart = new Dictionary<McObjectId, List<ArrayElementIndex>>();
			List<McObjectId> constraintItems = new List<McObjectId>();
			List<McObjectId> itemObjectIds = new List<McObjectId>();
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
					if (!itemObjectIds.Contains(id))
						itemObjectIds.Add(id);
				}
			}

			// Objects are suppressed in the order returned by ReorderObjectsDueToTheirDepends, not
			// in selection order.
			itemObjectIds = Service.ReorderObjectsDueToTheirDepends(itemObjectIds, false, false);
			foreach (McObjectId id in itemObjectIds)
			{
				// If an array feature is itself selected, its selected occurrences are dropped, so
				// they are not also suppressed one element at a time.
				if (arrayFeaturePart.ContainsKey(id))
					arrayFeaturePart.Remove(id);

				HistoryItem historyItem = id.GetObjectOfType<HistoryItem>();
				if (historyItem != null)
					historyItem.Suppress();
			}

			foreach (McObjectId id in constraintItems)
			{
				Mc3dConstraint constraint = id.GetObjectOfType<Mc3dConstraint>();
				if (constraint != null)
				{
					// A constraint is skipped when any of its three objects is in this selection,
					// so it is not set as well as its suppressed object.
					if (!(itemObjectIds.Contains(constraint.FirstObjectId) ||
						  itemObjectIds.Contains(constraint.SecondObjectId) ||
						  itemObjectIds.Contains(constraint.ThirdObjectId)))
					{
						constraint.Suppressed = true;
					}
				}
			}

			// Elements are suppressed last, and elements already suppressed are skipped. For
			// example, occurrence 2 of one array selected twice gives one SuppressElement call.
			foreach (McObjectId arrayFeatureId in arrayFeaturePart.Keys)
			{
				ArrayFeature arrayFeature = arrayFeatureId.GetObjectOfType<ArrayFeature>();
				if (arrayFeature != null)
				{
					foreach (ArrayElementIndex index in arrayFeaturePart[arrayFeatureId])
					{
						if (!arrayFeature.IsElementSuppressed(index))
							arrayFeature.SuppressElement(index);
					}
				}
			}
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Gets the single instance of the <see cref="SuppressCommand"/>.
		/// </summary>
		public static readonly SuppressCommand Instance = new SuppressCommand();
		#endregion
	}
}
