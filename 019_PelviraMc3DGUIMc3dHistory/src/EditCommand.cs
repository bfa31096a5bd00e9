using System.Linq;
using Pelvira.Animation3D;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Objects;
using Pelvira.Wpf.Controls;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	/// <summary>
	/// The command to start editing history item.
	/// </summary>
	/// <remarks>
	/// Implementation details are subject to change without notice.<br/>
	/// All operations with Mc3dHistoryCommands members may be thread-unsafe.<br/>
	/// </remarks>
	public class EditCommand : CmdRequiredMenuCommandBase
	{
		#region Constructor
		private EditCommand()
		{
			Header = Resources.CommandHeader_Edit;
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
			// A sweep path is editable only when it is a planar sketch not already in edit mode;
			// any other kind of path returns false.
			if (item is SweepPathTreeItemViewModel)
				return ((SweepPathTreeItemViewModel)item).PathIsPlanarSketch
					&& !((SweepPathTreeItemViewModel)item).SketchIsInEditMode;

			// Assembly schemes are always supported; they are edited through the animation manager
			// rather than as entities.
			if (item is AssemblySchemeTreeItemViewModel)
				return true;

			if (item is PlanarSketchTreeItemViewModel)
				return !((PlanarSketchTreeItemViewModel)item).SketchIsInEditMode;

			// Mc3dAlienSolid solids are excluded because their original objects are not reachable
			// for editing.
			if (item is SolidTreeItemViewModel)
				// MC3D can't edit solid from external library because there ins't access to original objects,
				// so this command isn't allowed
				return !((SolidTreeItemViewModel)item).IsObjectOfType<Mc3dAlienSolid>();

			// Must stay above the general feature test below, or Boolean features would become
			// editable as ordinary features.
			if (item is BooleanFeatureTreeItemViewModel)
				return false;

			if (item is FeatureTreeItemViewModel)
				return true;

			if (item is Sketch3dTreeItemViewModel)
				return !((Sketch3dTreeItemViewModel)item).SketchIsInEditMode;

			// A part qualifies only when it is an Mc3dAlienSolid with a non-null
			// HostSmFlattenFeature; every other part returns false.
			if (item is PartTreeItemViewModel)
			{
				McObjectId partObjectId = ((PartTreeItemViewModel)item).ObjectId;
				Mc3dAlienSolid alienSolid = partObjectId.GetObjectOfType<Mc3dAlienSolid>();
				if (alienSolid != null)
				{
					McObjectId hostSmFlatten = alienSolid.HostSmFlattenFeature;
					if (!hostSmFlatten.IsNull)
						return true;
				}
				return false;
			}

			if (item is ConstraintTreeItemViewModel)
				return true;

			// Only document items whose first reflection is a standard part are supported;
			// ExecuteForItem repeats the same test.
			if (item is DocumentTreeItemViewModel)
			{
				McObjectId StdPartRefId = ((DocumentTreeItemViewModel)item).GetStdPartFirstReflectionId();
				McParametricObject StdPart = StdPartRefId.GetObjectOfType<McParametricObject>();
				return StdPart != null && StdPart.IsStdPart;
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
			// Nothing can start while another command is running.
			if (McObjectManager.IsInCommand)
				return false;

			ObjectTreeItemViewModel ItemObject = item as ObjectTreeItemViewModel;
			if (ItemObject != null)
			{
				// Objects hosted outside the active sheet are never editable from this tree.
				if (ItemObject.ObjectId.IdHostDoc != McDocumentsManager.ActiveSheetID)
					return false;
			}

			if (base.CanExecuteForItem(item))
			{
				// A sweep path that is not a planar sketch falls through to false, not to the
				// general object branch below.
				if (item is SweepPathTreeItemViewModel)
				{
					SweepPathTreeItemViewModel treeItem = (SweepPathTreeItemViewModel)item;
					if (treeItem.PathIsPlanarSketch)
						return !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(treeItem.ObjectId);
				}
				else if (item is AssemblySchemeTreeItemViewModel)
					return true;
				else if (ItemObject != null)
					return !ItemObject.ObjectIsSuppressed && !InternalTools.IsObjectInEditStateOrDependsOnEditedObject(ItemObject.ObjectId);
			}

			return false;
		}

		/// <summary>
		/// Executes the command for the specified tree item.
		/// </summary>
		/// <param name="item">The <see cref="TreeItemViewModel"/> presenting an item that to execute command.</param>
		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			if (item == null)
				return;

			// A missing animation manager does nothing, and a failed edit is reported only as a
			// debug message.
			if (item is AssemblySchemeTreeItemViewModel)
			{
				AssemblySchemeTreeItemViewModel assemblyScheme = (AssemblySchemeTreeItemViewModel)item;
				PeldeNorManager animationManager = assemblyScheme.GetAnimationManager();
				if (animationManager != null && animationManager.Edit(assemblyScheme.AssemblySchemeHandle).IsFailure())
				{
					McContext.DebugOutputMessage("Unable to edit assembly scheme \"" + assemblyScheme.Name + "\".",
						McContext.DebugMessageTypeEnum.Error);
				}
			}
			else if (item is DocumentTreeItemViewModel)
			{
				McObjectId StdPartRefId = ((DocumentTreeItemViewModel)item).GetStdPartFirstReflectionId();
				McParametricObject StdPart = StdPartRefId.GetObjectOfType<McParametricObject>();
				if (StdPart != null && StdPart.IsStdPart)
					StdPart.OnEdit();
			}
			else if (item is ObjectTreeItemViewModel)
			{
				// The entity starts its own default editing; items that do not resolve to an
				// McEntity are ignored.
				McObjectId objectId = ((ObjectTreeItemViewModel)item).ObjectId;
				McEntity entity = objectId.GetObjectOfType<McEntity>();
				if (entity != null)
					entity.OnEdit();
			}
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Gets the single instance of the <see cref="EditCommand"/>.
		/// </summary>
		public static readonly EditCommand Instance = new EditCommand();
		#endregion
	}
}
