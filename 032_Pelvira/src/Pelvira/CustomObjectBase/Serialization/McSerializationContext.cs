using System;
using System.Collections.Generic;
using Pelvira.DatabaseServices;

namespace Pelvira.CustomObjectBase.Serialization
{
  /// <summary>
  /// Contexts of serializing. Use with McSerializer and System.Runtime.Serialization.IFormatter.
  /// </summary>
  public class McSerializationContext
  {
    /// <summary>
    /// Contexts of serializing. Use with McSerializer and System.Runtime.Serialization.IFormatter.
    /// </summary>
    ///
    public enum SerializationType
    {
      /// <summary>
      /// Deserialization automatically created/(or set incapsulatetd) objects in document/parent object.
      /// Deserialization automatically replaces proxy outer objects to real. C.f. Mode.ForceReplace .
      /// Deserialization saves YourSerializables fields as is in case if object outer prototype of inner unknown object.
      /// </summary>
      System = 1,
      /// <summary>
      /// Next property will be set before McSerializer.Serializer wil be applied. In other case an exception possible.
      /// </summary>
      Outer = 2,
    };
    /// <summary>
    /// Maps an object GUID to the McObjectId recorded for it, so every reference to the same object
    /// resolves to one id within this context.
    /// </summary>
    internal Dictionary<Guid, McObjectId> m_ids;
    internal IMcSerializable m_curentObject;
    internal bool m_CreateObjects;
    internal McDocument m_doc;
    internal List<McObjectId> m_serialized;
    internal SerializationType m_type;
    internal SerializationMode m_mode;
    internal unsafe global::IMcsStream* m_pRealStream;
    internal string m_serialPrefix;
    /// <summary>
    /// Records an id seen while writing. The first id for a GUID is kept, unless it has zero flags
    /// and the newer one has non-zero flags; then the flagged id replaces it. Duplicates are
    /// otherwise ignored.
    /// </summary>
    internal void OnWriteID(McObjectId id)
    {
      McObjectId tmp = new McObjectId();
      if (m_ids.TryGetValue(id.m_id, out tmp))
      {
        if (0 == tmp.m_flags && 0 != id.m_flags)
          m_ids[id.m_id] = id;
      }
      else
        m_ids.Add(id.m_id, id);
    }
    /// <summary>
    /// Replaces id with the recorded one for its GUID. When the GUID is unknown, TryGetValue writes
    /// default(McObjectId) into id, so the caller gets an empty id rather than its input.
    /// </summary>
    internal void OnReadID([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref McObjectId id)
    {
      m_ids.TryGetValue(id.m_id, out id);
    }

    /// <summary>
    /// Initializes a new instance of the Pelvira.Serialization.McSerializationContext class.
    /// </summary>
    /// <param name="doc">Document, parent of object and other Mc... objects. Necessary.</param>
    ///
    public McSerializationContext(McDocument doc)
    {
      m_doc = doc;
      m_serialized = new List<McObjectId>();
      m_CreateObjects = true;
      m_ids = new Dictionary<Guid, McObjectId>();
      m_type = SerializationType.Outer;
      m_mode = SerializationMode.None;
      m_serialPrefix = String.Empty;
    }
    /// <summary>
    /// Инициализирует новый экземпляр класса Pelvira.Serialization.McSerializationContext.
    /// Initializes a new instance of the Pelvira.Serialization.McSerializationContext class.
    /// </summary>
    /// <param name="doc">Document, parent of object and other Mc... objects. Necessary.</param>
    /// <param name="addAbsentToDocument">True if it will attach abcent objects to document, or a parent object. False if you attach will manually.</param>
    ///
    public McSerializationContext(McDocument doc, bool addAbsentToDocument)
    {
      m_doc = doc;
      m_serialized = new List<McObjectId>();
      m_CreateObjects = addAbsentToDocument;
      m_ids = new Dictionary<Guid, McObjectId>();
      m_type = SerializationType.Outer;
      m_mode = SerializationMode.None;
      m_serialPrefix = String.Empty;
    }
    /// <summary>
    /// Initializes a new instance of the Pelvira.Serialization.McSerializationContext class.
    /// </summary>
    ///
    public unsafe McSerializationContext()
    {
      // This constructor leaves the document null and AddAbsentToDocument false, so absent objects
      // are not attached to any document unless both are set afterwards.
      m_ids = new Dictionary<Guid, McObjectId>();
      m_curentObject = null;
      m_serialized = new List<McObjectId>();
      m_type = SerializationType.Outer;
      m_mode = SerializationMode.None;
      m_pRealStream = null;
      m_serialPrefix = String.Empty;
    }
    /// <summary>
    /// Document, parent of object and other Mc... objects.
    /// </summary>
    ///
    public McDocument Document
    {
      get { return m_doc; }
      set { m_doc = value; }
    }
    /// <summary>
    /// Object, serialized or deserialized indirect way (c.f. Pelvira.McSerializer.Serialize).
    /// </summary>
    ///
    public IMcSerializable CurrentObject
    {
      get { return m_curentObject; }
      set { m_curentObject = value; }
    }
    /// <summary>
    /// Addressee of Deserialize. Contains saved with OnMcSerialization &amp; deserialized with OnMcDeserialization objects of the current McSerializationInfo capsule.
    /// </summary>
    ///
    public List<McObjectId> Deserialized
    {
      get
      {
        // This is the same list instance the context fills, not a copy; callers that change it
        // change the context.
        return m_serialized;
      }
    }
    /// <summary>
    /// True if it will attach abcent objects to document, or a parent object. False if you attach will manually.
    /// </summary>
    ///
    public bool AddAbsentToDocument
    {
      get { return m_CreateObjects; }
      set { m_CreateObjects = value; }
    }
    /// <summary>
    /// How will serialized/deserialized objects. Use with System.Runtime.Serialization.Formatters.Binary.Serializer. Perhaps it only after transfer by migrateCustomObjectToDwg.
    /// </summary>
    ///
    public SerializationType Type
    {
      get { return m_type; }
      set { m_type = value; }
    }
    /// <summary>
    /// Mode of serialization for additional process of Family Type (c.f. Pelvira.Serialization.SerializationModel).
    /// </summary>
    ///
    public SerializationMode Mode
    {
      get { return m_mode; }
      set { m_mode = value; }
    }
    /// <summary>
    /// Is there dwg serialization.
    /// </summary>
    ///
    /// <param name="context">Serialization stream properties. Type argument from here.</param>
    /// <returns>True if type == System.</returns>
    ///
    public static bool IsDwgSerialize(System.Runtime.Serialization.StreamingContext context)
    {
      // Any StreamingContext whose Context is not an McSerializationContext counts as non-DWG
      // serialization.
      McSerializationContext cont = context.Context as McSerializationContext;
      if (cont != null && cont.m_type == SerializationType.System)
        return true;
      return false;
    }

    /// <summary>
    /// Identifies version of serialized objects.
    /// </summary>
    ///
    public string SerializePrefix
    {
      get { return m_serialPrefix; }
      set { m_serialPrefix = value; }
    }

  }
}
