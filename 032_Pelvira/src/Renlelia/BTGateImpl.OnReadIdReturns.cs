/*
 * Implements BTGate by forwarding object lookup, creation and type queries to McObjectManager, and
 * the kind check to McNativeGate. It also hooks McObjectId serialization so that ids are written
 * through, or read back from, an McSerializationContext carried in the StreamingContext.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.Serialization;
using Pelvira.CustomObjectBase.Serialization;

namespace Renlelia
{
    class BTGateImpl : BTGate
    {
        public override McObject GetObject(McObjectId id)
        {
            return McObjectManager.GetObject(id);
        }

        public override McObject Create(Guid clid)
        {
            return McObjectManager.Create(clid);
        }

        public override void McObjectIdOnSerializedMethod(ref McObjectId id, StreamingContext context)
        {
            McSerializationContext serialContext = context.Context as McSerializationContext;
            // The `as` cast gives null when the context holds anything else, so an id is recorded
            // only on streams that carry an McSerializationContext.
            if (serialContext != null)
                serialContext.OnWriteID(id);
        }

        public override void McObjectIdOnDeserializedMethod(ref McObjectId id, StreamingContext context)
        {
            McSerializationContext serialContext = context.Context as McSerializationContext;
            // The id is replaced only during DWG serialization with such a context. Otherwise the
            // value produced by normal deserialization is kept unchanged.
            if (McSerializationContext.IsDwgSerialize(context) && serialContext != null)
            {
                id = serialContext.OnReadID();
            }
        }

        public override Guid QueryObjectTypeID(McObjectId id)
        {

            return McObjectManager.QueryObjectTypeID(id);
        }

        public override Type QueryObjectType(McObjectId id)
        {
            return McObjectManager.QueryObjectType(id);
        }

        public override bool QuickKindOf(McObjectId id, Guid TypeID)
        {
            return McNativeGate.QuickKindOf(id, TypeID);
        }
    }
}
