/*
 * Keeps a WPF ribbon editor tree in step with drag-and-drop and quick-launch requests. DragOver
 * looks at the runtime types of the dragged and target view models and their Parent links to
 * decide whether a drop is allowed. Drop repeats the same case split and edits two things in step:
 * the XElement behind each model and the model's observable collection (Items, Panels or
 * TabSourceReferenceCollection). Most branches set ShouldChangeSelection on a parent view model
 * before they touch its collection. The collection view model properties must be assigned before
 * any drop or quick-launch message arrives, because both read them.
 */
using GalaSoft.MvvmLight.Messaging;
using GongSolutions.Wpf.DragDrop;
using VelveNix.Helpers;
using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace VelveNix.ViewModels.Ribbon;
/// <summary>
/// Ribbon项的根ViewModel
/// </summary>
class RibbonRootViewModel : TabViewModel, IDropTarget
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public RibbonRootViewModel()
    {
        // Subscribes to QuickLaunchMessage on the default messenger at construction time. The
        // handler removes this subscription, so only the first message that arrives is ever
        // handled.
        Messenger.Default.Register<QuickLaunchMessage>(this, NotificationReceived);
    }
    /// <summary>
    /// Ribbon的配置信息
    /// </summary>
    public RibbonConfiguration Configuration { get; set; } = null!;
    /// <summary>
    /// 源Tab集合VM
    /// </summary>
    public RibbonTabSourceCollectionViewModel RibbonTabSourceCollectionVm { get; set; } = null!;
    /// <summary>
    /// 源Panel集合VM
    /// </summary>
    public RibbonPanelSourceCollectionViewModel RibbonPanelSourceCollectionVm { get; set; } = null!;
    /// <summary>
    /// Tab选择项集合VM
    /// </summary>
    public RibbonTabSelectorCollectionViewModel RibbonTabSelectorCollectionVm { get; set; } = null!;
    /// <summary>
    /// 快速启动工具栏的VM
    /// </summary>
    public RibbonQuickAccessToolbarViewModel RibbonQuickAccessToolbarVm { get; set; } = null!;
    /// <summary>
    /// 外部工具集合的VM
    /// </summary>
    public ToolCollectionViewModel ToolCollectionVm { get; set; } = null!;
    /// <summary>
    /// 快速启动通知的处理
    /// </summary>
    /// <param name="message">发来的通知</param>
    private void NotificationReceived(QuickLaunchMessage message)
    {
        // Unregisters before any early return, so even an ignored message (non-zero TabIndex or
        // empty Uid) ends the subscription.
        Messenger.Default.Unregister<QuickLaunchMessage>(this, NotificationReceived);
        if (message.TabIndex != 0 || string.IsNullOrEmpty(message.Uid))
            return;
        // Searches by Uid, ignoring case, in this order: source tabs, then tabs in the selector
        // collection, then source panels; the first match wins. The cast to _TreeItemViewModel?
        // gives the ?? chain one common type across the two view model kinds.
        var teByUid = RibbonTabSourceCollectionVm.Children.OfType<RibbonTabSourceViewModel>().FirstOrDefault(x =>
            string.Equals(x.Uid, message.Uid, StringComparison.OrdinalIgnoreCase)) ??
            RibbonTabSelectorCollectionVm.Children.OfType<RibbonTabSourceViewModel>().FirstOrDefault(x =>
             string.Equals(x.Uid, message.Uid, StringComparison.OrdinalIgnoreCase)) ??
            (_TreeItemViewModel?)RibbonPanelSourceCollectionVm.Children.OfType<RibbonPanelSourceViewModel>().FirstOrDefault(x =>
             string.Equals(x.Uid, message.Uid, StringComparison.OrdinalIgnoreCase));
        // On a match the node is selected and expanded; otherwise a warning box is shown and
        // nothing else changes.
        if (teByUid != null)
        {
            teByUid.IsSelected = true;
            teByUid.IsExpanded = true;
        }
        else
            MessageBox.Show(Resources.Message_ElementNotFound, Resources.MessageBox_Warning,
                MessageBoxButton.OK, MessageBoxImage.Warning);
    }
    /// <summary>
    /// 验证Item是否能拖动到该Item下
    /// </summary>
    /// <param name="dropInfo">拖动信息</param>
    public void DragOver(IDropInfo dropInfo)
    {
        // Each branch matches one pair of dragged and target types, and the first matching pair
        // decides. A drop is enabled only where SetupEffects is reached; otherwise dropInfo is
        // left unchanged.
        if (dropInfo.Data is RibbonTabSourceViewModel dataVmOfTabSource &&
            dropInfo.TargetItem is RibbonTabSourceViewModel targetVmOfTabSource)
        {
            // A source tab can be reordered only among its siblings in the source tab collection,
            // and never onto itself.
            if (dataVmOfTabSource != targetVmOfTabSource && dataVmOfTabSource.Parent == targetVmOfTabSource.Parent &&
                dataVmOfTabSource.Parent is RibbonTabSourceCollectionViewModel)
                DragDropHelper.SetupEffects(dropInfo);
        }
        else if (dropInfo.Data is RibbonPanelSourceViewModel dataVmOfPanelSource &&
            dropInfo.TargetItem is RibbonPanelSourceViewModel targetVmOfPanelSource)
        {
            // A panel can be reordered only among the panels of the same source tab.
            if (dataVmOfPanelSource != targetVmOfPanelSource && dataVmOfPanelSource.Parent == targetVmOfPanelSource.Parent &&
                dataVmOfPanelSource.Parent is RibbonTabSourceViewModel)
                DragDropHelper.SetupEffects(dropInfo);
        }
        else if (dropInfo.Data is RibbonPanelSourceViewModel dataVmOfPanelSource2 &&
            dropInfo.TargetItem is RibbonTabSourceViewModel)
        {
            // A panel from the shared panel collection dropped on a source tab means adding a
            // reference to it. A panel that already sits inside a tab gets no effect here.
            if (dataVmOfPanelSource2.Parent is RibbonPanelSourceCollectionViewModel)
                DragDropHelper.SetupEffects(dropInfo);
        }
        else if (dropInfo.Data is RibbonRowViewModel && (dropInfo.TargetItem is RibbonRowViewModel or RibbonPanelBreakViewModel))
        {
            // Rows reorder only among siblings. The target may also be the panel break, which
            // allows a row to be dropped just before it.
            var dataVmOfRow = (RibbonItemViewModel)dropInfo.Data;
            var targetVmOfRow = (RibbonItemViewModel)dropInfo.TargetItem;
            if (dataVmOfRow != targetVmOfRow && dataVmOfRow.Parent == targetVmOfRow.Parent)
                DragDropHelper.SetupEffects(dropInfo);
        }
        else if (dropInfo.Data is CommandViewModel && (dropInfo.TargetItem is RibbonCommandButtonViewModel or RibbonSplitButtonViewModel or RibbonSeparatorViewModel or RibbonRowViewModel))
        {
            // A command can always be dropped on a row, split button, separator or command button;
            // Drop turns it into a new command button.
            DragDropHelper.SetupEffects(dropInfo);
        }
        else if (dropInfo.Data is CommandViewModel && dropInfo.TargetItem is RibbonControlViewModel controlVm)
        {
            // On a control node, a command drop is accepted only inside the quick access toolbar.
            if (controlVm.Parent == RibbonQuickAccessToolbarVm)
                DragDropHelper.SetupEffects(dropInfo);
        }
        else if (dropInfo.Data is RibbonCommandButtonViewModel or RibbonSplitButtonViewModel or RibbonSeparatorViewModel or RibbonRowPanelViewModel or RibbonControlViewModel &&
            dropInfo.TargetItem is RibbonCommandButtonViewModel or RibbonSplitButtonViewModel or RibbonSeparatorViewModel or RibbonRowPanelViewModel or RibbonControlViewModel)
        {
            // Reorders buttons, separators, row panels and controls. This is allowed within one
            // row or one split button, or when both items sit directly in the quick access
            // toolbar.
            var dataVmOfCommand = (RibbonItemViewModel)dropInfo.Data;
            var targetVmOfCommand = (RibbonItemViewModel)dropInfo.TargetItem;
            if (dataVmOfCommand != targetVmOfCommand && dataVmOfCommand.Parent == targetVmOfCommand.Parent &&
                dataVmOfCommand.Parent is RibbonRowViewModel or RibbonSplitButtonViewModel)
                DragDropHelper.SetupEffects(dropInfo);
            else if (dataVmOfCommand.Parent == RibbonQuickAccessToolbarVm && targetVmOfCommand.Parent == RibbonQuickAccessToolbarVm)
                DragDropHelper.SetupEffects(dropInfo);
        }
    }
    /// <summary>
    /// 将Item拖动到该Item下
    /// </summary>
    /// <param name="dropInfo">拖动信息</param>
    public void Drop(IDropInfo dropInfo)
    {
        // 将dataVm放到targetVm前面
        if (dropInfo.Data is RibbonTabSourceViewModel dataVmOfTabSource &&
            dropInfo.TargetItem is RibbonTabSourceViewModel targetVmOfTabSource)
        {
            // Tab reordering needs the workspace file, whose TabSourceReferenceCollection is
            // indexed in parallel with the view model children.
            if (Configuration.WorkspaceFile == null)
                return;
            if (dataVmOfTabSource.Parent is RibbonTabSourceCollectionViewModel)
            {
                var parentVm = (RibbonTabSourceCollectionViewModel)dataVmOfTabSource.Parent;
                // Both positions come from the view model children and are then used on the
                // reference collection, so both lists must hold the tabs in the same order.
                var oldIndex = parentVm.Children.IndexOf(dataVmOfTabSource);
                var newIndex = parentVm.Children.IndexOf(targetVmOfTabSource);
                var refOfDataSource = Configuration.WorkspaceFile.TabSourceReferenceCollection[oldIndex];
                var refOfTargetSource = Configuration.WorkspaceFile.TabSourceReferenceCollection[newIndex];
                if (refOfDataSource != null && refOfTargetSource != null)
                {
                    // The dragged tab's XML element is detached and reinserted just before the
                    // target's element.
                    refOfDataSource.Element.Remove();
                    refOfTargetSource.Element.AddBeforeSelf(refOfDataSource.Element);
                    // 根据当前位置的XElement对象进行后续操作可避免异常
                    newIndex = refOfDataSource.Element.ElementsBeforeSelf().Count();
                    // Example with tabs A,B,C,D, dragging A (0) onto C (2): the XML becomes
                    // B,A,C,D, one element precedes A, so newIndex is 1 and Move(0,1) gives the
                    // same order. Dragging D (3) onto B (1) finds one element before D, so
                    // Move(3,1) gives A,D,B,C.
                    Configuration.WorkspaceFile.TabSourceReferenceCollection.Move(oldIndex, newIndex);
                }
            }
        }
        else if (dropInfo.Data is RibbonPanelSourceViewModel dataVmOfPanelSource &&
            dropInfo.TargetItem is RibbonPanelSourceViewModel targetVmOfPanelSource)
        {
            if (dataVmOfPanelSource.Parent == targetVmOfPanelSource.Parent &&
                dataVmOfPanelSource.Parent is RibbonTabSourceViewModel)
            {
                var parentVm = (RibbonTabSourceViewModel)dataVmOfPanelSource.Parent;
                // The tab source model holds Panels, a reference list indexed in parallel with
                // parentVm.Children.
                var tabSource = (RibbonTabSource)parentVm.GetModel();
                var oldIndex = parentVm.Children.IndexOf(dataVmOfPanelSource);
                var newIndex = parentVm.Children.IndexOf(targetVmOfPanelSource);
                var refOfDataSource = tabSource.Panels[oldIndex];
                var refOfTargetSource = tabSource.Panels[newIndex];
                // The flag is set before Panels changes, so it is already set when the change
                // notification is raised.
                parentVm.ShouldChangeSelection = true;
                refOfDataSource.Element.Remove();
                refOfTargetSource.Element.AddBeforeSelf(refOfDataSource.Element);
                // ObservableCollection.Move removes and then inserts at newIndex, so a forward
                // move uses the index just before the target, matching the XML element position.
                if (newIndex > oldIndex)
                    newIndex--;
                // Example with panels P0..P3, dragging P0 onto P2: the XML becomes P1,P0,P2,P3,
                // newIndex drops from 2 to 1, and Move(0,1) gives the same order. Dragging P3 onto
                // P1 is a backward move, so newIndex stays 1 and Move(3,1) gives P0,P3,P1,P2.
                tabSource.Panels.Move(oldIndex, newIndex);
                // 索引已按移除后的位置调整
            }
        }
        else if (dropInfo.Data is RibbonPanelSourceViewModel dataVmOfPanelSource2 &&
            dropInfo.TargetItem is RibbonTabSourceViewModel targetVmOfTabSource2)
        {
            if (dataVmOfPanelSource2.Parent is RibbonPanelSourceCollectionViewModel)
            {
                // A new panel reference carrying the dragged panel's Uid is appended to the end of
                // the target tab, in its XML and in Panels alike. The source panel itself stays in
                // the shared collection.
                var panelSource = (RibbonPanelSource)dataVmOfPanelSource2.GetModel();
                var panelSourceRef = RibbonPanelSourceReference.MakePanelSourceReference();
                panelSourceRef.PanelId = panelSource.Uid;
                var tabSource = (RibbonTabSource)targetVmOfTabSource2.GetModel();
                targetVmOfTabSource2.ShouldChangeSelection = true;
                tabSource.Element.Add(panelSourceRef.Element);
                tabSource.Panels.Add(panelSourceRef);
            }
        }
        else if (dropInfo.Data is RibbonRowViewModel && (dropInfo.TargetItem is RibbonRowViewModel or RibbonPanelBreakViewModel))
        {
            // Both branches take the dragged row out of the model list, reinsert it at the
            // target's index, and then move its XML element before the target's element.
            var dataVmOfRow = (RibbonItemViewModel)dropInfo.Data;
            var targetVmOfRow = (RibbonItemViewModel)dropInfo.TargetItem;
            var modRow = (RibbonItem)dataVmOfRow.GetModel();
            var refRow = (RibbonItem)targetVmOfRow.GetModel();
            if (dataVmOfRow.Parent is RibbonPanelSourceViewModel)
            {
                var parentVm = (RibbonPanelSourceViewModel)dataVmOfRow.Parent;
                var modPanel = (RibbonPanelSource)parentVm.GetModel();
                // 移动PanelSource.Items中的分栏按钮到末尾
                var panelBreak = modPanel.Items.OfType<RibbonPanelBreak>().FirstOrDefault();
                // If a panel break is present, it is taken out of both the XML and Items before
                // the row indices are computed.
                if (panelBreak != null)
                {
                    panelBreak.Element.Remove();
                    modPanel.Items.Remove(panelBreak);
                }
                parentVm.ShouldChangeSelection = true;
                // 移动PanelSource.Items中的行集合
                var oldIndex = parentVm.Children.IndexOf(dataVmOfRow);
                // oldIndex comes from Children but is applied to modPanel.Items, so at this point
                // the view model children and the model items must line up.
                modPanel.Items.RemoveAt(oldIndex);
                // newIndex is read only after RemoveAt, so any update of Children that the removal
                // triggers is reflected in it.
                var newIndex = parentVm.Children.IndexOf(targetVmOfRow);
                modPanel.Items.Insert(newIndex, modRow);
                modRow.Element.Remove();
                // 将元素移动前面并放在换行符的后面
                refRow.Element.AddBeforeSelf(modRow.Element);
                // Called only once the model list and the XML are both in their final order.
                parentVm.AdjustPanelBreakPosition();
            }
            else if (dataVmOfRow.Parent is RibbonRowPanelViewModel)
            {
                var parentVm = (RibbonRowPanelViewModel)dataVmOfRow.Parent;
                var modRowPanel = (RibbonRowPanel)parentVm.GetModel();
                // 移动RowPanel.Items中的行集合
                parentVm.ShouldChangeSelection = true;
                // Same steps as for a panel source, but a row panel has no panel break to set
                // aside.
                var oldIndex = parentVm.Children.IndexOf(dataVmOfRow);
                modRowPanel.Items.RemoveAt(oldIndex);
                var newIndex = parentVm.Children.IndexOf(targetVmOfRow);
                modRowPanel.Items.Insert(newIndex, modRow);
                modRow.Element.Remove();
                // 将元素移动前面并放在换行符的后面
                refRow.Element.AddBeforeSelf(modRow.Element);
            }
        }
        else if (dropInfo.Data is CommandViewModel && (dropInfo.TargetItem is RibbonRowViewModel or RibbonSplitButtonViewModel or
            RibbonSeparatorViewModel or RibbonCommandButtonViewModel or RibbonControlViewModel))
        {
            // The dropped command becomes a new command button. Its macro id is the command's
            // Intername and its text is the command's DisplayName.
            var dataVmOfCommand = (CommandViewModel)dropInfo.Data;
            var newButtonOfCommand = RibbonCommandButton.MakeCommandButton();
            newButtonOfCommand.MenuMacroId = dataVmOfCommand.Intername;
            newButtonOfCommand.Resolved = 1;
            newButtonOfCommand.Text = dataVmOfCommand.DisplayName;
            if (dropInfo.TargetItem is RibbonRowViewModel)
            {
                var targetVmOfRow = (RibbonRowViewModel)dropInfo.TargetItem;
                var refOfTargetRow = (RibbonRow)targetVmOfRow.GetModel();
                targetVmOfRow.ShouldChangeSelection = true;
                // Dropped on a row, the new button is appended after the row's last item, in the
                // XML and in Items alike.
                refOfTargetRow.Element.Add(newButtonOfCommand.Element);
                refOfTargetRow.Items.Add(newButtonOfCommand);
            }
            else if (dropInfo.TargetItem is RibbonSplitButtonViewModel)
            {
                var targetVmOfSplitButton = (RibbonSplitButtonViewModel)dropInfo.TargetItem;
                var refOfTargetSplitButton = (RibbonSplitButton)targetVmOfSplitButton.GetModel();
                var refOfParentRow = (RibbonRow)((RibbonRowViewModel)targetVmOfSplitButton.Parent).GetModel();
                // Dropped on a split button, the new button goes into the parent row just before
                // the split button. The split button's parent is cast to a row view model, and the
                // index is read before the insert, so it still points at the split button.
                var index = refOfParentRow.Items.IndexOf(refOfTargetSplitButton);
                targetVmOfSplitButton.ShouldChangeSelection = true;
                refOfTargetSplitButton.Element.AddBeforeSelf(newButtonOfCommand.Element);
                refOfParentRow.Items.Insert(index, newButtonOfCommand);
            }
            else if (dropInfo.TargetItem is RibbonCommandButtonViewModel or RibbonSeparatorViewModel)
            {
                var targetVm = (RibbonItemViewModel)dropInfo.TargetItem;
                var refOfTarget = (RibbonItem)targetVm.GetModel();
                var parentVm = targetVm.Parent;
                // For a button or separator target, the parent decides which list receives the new
                // button: a row, a split button, or the quick access toolbar. In each case the
                // button is inserted just before the target.
                if (parentVm.GetModel() is RibbonRow)
                {
                    var refOfRow = (RibbonRow)parentVm.GetModel();
                    var index = refOfRow.Items.IndexOf(refOfTarget);
                    ((RibbonRowViewModel)parentVm).ShouldChangeSelection = true;
                    refOfTarget.Element.AddBeforeSelf(newButtonOfCommand.Element);
                    refOfRow.Items.Insert(index, newButtonOfCommand);
                }
                else if (parentVm.GetModel() is RibbonSplitButton)
                {
                    var refOfSplitButton = (RibbonSplitButton)parentVm.GetModel();
                    var index = refOfSplitButton.Items.IndexOf(refOfTarget);
                    ((RibbonSplitButtonViewModel)parentVm).ShouldChangeSelection = true;
                    refOfTarget.Element.AddBeforeSelf(newButtonOfCommand.Element);
                    refOfSplitButton.Items.Insert(index, newButtonOfCommand);
                }
                else if (parentVm == RibbonQuickAccessToolbarVm)
                {
                    // No ShouldChangeSelection flag is set in the toolbar case.
                    var toolbar = RibbonQuickAccessToolbarVm.GetModel();
                    var index = toolbar.Items.IndexOf(refOfTarget);
                    refOfTarget.Element.AddBeforeSelf(newButtonOfCommand.Element);
                    toolbar.Items.Insert(index, newButtonOfCommand);
                }
            }
            else if (dropInfo.TargetItem is RibbonControlViewModel targetVmOfControl)
            {
                var refOfTarget = (RibbonItem)targetVmOfControl.GetModel();
                // On a control target, only the quick access toolbar takes the new button;
                // otherwise nothing is inserted.
                if (targetVmOfControl.Parent == RibbonQuickAccessToolbarVm)
                {
                    var toolbar = RibbonQuickAccessToolbarVm.GetModel();
                    var index = toolbar.Items.IndexOf(refOfTarget);
                    refOfTarget.Element.AddBeforeSelf(newButtonOfCommand.Element);
                    toolbar.Items.Insert(index, newButtonOfCommand);
                }
            }
        }
        else if (dropInfo.Data is RibbonCommandButtonViewModel or RibbonSplitButtonViewModel or RibbonSeparatorViewModel or
            RibbonRowPanelViewModel or RibbonControlViewModel && dropInfo.TargetItem is RibbonCommandButtonViewModel or
            RibbonSplitButtonViewModel or RibbonSeparatorViewModel or RibbonRowPanelViewModel or RibbonControlViewModel)
        {
            // Moves an existing item among its siblings. Which branch runs depends on the dragged
            // item's parent, and IndexOf(targetRef) expects the target to be in the same list.
            var dataVm = (RibbonItemViewModel)dropInfo.Data;
            var dataRef = (RibbonItem)dataVm.GetModel();
            var targetVm = (RibbonItemViewModel)dropInfo.TargetItem;
            var targetRef = (RibbonItem)targetVm.GetModel();
            if (dataVm.Parent is RibbonRowViewModel)
            {
                var parentVm = (RibbonRowViewModel)dataVm.Parent;
                var parentModel = (RibbonRow)parentVm.GetModel();
                var dataOldIndex = parentModel.Items.IndexOf(dataRef);
                parentVm.ShouldChangeSelection = true;
                // The target index is read after RemoveAt, so the item is placed just before the
                // target in the model, as the XML places it before the target.
                parentModel.Items.RemoveAt(dataOldIndex);
                // Example with items A,B,C, dragging A onto C: A is removed at 0, C is then found
                // at 1, and A is inserted there, giving B,A,C, the same order AddBeforeSelf gives
                // the XML. Dragging C onto A gives C,A,B.
                var dataNewIndex = parentModel.Items.IndexOf(targetRef);
                parentModel.Items.Insert(dataNewIndex, dataRef);
                dataRef.Element.Remove();
                targetRef.Element.AddBeforeSelf(dataRef.Element);
            }
            else if (dataVm.Parent is RibbonSplitButtonViewModel)
            {
                var parentVm = (RibbonSplitButtonViewModel)dataVm.Parent;
                var parentModel = (RibbonSplitButton)parentVm.GetModel();
                var dataOldIndex = parentModel.Items.IndexOf(dataRef);
                parentVm.ShouldChangeSelection = true;
                parentModel.Items.RemoveAt(dataOldIndex);
                var dataNewIndex = parentModel.Items.IndexOf(targetRef);
                parentModel.Items.Insert(dataNewIndex, dataRef);
                dataRef.Element.Remove();
                targetRef.Element.AddBeforeSelf(dataRef.Element);
            }
            // This is a separate if, checked after the row and split button cases. It needs both
            // items to sit directly in the quick access toolbar, and it sets no selection flag.
            if (dataVm.Parent == RibbonQuickAccessToolbarVm && targetVm.Parent == RibbonQuickAccessToolbarVm)
            {
                var parentModel = RibbonQuickAccessToolbarVm.GetModel();
                var dataOldIndex = parentModel.Items.IndexOf(dataRef);
                parentModel.Items.RemoveAt(dataOldIndex);
                var dataNewIndex = parentModel.Items.IndexOf(targetRef);
                parentModel.Items.Insert(dataNewIndex, dataRef);
                dataRef.Element.Remove();
                targetRef.Element.AddBeforeSelf(dataRef.Element);
            }
        }
    }
}
