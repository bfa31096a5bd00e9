using Pelvira.Architecture;
using Pelvira.Architecture.Tools;
using Pelvira.Architecture.ViewModels;
using Pelvira.Ifc.IfcViewer.Tools;

namespace Pelvira.Ifc.IfcViewer.Tools
{
    /// <summary>
    /// Extensions methods for <see cref="TreeNode{T}"/> and related classes used in IFC viewer.
    /// </summary>
    internal static class TreeNodeIfcExtensions
    {
        /// <summary>
        /// Encapsulates an instance of <see cref="IMcIfcEntity"/> into an instance of <see cref="McIfcEntityTreeNode"/>.
        /// </summary>
        /// <param name="obj">Object, whose functionality should be extended.</param>
        /// <returns>A <see cref="McIfcEntityTreeNode"/> instance encapsulating <see cref="IMcIfcEntity"/> <paramref name="obj"/>.</returns>
        public static McIfcEntityTreeNode AsTreeNode(this IMcIfcEntity obj)
        {
            // Each call creates a new wrapper, so two wrappers of the same object are distinct
            // instances.
            return new McIfcEntityTreeNode(obj);
        }

        /// <summary>
        /// Encapsulates an instance of <see cref="IfcNodeBase"/> into an instance of <see cref="IfcNodeBaseTreeNode"/>. Mostly used in PelviRa specific. 
        /// </summary>
        /// <param name="obj">Object, whose functionality should be extended.</param>
        /// <returns>A <see cref="IfcNodeBaseTreeNode"/> instance encapsulating <see cref="IfcNodeBase"/> <paramref name="obj"/>.</returns>
        public static IfcNodeBaseTreeNode AsTreeNode(this IfcNodeBase obj)
        {
            // The overload is chosen by the static type of obj. An IfcNodeBase wrapper can be
            // traversed as an IfcNodeBase tree.
            return new IfcNodeBaseTreeNode(obj);
        }

        /// <summary>
        /// Encapsulates an instance of <see cref="TreeNodeViewModel"/> into an instance of <see cref="TreeNodeViewModelTreeNode"/>. Used in PelviRa specific feature set. 
        /// </summary>
        /// <param name="obj">Object, whose functionality should be extended.</param>
        /// <returns>A <see cref="TreeNodeViewModelTreeNode"/> instance encapsulating <see cref="TreeNodeViewModel"/> <paramref name="obj"/>.</returns>
        public static TreeNodeViewModelTreeNode AsTreeNode(this TreeNodeViewModel obj)
        {
            // Each call creates a new wrapper; no wrapper is cached for the view model.
            return new TreeNodeViewModelTreeNode(obj);            
        }        
    }
}
