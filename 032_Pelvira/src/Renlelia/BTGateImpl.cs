/*
 * Forwards the base gate's object lookup, creation, type queries and id serialization hooks to
 * McObjectManager, McNativeGate and McSerializationContext.
 */
using Pelvira;
using Pelvira.CustomObjectBase.Serialization;
using System;
using Pelvira.DatabaseServices;
using Pelvira.ApplicationServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Renlelia
{
  class BTGateImpl : BTGate
  {
    public override McObject GetObject(McObjectId id)
    {
      // An id names the object; a primitive is reached from it (McEntity.Cast).
      McObject obj = McObjectManager.GetObject(id);
      // A found McDbEntity yields its Entity, unless that is null; any other object, or null, is
      // returned as is.
      return (obj as McDbEntity)?.Entity ?? obj;
    }

    public override McObject Create(Guid clid)
    {
      return McObjectManager.Create(clid);
    }
    public override void McObjectIdOnSerializedMethod(ref McObjectId id, StreamingContext context)
    {
      McSerializationContext mcContext = context.Context as McSerializationContext;
      // The id is reported only when the streaming context carries an McSerializationContext;
      // otherwise nothing happens.
      if (mcContext != null)
           mcContext.OnWriteID(id);
    }

    public override void McObjectIdOnDeserializedMethod(ref McObjectId id, StreamingContext context)
    {
      McSerializationContext mcContext = context.Context as McSerializationContext;
      // The id may be replaced by OnReadID only when IsDwgSerialize also holds; otherwise it stays
      // as read.
      if (McSerializationContext.IsDwgSerialize(context) && mcContext != null)
        mcContext.OnReadID(ref id);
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
