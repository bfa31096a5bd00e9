/*
 * Carries a custom object's identity and display properties through .NET serialization.
 * GetObjectData writes the owner's ID, GUID, class ID and entity properties into the stream. The
 * deserialization constructor reads them back into m_loaded, and RestoreProperties copies the
 * display values onto a live owner's entity. SetRealObject and CheckAndRiseSerializedEvent use
 * m_loaded differently: they hold one object so its OnDeserialized methods can be fired once.
 * Writing and reading both skip all work when the context is a System (DWG)
 * McSerializationContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Runtime.Serialization;
using Pelvira.DatabaseServices;
using Pelvira.CustomObjectBase.Serialization;

namespace Pelvira.CustomObjectBase
{
  /// <summary>
  /// Class for serialize/deserialize. For trancaction (m_saver = null).
  /// </summary>
  [Serializable]
  public class DBInfoSaver : ISerializable
  {
    /// <summary>
    /// Weak, so the saver does not keep its owner alive; GetObjectData and RestoreProperties both
    /// check Target for null and for an McCustomBase before using it.
    /// </summary>
    internal WeakReference m_pParent;
    /// <summary>
    /// Null means nothing is loaded; otherwise it holds the "db_..." keys plus "context" after
    /// deserialization, or only "db_realObject" after SetRealObject.
    /// </summary>
    internal Dictionary<string, object> m_loaded;
    /// <summary>
    /// Sets by m_loaded["m_realObject"] = realObject;.
    /// Use from m_saver to call events for realObject .
    /// </summary>
    /// <param name="obj">Real object which incapsulate info here.</param>
    internal void SetRealObject(object obj)
    {
      // Replaces any previously loaded fields, so IsTempObject becomes true and RestoreProperties
      // finds no property keys to apply.
      m_loaded = new Dictionary<string, object>();
      m_loaded.Add("db_realObject", obj);
    }
    internal bool CheckAndRiseSerializedEvent(StreamingContext context)
    {
      if (m_loaded != null && m_loaded.ContainsKey("db_realObject"))
      {
        Type type = typeof(OnDeserializedAttribute);
        McRealObjectHelper.FireSerializeEvent(m_loaded["db_realObject"], context, type);
        // Clearing m_loaded makes a second call return false, so the methods fire at most once per
        // SetRealObject.
        m_loaded = null;
        return true;
      }
      return false;
    }

    /// <summary>
    /// True when nothing is loaded or when m_loaded only carries a real object; false after a
    /// non-DWG deserialization has filled it with fields.
    /// </summary>
    internal bool IsTempObject()
    {
      if (m_loaded == null)
        return true;
      return m_loaded.ContainsKey("db_realObject");
    }
    public DBInfoSaver(McCustomBase owner)
    {
      m_pParent = new WeakReference(owner, false);
    }

    internal DBInfoSaver(SerializationInfo info, StreamingContext context)
    {
      // No owner is known here, so RestoreProperties does nothing while the target stays null.
      m_pParent = new WeakReference(null);
      // Under System (DWG) serialization GetObjectData wrote nothing, so m_loaded is left null and
      // IsTempObject reports true.
      if (Pelvira.CustomObjectBase.Serialization.McSerializationContext.IsDwgSerialize(context))
        return;
      m_loaded = new Dictionary<string, object>();
      GetObjectField("db_ID", info, typeof(McObjectId));
      GetObjectField("db_Guid", info, typeof(System.Guid));
      GetObjectField("db_TypeID", info, typeof(System.Guid));

      GetObjectField("db_Color", info, typeof(Color));
      GetObjectField("db_Layer", info, typeof(string));
      GetObjectField("db_LineType", info, typeof(int));
      GetObjectField("db_LineTypeName", info, typeof(string));
      GetObjectField("db_LineTypeScale", info, typeof(double));
      GetObjectField("db_LineWeight", info, typeof(int));
      GetObjectField("db_Scale", info, typeof(double));
      GetObjectField("db_DScale", info, typeof(double));

      m_loaded.Add("context", context);
    }
    /// <summary>
    /// A field absent from the stream makes GetValue throw SerializationException, which is
    /// swallowed, so that key is simply missing and RestoreProperties leaves the property
    /// unchanged.
    /// </summary>
    internal virtual void GetObjectField(string name, SerializationInfo info, Type t)
    {
      try
      {
        m_loaded.Add(name, info.GetValue(name, t));
      }
      catch (SerializationException)
      {
      }
    }
    public void RestoreProperties()
    {
      if (m_loaded != null)
      {
        McDbEntity en;
        McCustomBase mcc;
        // Also fails once the weakly referenced owner has been collected.
        if ((m_pParent != null && m_pParent.Target != null)
          && (mcc = (m_pParent.Target as McCustomBase)) != null)
        {
          en = mcc.DbEntity;
          if (m_loaded.ContainsKey("db_Color"))
            en.Color = (Color)(m_loaded["db_Color"]);
          if (m_loaded.ContainsKey("db_Layer"))
            en.Layer = (string)(m_loaded["db_Layer"]);
          if (m_loaded.ContainsKey("db_LineType"))
            en.LineType = (int)(m_loaded["db_LineType"]);
          if (m_loaded.ContainsKey("db_LineTypeName"))
            en.LineTypeName = (string)(m_loaded["db_LineTypeName"]);
          if (m_loaded.ContainsKey("db_LineTypeScale"))
            en.LineTypeScale = (double)(m_loaded["db_LineTypeScale"]);
          if (m_loaded.ContainsKey("db_LineWeight"))
            en.LineWeight = (int)(m_loaded["db_LineWeight"]);
          if (m_loaded.ContainsKey("db_Scale"))
            en.Scale = (double)(m_loaded["db_Scale"]);
          if (m_loaded.ContainsKey("db_DScale"))
            en.DScale = (double)(m_loaded["db_DScale"]);
        }
      }
    }
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (Pelvira.CustomObjectBase.Serialization.McSerializationContext.IsDwgSerialize(context))
        return;
      // Writes nothing when the owner has been collected or is not an McCustomBase, so the stream
      // then carries no "db_..." values.
      if (m_pParent == null || m_pParent.Target == null)
        return;
      var cc = (m_pParent.Target as McCustomBase);
      if (cc == null)
        return;
      McObjectId id = cc.ID;
      info.AddValue("db_ID", id);

      // GetGUID fills temp by reference; the same variable is then reused for the class ID.
      Guid temp = new Guid();
      cc.DbEntity.GetGUID(ref temp);
      info.AddValue("db_Guid", temp);
      temp = cc.ClassID;
      info.AddValue("db_TypeID", temp);

      info.AddValue("db_Color", cc.DbEntity.Color);
      info.AddValue("db_Layer", cc.DbEntity.Layer);
      info.AddValue("db_LineType", cc.DbEntity.LineType);
      info.AddValue("db_LineTypeName", cc.DbEntity.LineTypeName);
      info.AddValue("db_LineTypeScale", cc.DbEntity.LineTypeScale);
      info.AddValue("db_LineWeight", cc.DbEntity.LineWeight);
      info.AddValue("db_Scale", cc.DbEntity.Scale);
      info.AddValue("db_DScale", cc.DbEntity.DScale);
    }
  }
}
