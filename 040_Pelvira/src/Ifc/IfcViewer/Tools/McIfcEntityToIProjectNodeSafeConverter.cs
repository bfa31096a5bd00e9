using System;
using Pelvira.Architecture;

namespace Pelvira.Ifc.IfcViewer.Tools
{
    /// <summary>
    /// This converter allows converting <see cref="McIfcEntity"/>, that represents an *IFC entity of "IfcProject" type
    /// produced by Xbim assembly services, to an <see cref="IProjectNode"/> type used by PelviRa SimpleBIM Architecture.
    /// </summary>
    internal class McIfcEntityToIProjectNodeSafeConverter : IConverter<IMcIfcEntity, IProjectNode>
    {
        /// <summary>
        /// One adapter per converter; it is handed to every node built from it.
        /// </summary>
        private SimpleBimProjectAdapter _converter = new SimpleBimProjectAdapter();

        public IProjectNode Convert(IMcIfcEntity mcIfcEntity)
        {
            // Only an entity whose type is "ifcproject" in any letter case is converted; a null
            // entity or any other type yields null rather than throwing.
            if (mcIfcEntity != null && @"ifcproject" == mcIfcEntity.IfcType.ToLowerInvariant())
            {
                // The parent is null because the project is the root. The "as" cast yields null if
                // the adapter returns a node that is not an IProjectNode.
                return _converter.Convert(mcIfcEntity, null) as IProjectNode;
            }

            return null;
        }
    }
}
