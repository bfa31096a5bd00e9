/*
 * Base view model for nodes of the specification tree. It keeps a node's command list, its
 * children collection, and a sorted view over those children. The constructor records the creating
 * parent and then sets the sort order from ChildrenComparer. Derived nodes fill m_children and
 * call CommitEdit after property changes so that the parent's view re-sorts them. IsSupported and
 * IsItPerformanceNode are derived by walking up the CreatingParent chain, which stops at the first
 * ancestor that is not a SpecBaseNodeViewModel.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Symbols.Specification;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.Wpf.Views;
using McSpec.Resources;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace McSpec.ViewModels
{
	public class SpecBaseNodeViewModel : TreeViewModel
	{
		protected List<Pelvira.Wpf.ViewModels.Commands.ICommandItem> m_cmds = new List<Pelvira.Wpf.ViewModels.Commands.ICommandItem>();
		private bool m_IsSelected = false;
		private bool m_IsExpanded = false;
		protected ObservableCollection<Pelvira.Wpf.ViewModels.ITreeViewModelEx> m_children = new ObservableCollection<Pelvira.Wpf.ViewModels.ITreeViewModelEx>();
		protected ListCollectionView m_childrenView = null; // Children, размещенные нами в определенном порядке.
		protected Pelvira.Wpf.ViewModels.Commands.CommandItem m_LeftButtonDoubleClickCommand = null;
		protected SpecTreeNode_TypeDescriptor m_TD = null; // Опциональный Property grid.
		private bool m_bIsItPerfomanceNode = false;
		private bool m_IsSupported = false;

		#region CTOR + methods.

		protected SpecBaseNodeViewModel(SpecBaseNodeViewModel parent) : base()
		{
			// Set this first, because Update_IsItPerformanceNode below and derived constructors
			// walk the parent chain.
			this.CreatingParent = parent;
			// If the default view is not a ListCollectionView, m_childrenView stays null: no
			// sorting is applied and EditableChildrenView returns null.
			this.m_childrenView = CollectionViewSource.GetDefaultView(this.m_children) as ListCollectionView;
			if (m_childrenView != null) {
				using (m_childrenView.DeferRefresh()) {
					// A virtual call from the base constructor, so an override runs before the
					// derived constructor body and must not depend on derived instance fields.
					var comparer = this.ChildrenComparer;
					if (comparer != null) {
						m_childrenView.SortDescriptions.Clear();
						m_childrenView.CustomSort = comparer;
					} else {
						// Without a comparer the view sorts children by their Name property.
						m_childrenView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
					}
				}
			}

			m_cmds.Add(new CmdCut());
			m_cmds.Add(new CmdCopy());
			m_cmds.Add(new CmdPaste());
			m_cmds.Add(new CmdDelete());
			m_cmds.Add(new CmdCreatePosition());
			// Computed only here, so a node's performance flag reflects its ancestors at
			// construction time.
			Update_IsItPerformanceNode();
		}

		#endregion

		#region Properties.

		public override bool IsSelected { get { return m_IsSelected; } 
										  set { if (m_IsSelected != value) { m_IsSelected = value;
												NotifyPropertyChanged<bool>(() => IsSelected); } } }
		public override bool IsExpanded { get { return m_IsExpanded; }
										  set { if (m_IsExpanded != value) { m_IsExpanded = value;
												NotifyPropertyChanged<bool>(() => IsExpanded); } } }
		public override IEnumerable<Pelvira.Wpf.ViewModels.Commands.ICommandItem> Commands
		{
			get { return m_cmds; }
		} // Commands

		/// <summary>
		/// The context menu is the same list as Commands, so commands added by derived constructors
		/// show up in both.
		/// </summary>
		public override IEnumerable<Pelvira.Wpf.ViewModels.Commands.ICommandItem> ContextMenu
		{
			get { return this.Commands; }
		} // ContextMenu

		public override IEnumerable<Pelvira.Wpf.ViewModels.ITreeViewModelEx> Children
		{
			get { return m_children; }
		} // Children

		public IEditableCollectionView EditableChildrenView { get { return m_childrenView; } }
		protected virtual IComparer ChildrenComparer { get { return null; } }

		public Pelvira.Wpf.ViewModels.Commands.CommandItem LeftButtonDoubleClickCommand
		{
			get { return m_LeftButtonDoubleClickCommand; }
		} // LeftButtonDoubleClickCommand

		public ICustomTypeDescriptor TypeDescriptor
		{
			get {
				// The base InitTypeDescriptor does nothing, so m_TD stays null and the initializer
				// runs again on every get until an override assigns it.
				if (this.m_TD == null) {
					InitTypeDescriptor();
				}
				return this.m_TD;
			}
		} // TypeDescriptor

		public bool IsItPerformanceNode { get { return m_bIsItPerfomanceNode; }
										  private set { if (value != m_bIsItPerfomanceNode) { m_bIsItPerfomanceNode = value;
												NotifyPropertyChanged<bool>(() => IsItPerformanceNode);
											} } }
		public virtual bool IsSupported {   get { return m_IsSupported; }
											private set { if (value != m_IsSupported) { m_IsSupported = value;
												NotifyPropertyChanged<bool>(() => IsSupported);
											} } }
		#endregion

		#region Mothods

		/// <summary>
		/// Calling EditItem and then CommitEdit on the parent's ListCollectionView makes the view
		/// place this item again under the parent's sort. The derived nodes call this after their
		/// Name or sort index changes. If there is no parent, or the parent has no editable view,
		/// nothing happens.
		/// </summary>
		public void CommitEdit()
		{
			if (this.CreatingParent == null) {
				return;
			}
			var parentNode = this.CreatingParent as SpecBaseNodeViewModel;
			if (parentNode == null) {
				return;
			}
			if (parentNode.EditableChildrenView == null) {
				return;
			}
			parentNode.EditableChildrenView.EditItem(this);
			parentNode.EditableChildrenView.CommitEdit();
		} // CommitEdit

		/// <summary>
		/// Only CommandItem instances are told to requery CanExecute; other ICommandItem
		/// implementations in m_cmds are skipped.
		/// </summary>
		public void RefreshCommands()
		{
			if (m_cmds != null) {
				foreach (var cmd in m_cmds) {
					var commandItem = cmd as CommandItem;
					if (commandItem != null) {
						commandItem.RaiseCanExecuteChanged();
					}
				}
			}
		} // RefreshCommands

		/// <summary>
		/// Вызывает пересоздание контекстного меню для данного узла.
		/// </summary>
		public void RefreshContextMenu() {
			RefreshCommands();
		} // RefreshContextMenu

		/// <summary>
		/// Возвращает, если есть, родительский узел SpecAssemblyUnitViewModel для данного узла.
		/// </summary>
		public SpecAssemblyUnitViewModel GetParent_AssemblyUnit() {
			// The walk starts at the parent, so a SpecAssemblyUnitViewModel never returns itself.
			for (var parentNode = this.CreatingParent as SpecBaseNodeViewModel; parentNode != null;
				 parentNode = parentNode.CreatingParent as SpecBaseNodeViewModel) {
				if (parentNode is SpecAssemblyUnitViewModel) {
					return parentNode as SpecAssemblyUnitViewModel;
				}
			}
			return null;
		} // GetParent_AssemblyUnit

		protected virtual void InitTypeDescriptor() { }

		/// <summary>
		/// Returns true for any descendant, not only direct children. It returns false for null and
		/// for the node itself, because the walk starts at vm's parent.
		/// </summary>
		public bool IsItMyChild( SpecBaseNodeViewModel vm ) {
			if (vm != null) {
				for( var parentVM = vm.CreatingParent as SpecBaseNodeViewModel; parentVM != null;
					 parentVM = parentVM.CreatingParent as SpecBaseNodeViewModel ) {
					if (parentVM == this) {
						return true;
					}
				}
			}
			return false;
		} // IsItMyChild

		protected void Update_IsSupported(SpecBaseNodeViewModel parentNode)
		{
			bool bIsSupported_New = Calc_IsSupported(parentNode);
			if (bIsSupported_New != this.IsSupported) {
				this.IsSupported = bIsSupported_New;
			}
		} // Update_IsSupported

		/// <summary>
		/// Вычисляет поддерживается узел или нет, т.е. можем ли мы отображать и экстендировать Children.
		/// 
		/// В базовом классе -
		/// Важно, если родитель не поддерживается, то, например, от спецификации не нужно создавать с панели дочерний объект,
		/// т.к. спецификация может стать совсем неработоспособной.
		/// </summary>
		protected virtual bool Calc_IsSupported( SpecBaseNodeViewModel parentNode ) {
			// A root node, with a null parent, counts as supported. Any other node copies its
			// parent's flag, so an unsupported ancestor marks a subtree unsupported only as each
			// level is updated after its parent.
			bool bIsSupported_New = true;
			if (parentNode != null) {
				bIsSupported_New = parentNode.IsSupported;
			}
			return bIsSupported_New;
		} // Calc_IsSupported

		/// <summary>
		/// Обновляет IsItPerformanceNode - вычисляет типа свойство этого узла.
		/// IsItPerformanceNode - узел находится внутри шаблона спецификации.
		/// </summary>
		private void Update_IsItPerformanceNode() {
			bool bIsItPerformanceNode_New = false;
			// The template node itself counts as a performance node.
			if (this is SpecImplementation_ViewModel) { // Собственно шаблон.
				bIsItPerformanceNode_New = true;
			} else {
				// The search goes up to the nearest ancestor of either kind. For example, with
				// template > assembly unit > this node, the assembly unit is met first, so the
				// result is false.
				for (var parentNode = this.CreatingParent as SpecBaseNodeViewModel; parentNode != null; parentNode = parentNode.CreatingParent as SpecBaseNodeViewModel) {
					if (parentNode is SpecImplementation_ViewModel) { // Внутренний узел шаблона.
						bIsItPerformanceNode_New = true;
						break;
					} else if (parentNode is SpecAssemblyUnitViewModel) { // Узел внутри дочерней спецификации.
						break;
					}
				}
			}
			if (bIsItPerformanceNode_New != this.IsItPerformanceNode) {
				this.IsItPerformanceNode = bIsItPerformanceNode_New;
			}
		} //Update_IsItPerformanceNode

		#endregion
	} // class SpecBaseNodeViewModel
}
