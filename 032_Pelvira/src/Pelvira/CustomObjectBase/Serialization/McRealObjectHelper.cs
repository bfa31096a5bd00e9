/*
 * Stands in for a custom entity during .NET deserialization and hands the formatter the real
 * entity instead. The deserialization constructor resolves that entity through getObject, fires
 * its OnDeserializing methods and fills it from the stream through
 * McSurrogateSelector.SetObjectData4McCustom. GetRealObject then substitutes the entity for the
 * helper. FireSerializeEvent is the shared reflection routine that calls an object's methods
 * marked with a given serialization attribute; DBInfoSaver uses it as well.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;

namespace Pelvira.CustomObjectBase.Serialization
{
  [Serializable]
  internal class McRealObjectHelper : IObjectReference,ISerializable
  {
    /// <summary>
    /// Null until getObject resolves an entity; while null, GetRealObject returns the helper
    /// itself.
    /// </summary>
    internal McEntity m_realObject;
    /// <summary>
    /// Set when the OnDeserialized callback runs with no real object known; the constructor checks
    /// it and fires the callback itself after filling the object.
    /// </summary>
    internal bool m_SystemDeserializedNotInTimeCalled;
    internal McSerializationContext getContext(StreamingContext context)
    {
      return (context.Context as McSerializationContext);
    }
    /// <summary>
    /// Tries in order: the context's current object, the saved db_ID, the saved db_Guid inside
    /// cont.m_doc, and finally a new instance of db_TypeID. For example, an ID that resolves to an
    /// entity of another document is discarded and the GUID search runs next.
    /// </summary>
    internal McEntity getObject(SerializationInfo info, StreamingContext context)
    {
      McSerializationContext cont = context.Context as McSerializationContext;
      // Without an McSerializationContext no lookup is possible; during construction m_realObject
      // is still null, so the constructor stops there.
      if (cont == null)
        return m_realObject;
      if (cont.m_curentObject != null)
      {
        m_realObject = (cont.m_curentObject as McEntity);
        return m_realObject;
      }

      string name = "m_saver";
      var type = typeof(DBInfoSaver);

      var saver = info.GetValue(name, type) as DBInfoSaver;
      if (saver == null)
        return m_realObject;

      // Read from the saver's loaded fields, which exist only when the saver was deserialized with
      // a non-System context.
      var id = (McObjectId)saver.m_loaded["db_ID"];

      m_realObject = (McEntity)id.GetObject();

      if (m_realObject != null)
      {
        if (cont.m_doc != null)
        {
          // 18.10.2013: ищем объект в указанном документе
          McObjectId docId = cont.m_doc.ID;
          if (m_realObject.DbEntity.DocumentID != docId)
            m_realObject = null;
        }
      }

      if (m_realObject == null)
      {
        if (cont.m_doc != null)
        {
          // если не нашли по ID - ищем и в указанном документе
          var guid = (Guid)saver.m_loaded["db_Guid"];
          McDocument doc = cont.m_doc;
          m_realObject = (McEntity)McObjectManager.GetObjectByGuid(guid, doc);
        }
      }

      if (m_realObject == null)
      {
        Guid tGuid = (Guid)saver.m_loaded["db_TypeID"];
        Guid temp = (Guid)saver.m_loaded["db_Guid"];
        m_realObject = (McEntity)McObjectManager.Create(tGuid);
        // With AddAbsentToDocument false the new entity is returned without being added to a
        // document and without the saved GUID.
        if (m_realObject != null && cont.m_CreateObjects)
        {
          McDocument doc = cont.m_doc;
          McObjectManager.Add2Document(m_realObject.DbEntity, doc);
          m_realObject.DbEntity.SetGUID(ref temp);
        }
      }
      return m_realObject;

    }
    /// <summary>
    /// MemberFilter callback; passing true also matches the attribute when it is inherited from a
    /// base declaration.
    /// </summary>
    internal static bool DelegateToSearchCriteria(MemberInfo objMemberInfo, Object objSearch)
    {
      // Get the attribute for the class.
      Type attribSearch = (Type)objSearch;
      // If it's NOT in the metadata, return false.
      if (objMemberInfo.GetCustomAttributes(attribSearch, true).Length > 0)
        return true;
      return false;
    }
    internal static void FireSerializeEvent(object obj, StreamingContext context, Type type)
    {
      if (obj != null)
      {
        Type runtimeType = obj.GetType();
        // Get the methods metadata.
        MemberFilter delegateToSearchCriteria = new MemberFilter(DelegateToSearchCriteria);

        // Only instance methods of the runtime type, public or not; each is invoked with one
        // StreamingContext argument.
        MemberInfo[] methodInfos = runtimeType.FindMembers(MemberTypes.Method,
          BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance
          , delegateToSearchCriteria, type);

        // Reverse the order of the methods, per BOL.
        Array.Reverse(methodInfos);
        for (int i = 0; i < methodInfos.Length; i++)
        {
          ((MethodInfo)methodInfos[i]).Invoke(obj, new object[] { context });
        }
      }
    }
    /// <summary>
    /// Fires the callbacks on the real object, not on the helper; the attribute only makes the
    /// formatter call this method.
    /// </summary>
    [OnDeserialized]
    internal void OnDeserializedMethod(StreamingContext context)
    {
      if (m_realObject == null)
      {
        m_SystemDeserializedNotInTimeCalled = true;
        return;
      }
      var type = typeof(OnDeserializedAttribute);
      FireSerializeEvent(m_realObject, context, type);
    }
    [OnDeserializing]
    internal void OnDeserializingMethod(StreamingContext context)
    {
      if (m_realObject == null)
        return;
      var type = typeof(OnDeserializingAttribute);
      FireSerializeEvent(m_realObject, context, type);
    }
    /// <summary>
    /// If no entity resolves, the helper stays empty and GetRealObject returns it.
    /// </summary>
    public McRealObjectHelper(SerializationInfo info, StreamingContext context)
    {
      if (getObject(info, context) == null)
        return;
      OnDeserializingMethod(context);
      McSurrogateSelector.SetObjectData4McCustom(m_realObject, info, context);
      if (m_SystemDeserializedNotInTimeCalled)
        OnDeserializedMethod(context);
    }
    /// <summary>
    /// As an IObjectReference, the formatter replaces references to the helper with this result.
    /// </summary>
    public virtual object GetRealObject(StreamingContext context)
    {
      if (m_realObject != null)
        return m_realObject;
      return this;
    }
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // no read
      // no need at all. That implement ISerializable prevent to use .Net ISerializable serialization for existed type ( now object and else )
      // and lead to only McRealObjectHelpert serialization.
    }
  }
}
