using System.Collections.Generic;

namespace Pelvira.Architecture.Tools
{
    /// <summary>
    /// This is a helper class for tree traversal, meant for internal use.
    /// It encapsulates <see cref="IProjectNode"/> objects, an instance of which can't accept "parent" reference by itself (due to management on architectrual data instances).
    /// The class adds an ability to traverse from descendants to parents.
    /// </summary>
    /// <typeparam name="T">Type of the Tree element.</typeparam>
    internal abstract class TreeNode<T>
    {
        protected readonly T _object;

        protected TreeNode(T obj)
        {
            _object = obj;
        }

        /// <summary>
        /// An encapsulated [architectural] data object.
        /// </summary>
        public T Object
        {
            get { return _object; }
        }

        public abstract TreeNode<T> Parent { get; }

        /// <summary>
        /// <para>Traverses the tree TO THE TOP looking for the top-most ancestor, satisfying <paramref name="predicate"/>. Stops at the first ancestor
        /// that does not satisfy <paramref name="predicate"/> or at the root of the tree structure.
        /// </para>
        /// <para>For example, in case when we have tree structure "A-B-C-D-E" and all the nodes, starting from D and further to the root A satisfy <paramref name="predicate"/>,
        /// this method shall return A.
        /// </para>
        /// </summary>
        /// <param name="predicate">A query to TreeNode<T></param>
        /// <returns>TreeNode<T> object, satisfying <paramref name="predicate"/>, or <c>null</c>.</returns>
        public TreeNode<T> FindTopmostAncestor(System.Predicate<T> predicate)
        {
            TreeNode<T> found = null;
            // The search starts at Parent, so this node itself is not tested. Each node is
            // converted to T through the implicit operator. The loop stops at the first failing
            // ancestor. For example, in A-B-C-D-E starting from E, if D and C pass and B fails,
            // the result is C. Null is returned when the parent fails or there is no parent.
            for (var p = Parent; p != null && predicate((T) p); p = p.Parent)
            {
                found = p;
            }

            return found;
        }

        /// <summary>
        /// <para>Traverses the tree tot the top looking for the nearest ancestor, satisfying <paramref name="predicate"/>, starting from this instance of <see cref="TreeNode{T}"/>.
        /// Stops when the first object is found.
        /// </para>
        /// <para>Note the difference of this method and <see cref="FindTopmostAncestor"/>: the latter stops after the root of the tree is reached.
        /// </para>
        /// </summary>
        /// <param name="predicate">A query to TreeNode<T></param>
        /// <returns>TreeNode<T> object, satisfying <paramref name="predicate"/> and the nearest ancestor (parent/grandparent/grand-grandparent/...), or an empty node created by <see cref="CreateEmptyNode"/>.</returns>
        public TreeNode<T> FindNearestAncestorOrSelf(System.Predicate<T> predicate)
        {
            // The search starts at this node. When nothing matches, the result is
            // CreateEmptyNode(), not null.
            for (var p = this; p != null; p = p.Parent)
            {
                if (predicate((T) p))
                {
                    return p;
                }
            }

            return CreateEmptyNode();
        }

        public TreeNode<T> FindTopmostAncestorOrSelf(System.Predicate<T> predicate)
        {
            // Returns null when this node fails the predicate. Otherwise it returns the top of the
            // passing run above it, or this node when the parent fails.
            if (predicate(Object))
            {
                var node = FindTopmostAncestor(predicate);
                return node ?? this;
            }

            return null;
        }

        /// <summary>
        /// <para>Traverses the tree from the root node to the leaves to find the first node, satisfying <paramref name="predicate"/>.
        /// </para>
        /// </summary>
        /// <param name="predicate">A query to TreeNode<T></param>
        /// <returns>The first <see cref="TreeNode{T}"/> object (in depth-first-traversal order), satisfying <paramref name="predicate"/>. Returns <c>null</c> if the object is not found.</returns>
        public TreeNode<T> FindFirstChildOrSelf(System.Predicate<T> predicate)
        {
            // The other search methods call predicate without this check, so a null predicate
            // makes them throw.
            if (predicate == null)
            {
                return null;
            }

            // Pre-order: this node is tested before its children, and children are tested in the
            // order GetChildren yields them. Recursion depth equals the depth of the subtree.
            if (predicate(Object))
            {
                return this;
            }

            foreach (var child in GetChildren())
            {
                var foundInChild = child.FindFirstChildOrSelf(predicate);
                if (foundInChild != null)
                {
                    return foundInChild;
                }
            }

            return null;
        }

        protected abstract TreeNode<T> CreateEmptyNode();
        public abstract IEnumerable<TreeNode<T>> GetChildren();

        /// <summary>
        /// This method traverses sub-tree by depth-first search method, visiting each object of architecture in this subtree and performing some action with it.
        /// <b>Note:</b> it does not work on updating data objects in the tree.
        /// </summary>
        /// <param name="action">An action to be performed with each visited architecture data object. A subject of performed action is a common interface (e.g. BIM or IFC types)
        /// of a single element of the tree.</param>
        public void ForEachNodeInBranchAndSelf(System.Action<T> action)
        {
            if (action == null)
            {
                return;
            }

            // Pre-order: the action runs on a node before any of its descendants.
            action(Object);

            foreach (var child in GetChildren())
            {
                child.ForEachNodeInBranchAndSelf(action);
            }
        }

        public static implicit operator T (TreeNode<T> treeNode)
        {
            if (treeNode == null)
            {
                // A null node converts to default(T), which is null for reference types.
                return default(T);
            }
            return treeNode.Object;
        }
    }
}
