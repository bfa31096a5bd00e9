using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Pelvira.Wpf.Extensions;

namespace PeldeNor.wpfUI.Views
{
	public class PeldeNorResources : ResourceDictionary, IComponentConnector, IStyleConnector
	{
		private bool _contentLoaded;

		private void TreeViewItem_PreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!(e.OriginalSource is DependencyObject originalSource)) { return; }
			TreeViewItem item = originalSource.FindVisualParent<TreeViewItem>();
			if (item == null) { return; }
			TreeView tree = item.FindVisualParent<TreeView>();
			if (tree == null) { return; }
			if (item != sender) { return; }
			var curItem = item.DataContext as wpfUI.ViewModels.AnimationTreeNodeViewModel;
			var selItem = tree.SelectedItem as wpfUI.ViewModels.AnimationTreeNodeViewModel;
			if (selItem != null && selItem.IsSelected && selItem != curItem) { selItem.IsSelected = false; }
			if (!item.IsSelected) { item.IsSelected = true; }
		}
		
		private void btnSimpleExtendedView_Click(object sender, RoutedEventArgs e)
		{
			Button btn = sender as Button;
			if (btn == null) { return; }
			AnimationDialog parent = btn.FindVisualParent<AnimationDialog>();
			if (parent == null) { return; }
			parent.btnSimpleExtendedView_Click();
		}
		
		private void btnSettings_Click(object sender, RoutedEventArgs e)
		{
			Button btn = sender as Button;
			if (btn == null) { return; }
			AnimationDialog parent = btn.FindVisualParent<AnimationDialog>();
			if (parent == null) { return; }
			parent.btnSettings_Click();
		}
		
		
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "9.0.4.0")]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;
			Uri resourceLocater = new Uri("/PeldeNor;component/wpfui/views/peldenorresources.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocater);
		}
		
		
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "9.0.4.0")]
		internal Delegate _CreateDelegate(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}
		
		
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "9.0.4.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			_contentLoaded = true;
		}
		
		
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "9.0.4.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IStyleConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			default:
				return;
			case 1:
				((Style)target).Setters.Add(new EventSetter
				{
					Event = UIElement.PreviewMouseLeftButtonDownEvent,
					Handler = new MouseButtonEventHandler(this.TreeViewItem_PreviewMouseButtonDown)
				});
				((Style)target).Setters.Add(new EventSetter
				{
					Event = UIElement.PreviewMouseRightButtonDownEvent,
					Handler = new MouseButtonEventHandler(this.TreeViewItem_PreviewMouseButtonDown)
				});
				return;
			case 2:
				((Style)target).Setters.Add(new EventSetter
				{
					Event = Button.ClickEvent,
					Handler = new RoutedEventHandler(this.btnSimpleExtendedView_Click)
				});
				return;
			case 3:
				((Style)target).Setters.Add(new EventSetter
				{
					Event = Button.ClickEvent,
					Handler = new RoutedEventHandler(this.btnSettings_Click)
				});
				return;
			}
		}
	}
}
