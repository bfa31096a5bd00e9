/*
 * Defines the context-menu commands of the model history tree: show hidden objects, rename, fix
 * and unfix, show or hide hidden lines of views, rebuild, set a constraint value, redefine a
 * sketch plane or coordinate system, disband documents, save a block to a file, set the end of a
 * part and reorder history items. Each command is a singleton reached through a static Instance
 * field and built by a private constructor. SupportedByItem decides whether the menu offers a
 * command for an item, CanExecuteForItem(s) gates it, and ExecuteForItem(s) performs it. Rename,
 * constraint value and reorder take their input from properties the caller sets before executing,
 * not from the items argument. Several commands end by putting ids into
 * McObjectManager.SelectionSet and then running a host command through McContext.ExecuteCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelvira;
using Pelvira.Mc3D.GUI.Mc3dHistory;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.AplicationServices;
using Pelvira.Wpf.Media;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    #region commands
	/// <summary>
	/// Makes hidden tree objects visible again, using the visibility helpers and the hide-count
	/// property name of HideShowCommandBase.
	/// </summary>
	public class ShowCommand : HideShowCommandBase
    {
		#region construction
        private ShowCommand()
        {
            Header = Resources.CommandHeader_Show;
			EnabledImage = McImageService.GetCommonGrayedOutImage(20);
		}

		public static readonly ShowCommand Instance = new ShowCommand();
        #endregion

        #region overrides
        /// <summary>
        /// Handled here are sweep paths, history items that are neither solids nor features, and
        /// document items that are block references. They are offered only when the object is
        /// neither always-visible nor currently visible. Because &amp;&amp; binds tighter than ||,
        /// the test reads: sweep path, or (plain history item), or (block-reference document item).
        /// Any other item goes to the base rule.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
			if (item is SweepPathTreeItemViewModel
				|| ((item is HistoryItemTreeItemViewModel)
					&& !(item is SolidTreeItemViewModel)
					&& !(item is FeatureTreeItemViewModel)
				|| (item is DocumentTreeItemViewModel)
					&& ((DocumentTreeItemViewModel)item).ObjectIsBlockReference))
			{
				// The cast relies on each of the three accepted kinds being an
				// ObjectTreeItemViewModel.
				var oi = (ObjectTreeItemViewModel)item;
				return !oi.ObjectIsVisibleAlways && !oi.ObjectIsVisible;
			}
			return base.SupportedByItem(item);
		}
        
		protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
			if (items == null)
				return;

			// Works on a copy, so part items can be removed from it without touching the caller's
			// sequence.
			var listItems = new List<TreeItemViewModel>(items.ToList());

			// Parts are collected in a dictionary, so that SetPartVisibility
			// is performed once for each part object.
			var parts = new Dictionary<McObjectId, PartTreeItemViewModel>();
			// Each removal is followed by i--, so the element that moves into slot i is checked
			// too. For [PartA, PartA, Sketch], index 0 is removed twice, the second PartA is
			// skipped as a duplicate id, and only Sketch is left for the loop below.
			for (int i = 0; i < listItems.Count; i++)
			{
				if (listItems[i] is PartTreeItemViewModel part)
				{
					listItems.RemoveAt(i--);
					if (!parts.ContainsKey(part.ObjectId))
						parts.Add(part.ObjectId, part);
				}
			}
			// Parts are shown before the remaining items, once per distinct part id.
			foreach (var part in parts.Values)
				SetPartVisibility(part.ObjectId, true);

			foreach (var item in listItems)
			{
				// A sweep path has no single object id, so every geometry id it lists is shown,
				// and then the item's own state is refreshed.
				if (item is SweepPathTreeItemViewModel)
				{
					foreach (var id in ((SweepPathTreeItemViewModel)item).GeometryIds)
						SetObjectVisibility(id, true);
					item.UpdateState();
				}
				else if (item is ObjectTreeItemViewModel)
				{
					// GCS elements (origin or axes) can be not yet created
					var objectId = McObjectId.Null;
					// A GCS origin or axis whose id is still Null is created on demand. If
					// EnsureGcsElement returns null, objectId stays McObjectId.Null and is passed
					// to ShowObject as is.
					if (item is CoordSysObjectTreeItemViewModel)
					{
						var csotItem = (CoordSysObjectTreeItemViewModel)item;
						if (csotItem.ObjectIsGcsElement && csotItem.ObjectId == McObjectId.Null)
						{
							// lazily imitating its existence
							csotItem = csotItem.EnsureGcsElement();
							if (csotItem != null)
								objectId = csotItem.ObjectId;
						}
						else
							objectId = csotItem.ObjectId;
					}
					else
						objectId = ((ObjectTreeItemViewModel)item).ObjectId;
					ShowObject(objectId);
				}
			}
        }

		/// <summary>
		/// Acts only on ids that identify a McDbEntity. It sets full visibility, resets the counter
		/// stored under HideCountPropertyName to 0 rather than decrementing it, commits with
		/// Update, and then refreshes the tree items bound to that id.
		/// </summary>
		private void ShowObject(McObjectId objectId)
		{
			if (!objectId.IdentifiesObjectOfType<McDbEntity>())
				return;

			var entity = objectId.GetObjectOfType<McDbEntity>();
			if (entity != null)
			{
				entity.Visibility = 1.0;
				entity.CustomProperties[HideCountPropertyName] = 0;
				entity.Update();
				UpdateItemsForObjectId(Tree, objectId);
			}
        }

		#endregion
	}

    /// <summary>
    /// WPF routed command that carries the rename header and the F2 key gesture, for binding in
    /// XAML or input handling.
    /// </summary>
    public class RenameRoutedCommand : System.Windows.Input.RoutedUICommand
    {
        public static RenameRoutedCommand Instance
        {
            get
            {
                return _instance ?? (_instance = new RenameRoutedCommand());
            }
        }
        private static RenameRoutedCommand _instance = new RenameRoutedCommand();

        private RenameRoutedCommand()
            : base(Resources.CommandHeader_Rename, "Rename", typeof(RenameRoutedCommand))
        {
            // Just to engage KeyGestureText property of a command. "F2" text
            // indicates that the command will be executed by pressing F2.
            InputGestures.Add(new System.Windows.Input.KeyGesture(System.Windows.Input.Key.F2));
        }
    }

	/// <summary>
	/// Renames ItemToRename to NewName. Both must be set before execution; the items argument is
	/// ignored.
	/// </summary>
	public class RenameCommand : CmdRequiredMenuCommandBase
	{
		#region properties
		public TreeItemViewModel ItemToRename { get; set; }
		public string NewName { get; set; }
		#endregion

		#region construction
		private RenameCommand()
		{
			Header = Resources.CommandHeader_Rename;
            KeyGestureText = "F2";
		}

		public static readonly RenameCommand Instance = new RenameCommand();
		#endregion

		#region overrides
		/// <summary>
		/// Offers rename for assembly schemes and constraints, for history items other than GCS
		/// coordinate elements, and for document items only when they are block references.
		/// </summary>
		public override bool SupportedByItem(TreeItemViewModel item)
		{
            if (item is AssemblySchemeTreeItemViewModel)
                return true;

			if (item is HistoryItemTreeItemViewModel)
				return !(item is CoordSysObjectTreeItemViewModel) || !((CoordSysObjectTreeItemViewModel)item).ObjectIsGcsElement;

			if (item is ConstraintTreeItemViewModel)
				return true;

            if (item is DocumentTreeItemViewModel)
                return ((DocumentTreeItemViewModel)item).ObjectIsBlockReference;

			return base.SupportedByItem(item);
		}

		/// <summary>
		/// The branches are tested in order and the first matching type wins. The final
		/// HistoryItemTreeItemViewModel branch therefore only gets items that none of the earlier
		/// types matched.
		/// </summary>
		protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
		{
			if (ItemToRename == null)
				return;
            if (ItemToRename is AssemblySchemeTreeItemViewModel)
            {
                var scheme = (AssemblySchemeTreeItemViewModel)ItemToRename;
                var manager = scheme.GetAnimationManager();
                // A missing animation manager is skipped silently. A failed SetName is only
                // written to debug output as a warning.
                if (manager != null && manager.SetName(scheme.AssemblySchemeHandle, NewName).IsFailure())
                    McContext.DebugOutputMessage("Unable to rename assembly scheme \"" + scheme.Name + "\".",
                        McContext.DebugMessageTypeEnum.Warning);
            }
            else if (ItemToRename is PartTreeItemViewModel)
            {
                var part = ((PartTreeItemViewModel)ItemToRename).GetObjectOfType<Mc3dSolid>();
                if (part != null)
                    part.PartName = NewName;
            }
            else if (ItemToRename is ConstraintTreeItemViewModel)
            {
                var ctr = ((ConstraintTreeItemViewModel)ItemToRename).GetObjectOfType<Mc3dConstraint>();
                if (ctr != null)
                    ctr.Name = NewName;
            }
            else if (ItemToRename is DocumentTreeItemViewModel)
            {
                var baItem = ((DocumentTreeItemViewModel)ItemToRename);
                var blockRef = baItem.GetObjectOfType<McBlockRef>();
                if (blockRef != null)
                {
                    var gdwg = blockRef.DbEntity.Document;
                    // RepairBlockName serves as a validity check here. If repairing changes
                    // NewName at all, the name is rejected with a notification and nothing is
                    // renamed.
                    var grepairedName = gdwg.RepairBlockName(NewName, '_', 0, false);
                    if (grepairedName != NewName)
                    {
                        McContext.ShowNotification(Resources.BlockNameInvalid);
                    }
                    else
                    {
                        // The name is written with the "$NativeName=" prefix, and then BlockName
                        // is read back. Only when the stored name equals the repaired name does
                        // the owning document item reload its block reference names.
                        blockRef.BlockName = "$NativeName=" + NewName;
                        if (blockRef.BlockName == grepairedName)
                        {
                            var baParent = baItem.Tree as DocumentTreeItemViewModel;
                            if (baParent != null)
                                baParent.ReloadBlockReferencesNames(baItem);
						}
					}
				}
			}
            else if (ItemToRename is HistoryItemTreeItemViewModel)
            {
                var hi = ((HistoryItemTreeItemViewModel)ItemToRename).GetObjectOfType<HistoryItem>();
                if (hi != null)
                    hi.Name = NewName;
            }

			// Cleared on every path, including rejected or failed renames, so a later execution
			// cannot act on a stale target.
			ItemToRename = null;
		}
		#endregion
	}

	/// <summary>
	/// Shared logic for Fix and Unfix. The abstract Fix flag picks the direction, and each concrete
	/// command only returns a constant.
	/// </summary>
	public abstract class FixUnfixCommandBase : CmdRequiredMenuCommandBase
	{
		#region properties
		protected abstract bool Fix { get; }
		#endregion

		#region overrides
		/// <summary>
		/// GCS elements are never offered. A coordinate system directly under a part can only be
		/// unfixed, and only when it is fixed and allowed to be unfixed. Other coordinate systems,
		/// parts and block references are offered when their fixed state is opposite to the target
		/// state. Document items that are not resolvable block references are refused.
		/// </summary>
		public override bool SupportedByItem(TreeItemViewModel item)
		{
			if (item is CoordSysObjectTreeItemViewModel)
			{
				var csotItem = (CoordSysObjectTreeItemViewModel)item;
				if (!csotItem.ObjectIsGcsElement)
				{
					if(csotItem.Parent is PartTreeItemViewModel)
						return !Fix && csotItem.ObjectIsFixed && csotItem.ObjectCanBeUnfixed;
					return Fix ? !csotItem.ObjectIsFixed : csotItem.ObjectIsFixed;
				}
				return false;
			}

			if (item is PartTreeItemViewModel)
			{
				var partItem = (PartTreeItemViewModel)item;
				return Fix ? !partItem.ObjectIsFixed : partItem.ObjectIsFixed;
			}

			if (item is DocumentTreeItemViewModel)
			{
				var dItem = (DocumentTreeItemViewModel)item;
				if (dItem.ObjectIsBlockReference)
				{
					var blockRef = dItem.GetObjectOfType<McBlockRef>();
					if (blockRef != null)
						return Fix ? !blockRef.IsFixed : blockRef.IsFixed;
				}
				return false;
			}

			return base.SupportedByItem(item);
		}

		/// <summary>
		/// On top of the base conditions, the item must report ObjectCanBeUnfixed, for Fix and
		/// Unfix alike. The cast assumes every executable item is a VirtualObjectTreeItemViewModel.
		/// </summary>
		protected override bool CanExecuteForItem(TreeItemViewModel item)
		{
			return base.CanExecuteForItem(item)
				&& ((VirtualObjectTreeItemViewModel)item).ObjectCanBeUnfixed;
		}

		/// <summary>
		/// Only document and history items contribute ids; other items are ignored.
		/// </summary>
		protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
		{
			if (items == null)
				return;

			var objectIds = new List<McObjectId>();
			foreach (var item in items)
			{
				if (item is DocumentTreeItemViewModel)
					objectIds.Add(((DocumentTreeItemViewModel)item).ObjectId);
				else if (item is HistoryItemTreeItemViewModel)
					objectIds.Add(((HistoryItemTreeItemViewModel)item).ObjectId);
			}

			// The ids are ordered by their dependencies. Fix walks that order forward and Unfix
			// walks it backward, so for [a, b, c] Fix sets a, b, c and Unfix sets c, b, a.
			objectIds = Service.ReorderObjectsDueToTheirDepends(objectIds, false, true);
			if (Fix)
			{
				foreach (var objectId in objectIds)
					SetObjectIsFixed(objectId);
			}
			else
			{
				for(int i= objectIds.Count - 1; i >= 0; i--)
					SetObjectIsFixed(objectIds[i]);
			}
		}

		/// <summary>
		/// Block references get the flag and then a DbEntity.Update to commit it. History items
		/// only get the flag. Ids of any other type are left alone.
		/// </summary>
		private void SetObjectIsFixed(McObjectId objectId)
		{
			if (objectId.IdentifiesObjectOfTypeID(McBlockRef.TypeID))
			{
				var blockRef = objectId.GetObjectOfType<McBlockRef>();
				if (blockRef != null)
				{
					blockRef.IsFixed = Fix;
					blockRef.DbEntity.Update();
				}
			}
			else if (objectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
			{
				var hi = objectId.GetObjectOfType<HistoryItem>();
				if (hi != null)
				{
					hi.IsFixed = Fix;
				}
			}
		}
		#endregion
	}

	public class FixCommand : FixUnfixCommandBase
	{
		#region construction
		private FixCommand()
		{
			Header = Resources.CommandHeader_Fix;
		}

		public static readonly FixCommand Instance = new FixCommand();
		#endregion

		#region overrides
		protected override bool Fix
		{
			get { return true; }
		}
		#endregion
	}

	public class UnfixCommand : FixUnfixCommandBase
	{
		#region construction
		private UnfixCommand()
		{
			Header = Resources.CommandHeader_Unfix;
		}

		public static readonly UnfixCommand Instance = new UnfixCommand();
		#endregion

		#region overrides
		protected override bool Fix
		{
			get { return false; }
		}
		#endregion
	}

	/// <summary>
	/// Shared logic for showing or hiding the hidden lines of a view. Show picks the direction, and
	/// the command is offered only when the view's current state differs.
	/// </summary>
	public abstract class HideShowInvisibleLinesCommand : CmdRequiredMenuCommandBase
	{
		#region properties
		protected abstract bool Show { get; }
		#endregion

		#region overrides
		public override bool SupportedByItem(TreeItemViewModel item)
		{
			if (item is ViewTreeItemViewModel)
			{
				var viewItem = (ViewTreeItemViewModel)item;
				if (Show)
					return !viewItem.HiddenLinesAreVisible;
				return viewItem.HiddenLinesAreVisible;
			}

			return base.SupportedByItem(item);
		}

		/// <summary>
		/// Reads the view's "ShowHidLine" property and writes it only when it differs from Show.
		/// Any exception while reading, casting or writing goes to debug output, and the command
		/// ends without effect.
		/// </summary>
		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			if (item == null || !(item is ViewTreeItemViewModel))
				return;

			var vObject = ((ViewTreeItemViewModel)item).ObjectId.GetObjectOfType<McPropertySource>();
			if (vObject != null)
			{
				try
				{
					var showHidLine = (bool)vObject.ObjectProperties["ShowHidLine"];
					if (Show ? !showHidLine : showHidLine)
						vObject.ObjectProperties["ShowHidLine"] = Show;
				}
				catch (Exception e)
				{
                    McContext.DebugOutputMessage(e);
				}
			}
		}
		#endregion
	}

	public class HideInvisibleLinesCommand : HideShowInvisibleLinesCommand
	{
		#region construction
		private HideInvisibleLinesCommand()
		{
			Header = Resources.CommandHeader_HideInvisibleLines;
		}

		public static readonly HideInvisibleLinesCommand Instance = new HideInvisibleLinesCommand();
		#endregion

		#region overrides
		protected override bool Show
		{
			get { return false; }
		}
		#endregion
	}

	public class ShowInvisibleLinesCommand : HideShowInvisibleLinesCommand
	{
		#region construction
		private ShowInvisibleLinesCommand()
		{
			Header = Resources.CommandHeader_ShowInvisibleLines;
		}

		public static readonly ShowInvisibleLinesCommand Instance = new ShowInvisibleLinesCommand();
		#endregion

		#region overrides
		protected override bool Show
		{
			get { return true; }
		}
		#endregion
	}

	/// <summary>
	/// Rebuilds the selected objects together with everything that depends on them, then reports
	/// how many were rebuilt.
	/// </summary>
	public class RebuildCommand : CmdRequiredMenuCommandBase
	{
		#region construction
		private RebuildCommand()
		{
			Header = Resources.CommandHeader_Rebuild;
		}

		public static readonly RebuildCommand Instance = new RebuildCommand();
		#endregion

		#region overrides
		public override bool SupportedByItem(TreeItemViewModel item)
		{
			// Offered for object items whose id identifies an McEntity.
			if (item is ObjectTreeItemViewModel)
				return ((ObjectTreeItemViewModel)item).ObjectId.IdentifiesObjectOfType<McEntity>();

			return base.SupportedByItem(item);
		}

		/// <summary>
		/// Parts are rebuilt at once through RebuildPart and are not counted. Other object items
		/// with a non-null id are collected for the dependency pass.
		/// </summary>
		protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
		{
			var objects = new List<McObjectId>();
			foreach (var item in items)
			{
				if (item is PartTreeItemViewModel)
				{
					var partId = ((PartTreeItemViewModel)item).ObjectId;
					var part = partId.GetObjectOfType<Mc3dSolid>();
					if (part != null)
						part.RebuildPart();
				}
				else if (item is ObjectTreeItemViewModel)
				{
					var objectId = ((ObjectTreeItemViewModel)item).ObjectId;
					if (!objectId.IsNull)
						objects.Add(objectId);
				}
			}

			// An index loop is used because the list grows while it is walked, so dependents of
			// dependents are visited too. Contains blocks duplicates, so cycles end. Example:
			// selecting [A] where A's dependents are [B] and B's dependents are [C, A] yields [A,
			// B, C].
			for (int i= 0; i < objects.Count; i++)
			{
				var objectId = objects[i];
				var entity = objectId.GetObjectOfType<McEntity>();
				if(entity != null)
				{
					var dependent = entity.GetDependent();
					if (dependent != null)
					{
						foreach (var id in dependent)
						{
							if (!objects.Contains(id))
								objects.Add(id);
						}
					}
				}
			}

			// Each object is tried as a block reference, then as a constraint, then as a history
			// item. Block references are counted after TryModify whatever it returns; constraints
			// and history items are counted only when Regenerate returns S_OK.
			int nRebuilt = 0;
			foreach (var obj in objects)
			{
				var blockRef = obj.GetObjectOfType<McBlockRef>();
				if (blockRef != null)
				{
					blockRef.TryModify();
					nRebuilt++;
				}
				else
				{
					var ctr = obj.GetObjectOfType<Mc3dConstraint>();
					if (ctr != null)
					{
						if (ctr.OnEvent(McEntity.Events.Regenerate, null) == hresult.S_OK)
							nRebuilt++;
					}
					else
					{
						var hi = obj.GetObjectOfType<HistoryItem>();
						if (hi != null && hi.OnEvent(McEntity.Events.Regenerate, null) == hresult.S_OK)
							nRebuilt++;
					}
				}
			}
			McContext.ShowNotification(string.Format(Resources.Message_NObjectsRebuilt, nRebuilt));
		}
		#endregion
	}

	/// <summary>
	/// Applies NewValueExpression to the constraint in ItemToSetValue. The caller sets both before
	/// execution, and the items argument is ignored.
	/// </summary>
	public class SetConstraintValueCommand : CmdRequiredMenuCommandBase
	{
        #region properties
        public ConstraintTreeItemViewModel ItemToSetValue { get; set; }
        public string NewValueExpression { get; set; }
        #endregion

        #region construction
		private SetConstraintValueCommand()
		{
		}

		public static readonly SetConstraintValueCommand Instance = new SetConstraintValueCommand();
		#endregion

		#region overrides
		public override bool SupportedByItem(TreeItemViewModel item)
		{
			return item is ConstraintTreeItemViewModel;
		}

		/// <summary>
		/// Executability depends only on ItemToSetValue being set and not read-only, never on the
		/// items passed.
		/// </summary>
		protected override bool CanExecuteForItems(IEnumerable<TreeItemViewModel> items)
		{
            return ItemToSetValue != null && !ItemToSetValue.IsReadOnly;
		}

		protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
		{
            if (ItemToSetValue == null || ItemToSetValue.IsReadOnly)
                return;

            // The expression is stored as given, with no parsing here. The target is cleared
            // afterwards, even when the constraint object could not be resolved.
            var ctrObj = ItemToSetValue.GetObjectOfType<Mc3dConstraint>();
            if (ctrObj != null)
                ctrObj.Expression = NewValueExpression;

            ItemToSetValue = null;
        }
        #endregion
    }

    /// <summary>
    /// Sets flat sketch base plane according to users specifications.
    /// </summary>
    public class RedefineSketchBasePlaneCommand : MenuCommandBase
    {
        #region construction
        private RedefineSketchBasePlaneCommand()
        {
            Header = Resources.CommandHeader_RedefineSketchPlane;
        }

        public static readonly RedefineSketchBasePlaneCommand Instance = new RedefineSketchBasePlaneCommand();
        #endregion

        #region overrides

        /// <summary>
        /// Indicates whether a command menu exists
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // A sketch in edit mode is refused. Otherwise the host document must exist and report
            // both IsLayout and IsModel.
            if (item is PlanarSketchTreeItemViewModel)
            {
                //for planar sketch bodies command is executed only in model space
                PlanarSketchTreeItemViewModel flatBody = (PlanarSketchTreeItemViewModel)item;
                if (flatBody.SketchIsInEditMode)
                    return false;

                var doc = McDocument.GetDocument(flatBody.ObjectId.IdHostDoc);

                return doc != null && doc.IsLayout && doc.IsModel;
            }

            return base.SupportedByItem(item);
        }

        /// <summary>
        /// Blocked while another command is running and for suppressed sketches.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            if (McObjectManager.IsInCommand)
                return false;

            if (!base.CanExecuteForItem(item))
                return false;

            var body = item as PlanarSketchTreeItemViewModel;

            return body != null && !body.ObjectIsSuppressed;
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (item == null || !(item is PlanarSketchTreeItemViewModel))
                return;

			var objId = (item as PlanarSketchTreeItemViewModel).ObjectId;
			if (!objId.IsNull)
			{
				// Selection is set to just this sketch before the host command "psredefine" is
				// started.
				McObjectManager.SelectionSet.SetSelection(new McObjectId[] { objId });
				McContext.ExecuteCommand("psredefine");
			}
		}
		#endregion
	}

    /// <summary>
    /// Sets flat sketch coordinate system according to users specifications.
    /// </summary>
    public class SetSketchCoordSystemCommand : MenuCommandBase
    {
        #region construction
        private SetSketchCoordSystemCommand()
        {
            Header = Resources.CommandHeader_SetSketchCS;
        }

		public static readonly SetSketchCoordSystemCommand Instance = new SetSketchCoordSystemCommand();
		#endregion

		#region overrides

		/// <summary>
		/// Indicates whether a command menu exists
		/// </summary>
		public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is PlanarSketchTreeItemViewModel)
            {
                //for planar sketch bodies command is executed only in model space
                PlanarSketchTreeItemViewModel flatBody = (PlanarSketchTreeItemViewModel)item;
                if (flatBody.SketchIsInEditMode)
                    return false;

                var doc = McDocument.GetDocument(flatBody.ObjectId.IdHostDoc);

                return doc != null && doc.IsLayout && doc.IsModel;
            }

            return base.SupportedByItem(item);
        }

        /// <summary>
        /// Refused while a command is running or when the sketch is suppressed.
        /// </summary>
        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            if (McObjectManager.IsInCommand)
                return false;

            if(!base.CanExecuteForItem(item))
                return false;

            var body = item as PlanarSketchTreeItemViewModel;

            return body != null && !body.ObjectIsSuppressed;
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (item == null || !(item is PlanarSketchTreeItemViewModel))
                return;

			var objId = (item as PlanarSketchTreeItemViewModel).ObjectId;
			if (!objId.IsNull)
			{
				// The sketch alone is selected, then the host command "psdefinecs" is started.
				McObjectManager.SelectionSet.SetSelection(new McObjectId[] { objId });
				McContext.ExecuteCommand("psdefinecs");
			}
		}
        #endregion
    }

	/// <summary>
	/// Disbands assembly, part or standard document items by selecting them and running the host
	/// "explode" command.
	/// </summary>
	public class DisbandCommand : MenuCommandBase
	{
		#region construction
		private DisbandCommand()
		{
			Header = Resources.CommandHeader_Disband;
		}

		public static readonly DisbandCommand Instance = new DisbandCommand();
		#endregion

		#region overrides

		/// <summary>
		/// Indicates whether a command menu exists
		/// </summary>
		public override bool SupportedByItem(TreeItemViewModel item)
		{
			// External references are never offered. Other document items qualify only by content
			// type: Assembly, Part or Standard.
			if(item is DocumentTreeItemViewModel)
			{
				var dItem = (DocumentTreeItemViewModel)item;
				var doc = dItem.GetDocument();
                if (doc != null && doc.IsXRef)
                    return false;

				var ct = dItem.ContentType;
				return ct == DocumentContentType.Assembly
					|| ct == DocumentContentType.Part
					|| ct == DocumentContentType.Standard;
			}
			return base.SupportedByItem(item);
		}

		protected override bool CanExecuteForItem(TreeItemViewModel item)
		{
			if (McObjectManager.IsInCommand)
				return false;
			return base.CanExecuteForItem(item);
		}

		/// <summary>
		/// Filters again by content type, because the items passed may include other kinds. The
		/// HashSet merges repeated ids.
		/// </summary>
		protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
		{
			var documents = new HashSet<McObjectId>();
			foreach (var item in items)
			{
				if (item is DocumentTreeItemViewModel)
				{
					var dItem = (DocumentTreeItemViewModel)item;
					var ct = dItem.ContentType;
					if (ct == DocumentContentType.Assembly
						|| ct == DocumentContentType.Part
						|| ct == DocumentContentType.Standard)
					{
						documents.Add(dItem.ObjectId);
					}
				}
			}

            // The 3D constraint data is cleared and the restore mode is set before explode runs,
            // so the command runs under that mode.
            Service.Clear3dConstraintsData();
            Service.Set3dConstraintsRestoringMode(Restore3dCtrsMode.DontRestoreNotCommonChildrenOnly);

			McObjectManager.SelectionSet.SetSelection(documents);
			McContext.ExecuteCommand("explode");
		}
		#endregion
	}

	/// <summary>
	/// Writes the block behind a document item to a DWG file through the host WBLOCK command.
	/// </summary>
	public class SaveToFileCommand : CmdRequiredMenuCommandBase
	{
		#region construction
		private SaveToFileCommand()
		{
			Header = Resources.CommandHeader_SaveToFile;
			// Saving does not change the item, so read-only items are allowed.
			CanExecuteIfItemIsReadonly = true;
		}

		public static SaveToFileCommand Instance = new SaveToFileCommand();
		#endregion

		#region overrides
		public override bool SupportedByItem(TreeItemViewModel item)
		{
			if (item is DocumentTreeItemViewModel)
			{
				DocumentTreeItemViewModel dItem = null;
				if (item is DocumentTreeItemViewModel)
					dItem = item as DocumentTreeItemViewModel;
				else
					dItem = item.Owner;

				// The walk starts at the item itself and climbs through Owner until it reaches the
				// tree root. Every level must be a block reference and none may be an external
				// reference. A chain that ends in null also counts as supported.
				while (dItem != null && !(dItem is TreeViewModel))
				{
					if (!dItem.ObjectIsBlockReference)
						return false;
					if (dItem.ObjectIsExternalReference)
						return false;
					dItem = dItem.Owner;
				}
				return true;
			}
			return false;
		}

		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			// The dialog proposes the item's name as the file name.
			var openFileDialog = new Microsoft.Win32.SaveFileDialog()
											 {
												 AddExtension = true,
												 DefaultExt = ".dwg",
												 Filter = "Drawing (DWG)|*.dwg",
												 FilterIndex = 0,
												 OverwritePrompt = true,
												 ValidateNames = true,
												 FileName = item.Name
											 };

			if (!openFileDialog.ShowDialog().GetValueOrDefault())
				return;

            // An existing file is deleted before WBLOCK runs; OverwritePrompt has already asked
            // the user to confirm.
            if (System.IO.File.Exists(openFileDialog.FileName))
                System.IO.File.Delete(openFileDialog.FileName);

            var cmdToExec = "$nativecmd:";

            var fileDia = (bool)McNativeGate.GetSystemVariable(SystemVariable.FILEDIA); // Save current FILEDIA
            if(fileDia)
                McNativeGate.SetSystemVariable(SystemVariable.FILEDIA, false); // Switch FILEDIA off, otherwise WBLOCK stops while writes file

            // For file out.dwg and item Blk this builds "$nativecmd:-WBLOCK out.dwg^MBlk^M",
            // followed by "FILEDIA 1 " when FILEDIA had been on.
            cmdToExec = cmdToExec + "-WBLOCK " + openFileDialog.FileName + "^M" + item.Name + "^M";

            if (fileDia)
                cmdToExec += "FILEDIA 1 "; // Restore FILEDIA setting

            McContext.ExecuteCommand(cmdToExec, false);
		}
		#endregion
	}

    /// <summary>
    /// Routed command for showing status info, with no input gestures.
    /// </summary>
    public class ShowStatusInfoRoutedCommand : System.Windows.Input.RoutedUICommand
    {
        public static ShowStatusInfoRoutedCommand Instance
        {
            get
            {
                return _instance;
            }
        }
        private static readonly ShowStatusInfoRoutedCommand _instance = new ShowStatusInfoRoutedCommand();
        private ShowStatusInfoRoutedCommand()
            : base(Resources.CommandHeader_ShowStatusInfo, "ShowStatusInfo", typeof(ShowStatusInfoRoutedCommand))
        {
        }

        /// <summary>
        /// A plain method, not an override: it is true only for object items that report
        /// HasStatusInfo.
        /// </summary>
        public bool SupportedByItem(TreeItemViewModel item)
        {
            return item is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)item).HasStatusInfo;
        }
    }

    /// <summary>
    /// Marks a history item as the last item of its part.
    /// </summary>
    public class SetEndOfPartCommand : CmdRequiredMenuCommandBase
    {
        #region construction
        private SetEndOfPartCommand() { }

        public static readonly SetEndOfPartCommand Instance = new SetEndOfPartCommand();
        #endregion

        #region overrides
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // Only history items whose parent is a part qualify. Support depends on the result of
            // SetAsLastPartItem(true), and ExecuteForItem calls the same method with false.
            if (item != null && item.Parent is PartTreeItemViewModel)
            {
                var itvm = item as HistoryItemTreeItemViewModel;
                if (itvm != null)
                {
                    var hi = ((HistoryItemTreeItemViewModel)item).GetObjectOfType<HistoryItem>();
                    return hi != null && hi.SetAsLastPartItem(true);
                }
            }

            return false;
        }

        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // Repeats the support check and refuses while a command is running.
            return SupportedByItem(item) && !McObjectManager.IsInCommand;
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            var itvm = item as HistoryItemTreeItemViewModel;
            if (itvm == null)
                return;

            var hi = itvm.GetObjectOfType<HistoryItem>();
            if (hi == null)
                return;

            hi.SetAsLastPartItem(false);
        }

        #endregion
    }

    /// <summary>
    /// Moves the history item held in ItemToSet so that it follows the item the command is executed
    /// on.
    /// </summary>
    public class SetOrderAfterCommand : CmdRequiredMenuCommandBase
    {
        #region construction
        private SetOrderAfterCommand() { }

        public static readonly SetOrderAfterCommand Instance = new SetOrderAfterCommand();
        #endregion

        #region properties
        public HistoryItemTreeItemViewModel ItemToSet
        {
            get
            {
                // Returns null once the referenced item has been collected, and CanExecuteForItem
                // then returns false.
                return (HistoryItemTreeItemViewModel)_itemToSet.Target;
            }
            set
            {
                _itemToSet.Target = value;
            }
        }
        #endregion

        #region overrides
        /// <summary>
        /// Any object item directly under a part can serve as the destination.
        /// </summary>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            return item is ObjectTreeItemViewModel && item.Parent is PartTreeItemViewModel;
        }

        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            if (!SupportedByItem(item))
                return false;

            var itemToSet = ItemToSet;
            if (itemToSet == null)
                return false;

            var hi = itemToSet.GetObjectOfType<HistoryItem>();
            if (hi == null)
                return false;

            // The destination is the item's object id; whether the move is allowed is left to the
            // history item's CanPutAfter.
            return hi.CanPutAfter(((ObjectTreeItemViewModel)item).ObjectId, false);
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (!SupportedByItem(item))
                return;

            var itemToSet = ItemToSet;
            if (itemToSet == null)
                return;

            var hi = itemToSet.GetObjectOfType<HistoryItem>();
            if (hi == null)
                return;

            var destId = ((ObjectTreeItemViewModel)item).ObjectId;
            // The check is repeated before moving. The parent part's children are refreshed only
            // when PutAfter succeeds, so the tree shows the new order. ItemToSet is not cleared
            // here.
            if (hi.CanPutAfter(destId, false) && hi.PutAfter(destId, false))
            {
                var partItem = itemToSet.Parent as PartTreeItemViewModel;
                if (partItem != null)
                    partItem.UpdateChildren();
            }
        }
        #endregion

        #region fields
        /// <summary>
        /// A WeakReference, so the singleton command does not keep a tree item alive after the tree
        /// releases it.
        /// </summary>
        private readonly WeakReference _itemToSet = new WeakReference(null);
        #endregion
    }
    #endregion
}
