// Members of the Pelvira API that the specification plug-in (008/024 McSpec) calls: the link of a
// specification object to the one above it (assembly unit to its parent), kept on the object in
// the in-memory document.
using System;
using System.Runtime.InteropServices;
using Pelvira.DatabaseServices;

namespace Pelvira.Symbols.Specification
{
    // Its own class id: Mono gives classes without a Guid attribute an empty Type.GUID, which
    // McObjectManager.Create and ObjectFilter could not tell from other classes'.
    [Guid("3d7f3f65-0d8c-47ca-af5d-c7907f56629a")]
    public partial class McSpecificationObject
    {
        private McObjectId m_parentSpecObject = McObjectId.Null;

        public static new Guid TypeID => typeof(McSpecificationObject).GUID;

        /// <summary>For McObjectManager.Create(TypeID): a new object of no native half.</summary>
        internal unsafe McSpecificationObject() : this((IMcSpecificationObject*)null)
        {
        }

        /// <summary>The specification object whose record this object is; Null for a head one.</summary>
        public McObjectId Get_ParentSpecObject() => m_parentSpecObject;

        public void Set_ParentSpecObject(McObjectId id) => m_parentSpecObject = id;
    }
}
