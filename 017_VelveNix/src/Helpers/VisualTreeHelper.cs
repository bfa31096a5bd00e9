/*
 * Walks WPF visual trees up to an ancestor or down to a descendant of a given type, and searches
 * two view-model trees for a node by Uid. The WPF calls use the fully qualified
 * System.Windows.Media.VisualTreeHelper because this class has the same name.
 */
using System.Windows;
using System.Windows.Media;

using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Ribbon;

namespace VelveNix.Helpers
{
    static class VisualTreeHelper
    {
        public static T FindParent<T>(FrameworkElement child) where T : DependencyObject
        {
            T t = default(T);
            // The search starts at the parent, so the child itself is never returned; with no
            // matching ancestor the result is null.
            DependencyObject p_parent = System.Windows.Media.VisualTreeHelper.GetParent(child);
            while (p_parent != null)
            {
                if (p_parent is T)
                {
                    t = (T)p_parent;
                    break;
                }
                p_parent = System.Windows.Media.VisualTreeHelper.GetParent(p_parent);
            }
            return t;
        }

        // сходить вниз по всем элементам на поиск нужного по типу
        public static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);
            int p_numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < p_numVisuals; i++)
            {
                // Depth-first: each child is tested, then its whole subtree, before the next
                // sibling, so the first match in that order is returned, or null.
                Visual p_v = (Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                child = p_v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(p_v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        // Найти дочерний элемент по uid
        public static _TreeItemViewModel FindChild(_TreeItemViewModel item, string uid)
        {
            // Uids compare ordinally ignoring case, and the item itself can be the result.
            if (string.Equals(item.Uid, uid, System.StringComparison.OrdinalIgnoreCase))
                return item;

            foreach (var child in item.Children)
            {
                var found = FindChild(child, uid);
                if (found != null)
                    return found;
            }

            return null;
        }

        // Найти дочерний элемент по uid
        public static TreeItemViewModel FindChild(TreeItemViewModel item, string uid)
        {
            // Only SectionElementViewModel nodes are compared by Uid, but the children of every
            // node are searched.
            SectionElementViewModel sectionElementViewModel = item as SectionElementViewModel;

            if (sectionElementViewModel != null)
            {
                if (string.Equals(sectionElementViewModel.Uid, uid, System.StringComparison.OrdinalIgnoreCase))
                    return item;
            }

            foreach (var child in item.Children)
            {
                var found = FindChild(child, uid);
                if (found != null)
                    return found;
            }

            return null;
        }
    }
}
