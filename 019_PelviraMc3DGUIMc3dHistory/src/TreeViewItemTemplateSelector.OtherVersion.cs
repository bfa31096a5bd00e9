/*
 * Picks a tree row template by finding the resource keyed by the item's view-model type.
 * Constraint, virtual-object and property items get their own templates, and every other item gets
 * the TreeItemViewModel one. The first matching check wins, and a container that is not a
 * FrameworkElement falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class TreeViewItemTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if(container is FrameworkElement elemnCont)
			{
				object result = null;
				if(item is ConstraintTreeItemViewModel)
				{
					result = elemnCont.TryFindResource(typeof(ConstraintTreeItemViewModel));
				}
				else if(item is VirtualObjectTreeItemViewModel)
				{
					result = elemnCont.TryFindResource(typeof(VirtualObjectTreeItemViewModel));
				}
				else if(item is PropertyTreeItemViewModel)
				{
					result = elemnCont.TryFindResource(typeof(PropertyTreeItemViewModel));
				}
				else
				{
					result = elemnCont.TryFindResource(typeof(TreeItemViewModel));
				}

				return result as DataTemplate;
			}

			return base.SelectTemplate(item, container);
		}
	}
}
