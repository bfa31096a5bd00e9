// API members called by 019_PelviraMc3DGUIMc3dHistory (the 3D history panel).
using System.Collections.Generic;

namespace Pelvira.Geometry
{
    public partial class EntityGeometry
    {
        /// <summary>Line weight the geometry is drawn with.</summary>
        public int Weight { get; set; }
    }
}

namespace Pelvira
{
    public partial class McObjectComplexId
    {
        /// <summary>The path of ids (outer block reference first) to an object, with its subentity.</summary>
        public McObjectComplexId(List<McObjectId> ids, SubentType subentType, int subentIndex) : this() { }
        public McObjectComplexId(List<McObjectId> ids) : this(ids, default(SubentType), 0) { }
    }
}
