using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using Pelvira.CustomObjectBase.Serialization;

namespace Renlelia
{
    /// <summary>
    /// Forwards every BTGate call to the PelviRa object manager.
    /// </summary>
    internal class BTGateImpl : BTGate
    {
        public override McObject GetObject(McObjectId id)
        {
            return McObjectManager.GetObject(id);
        }

        public override McObject Create(Guid clid)
        {
            return McObjectManager.Create(clid);
        }

        /// <summary>
        /// Writes nothing unless the streaming context carries a McSerializationContext; other
        /// serializers pass through silently.
        /// </summary>
        public override void McObjectIdOnSerializedMethod(ref McObjectId id, StreamingContext context)
        {
            var serCtx = context.Context as McSerializationContext;
            if (serCtx != null)
                serCtx.OnWriteID(id);
        }

        /// <summary>
        /// Reading is asymmetric with writing: the id is replaced only for DWG deserialization with
        /// a PelviRa context, so for any other stream the incoming id is left as it was.
        /// </summary>
        public override void McObjectIdOnDeserializedMethod(ref McObjectId id, StreamingContext context)
        {
            var serCtx = context.Context as McSerializationContext;
            if (McSerializationContext.IsDwgSerialize(context) && serCtx != null)
                serCtx.OnReadID(out id);
        }

        public override Guid QueryObjectTypeID(McObjectId id)
        {
            return McObjectManager.QueryObjectTypeID(id);
        }

        public override Type QueryObjectType(McObjectId id)
        {
            return McObjectManager.QueryObjectType(id);
        }

        /// <summary>
        /// The bool is marshalled as a single byte for native callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool QuickKindOf(McObjectId id, Guid TypeID)
        {
            return McNativeGate.QuickKindOf(id, TypeID);
        }
    }
}
