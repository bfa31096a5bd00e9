using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Pelvira.Wpf.Extensions
{
    /// <summary>
    /// Extends objects derived from <see cref="DependencyObject"/>.
    /// </summary>
    public static class DependencyObjectExtensions
    {
        #region DependencyObjectExtensions Members
        /// <summary>
        /// Search child object of specified type in provided visual tree.
        /// </summary>
        /// <typeparam name="T">Type of child to search.</typeparam>
        /// <param name="obj">Visual tree where to proceed search.</param>
        /// <returns>Found child object of specified type; null if not found.</returns>
        public static T FindVisualChild<T>(this DependencyObject obj)
            where T : DependencyObject
        {
            // Depth-first search that returns the first match; the predicate accepts every
            // element.
            return FindVisualChild<T>(obj, a => true);
        }

        /// <summary>
        /// Search child object of specified type and which accept provided <paramref name="predicate"/>
        /// in provided visual tree.
        /// </summary>
        /// <typeparam name="T">Type of child to search.</typeparam>
        /// <param name="obj">Visual tree where to proceed search.</param>
        /// <param name="predicate">Predicate to validate search conditions.</param>
        /// <returns>Found child object of specified type; <b>null</b> if not found.</returns>
        public static T FindVisualChild<T>(this DependencyObject obj, Predicate<T> predicate)
            where T : DependencyObject
        {
            // Depth-first pre-order search. Each child is tested first, then its subtree, before
            // the next sibling is visited.
            if (obj == null)
                return null;
            var childrenCount = VisualTreeHelper.GetChildrenCount(obj);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                var dependencyObject = child as T;
                if (dependencyObject != null && predicate.Invoke(dependencyObject))
                    return dependencyObject;
                // The recursive call has already applied the predicate, so checking it again here
                // does not change the result.
                var grandChild = FindVisualChild<T>(child, predicate);
                if (grandChild != null && predicate.Invoke(grandChild))
                    return grandChild;
            }
            return null;
        }

        /// <summary>
        /// Same as <see cref="FindVisualChild{T}(DependencyObject)"/>, but returns enumerable of all valid
        /// descendants in whole visual tree.
        /// </summary>
        /// <typeparam name="T">Type of child to search.</typeparam>
        /// <param name="obj">Visual tree where to proceed search.</param>
        /// <returns>Found list of child objects of specified type.</returns>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject obj)
            where T : DependencyObject
        {
            return FindVisualChildren<T>(obj, a => true);
        }

        /// <summary>
        /// Same as <see cref="FindVisualChild{T}(DependencyObject, Predicate{T})"/>, but returns enumerable of all valid
        /// descendants in whole visual tree.
        /// </summary>
        /// <typeparam name="T">Type of child to search.</typeparam>
        /// <param name="obj">Visual tree where to proceed search.</param>
        /// <param name="predicate">Predicate to validate search conditions.</param>
        /// <returns>Found list of child objects of specified type.</returns>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject obj, Predicate<T> predicate)
            where T : DependencyObject
        {
            // Unlike FindVisualChild, a null obj is not checked here and is passed straight to
            // VisualTreeHelper. Results are in pre-order, with each parent before its descendants.
            var result = new List<T>();
            var childrenCount = VisualTreeHelper.GetChildrenCount(obj);
            for (var i = 0; i < childrenCount; i++)
            {
                var visualChild = VisualTreeHelper.GetChild(obj, i);
                var child = visualChild as T;
                if (child != null && predicate.Invoke(child))
                    result.Add(child);
                result.AddRange(FindVisualChildren(visualChild, predicate));
            }
            return result;
        }

        /// <summary>
        /// Finds a parent of the current visual object of specified type.
        /// </summary>
        /// <typeparam name="T">The type of the queried visual object.</typeparam>
        /// <param name="d">The current child visual object.</param>
        /// <returns>Found parent object of specified <typeparamref name="T"/> type.</returns>
        public static T FindVisualParent<T>(this DependencyObject d)
            where T : DependencyObject
        {
            // get parent item
            var parentObject = d;

            // The starting object itself is never tested; the search begins at its visual parent.
            while (parentObject != null)
            {
                // if the current object is of the T type
                // then return it, otherwise go further up the tree
                parentObject = VisualTreeHelper.GetParent(parentObject);
                if (parentObject is T)
                    return (T)parentObject;
            }

            // we never found a parent of the specified type until
            // we reached the root, so return null
            return null;
        }

        /// <summary>
        /// Finds a parent of the current visual object of specified type and which accepts provided <paramref name="predicate"/>.
        /// </summary>
        /// <typeparam name="T">The type of the queried visual object.</typeparam>
        /// <param name="d">The current child visual object.</param>
        /// <param name="predicate">The validating predicate.</param>
        /// <returns>Found parent object of specified <typeparamref name="T"/> type.</returns>
        public static T FindVisualParent<T>(this DependencyObject d, Predicate<T> predicate)
            where T : DependencyObject
        {
            // get parent item
            var parentObject = d;

            while (parentObject != null)
            {
                // if the current object is of the T type
                // then return it, otherwise go further up the tree
                parentObject = VisualTreeHelper.GetParent(parentObject);
                // Parents of type T that the predicate rejects are skipped, and the walk continues
                // up to the root.
                if (parentObject is T && predicate((T)parentObject))
                    return (T)parentObject;
            }

            // we never found a parent of the specified type until
            // we reached the root, so return null
            return null;
        }

        /// <summary>
        /// Search child object of specified type and which accept provided <paramref name="predicate"/>
        /// in provided visual tree.
        /// </summary>
        /// <typeparam name="T">Type of child to search.</typeparam>
        /// <param name="obj">Visual tree where to proceed search.</param>
        /// <param name="predicate">Predicate to validate search conditions.</param>
        /// <returns>List of all found child objects of specified type and which validated by predicate.</returns>
        public static IEnumerable<T> FindLogicalChildren<T>(this DependencyObject obj, Predicate<T> predicate)
            where T : DependencyObject
        {
            var result = new List<T>();
            Action<DependencyObject> searcher = null;
            // The delegate is declared before it is assigned so the lambda can call itself
            // recursively. The walk covers the logical tree, not the visual one.
            searcher = d =>
            {
                if (d == null)
                    return;
                var children = LogicalTreeHelper.GetChildren(d);
                if (children == null)
                    return;
                foreach (var child in children)
                {
                    if (child is T && predicate((T)child))
                        result.Add((T)child);
                    // Children that are not DependencyObjects, such as plain strings, turn into
                    // null here and end that branch of the walk.
                    searcher(child as DependencyObject);
                }
            };
            searcher(obj);
            return result;
        }

        /// <summary>
        /// Determines whether current dependency object and all its parents is focusable, enabled and visible.
        /// </summary>
        /// <param name="obj">Object to examine.</param>
        /// <returns><b>true</b> if object is focusable; otherwise <b>false</b>.</returns>
        public static bool IsFocusable(this DependencyObject obj)
        {
            // UI elements must also be visible. For content elements IsVisible is not checked, and
            // any other object counts as not focusable.
            var uiElement = obj as UIElement;
            if (uiElement != null)
                return uiElement.Focusable && uiElement.IsEnabled && uiElement.IsVisible;
            var contentElement = obj as ContentElement;
            return (contentElement != null) && contentElement.Focusable && contentElement.IsEnabled;
        } // DependencyObjectExtensions::IsFocusable
        #endregion
    } // DependencyObjectExtensions
} // Pelvira.Wpf.Extensions
