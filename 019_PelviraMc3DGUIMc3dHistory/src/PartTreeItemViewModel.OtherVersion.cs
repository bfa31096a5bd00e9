/*
 * Tree node for a part backed by a Mc3dSolid: it takes its name and icon from the solid, lists the
 * solid's history children in order, and places an end-of-part marker after the solid's last part
 * item. Children are rebuilt by snapshotting the current items, clearing them and adding back
 * reused or newly created items. When InternalTools.IsProVersion holds, constraints appear in a
 * folder created once in the constructor; otherwise each attached constraint that references this
 * part gets its own item. OnParentChanging allows children only under a document item or a boolean
 * feature.
 */
using Pelvira.Controls;
using Pelvira.Wpf.ViewModels;
using System.Windows.Input;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D.Action;
using System.Linq;
using Pelvira.Geometry.IntegrationWithDatabaseServices;
using System.Collections.Generic;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  public class PartTreeItemViewModel : HistoryItemTreeItemViewModel
  {
    /// <summary>
    /// Created once per node and added back first on each rebuild in pro mode.
    /// </summary>
    ConstraintsFolderTreeItemViewModel _constraintsFolderInAssembly;

    McObjectId _lastPartItemID;

    public PartTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      ImageIndex = (int)TreeItemImageIndex.Part;
      _constraintsFolderInAssembly = new ConstraintsFolderTreeItemViewModel(false);
    }

    public ConstraintsFolderTreeItemViewModel ConstraintsFolderInAssembly 
    { 
      get
      {
        return _constraintsFolderInAssembly;
      }
    }

    public McObjectId LastPartItemID
    {
      get
      {
        return _lastPartItemID;
      }
      set
      {
        // A property-change notification is raised only when the ID actually changes.
        if(_lastPartItemID != value)
        {
          _lastPartItemID = value;
          NotifyPropertyChanged("LastPartItemID");
        }
      }
    }

    protected override List<ICommand> CreateContextCommandsOverride()
    {
      List<ICommand> list = base.CreateContextCommandsOverride();

      // Read-only parts get the edit-properties command when it supports this item; the list is
      // created if the base returned null.
      if (IsReadOnly)
      {
        if (list == null)
          list = new List<ICommand>();

        if (EditPartPropertiesCommand.Instance.SupportedByItem(this))
          list.Add(EditPartPropertiesCommand.Instance);

      }

      return list;
    }

    public override void HighlightObject()
    {
      this.Highlight ( true );
    }

    public override void UnhighlightObject()
    {
      this.Highlight ( false );
    }

    protected override void UpdateStateOverride()
    {
      base.UpdateStateOverride();

      // Set on every update, to true exactly when the part sits inside a boolean feature.
      ObjectIsVisibleAlways = IsInBooleanFeature;

      Mc3dSolid mc3dSolid = GetObjectOfType<Mc3dSolid>();

      if (mc3dSolid != null)
      {
        if (!string.IsNullOrEmpty(mc3dSolid.PartName))
          Name = mc3dSolid.PartName;

        if (mc3dSolid.IsSheetMetal)
          ImageIndex = (int)TreeItemImageIndex.SheetPart;

        LastPartItemID = mc3dSolid.GetLastPartItem();
      }

     
    }

    protected override void UpdateChildrenOverride()
    {
      DocHistory history = GetDocumentHistory();

      if (history == null)
        return;

      Mc3dSolid mc3dSolid = GetObjectOfType<Mc3dSolid>();

      if (mc3dSolid == null)
        return;

      McObjectId lastItemId = mc3dSolid.LastPartItemID;

      List<IItemViewModel> previousItems = Items.ToList();

      // The folder is kept out of the snapshot and added back ahead of the history children.
      if(InternalTools.IsProVersion)
        previousItems.Remove(ConstraintsFolderInAssembly);

      RemoveAllChildren();

      if (InternalTools.IsProVersion)
      {
        if (Add(ConstraintsFolderInAssembly))
        {
          ConstraintsFolderInAssembly.UpdateState();
          ConstraintsFolderInAssembly.LoadChildren();
        }
      }

      var ids = history.GetChildrenForItem(mc3dSolid.ID, false);
      foreach (McObjectId id in ids)
      {
        ObjectTreeItemViewModel objItem = null;

        foreach (var item in previousItems)
        {
          if ( item is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)item).ObjectId == id )
          {
            objItem = (ObjectTreeItemViewModel)item;
            break;
          }
        }

        if ( objItem != null )
        {
          if(Add ( objItem ))
            objItem.UpdateState ();
        }
        else
        {
          // A new item counts as visible in the assembly unless its history item's host solid is
          // this part; objects that are neither a HistoryItem nor castable to one keep true.
          bool visibleInAssembly = true;
          var mcObject = id.GetObject();
          if(mcObject != null)
          {
            var item = mcObject as  HistoryItem;
            if (item == null)
              item = mcObject.Cast<HistoryItem>();

            if (item != null)
              visibleInAssembly = item.HostSolidID != ObjectId;
          }

          var refsObject = DocumentTreeItemViewModel.CreateItem(id, visibleInAssembly);
          if ( refsObject != null && Add ( refsObject ) )
            refsObject.UpdateState ();
        }

        // The marker follows the child whose ID equals LastPartItemID; children A, B, C with last
        // item B give A, B, marker, C.
        if (id == lastItemId)
        {
          var endOfPartItem = new EndOfPartTreeItemViewModel();
          if(Add(endOfPartItem))
            endOfPartItem.UpdateState();
        }
      }


      if (InternalTools.IsProVersion == false)
      {
        McObjectId partID = this.ObjectId;
        // Lists only constraints that reference this part in any of their three object slots.
        foreach (Mc3dConstraint constraint in mc3dSolid.GetAttached3dConstraints())
        {
          McObjectId firstId = constraint.FirstObjectId;
          McObjectId secondId = constraint.SecondObjectId;
          McObjectId thirdId = constraint.ThirdObjectId;

          if (firstId == partID || secondId == partID || thirdId == partID)
          {
            var childItem = new ConstraintTreeItemViewModel(constraint.ID);
            if (Add(childItem))
              childItem.UpdateState();
          }
        }
      }

    }

    protected override void OnParentChanging(TreeItemViewModel newParent)
    {
      base.OnParentChanging(newParent);

      // A null new parent leaves CanHaveItems unchanged.
      if(newParent != null)
        CanHaveItems = newParent.IsDocumentItem || newParent is BooleanFeatureTreeItemViewModel;
    }

    /// <summary>
    /// Does nothing when the node's object is not a Mc3dSolid.
    /// </summary>
    private void Highlight ( bool highlight )
    {
      Mc3dSolid mc3dSolid = GetObjectOfType<Mc3dSolid>();
      if (mc3dSolid == null)
        return;

      mc3dSolid.HighlightPart ( highlight );
    }
  }
}
