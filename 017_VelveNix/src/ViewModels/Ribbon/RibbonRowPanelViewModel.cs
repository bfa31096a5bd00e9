/*
 * Wraps a RibbonRowPanel model for the ribbon tree and mirrors its Items into Children, keeping
 * only RibbonRow entries. The commands edit the model's XML element and Items together. The Items
 * CollectionChanged handler then adds, removes or moves the matching row view models, so the
 * commands never edit Children directly. _shouldChangeSelection is a one-shot flag: a command or
 * an outside caller sets it, and the next Add or Move notification clears it.
 */
using GalaSoft.MvvmLight.Command;
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Ribbon;
class RibbonRowPanelViewModel : RibbonItemViewModel
{
    /// <summary>
    /// RowPanel属性的构造函数
    /// </summary>
    /// <param name="rowPanel">RowPanel项</param>
    /// <param name="parent">上级项</param>
    /// <param name="file">文件作用域</param>
    public RibbonRowPanelViewModel(RibbonRowPanel rowPanel, _TreeItemViewModel parent, CustomizationFile file, RibbonCommandsFile commandsFile) : base(rowPanel, parent)
    {
        _rowPanel = rowPanel;
        _file = file;
        _commandsFile = commandsFile;
        // Subscribes to Items changes. The loop below fills Children directly from the existing
        // rows without raising that event. Only RibbonRow items get a child view model, so other
        // item kinds in Items have no node.
        _rowPanel.Items.CollectionChanged += OnCollectionChanged;
        foreach (RibbonItem item in _rowPanel.Items)
        {
            if (item is RibbonRow)
                Children.Add(new RibbonRowViewModel((RibbonRow)item, this, _file!, _commandsFile));
        }
        // Adding and inserting share CanAddRow, so both are disabled once the panel holds three
        // rows.
        _addRowCommand = new RelayCommand(AddRow, CanAddRow);
        _insertRowCommand = new RelayCommand(InsertRow, CanAddRow);
        _deleteItemCommand = new RelayCommand(DeleteItem);
    }
    /// <summary>
    /// RowPanel
    /// </summary>
    private readonly RibbonRowPanel _rowPanel = null!;
    /// <summary>
    /// 定制化脚本文件
    /// </summary>
    private readonly CustomizationFile _file = null!;
    /// <summary>
    /// Ribbon命令文件
    /// </summary>
    private readonly RibbonCommandsFile _commandsFile = null!;
    /// <summary>
    /// 如果为true，则下一个通知事件的处理过程中会Expand并Select该VM
    /// </summary>
    private bool _shouldChangeSelection = false;
    /// <summary>
    /// 资源释放
    /// </summary>
    public override void Cleanup()
    {
        // Detaches the handler so the model's Items no longer reach this view model, then cleans
        // up every child before the base class runs.
        _rowPanel.Items.CollectionChanged -= OnCollectionChanged;
        foreach (_TreeItemViewModel item in Children)
        {
            item.Cleanup();
        }
        base.Cleanup();
    }
    /// <summary>
    /// Item的名称
    /// </summary>
    public override string ItemName => Resources.TreeItem_RibbonRowPanel;
    /// <summary>
    /// 描述文本
    /// </summary>
    public override string? Hint => Resources.Hint_RibbonRowPanel;
    /// <summary>
    /// 面板调整为较小宽度的方式
    /// </summary>
    [PropertyOrder(0)]
    public RibbonRowPanelResizeStyle ResizeStyle
    {
        get => _rowPanel.ResizeStyle;
        set
        {
            // Each setter writes through to the model and raises PropertyChanged only when the
            // value actually changes.
            if (_rowPanel.ResizeStyle != value)
            {
                _rowPanel.ResizeStyle = value;
                RaisePropertyChanged(nameof(ResizeStyle));
            }
        }
    }
    /// <summary>
    /// 面板调整为较小宽度的优先级
    /// </summary>
    [PropertyOrder(1)]
    public int ResizePriority
    {
        get => _rowPanel.ResizePriority;
        set
        {
            if (_rowPanel.ResizePriority != value)
            {
                _rowPanel.ResizePriority = value;
                RaisePropertyChanged(nameof(ResizePriority));
            }
        }
    }
    /// <summary>
    /// 顶端对齐
    /// </summary>
    [PropertyOrder(2)]
    public bool TopJustify
    {
        get => _rowPanel.TopJustify;
        set
        {
            if (_rowPanel.TopJustify != value)
            {
                _rowPanel.TopJustify = value;
                RaisePropertyChanged(nameof(TopJustify));
            }
        }
    }
    /// <summary>
    /// 添加分栏的命令
    /// </summary>
    public ICommand AddRowCommand => _addRowCommand;
    /// <summary>
    /// 添加分栏的方法
    /// </summary>
    private void AddRow()
    {
        // With the flag set, the Add notification raised by Items.Add below expands and selects
        // the new row view model.
        _shouldChangeSelection = true;
        var refRow = RibbonRow.MakeRow();
        // The new row is appended as the last child in the XML and at the end of Items.
        _rowPanel.Element.Add(refRow.Element);
        _rowPanel.Items.Add(refRow);
    }
    /// <summary>
    /// 是否能增加行
    /// </summary>
    private bool CanAddRow()
    {
        // Counts only RibbonRow items: with two rows it returns true, with three it returns false.
        return _rowPanel.Items.OfType<RibbonRow>().Count() < 3;
    }
    /// <summary>
    /// 向上插入分栏的命令
    /// </summary>
    public ICommand InsertRowCommand => _insertRowCommand;
    /// <summary>
    /// 向上插入分栏的方法
    /// </summary>
    private void InsertRow()
    {
        _shouldChangeSelection = true;
        var refRow = RibbonRow.MakeRow();
        // Inserts the new row above the selected child. Its XML element goes before the selected
        // item's element, and the model gets it at SelectedChildIndex, which uses a Children index
        // as an Items index.
        _rowPanel.Items[SelectedChildIndex]!.Element.AddBeforeSelf(refRow.Element);
        _rowPanel.Items.Insert(SelectedChildIndex, refRow);
    }
    /// <summary>
    /// 删除Item的命令
    /// </summary>
    public ICommand DeleteItemCommand => _deleteItemCommand;
    private readonly RelayCommand _addRowCommand;
    private readonly RelayCommand _insertRowCommand;
    private readonly RelayCommand _deleteItemCommand;
    /// <summary>
    /// 删除Item的方法
    /// </summary>
    private void DeleteItem()
    {
        // The selected item is removed only on Yes, first from the XML and then from Items. The
        // Remove notification then drops its view model and cleans it up.
        if (MessageBox.Show(Resources.Message_Delete, Resources.MessageBox_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
        {
            _rowPanel.Items[SelectedChildIndex]!.Element.Remove();
            _rowPanel.Items.RemoveAt(SelectedChildIndex);
        }
    }
    /// <summary>
    /// 监视Item集合的变化，对Item中的集合做出相应改变
    /// </summary>
    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                // Only the first new item is handled, and only if it is a row; it is placed in
                // Children at NewStartingIndex.
                if (args.NewItems![0] is RibbonRow newRow)
                {
                    var index = args.NewStartingIndex;
                    var rowVm = new RibbonRowViewModel(newRow, this, _file, _commandsFile);
                    Children.Insert(index, rowVm);
                    if (_shouldChangeSelection)
                    {
                        rowVm.IsExpanded = true;
                        rowVm.IsSelected = true;
                        _shouldChangeSelection = false;
                    }
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                var oldItem = args.OldItems![0];
                // The view model is found by model identity, not by index, so removing an item
                // that has no node changes nothing.
                var oldItemVm = Children.FirstOrDefault(x => x.GetModel() == oldItem);
                if (oldItemVm != null)
                {
                    Children.Remove(oldItemVm);
                    oldItemVm.Cleanup();
                }
                break;
            case NotifyCollectionChangedAction.Move:
                // Mirrors the model's move indices and clears the flag without changing the
                // selection. Other actions, such as Reset, are ignored.
                Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                if (_shouldChangeSelection)
                    _shouldChangeSelection = false;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 如果为true，则下一个通知事件的处理过程中会Expand并Select该VM
    /// </summary>
    public bool ShouldChangeSelection
    {
        get => _shouldChangeSelection;
        set => _shouldChangeSelection = value;
    }
}
