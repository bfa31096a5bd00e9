// API members called by 019_PelviraMc3DGUIMc3dHistory (the 3D history panel).

using System;
using System.Collections.Generic;

namespace Pelvira.Mc3D
{
    /// <summary>A spatial (3D) sketch in the history; its engine data are plain.</summary>
    public partial class Mc3dSketch : HistoryItem
    {
        public static Guid TypeID => typeof(Mc3dSketch).GUID;
        public bool CanBeConstrained => false;
        public bool IsInEditMode { get; set; }
        public List<Mc3dConstraint> GetAttached3dConstraints() { return new List<Mc3dConstraint>(); }
        public List<McObjectId> GetContainingObjects() { return new List<McObjectId>(); }
    }
}
