using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Reflection;

using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;

namespace Pelvira.CustomObjectBase.Serialization
{
  /// <summary>
  /// Helps to serialize derived from McCustomBase classes.
  /// </summary>
  /// <code>
  /// surrogateSelector = new McSurrogateSelector();
  /// // For Serialization.
  /// for (int idx = 0; idx &lt; listDerivedAllMcCustomBase.Count; ++idx)
  /// {
  ///   surrogateSelector.AddSurrogate(listDerivedAllMcCustomBase[idx], 
  ///     streamingContext,
  ///     null);
  /// }
  ///
  /// BinaryFormatter formatter = new BinaryFormatter( surrogateSelector, streamingContext);
  /// formatter.Serialize( stream,
  ///   rootSerializedObject); 
  ///   // rootSerializedObject may contain deep tree with another object.
  ///   // If an object is a derivative of McCustomBase then it will serialize as McCustomBase.
  ///   
  /// // For Deserialization. Same as for Serialization.
  /// for (int idx = 0; idx &lt; listDerivedAllMcCustomBase.Count; ++idx)
  /// {
  ///   surrogateSelector.AddSurrogate(listDerivedAllMcCustomBase[idx], 
  ///     streamingContext,
  ///     null);
  /// }
  ///
  /// BinaryFormatter formatter = new BinaryFormatter( surrogateSelector, streamingContext);
  /// McCustomBase deserializedRoot = (McCustomBase) formatter.Deserialize( stream);
  ///
  /// deserializedRoot // == rootSerializedObject
  /// 
  /// </code>
  /// 
  public partial class McSurrogateSelector : System.Runtime.Serialization.ISurrogateSelector, System.Runtime.Serialization.ISerializationSurrogate
  {
    /// <summary>
    /// Signature of the (SerializationInfo, StreamingContext) constructor that
    /// SetObjectData4McCustom re-invokes on an existing instance.
    /// </summary>
    static Type[] gCtorParams = new Type[] { typeof(SerializationInfo), typeof(StreamingContext) };
    private ISurrogateSelector nextSelector;

    /// <summary>
    /// Chain the SurrogateSelector. Useful for construction of complex surrogate tree hierarchy.
    /// </summary>
    ///
    /// <param name="nextSelector">The surrogate selector object.</param>
    /// 
    /// <internalInterface>interface ISurrogateSelector{void ChainSelector( ISurrogateSelector selector);}</internalInterface>
    public virtual void ChainSelector(ISurrogateSelector nextSelector)
    {
      this.nextSelector = nextSelector;
    }
    /// <summary>
    /// Descend version of the ChainSelector. Pair to ChainSelector.
    /// </summary>
    /// <returns>The surrogate selector object.</returns>
    /// 
    /// <internalInterface>interface ISurrogateSelector{ISurrogateSelector GetNextSelector();}</internalInterface>
    public virtual ISurrogateSelector GetNextSelector()
    {
      return nextSelector;
    }
    /// <summary>
    /// Return ISerializationSurrogate associated with the specified type.
    /// </summary>
    ///
    /// <param name="type"></param>
    /// <param name="context">The source (that serialized this type) for this surrogate selector.</param>
    /// <param name="selector">The surrogate selector where serializati process can lookup for a surrogate.</param>
    /// <returns>The surrogate. Null if none.</returns>
    ///
    /// <internalInterface>interface ISurrogateSelector{bool GetSurrogate( 
    ///           Type type, 
    ///           StreamingContext context,
    ///           out ISurrogateSelector selector);
    /// interface ISerializationSurrogate{ 
    ///   void GetObjectData( 
    ///          Object obj, 
    ///          SerializationInfo info, 
    ///          StreamingContext context);
    ///   object SetObjectData( 
    ///          Object obj, 
    ///          SerializationInfo info,
    ///          StreamingContext context, 
    ///          ISurrogateSelector selector);}</internalInterface>
    ///
    public virtual ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
    {
      // Claims both McCustomBase descendants and McRealObjectHelper, with this instance as their
      // surrogate. All other types return null here and are not passed on to nextSelector.
      if (typeof(McCustomBase).IsAssignableFrom(type) ||
        typeof(McRealObjectHelper).IsAssignableFrom(type))
      {
        selector = this;
        return this;
      }
      selector = null;
      return null;
    }
    /// <summary>
    /// Is serialization surrogate, which set serialized object data. Serialization.ISerializationSurrogate method.
    /// </summary>
    /// <param name="obj1">Object, which serialized. With this parameter serialization process was looked up the surrogate in the selector tree.</param>
    /// <param name="info">Serialized data storage.</param>
    /// <param name="context">Data, associated with the source of serialization. Can be as context.Context as YourClass for deep configuration of data bla-bla.</param>
    /// <param name="selector">Surrogate selector.</param>
    /// <returns>Analog of just operation new . In other words it is a made object data.</returns>
    ///
    /// <internalInterface>virtual void GetObjectData( 
    ///   Object obj, 
    ///   SerializationInfo info, 
    ///   StreamingContext context);
    /// virtual object SetObjectData( 
    ///  Object obj, 
    ///  SerializationInfo info,
    ///  StreamingContext context, 
    ///  ISurrogateSelector selector);</internalInterface>
    ///
    public virtual object SetObjectData(Object obj1, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
      // The formatter's empty instance is swapped for the live entity. If one is found, the data
      // is applied to it and the entity is returned in place of obj1.
      object objTarget = getObject(obj1, info, context);
      if (objTarget != null)
      {
        McCustomBase newMcCustomBase = obj1 as McCustomBase;
        if (newMcCustomBase != null)
        {
          newMcCustomBase.SetRealObject(objTarget);
        }
        // Only OnDeserializing fires here; OnDeserialized callbacks are left to the real object's
        // own deserialization path.
        McRealObjectHelper.FireSerializeEvent(objTarget, context, typeof(OnDeserializingAttribute));
        SetObjectData4McCustom(objTarget, info, context);
        return objTarget;
      }
      return obj1;
    }
    /// <summary>
    /// /// Is serialization surrogate, which sets serialized object data. Serialization.ISerializationSurrogate method.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="info">Serialized data storage.</param>
    /// <param name="context">Data, associated with the source of serialization. Can be as context.Context as YourClass for deep configuration of data bla-bla.</param>
    /// 
    /// <internalInterface>interface ISerializationSurrogate{ 
    ///   void GetObjectData( 
    ///          Object obj, 
    ///          SerializationInfo info, 
    ///          StreamingContext context);
    ///   object SetObjectData( 
    ///          Object obj, 
    ///          SerializationInfo info,
    ///          StreamingContext context, 
    ///          ISurrogateSelector selector);}</internalInterface>
    public virtual void GetObjectData(Object obj, SerializationInfo info, StreamingContext context)
    {
      if (obj != null)
      {
        Type type = obj.GetType();
        McCustomBase mcCustomBase = obj as McCustomBase;
        if (mcCustomBase != null)
        {
          // The saver exists only while the object is written, so DBInfoSaver data such as db_ID
          // and layer goes into the stream with it.
          mcCustomBase.CreateSaver();
        }
        GetObjectData4McCustom(obj, info, context);
        if (mcCustomBase != null)
        {
          mcCustomBase.ClearSaver();
        }
      }
    }
    /// <summary>
    /// Get the Mc... serialization context.
    /// </summary>
    /// 
    /// <param name="context">The context (see parameter description)</param>
    /// <returns>Mc... serialization context. Null if none.</returns>
    ///
    public static McSerializationContext GetMcContext(StreamingContext context)
    {
      return (context.Context as McSerializationContext);
    }

    /// <summary>
    /// Get the serialization info for specified type.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="type"></param>
    /// <param name="info"></param>
    /// <param name="context"></param>
    ///
    public static void GetObjectDataForType(Object obj, Type type, SerializationInfo info, StreamingContext context)
    {
      // Writes every serializable field under its own member name. For base classes that declare a
      // field with the same name, AddValue would throw on the duplicate.
      MemberInfo[] members = FormatterServices.GetSerializableMembers(type, context);
      Object[] data = FormatterServices.GetObjectData(obj, members);
      for (int i = 0; i < members.Length; i++)
      {
        var value = data[i];
        string name = members[i].Name;
        info.AddValue(name, value);
      }
    }
    /// <summary>
    /// Get real object from the McRealObjectHelper, or create it.
    /// </summary>
    ///
    protected object getObject(Object obj, SerializationInfo info, StreamingContext context)
    {
      McRealObjectHelper mch;
      mch = obj as McRealObjectHelper;
      if (mch != null)
        if (mch.m_realObject == null)
          return mch.getObject(info, context);
      McSerializationContext cont = (context.Context as McSerializationContext);
      McEntity mcEntity;
      // Without an McSerializationContext no lookup is possible, so the formatter's instance is
      // used unchanged.
      if (cont == null)
        return obj;
      if (cont.m_curentObject != null)
        return cont.m_curentObject;

      string name = "m_saver";
      var type = typeof(DBInfoSaver);
      DBInfoSaver saver = info.GetValue(name, type) as DBInfoSaver;
      if (saver == null)
        return obj;

      var id = (McObjectId)saver.m_loaded["db_ID"];
      mcEntity = (id.GetObject() as McEntity);

      if (mcEntity != null)
      {
        if (cont.m_doc != null)
        {
          // 18.10.2013: ищем объект в указанном документе
          McObjectId docId = cont.m_doc.ID;
          if (mcEntity.DbEntity.DocumentID != docId)
            mcEntity = null;
        }
      }

      if (mcEntity == null)
      {
        if (cont.m_doc != null)
        {
          // если не нашли по ID - ищем и в указанном документе (03.10.2013)
          var guid = (System.Guid)saver.m_loaded["db_Guid"];
          McDocument doc = cont.m_doc;
          mcEntity = (McEntity)McObjectManager.GetObjectByGuid(guid, doc);    // 03.10.2013
        }
      }

      if (mcEntity == null)
      {
        Guid tGuid = (Guid)saver.m_loaded["db_TypeID"];
        Guid temp = (Guid)saver.m_loaded["db_Guid"];
        mcEntity = (McEntity)McObjectManager.Create(tGuid);
        if (mcEntity != null)
        {
          if (cont.m_CreateObjects)
          {
            McDocument doc = cont.m_doc;
            McObjectManager.Add2Document(mcEntity.DbEntity, doc);
            mcEntity.DbEntity.SetGUID(ref temp);
          }
          else
            McObjectManager.Add2Container(mcEntity);
        }
      }

      return mcEntity;

    }
    /// <summary>
    /// /// Set the serialization info for the McCustomBase classes.
    /// </summary>
    ///
    internal static void SetObjectData4McCustom(Object obj, SerializationInfo info, StreamingContext context)
    {
      var type = obj.GetType();
      if (typeof(ISerializable).IsAssignableFrom(type))
      {
        var ctor = type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null,
           CallingConventions.Any, gCtorParams, null);

        if (ctor == null)
          throw new SerializationException(
              string.Format(CultureInfo.CurrentCulture
              , "Serialization ConstructorNotFound"
              , type.FullName)
              )
              ;

        var constructor_params = new object[] { info, context };

        McCustomBase mcCustomBase = obj as McCustomBase;
        if (mcCustomBase != null)
          mcCustomBase.m_eAddRefMode = McObject.RefCountMode.Build;

        ctor.Invoke(obj, constructor_params);
      }
      SetObjectDataForType(obj, type, info, context);
    }
    /// <summary>
    /// /// Get the serialization info for the McCustomBase classes.
    /// </summary>
    ///
    internal static void GetObjectData4McCustom(Object obj, SerializationInfo info, StreamingContext context)
    {
      ISerializable mcsa = obj as ISerializable;
      if (mcsa != null)
        mcsa.GetObjectData(info, context);
      else
      {
        Type type = obj.GetType();
        GetObjectDataForType(obj, type, info, context);
      }
    }
  }
}
