/*
 * Extends the WPF TreeView with a multi-selection that it stores in the active DocRep rather than
 * in the control's single SelectedItem. RefreshAllItems gives every item a flat depth-first Index.
 * The selected items live in SelectedTviRepsWithIndices, keyed by that index, and
 * TviRep.IsSelected is kept in step with the map. The preview mouse handlers work out what a click
 * means (expander toggle, Ctrl toggle, empty-area reset or right-click target) and pass it on
 * through shared flags and stored indices to OnSelectedItemChanged, which applies Ctrl,
 * Shift-range or single selection. Changes to the set are announced through SelectedItemsChanged,
 * and the selection handlers return early until SetActiveDocRep has supplied a document.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Runtime;
using Pelvira.UI.Dialogs.Controls;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DalmeDex.IFC.TreeViewClasses
{
    /// <summary>
    /// Implements INotifyPropertyChanged only for IsItemsShouldShow, so views can bind to that
    /// flag.
    /// </summary>
    public class TreeViewMultiselect : TreeView, INotifyPropertyChanged
    {
        #region Private fields

        /// <summary>
        /// Active document set by SetActiveDocRep. It owns the item list used as ItemsSource, the
        /// index map and the selected-item map that this control edits. It stays null until then.
        /// </summary>
        private DocRep m_aDocRep;
        private bool m_isItemsShouldShow = false;

        /// <summary>
        /// Set only by the bool constructor. When true, UpdateResources leaves the system highlight
        /// brushes alone.
        /// </summary>
        private bool m_isDefaultTheme;
        /// <summary>
        /// Makes OnSelectedItemChanged treat changes as if Ctrl were held. It is set through
        /// EmulateControlKeyPress.
        /// </summary>
        private bool m_isEmulatedControlKeyPressed;
        /// <summary>
        /// Set by the left-button preview handler when it collapses an expander or toggles an item
        /// under Ctrl, so OnSelectedItemChanged can tell those changes from ordinary ones. It is
        /// cleared at the start of every left-button press.
        /// </summary>
        private bool m_selectedItemChangingflag;
        private TreeViewItem m_rightButtonClickResult;
        /// <summary>
        /// Anchor index for Shift range selection: the last item picked singly or by Ctrl. A value
        /// of -1 means there is no anchor, and Shift then behaves like a plain click.
        /// </summary>
        private int m_startIndex = -1;
        /// <summary>
        /// Other end of the Shift range, taken from the newly selected item. It is -1 until a Shift
        /// selection sets it.
        /// </summary>
        private int m_finishIndex = -1;
        /// <summary>
        /// Index of the item under a Ctrl left-click, matched against the new selection in
        /// OnSelectedItemChanged. It is -1 when the click hit no TviRep.
        /// </summary>
        private int m_storedItemIndex = -1;
        /// <summary>
        /// Records that a left press landed on the tree's empty background, so the release clears
        /// the selection only when both ends of the click were there.
        /// </summary>
        private bool m_isMouseDownAndUpInTree;

        #endregion Private fields

        #region Public Properties

        public event PropertyChangedEventHandler PropertyChanged;
        public bool IsItemsShouldShow
        {
            get
            {
                return m_isItemsShouldShow;
            }
            set
            {
                m_isItemsShouldShow = value;
                // PropertyChanged is raised on every assignment, even when the value does not
                // change.
                Utils.PropertyChangedNotify(this, () => IsItemsShouldShow, this.PropertyChanged);
            }
        }

        public delegate void SelectedItemsChangedHandler(HandledEventArgs e);
        /// <summary>
        /// Raised with a fresh HandledEventArgs when this control changes the selected set or the
        /// visible highlight. Listeners read the set itself from the DocRep.
        /// </summary>
        public event SelectedItemsChangedHandler SelectedItemsChanged;
        /// <summary>
        /// TreeViewItem under the last right-button release, or null when the release landed on
        /// empty space. The release handler writes the backing field directly.
        /// </summary>
        public TreeViewItem RightButtonClickResult
        {
            get
            {
                return m_rightButtonClickResult;
            }
            set
            {
                if (m_rightButtonClickResult == null || !m_rightButtonClickResult.Equals(value))
                {
                    m_rightButtonClickResult = value;
                }
            }
        }

        #endregion Public Properties

        #region Constructor

        public TreeViewMultiselect() : base() { }

        /// <summary>
        /// Passing true keeps the system selection colours. The parameterless constructor leaves
        /// the flag false, so UpdateResources replaces them.
        /// </summary>
        public TreeViewMultiselect(bool isDefaultTheme)
        {
            m_isDefaultTheme = isDefaultTheme;
        }

        #endregion Constructor

        #region Protected methods

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Runs after construction, so the theme flag from the constructor is already known
            // here.
            UpdateResources();
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // Indices are rebuilt on every collection change, so Shift ranges follow the current
            // item order.
            RefreshAllItems();
            // The flag becomes true only when the document has IFC files or its first top-level
            // item is a folder. Otherwise it stays false, including while no DocRep is set.
            IsItemsShouldShow = false;
            if (m_aDocRep != null && m_aDocRep.IfcFileReps != null && m_aDocRep.TviReps != null)
            {
                if (m_aDocRep.IfcFileReps.Any() || (m_aDocRep.TviReps.Any() && m_aDocRep.TviReps.First().IsFolder))
                {
                    IsItemsShouldShow = true;
                }
            }
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            e.Handled = true;

            try
            {
                // Without a DocRep the method returns from inside the try block, so the base call
                // at the end is skipped as well.
                if (m_aDocRep == null)
                    return;

                //Если пользователь выбрал один элемент
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || m_isEmulatedControlKeyPressed)
                {
                    // With Ctrl held (real or emulated) and a TviRep as the new value, the set is
                    // toggled only when this change came from the Ctrl-click in
                    // OnPreviewMouseLeftButtonDown, which is recognised by
                    // m_selectedItemChangingflag or by a matching m_storedItemIndex.
                    if (e.NewValue is TviRep)
                    {
                        TviRep newValueTviRep = (TviRep)e.NewValue;

                        //Выделяем dataview event
                        if (m_selectedItemChangingflag || newValueTviRep.Index == m_storedItemIndex)
                        {
                            //Множественное выделение
                            if (m_aDocRep.SelectedTviRepsWithIndices.ContainsKey(newValueTviRep.Index))
                            {
                                //Снять выделение множественное
                                m_aDocRep.SelectedTviRepsWithIndices.Remove(newValueTviRep.Index);
                                // IsSelected is kept equal to membership in the selected map, as
                                // in the other branches.
                                newValueTviRep.IsSelected = false;
                            }
                            else
                            {
                                //Выделить множественное
                                m_aDocRep.SelectedTviRepsWithIndices.Add(newValueTviRep.Index, newValueTviRep);
                                newValueTviRep.IsSelected = true;
                            }

                            SelectedItemsChanged(new HandledEventArgs());
                        }
                        // Returning here skips the base call. When Ctrl is not held, a set flag
                        // can only come from an expander collapse, and the next statement returns
                        // for every such change until the next left press.
                        return;
                    }
                }
                else if (m_selectedItemChangingflag)
                    return;

                //Если пользователь держит нажатой клавишу Ctrl
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || m_isEmulatedControlKeyPressed)
                {
                    //Ищет TviRep, который был выделен последний раз, и добавляет его в выделение
                    if (e.OldValue is TviRep)
                    {
                        // The previously selected item is kept in the set, so it is not lost when
                        // the single SelectedItem moves.
                        TviRep tviRep = (TviRep)e.OldValue;
                        if (tviRep != null)
                        {
                            if (!m_aDocRep.SelectedTviRepsWithIndices.ContainsKey(tviRep.Index))
                            {
                                m_aDocRep.SelectedTviRepsWithIndices.Add(tviRep.Index, tviRep);
                                tviRep.IsSelected = true;
                            }
                        }
                    }
                    //Выделяет текущую TviRep ifcDocRep.SelectedTviRepsWithIndices
                    if (e.NewValue is TviRep)
                    {
                        TviRep tviRep = (TviRep)e.NewValue;
                        if (tviRep != null)
                        {
                            if (!m_aDocRep.SelectedTviRepsWithIndices.ContainsKey(tviRep.Index))
                            {
                                m_aDocRep.SelectedTviRepsWithIndices.Add(tviRep.Index, tviRep);
                                tviRep.IsSelected = true;
                                // A Ctrl-added item becomes the anchor, so a following Shift click
                                // ranges from it.
                                m_startIndex = tviRep.Index; //для перехвата последовательного выделения
                            }
                        }
                    }

                    //Отключаем режим Ctrl нажатия
                    EmulateControlKeyPress(false);
                    // Emulated Ctrl was cleared just above, so one emulated press covers only this
                    // kind of change.
                    SelectedItemsChanged(new HandledEventArgs());
                }
                //Если пользователь держит нажатой клавишу Shift
                else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    // A Shift range needs an anchor from an earlier single or Ctrl selection.
                    // Without one, the change is handled as a plain selection.
                    if (m_startIndex >= 0)
                    {
                        if (e.NewValue != null && e.NewValue is TviRep)
                        {
                            TviRep tviRep = (TviRep)e.NewValue;
                            m_finishIndex = tviRep.Index;
                        }

                        // If the new value is not a TviRep, the end from the previous Shift
                        // selection is reused.
                        if (m_finishIndex >= 0)
                        {
                            int startRange = m_startIndex;
                            int finishRange = m_finishIndex;
                            // The endpoints are swapped so the loop always runs upward. For
                            // example, anchor 7 and a click on 3 give the range 3..7.
                            if (m_startIndex > m_finishIndex)
                            {
                                startRange = m_finishIndex;
                                finishRange = m_startIndex;
                            }

                            // The previous selection, including earlier Ctrl picks, is replaced by
                            // the range.
                            foreach (TviRep tviRep in m_aDocRep.SelectedTviRepsWithIndices.Values)
                            {
                                tviRep.IsSelected = false;
                            }
                            m_aDocRep.SelectedTviRepsWithIndices.Clear();

                            // Indices run depth-first over all descendants, expanded or not, so
                            // the range also covers children of collapsed nodes that lie between
                            // the two ends. With A(0) holding B(1) and C(2), followed by D(3), a
                            // range from 0 to 3 selects all four; indices missing from the map are
                            // skipped.
                            for (int i = startRange; i <= finishRange; i++)
                            {
                                if (m_aDocRep.TviRepsWithIndices.ContainsKey(i))
                                {
                                    if (!m_aDocRep.SelectedTviRepsWithIndices.ContainsKey(m_aDocRep.TviRepsWithIndices[i].Index))
                                    {
                                        TviRep tviRep = m_aDocRep.TviRepsWithIndices[i];
                                        m_aDocRep.SelectedTviRepsWithIndices.Add(tviRep.Index, tviRep);
                                        tviRep.IsSelected = true;
                                    }
                                }
                            }

                            SelectedItemsChanged(new HandledEventArgs());
                        }
                    }
                    else
                    {
                        // There is no anchor yet, so Shift acts like a plain click.
                        DefaultSelectedItemChanged(e);
                    }
                }
                else
                {
                    DefaultSelectedItemChanged(e);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the base call below still runs.
                McContext.DebugOutputMessage(ex);
            }

            base.OnSelectedItemChanged(e);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                // Per-click state is reset so that a flag from the previous click cannot affect
                // this one.
                m_selectedItemChangingflag = false;
                m_storedItemIndex = -1;

                Point point = e.GetPosition(this);

                // A bare Grid as the innermost visual, with the tree itself as the event source,
                // means the press landed outside every item.
                HitTestResult visualHit = VisualTreeHelper.HitTest(this, point);

                if (visualHit != null)
                {
                    if (visualHit.VisualHit is Grid && e.Source != null && e.Source == this)
                    {
                        m_isMouseDownAndUpInTree = true;
                    }
                    //Проверка на то, что мы кликнули на кнопку раскрытия Expand элемента в TreeView
                    if (visualHit.VisualHit is Path ||
                        (visualHit.VisualHit is Border && ((Border)visualHit.VisualHit).Child is Path))
                    {
                        // A Path, or a Border wrapping one, is taken as the expander glyph, and
                        // its templated parent is taken to be the item's expander ToggleButton.
                        ToggleButton toggleButton = null;
                        if (visualHit.VisualHit is Path)
                        {
                            toggleButton = (ToggleButton)((Path)visualHit.VisualHit).TemplatedParent;
                        }
                        else if (visualHit.VisualHit is Border)
                        {
                            toggleButton = (ToggleButton)((Border)visualHit.VisualHit).TemplatedParent;
                        }

                        if (toggleButton != null)
                        {
                            //Убираем фокус мыши, чтобы не закрашивать tree
                            Keyboard.ClearFocus();

                            // The expander is toggled by hand and the event is marked handled, so
                            // the click does not select the row. Collapsing also sets the flag,
                            // which makes OnSelectedItemChanged ignore non-Ctrl selection changes
                            // until the next left press.
                            if (toggleButton.IsChecked.GetValueOrDefault())
                            {
                                m_selectedItemChangingflag = true;
                                toggleButton.IsChecked = false;
                            }
                            else
                            {
                                toggleButton.IsChecked = true;
                            }
                            // Focus returns to the tree after being cleared above.
                            Keyboard.Focus(this);
                            e.Handled = true;
                        }
                    }
                    else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        // On a Ctrl-click, the row's index is stored, the flag is set and the
                        // row's IsSelected is flipped. The resulting selection change reaches
                        // OnSelectedItemChanged, which toggles the entry in the selected map. The
                        // event is not marked handled, so default click processing continues.
                        TreeViewItem treeViewItem = GetDependencyObjectTviParent(visualHit.VisualHit);
                        if (treeViewItem != null)
                        {
                            if (treeViewItem.DataContext is TviRep)
                            {
                                TviRep tviRep = (TviRep)treeViewItem.DataContext;
                                m_storedItemIndex = tviRep.Index;
                            }

                            m_selectedItemChangingflag = true;
                            treeViewItem.IsSelected = !treeViewItem.IsSelected;

                            SelectedItemsChanged(new HandledEventArgs());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                Point point = e.GetPosition(this);

                HitTestResult visualHit = VisualTreeHelper.HitTest(this, point);

                //Если счелкнули на пустое место в treeView - сброс выделения
                if (visualHit != null && visualHit.VisualHit is Grid && e.Source != null && e.Source == this && m_isMouseDownAndUpInTree)
                {
                    // The selection is cleared only when the press and the release both hit the
                    // empty background, and the press flag is then reset.
                    ResetSelection();
                    m_isMouseDownAndUpInTree = false;
                    //Обработано
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        public void SetActiveDocRep(DocRep ifcDocRep)
        {
            // A null document is ignored, and the previous one stays active.
            if (ifcDocRep != null)
            {
                // The field is set before ItemsSource because assigning a new source triggers
                // OnItemsChanged, which must index the new document.
                m_aDocRep = ifcDocRep;
                this.ItemsSource = m_aDocRep.TviReps;
                this.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns a pre-order, depth-first list of every descendant, with each child directly
        /// followed by its own subtree. For A with children B (which holds C) and D, the result is
        /// B, C, D. The item itself is not included, and null gives an empty list.
        /// </summary>
        private List<TviRep> GetAllTviRepChildren(TviRep tviRep)
        {
            List<TviRep> treeViewItems = new List<TviRep>();
            if (tviRep != null)
            {
                foreach (TviRep item in tviRep.TviReps)
                {
                    treeViewItems.Add(item);
                    treeViewItems.AddRange(GetAllTviRepChildren(item));
                }
            }
            return treeViewItems;
        }

        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            // Nothing happens, not even clearing the stored result, while no DocRep is set.
            if (m_aDocRep == null)
                return;

            try
            {
                Point point = e.GetPosition(this);

                HitTestResult visualHit = VisualTreeHelper.HitTest(this, point);

                //Если счелкнули на пустое место в treeView - сброс выделения
                if (visualHit.VisualHit is Grid && e.Source != null && e.Source == this)
                {
                    // A right-click on empty space only clears the stored result; the selection is
                    // kept.
                    m_rightButtonClickResult = null;
                    return;
                }

                TreeViewItem treeViewItem = GetDependencyObjectTviParent(visualHit.VisualHit);

                if (treeViewItem != null && treeViewItem.DataContext is TviRep)
                {
                    TviRep tviRep = (TviRep)treeViewItem.DataContext;
                    // Right-clicking an unselected item replaces the selection with that item
                    // alone. Right-clicking an item that is already selected keeps the whole
                    // multi-selection unchanged.
                    if (!tviRep.IsSelected)
                    {
                        foreach (TviRep item in m_aDocRep.SelectedTviRepsWithIndices.Values)
                        {
                            item.IsSelected = false;
                        }
                        m_aDocRep.SelectedTviRepsWithIndices.Clear();
                        m_aDocRep.SelectedTviRepsWithIndices.Add(tviRep.Index, tviRep);
                        tviRep.IsSelected = true;

                        SelectedItemsChanged(new HandledEventArgs());
                    }
                }

                // Stored even when no TreeViewItem was hit, in which case it is null.
                m_rightButtonClickResult = treeViewItem;
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            try
            {
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    // Ctrl+A and Ctrl+C are marked handled here, before the tree or its items see
                    // them.
                    if (e.Key == Key.A || e.Key == Key.C)
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Empty override: the base TreeView key handling is not run for key events that reach the
        /// tree.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
        }

        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            // Every drag over the tree shows the Link effect, whatever the data, and the event is
            // marked handled.
            e.Effects = DragDropEffects.Link;
            e.Handled = true;
        }

        #endregion Protected methods

        #region Private methods

        /// <summary>
        /// Выделяет указанный элемент для последующего сравнения с последним кликнутым элементом
        /// </summary>
        /// <param name="e"></param>
        private void DefaultSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (m_aDocRep == null)
                    return;

                // Plain selection: every previously selected item is cleared, and only the new
                // value, if there is one, is selected.
                foreach (var item in m_aDocRep.SelectedTviRepsWithIndices.Values)
                {
                    item.IsSelected = false;
                }

                m_aDocRep.SelectedTviRepsWithIndices.Clear();
                var tviRep = (TviRep)e.NewValue;
                if (tviRep != null)
                {
                    if (!m_aDocRep.SelectedTviRepsWithIndices.ContainsKey(tviRep.Index))
                    {
                        m_aDocRep.SelectedTviRepsWithIndices.Add(tviRep.Index, tviRep);
                        tviRep.IsSelected = true;
                    }
                }

                // The single selected item becomes the Shift anchor. With no new value the anchor
                // is cleared to -1, and the finish end is always cleared.
                if (m_aDocRep.SelectedTviRepsWithIndices.Count == 1 && m_aDocRep.SelectedTviRepsWithIndices.Values.First() != null)
                {
                    m_startIndex = m_aDocRep.SelectedTviRepsWithIndices.Values.First().Index; //для перехвата последовательного выделения
                }
                else
                {
                    m_startIndex = -1;
                }
                m_finishIndex = -1;

                SelectedItemsChanged(new HandledEventArgs());
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Эмулирует нажатие "Ctrl" для множественного выделения
        /// </summary>
        /// <param name="state">true - Ctrl нажат</param>
        public void EmulateControlKeyPress(bool state)
        {
            // The value stays set until false is passed. OnSelectedItemChanged passes false in its
            // second Ctrl branch.
            m_isEmulatedControlKeyPressed = state;
        }

        /// <summary>
        /// Метод, регистрирующий все элементы, участвующие в TreeView для дальнейшей идентификации
        /// </summary>
        public void RefreshAllItems()
        {
            try
            {
                if (m_aDocRep == null)
                    return;

                // The map is rebuilt from scratch and indices restart at 0, counting each root
                // followed by its whole subtree. For example, roots R1 (with children a and b) and
                // R2 get R1=0, a=1, b=2, R2=3.
                m_aDocRep.TviRepsWithIndices.Clear();
                int index = 0;
                foreach (TviRep tviRep in m_aDocRep.TviReps)
                {
                    RegisterTviRep(m_aDocRep, tviRep, index);
                    index++;
                    foreach (TviRep childTviRep in GetAllTviRepChildren(tviRep))
                    {
                        RegisterTviRep(m_aDocRep, childTviRep, index);
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        private void RegisterTviRep(DocRep ifcDocRep, TviRep tviRep, int index)
        {
            if (ifcDocRep == null)
                return;

            // The index is written onto the item and also used as its key. Keys stay unique
            // because the caller clears the map first and increments the index by one each time;
            // Dictionary.Add would throw on a repeated key.
            tviRep.Index = index;
            ifcDocRep.TviRepsWithIndices.Add(index, tviRep);
        }

        /// <summary>
        /// Открепляет все элементы для this.ItemsSource
        /// </summary>
        public void Reset()
        {
            // Does nothing when no document is set or the document has no top-level items.
            if (m_aDocRep != null && m_aDocRep.TviReps.Any())
            {
                m_startIndex = -1;
                m_finishIndex = -1;
                foreach (TviRep tviRep in m_aDocRep.TviRepsWithIndices.Values)
                {
                    // Back-references from node objects are cleared before the lists are emptied,
                    // so nodes no longer point at removed tree items.
                    if (tviRep.IfcNodeRep != null)
                    {
                        tviRep.IfcNodeRep.TviRep = null;
                    }
                }
                m_aDocRep.TviRepsWithIndices.Clear();
                m_aDocRep.TviReps.Clear();

                // The selection is cleared last, which raises SelectedItemsChanged if anything was
                // selected.
                ResetSelection();
            }
        }

        /// <summary>
        /// Сбрасывает выделения всех элементов в TreeView
        /// </summary>
        public void ResetSelection()
        {
            try
            {
                bool changed = false;

                if (m_aDocRep != null)
                {
                    // A non-empty SelectedMcObjectIds also counts as a change, although only the
                    // TviRep map is cleared here.
                    if (m_aDocRep.SelectedTviRepsWithIndices.Any() || m_aDocRep.SelectedMcObjectIds.Any())
                    {
                        foreach (var tviRep in m_aDocRep.SelectedTviRepsWithIndices.Values)
                        {
                            tviRep.IsSelected = false;
                        }
                        m_aDocRep.SelectedTviRepsWithIndices.Clear();
                        changed = true;
                    }
                }

                // Also deselects the control's own selected container. Root items are looked up
                // with the tree's generator and nested ones with their Parent's generator. If
                // ContainerFromItem returns null because no container was generated, nothing is
                // changed.
                if (SelectedItem is TviRep)
                {
                    TviRep selectedTviRep = (TviRep)this.SelectedItem;
                    ItemContainerGenerator generator;
                    if (selectedTviRep.Parent == null)
                    {
                        generator = this.ItemContainerGenerator;
                    }
                    else
                    {
                        generator = selectedTviRep.Parent.ItemContainerGenerator;
                    }
                    if (generator != null)
                    {
                        TreeViewItem treeViewItem = (TreeViewItem)generator.ContainerFromItem(SelectedItem);
                        if (treeViewItem != null && treeViewItem.IsSelected)
                        {
                            treeViewItem.IsSelected = false;
                            changed = true;
                        }
                    }
                }

                // The event fires only if a map entry or a container selection was actually
                // cleared.
                if (changed)
                {
                    this.SelectedItemsChanged(new HandledEventArgs());
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Обновляет ресурсы SolidColors для модификации визуального отображения выделенных элементов в TreeView
        /// </summary>
        public void UpdateResources()
        {
            // The default theme keeps the system highlighting.
            if (m_isDefaultTheme)
                return;

            try
            {
                // Each key is removed before Add because ResourceDictionary.Add throws on an
                // existing key. The selected-row background becomes transparent whether or not the
                // tree has focus, and the selected text uses the theme text brush.
                Resources.Remove(SystemColors.HighlightBrushKey);
                Resources.Add(SystemColors.HighlightBrushKey, Brushes.Transparent);
                Resources.Remove(SystemColors.HighlightTextBrushKey);
                Resources.Add(SystemColors.HighlightTextBrushKey, ThemeProvider.Theme.TextBrush);
                Resources.Remove(SystemColors.InactiveSelectionHighlightBrushKey);
                Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, Brushes.Transparent);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            try
            {
                // Walks up the visual tree to the nearest IfcWindow. If none is found, docRep
                // stays null and nothing is reset.
                DependencyObject parent = VisualTreeHelper.GetParent(this);
                while (!(parent is IfcWindow) && parent != null)
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }

                DocRep docRep = null;
                if (parent is IfcWindow)
                {
                    docRep = ((IfcWindow)parent).GetActiveDocRep();
                }

                // Opening the context menu on empty space clears the selection only when the
                // active document shows folders. The base call runs in every case.
                if (docRep != null && docRep.IsShowFolders && e.Source != null && e.Source == this && e.OriginalSource is Grid)
                {
                    ResetSelection();
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            base.OnContextMenuOpening(e);
        }

        private TreeViewItem GetDependencyObjectTviParent(DependencyObject dependencyObject)
        {
            // The search starts at the parent, so the element passed in is never returned itself.
            // The result is the first TreeViewItem ancestor, or null when there is none.
            DependencyObject parentObject = VisualTreeHelper.GetParent(dependencyObject);
            try
            {
                while (parentObject != null && !(parentObject is TreeViewItem))
                {
                    parentObject = VisualTreeHelper.GetParent(parentObject);
                }
            }
            catch (System.Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            TreeViewItem tviItem = null;
            if (parentObject is TreeViewItem)
            {
                tviItem = (TreeViewItem)parentObject;
            }
            return tviItem;
        }

        #endregion Private methods
    }
}
