/*
 * WPF panel for a specification project, showing the project tree and a property grid bound to
 * SpecProjectManager_ViewModel. A left press records its point. Later mouse moves start a drag
 * once the pointer passes the system drag distance, carrying the selected node under the
 * "DragDropData" format. DragEnter and DragOver ask SetDragDropEffect whether the element under
 * the pointer accepts the node. Item_Drop turns the drop into a record list and a target filter
 * for SpecRoot.ExecuteCommand_DragDrop. While the panel is loaded, it also hooks the messages of
 * its hosting native window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

using Pelvira.Wpf.Extensions;
using Pelvira.Custom;
using Pelvira.Wpf;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

using McSpec.ViewModels;
using McSpec.Properties;
using Pelvira.AplicationServices;
using Pelvira;
using Pelvira.Symbols.Specification;
using System.Collections.Generic;
using Pelvira.DatabaseServices;

namespace McSpec
{
    /// <summary>
    /// Interaction logic for SpecPanelControl.xaml
    /// </summary>
    public partial class SpecPanelControl : UserControl
    {
        #region ХЭНДЛЫ ОКНА
        
        /// <summary>
        /// Found on Loaded and kept so that Unloaded removes the hook from the same source.
        /// </summary>
        HwndSource _hwndSource;

        #endregion

        #region КОНСТРУКТОР

        public SpecPanelControl(SpecProjectManager_ViewModel model)
        {
            try
            {
                InitializeComponent();
            }
            catch(Exception ex)
            {
                McContext.DebugOutputMessage("\rEXCEPTION in SpecWPFControl.InitializeComponent():");
                McContext.DebugOutputMessage(ex);
                // Every InnerException in the chain is logged, then the original exception is
                // rethrown with its stack trace intact.
                Exception inner = ex.InnerException;
                while(inner != null)
                {
                    McContext.DebugOutputMessage("INNER EXCEPTION:");
                    McContext.DebugOutputMessage(inner);
                    inner = inner.InnerException;
                }
                McContext.DebugOutputMessage("\r");
                throw;
            }

            Loaded += On_Loaded;
            Unloaded += On_Unloaded;
            // устанавливаем контекст данных
            DataContext = model;
        }

        private void On_Loaded(object sender, RoutedEventArgs e)
        {
            // регистрируем обработчик реакции на окно
            if (_hwndSource == null)
            {
                // FromVisual gives null when the control is not connected, and the cast gives null
                // for a source that is not an HwndSource; in either case no hook is added.
                _hwndSource = PresentationSource.FromVisual(sender as Visual) as HwndSource;
            }
            if (_hwndSource != null)
            {
                _hwndSource.AddHook(ChildHwndSourceHook);
            }
        }

        private void On_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_hwndSource != null)
            {
                _hwndSource.RemoveHook(ChildHwndSourceHook);
            }
            // Cleared so the next Loaded looks the source up again.
            _hwndSource = null;
        }

        #region Для удаления вотермарков при выборе ячейки PropertyGrid

        private IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only this one message is answered: it is marked handled and gets 1 while the mouse
            // is over this control and 0 otherwise; every other message returns zero with handled
            // untouched, so normal processing continues.
            if (msg == 0x7101)
            {
                handled = true;
                if (this.IsMouseOver)
                {
                    return new IntPtr(1);
                }
                return new IntPtr(0);
            }

            return IntPtr.Zero;
        }

        #endregion

        #endregion

        #region PUBLIC_METHODS

        public void UpdateProperties()
        {
            PropertyGrid.Update();
        }

        public void ResetProperties()
        {
            PropertyGrid.Reset();
        }

        #endregion

        #region EVENT_HANDLERS

        private void TreeView_SelectedItemChanged(object sender, RoutedEventArgs e)
        {
            // проверяем соответствие
            var tv = sender as TreeView;
            if (tv != null)
            {
                var data = this.DataContext as SpecProjectManager_ViewModel;
                // Only applied when the DataContext is a SpecProjectManager_ViewModel; a selection
                // that is not a SpecBaseNodeViewModel is written as null.
                if (data != null)
                {
                    // устанавливаем выделенный элемент VM
                    data.SelectedItem = tv.SelectedItem as SpecBaseNodeViewModel;
                }
            }
        }

        private void TreeView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click usually lands on an inner visual of the item, such as its text, so the
            // search walks up to the enclosing TreeViewItem.
            TreeViewItem treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);

            if (treeViewItem != null)
            {
                // Focusing a TreeViewItem selects it, so a right click selects the item under the
                // cursor.
                treeViewItem.Focus();
                e.Handled = true;
            }
        }

        static TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            // Returns the source itself when it is a TreeViewItem, otherwise its nearest
            // TreeViewItem ancestor, or null once the walk passes the root.
            while (source != null && !(source is TreeViewItem))
                source = VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }

        /// <summary>
        /// Both are set on each left press and read by TreeView_MouseMove; the flag blocks further
        /// drag attempts of the same press once one is refused.
        /// </summary>
        Point m_treeLBDownPnt;
        bool m_bDontDoDragDrop;

        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_treeLBDownPnt = e.GetPosition(null);
            m_bDontDoDragDrop = false;
        }

        private void TreeView_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            Vector diff = m_treeLBDownPnt - mousePos;

            // For a press at (100, 50) and a move to (102, 60), diff is (-2, -10), so the vertical
            // distance of 10 is what decides whether a drag starts.
            if (!m_bDontDoDragDrop && e.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    var treeView = sender as TreeView;
                    if (treeView == null)
                        return;
                    // Each refusal sets the flag so later moves of this press skip these checks:
                    // no selection, a non-SpecBaseNodeViewModel selection, an unsupported node, or
                    // a record with HaveLeaderWithOtherRecords.
                    if (treeView.SelectedItem == null)
                    {
                        m_bDontDoDragDrop = true;
                        return;
                    }
                    var dataItem = treeView.SelectedItem as SpecBaseNodeViewModel;

                    if (dataItem == null)
                    {
                        m_bDontDoDragDrop = true;
                        return;
                    }
                    if (!dataItem.IsSupported)
                    {
                        m_bDontDoDragDrop = true;
                        return;
                    }

                    SpecRecNodeViewModel recItem = dataItem as SpecRecNodeViewModel;
                    if(recItem != null && recItem.HaveLeaderWithOtherRecords)
                    {
                        m_bDontDoDragDrop = true;
                        return;
                    }


                    var dragData = new DataObject("DragDropData", dataItem);
                    // DoDragDrop returns only when the drag ends; the node itself is the payload
                    // and Move is the only effect offered.
                    DragDrop.DoDragDrop(treeView, dragData, DragDropEffects.Move);
                }
            }
        }

        private void SetDragDropEffect(object sender, DragEventArgs e)
        {
            // The effect starts as None, so each early return below rejects the target.
            e.Effects = DragDropEffects.None;
            e.Handled = true; // чтобы не позволять элементу перетаскиваться на более высокий уровень

            var dragItem = e.Data.GetData("DragDropData") as SpecBaseNodeViewModel;
            if (dragItem == null)
                return;
            if (dragItem.IsItPerformanceNode)
                return;
            if (!dragItem.IsSupported)
                return;
            if (dragItem.CreatingParent == null)
                if (dragItem is SpecAssemblyUnitViewModel)
                    return;

            if (dragItem is SpecImplementationFolder_ViewModel || dragItem is SpecImplementation_ViewModel)
                return;

            var target = sender as FrameworkElement;
            if (target == null)
                return;

            // The target is the DataContext of the element under the pointer; it is refused when
            // unsupported, a performance node, an implementation node, a wiring partitions folder,
            // the dragged node itself, or a node for which the dragged node's IsItMyChild is true.
            var data = target.DataContext as SpecBaseNodeViewModel;
            if (data == null)
                return;
            if (!data.IsSupported)
                return;
            if (data.IsItPerformanceNode)
                return;
            if (data is SpecImplementationFolder_ViewModel || data is SpecImplementation_ViewModel)
                return;
            if (data is SpecWiringAdditionalPartitionsFolder_ViewModel)
                return;

            if (data == dragItem)
                return;
            if (dragItem.IsItMyChild(data))
                return;


            int dragPrtId = McSpecHelper.GetPartitionID(dragItem);
            int dataPrtId = McSpecHelper.GetPartitionID(data);

            // A dragged partition is accepted only when both partition IDs match. A dragged record
            // with ID -1 is accepted on any partition. Any other record is refused on its
            // CreatingParent and accepted only when the IDs match, for example ID 4 onto ID 4.
            // Targets other than partitions and assembly units keep None.
            if (data is SpecPartitionNodeViewModel)
            {
                if (dragItem is SpecPartitionNodeViewModel)
                {
                    // перемещение раздела
                    if (dragPrtId == dataPrtId)
                        e.Effects = DragDropEffects.Move;
                }
                else
                {
                    // перемещение записи
                    // - из 'без раздела' в раздел
                    if (dragPrtId == -1)
                    {
                        e.Effects = DragDropEffects.Move;
                        return;
                    }

                    // - перетаскивание записи в тот же раздел
                    //   или в без раздела недопустимо
                    if (dragItem.CreatingParent == data)
                        return;
                    // - проверяем ID разделов
                    if (dragPrtId == dataPrtId)
                        e.Effects = DragDropEffects.Move;
                }
            }
            else if (data is SpecAssemblyUnitViewModel)
            {
                // An assembly unit accepts any node except one that already belongs to that same
                // unit.
                if (dragItem.GetParent_AssemblyUnit() == data)
                    return;

                e.Effects = DragDropEffects.Move;
            }
        }

        private void Item_Drop(object sender, DragEventArgs e)
        {
            var target = sender as FrameworkElement;
            if (target == null) 
                return;
            var data = target.DataContext as SpecBaseNodeViewModel;
            if (data == null)
                return;
            if (!data.IsSupported)
                return;

            // For a partition target, the filter keeps the first value of each field's list and
            // skips fields whose list is null or empty, so {F1: [a, b], F2: []} becomes {F1: a};
            // other targets pass an empty filter.
            Dictionary<SpecStandartFields, object> targetFilter = new Dictionary<SpecStandartFields, object>();
            SpecPartitionNodeViewModel targetPart = data as SpecPartitionNodeViewModel;
            if (targetPart != null)
            {
                var partFilder = targetPart.Filter;
                if (partFilder != null)
                {
                    foreach (var field in partFilder.Keys)
                    {
                        var list = partFilder[field];
                        if(list != null)
                        {
                            if(list.Count > 0)
                            {
                                targetFilter[field] = list[0];
                            }
                        }
                    }

                }//  if (partFilder != null)

            }//  if (targetPart != null)

            // The destination is the target if it is an assembly unit, otherwise its parent unit;
            // nothing happens if that unit, its SpecObject or a non-null ID is missing.
            var targetAU = data as SpecAssemblyUnitViewModel;
            if (targetAU == null)
                targetAU = data.GetParent_AssemblyUnit();
            if (targetAU == null)
                return;

            var targetSpec = targetAU.SpecObject;
            if (targetSpec == null)
                return;

            var targetId = targetSpec.ID;
            if (targetId.IsNull)
                return;

            var dragData = e.Data.GetData("DragDropData") as SpecBaseNodeViewModel;
            if (dragData == null)
                return;
            if (!dragData.IsSupported)
                return;

            var sourceAU = dragData.GetParent_AssemblyUnit();
            if (sourceAU == null)
                return;

            var sourceSpec = sourceAU.SpecObject;
            if (sourceSpec == null)
                return;


            // A dragged record adds itself and a dragged partition adds its direct record
            // children; non-record children are skipped, and records with
            // HaveLeaderWithOtherRecords are left out in both cases.
            List<CutCopyRecord> recList = new List<CutCopyRecord>();
            var recItem = dragData as SpecRecNodeViewModel;
            if(recItem != null)
            {
                if (!recItem.HaveLeaderWithOtherRecords)
                    recList.Add(new CutCopyRecord(sourceSpec, recItem, false));
            }
            else
            {
                var prtItem = dragData as SpecPartitionNodeViewModel;
                if (prtItem != null && prtItem.Children != null)
                {
                    foreach (var item in prtItem.Children)
                    {
                        var rec2Item = item as SpecRecNodeViewModel;
                        if(rec2Item != null)
                        {
                            if(!rec2Item.HaveLeaderWithOtherRecords)
                                recList.Add(new CutCopyRecord(sourceSpec, rec2Item, false));
                        }
                    }
                }
            }
            // An empty list, for instance a partition whose records all have such leaders, ends
            // the drop without running the command.
            if (recList.Count == 0)
                return;

            SpecRoot.ExecuteCommand_DragDrop(targetId, targetFilter, recList);
        }

        private void Item_DragEnter(object sender, DragEventArgs e)
        {
            SetDragDropEffect(sender, e);
        }

        private void Item_DragOver(object sender, DragEventArgs e)
        {
            SetDragDropEffect(sender, e);
        }

        private void Item_DragLeave(object sender, DragEventArgs e)
        {
            // No rules are checked on leave; the effect is simply reset to Move.
            e.Effects = DragDropEffects.Move;
            e.Handled = true; // чтобы не позволять элементу перетаскиваться левее
        }

        private void treeScrollViewer_PreviewDragOver(object sender, DragEventArgs e)
        {
            // The presenter and the viewer are found as visual ancestors of specTree; if either is
            // missing, no scrolling happens.
            var scrollContentPresenter = specTree.FindVisualParent<ScrollContentPresenter>();
            if (scrollContentPresenter == null)
            {
                return;
            }

            var scrollViewer = specTree.FindVisualParent<ScrollViewer>();
            if (scrollViewer == null)
            {
                return;
            }

            // Within 10 units of the presenter's top edge the view scrolls up by 10, and within 10
            // of the bottom edge it scrolls down by 10. For a presenter 300 high, a position of
            // 295 is above 290 and scrolls down. Repeated DragOver events keep it scrolling.
            double margin = 10;
            double position = e.GetPosition(scrollContentPresenter).Y;
            double change = 10;

            if (position < margin)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - change);
            }
            else if (position > scrollContentPresenter.ActualHeight - margin)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + change);
            }
        }
        #endregion

        private void Mass_McTextBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var myTextBox = sender as TextBox;
            if (myTextBox is not null)
                    myTextBox.SelectAll();
        }

        private void OpenSpecEditDialogButton_Click(object sender, RoutedEventArgs e)
        {
            McContext.ExecuteCommand("specification", true);
        }
    }
}
