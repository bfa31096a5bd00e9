/*
 * Tree node for a solid part in the 3D history that keeps its name, icon, end-of-part marker and
 * child list in step with the solid. UpdateStateOverride reads the part name, sheet-metal flag and
 * last part item from the solid. UpdateChildrenOverride rebuilds the children from the document
 * history, reusing existing nodes by object id and inserting an end-of-part marker after the last
 * part item. The pro build keeps one constraints folder first, while other builds list attached
 * constraints after the children.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Input;

  using Pelvira;
  using Pelvira.Mc3D;
  using Pelvira.Wpf.ViewModels;
  using Pelvira.Wpf.ViewModels.Commands;

  public class PartTreeItemViewModel : HistoryItemTreeItemViewModel
  {
    /// <summary>
    /// Created once with the node and reused across child rebuilds, so only its contents are
    /// reloaded rather than the folder being recreated.
    /// </summary>
    private ConstraintsFolderTreeItemViewModel _constraintsFolderInAssembly;

    private McObjectId _lastPartItemID;

    public PartTreeItemViewModel(McObjectId objectId)
      : base(objectId)
    {
      ImageIndex = ImageIndex.TI_Part;
      _constraintsFolderInAssembly = new ConstraintsFolderTreeItemViewModel(false);
    }

    /// <summary>
    /// Папка для ограничений сборки.
    /// </summary>
    public ConstraintsFolderTreeItemViewModel ConstraintsFolderInAssembly
    {
      get { return _constraintsFolderInAssembly; }
    }

    /// <summary>
    /// ID последнего КЭ в истории детали.
    /// </summary>
    /// <remarks>Влияет на отображение ("<<< Конец детали <<<").</remarks>
    public McObjectId LastPartItemID
    {
      get { return _lastPartItemID; }
      set
      {
        // Raises a change notification only when the id actually changes, so repeated updates with
        // the same last item do not refresh the view.
        if (_lastPartItemID != value)
        {
          _lastPartItemID = value;
          NotifyPropertyChanged("LastPartItemID");
        }
      }
    }

    #region Commands

    protected override List<ICommand> CreateContextCommandsOverride()
    {
      var commands = base.CreateContextCommandsOverride();
      // For read-only parts the properties command is appended, creating the list if the base
      // returned none; editable parts get only the base commands.
      if (IsReadOnly)
      {
        if (commands == null)
          commands = new List<ICommand>();
        if (EditPartPropertiesCommand.Instance.SupportedByItem(this))
          commands.Add(EditPartPropertiesCommand.Instance);
      }

      return commands;
    }

    #endregion Commands

    public override void HighlightObject()
    {
      Highlight(highlight: true);
    }

    public override void UnhighlightObject()
    {
      Highlight(highlight: false);
    }

    protected override void UpdateStateOverride()
    {
      base.UpdateStateOverride();

      ObjectIsVisibleAlways = IsInBooleanFeature;

      var part = this.GetObjectOfType<Mc3dSolid>();
      if (part == null)
        return;

      if (!string.IsNullOrEmpty(part.PartName))
        Name = part.PartName;
      if (part.IsSheetMetal)
        ImageIndex = ImageIndex.TI_SheetMetalSolid;

      LastPartItemID = part.GetLastPartItem();
    }

    protected override void UpdateChildrenOverride()
    {
      var docHistory = GetDocumentHistory();
      if (docHistory == null)
        return;

      var part = this.GetObjectOfType<Mc3dSolid>();
      if (part == null)
        return;
      var partItemId = part.LastPartItemID;

      // Список старых дочерних элементов:
      var oldItems = Items.ToList();

      // The constraints folder is dropped from the reuse list so the id-matching loop cannot pick
      // it; it is added back separately right after the children are cleared.
      if (InternalTools.IsProVersion)
        oldItems.Remove(ConstraintsFolderInAssembly);

      // Удаление элементов:
      RemoveAllChildren();

      if (InternalTools.IsProVersion)
      {
        // Папка с ограничениями сборки:
        if (Add(ConstraintsFolderInAssembly))
        {
          ConstraintsFolderInAssembly.UpdateState();
          ConstraintsFolderInAssembly.LoadChildren();
        }
      }

      // Создание новых или обновление старых:
      var childIds = docHistory.GetChildrenForItem(part.ID, false);
      // If partItemId is not among childIds, no end-of-part marker is added.
      foreach (var childId in childIds)
      {
        // Ищем старый элемент для задействования – дабы не пересоздавать лишние:
        ObjectTreeItemViewModel oldTreeItemToUse = null;
        foreach (var oldItem in oldItems)
        {
          if (oldItem is ObjectTreeItemViewModel && ((ObjectTreeItemViewModel)oldItem).ObjectId == childId)
          {
            oldTreeItemToUse = (ObjectTreeItemViewModel)oldItem;
            break;
          }
        }
        if (oldTreeItemToUse != null)
        {
          if (Add(oldTreeItemToUse))
            oldTreeItemToUse.UpdateState();
        }
        else
        {
          // A new child is read-only unless its history item belongs to this solid (HostSolidID
          // equals this node's id); objects that are not history items stay read-only.
          bool readOnly = true;
          var item = childId.GetObject();
          if (item != null)
          {
            var hItem = item as HistoryItem;
            if (hItem == null)
              hItem = item.Cast<HistoryItem>();
            if (hItem != null)
              readOnly = hItem.HostSolidID != ObjectId;
          }
          var childItem = DocumentTreeItemViewModel.CreateItem(childId, readOnly);
          if (childItem != null && Add(childItem))
            childItem.UpdateState();
        }
        
        // Если текущий элемент последний в детали, то добавляем после него элемент-указатель "Конец детали":
        if (childId == partItemId)
        {
          var partEnd = new EndOfPartTreeItemViewModel();
          if (Add(partEnd))
            partEnd.UpdateState();
        }
      }

      if (!InternalTools.IsProVersion)
      {
        // Накладываемые ограничения добавляем дополнительно после дочерних объектов детали:
        var partId = ObjectId;
        foreach (var ctr in part.GetAttached3dConstraints())
        {
          // A constraint is listed if this part is any one of its three referenced objects.
          if (ctr.FirstObjectId == partId || ctr.SecondObjectId == partId || ctr.ThirdObjectId == partId)
          {
            var ctrItemVm = new ConstraintTreeItemViewModel(ctr.ID);
            if (Add(ctrItemVm))
              ctrItemVm.UpdateState();
          }
        }
      }
    }

    protected override void OnParentChanging(TreeItemViewModel newParent)
    {
      base.OnParentChanging(newParent);

      // Only parts under a document item or a boolean feature may show children; with a null new
      // parent the previous flag is kept.
      if (newParent != null)
        CanHaveItems = newParent.IsDocumentItem || newParent is BooleanFeatureTreeItemViewModel;
    }

    /// <summary>
    /// Подсветить деталь.
    /// </summary>
    /// <param name="highlight">True – подсвечивать деталь, false – не подсвечивать.</param>
    private void Highlight(bool highlight)
    {
      var part = this.GetObjectOfType<Mc3dSolid>();
      if (part == null)
        return;

      part.HighlightPart(highlight);
    }
  }
}
