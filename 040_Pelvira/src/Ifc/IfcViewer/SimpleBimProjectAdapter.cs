/*
 * Picks the node class for an IFC entity from its IFC type name and passes it the entity, the
 * given parent and this adapter. Spatial types need an exact name, building elements match by
 * prefix, and anything else becomes a generic contained-object node.
 */
using System;
using Pelvira.AplicationServices;
using Pelvira.Architecture;
using Pelvira.Architecture.Registry;
using Pelvira.DatabaseServices;
using Pelvira.Ifc.IfcViewer.Tools;
using Xbim.Common.Geometry;
using Xbim.IO;
using Xbim.IO.Parser;

namespace Pelvira.Ifc.IfcViewer
{
    /// <summary>
    /// Converts McIfcEntities to IfcNodeBase objects recursively.
    /// </summary>
    internal class SimpleBimProjectAdapter
    {
        public IfcNodeBase Convert(IMcIfcEntity ifcObject, IfcNodeBase parentNode)
        {
            if (ifcObject == null)
            {
                throw new ArgumentNullException("ifcObject");
            }

            // Invariant lowercasing makes the tests ignore case without culture effects, so
            // "IfcWall" and "IFCWALL" both become "ifcwall". A null IfcType throws here.
            var ifcType = ifcObject.IfcType.ToLowerInvariant();
            IfcNodeBase result = null;

            var comparison = StringComparison.Ordinal;
            // The four spatial types must match the whole name. For example,
            // "ifcbuildingelementproxy" is not "ifcbuilding", so it skips that branch and ends as
            // a contained-object node.
            if (string.Equals(ifcType, "ifcproject", comparison))
            {
                // A project node takes no parent, so parentNode is ignored for "ifcproject".
                result = new IfcProjectNode(ifcObject, this);
            }
            else if (string.Equals(ifcType, "ifcsite", comparison))
            {
                result = new IfcSiteNode(ifcObject, parentNode, this);
            }
            else if (string.Equals(ifcType, "ifcbuilding", comparison))
            {
                result = new IfcBuildingNode(ifcObject, parentNode, this);
            }
            else if (string.Equals(ifcType, "ifcbuildingstorey", comparison))
            {
                result = new IfcStoreyNode(ifcObject, parentNode, this);
            }
            else if (ifcType.StartsWith("ifcwall", comparison))
            {
                result = new IfcWallNode(ifcObject, parentNode, this);
            }
            else if (ifcType.StartsWith("ifcwindow", comparison))
            {
                result = new IfcWindowNode(ifcObject, parentNode, this);
            }
            else if (ifcType.StartsWith("ifcdoor", comparison))
            {
                result = new IfcDoorNode(ifcObject, parentNode, this);
            }
            else if (ifcType.StartsWith("ifccolumn", comparison))
            {
                result = new IfcColumnNode(ifcObject, parentNode, this);
            }
            else if (ifcType.StartsWith("ifcstair", comparison))
            {
                result = new IfcStairNode(ifcObject, parentNode, this);
            }
            else if (ifcType.StartsWith("ifcslab", comparison))
            {
                result = new IfcSlabNode(ifcObject, parentNode, this);
            }
            else if (ifcType.StartsWith("ifcroof", comparison))
            {
                result = new IfcRoofNode(ifcObject, parentNode, this);
            }
            else if (ifcType.StartsWith("ifcspace", comparison))
            {
                result = new IfcSpaceNode(ifcObject, parentNode, this);
            }
            else
            {
                // Every unmatched name falls through to here, including an empty one, so the
                // method never returns null.
                result = new IfcContainedObjectNode(ifcObject, parentNode, this);
            }

            return result;
        }
    }
}
