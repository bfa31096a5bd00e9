/*
 * Implements the BTGate operations by forwarding object lookup, creation and type queries to
 * McObjectManager, and the kind check to McNativeGate. Object ids take part in serialization
 * through two callbacks, which write and read an id via an McSerializationContext carried in the
 * StreamingContext.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Renlelia
{
    using Pelvira.CustomObjectBase.Serialization;
    using Pelvira.DatabaseServices;
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    internal class BTGateImpl : BTGate
    {
        public override Pelvira.McObject GetObject(Pelvira.McObjectId id) => McObjectManager.GetObject(id);
        public override Pelvira.McObject Create(Guid clid) => McObjectManager.Create(clid);

        /// <summary>
        /// Метод сериализации идентификаторов объектов Pelvira для передачи id.ObjectID
        /// </summary>
        public override void McObjectIdOnSerializedMethod(ref Pelvira.McObjectId id, StreamingContext context)
        {
            // Writes only when the context carries an McSerializationContext; with any other
            // context the call does nothing.
            if (context.Context is McSerializationContext mcserializator)
                mcserializator.OnWriteID(id);
        }

        /// <summary>
        /// Метод десериализации идентификаторов объектов Pelvira для установки id.ObjectID
        /// </summary>
        public override void McObjectIdOnDeserializedMethod(ref Pelvira.McObjectId id, StreamingContext context)
        {
            // Both checks must pass before OnReadID overwrites the ref id; otherwise id keeps the
            // value it already had.
            if (McSerializationContext.IsDwgSerialize(context) && context.Context is McSerializationContext mcserializator)
                mcserializator.OnReadID(out id);
        }

        public override Guid QueryObjectTypeID(Pelvira.McObjectId id) => McObjectManager.QueryObjectTypeID(id);
        public override Type QueryObjectType(Pelvira.McObjectId id) => McObjectManager.QueryObjectType(id);

        /// <summary>
        /// The bool is marshalled as a one-byte value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool QuickKindOf(Pelvira.McObjectId id, Guid TypeID) => Pelvira.AplicationServices.McNativeGate.QuickKindOf(id, TypeID);
    }
}
