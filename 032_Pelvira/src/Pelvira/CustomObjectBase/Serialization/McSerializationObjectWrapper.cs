using System.Linq;

using Pelvira.CustomObjectBase;

namespace Pelvira.CustomObjectBase.Serialization
{
  /// <summary>
  /// Wrapper for serialialized objects from Pelvira.CustomObjectBase.IMcSerializable.
  ///  Wrapper enable serializing automatically.
  /// </summary>
  /// <code>
  /// unsafe static bool SerializeMergeDataMadeBySpecialExampleSO( 
  ///   Pelvira.CustomObjectBase.McSerializationInfo i, 
  ///   mergeData madeBySpecialExampleSO)
  /// {
  ///   i.Add("Major", (int) 1);
  ///   i.Add("Minor", (int) 1);
  ///   i.Add("MergeData", new Pelvira.CustomObjectBase.Serialization.McSerializationObjectWrapper( 
  ///   madeBySpecialExampleSO));
  ///  }
  /// 
  /// unsafe static bool DeserializeMergeDataMadeBySpecialExampleSO(
  ///   Pelvira.CustomObjectBase.McSerializationInfo i, 
  ///   out mergeData d)
  /// {
  ///  d = null;
  ///  int major=0, minor = 0;
  ///  i.GetValue("Major", out major);
  ///  i.GetValue("Minor", out minor);
  ///  i.Add("MergeData", new Pelvira.CustomObjectBase.Serialization.McSerializationObjectWrapper( d));
  ///  return true;
  /// }
  /// </code>
  internal class McSerializationObjectWrapper : Pelvira.IMcSerializable
  {
    private object m_WrappedObject;
    /// <summary>
    /// The wrapped object may be null; that is recorded as the flag isObjNull rather than as a
    /// value.
    /// </summary>
    public McSerializationObjectWrapper( object wrappedObject){
      m_WrappedObject = null;
      m_WrappedObject = wrappedObject;
    }
    /// <summary>
    /// The wrapped in the McSerializationObjectWrapper upon construction object.
    /// </summary>
    public object WrappedObject { get { return m_WrappedObject; } }
    /// <summary>
    /// Method of Pelvira.IMcSerializable
    /// </summary>
    ///
    /// <param name="info"></param>
    ///
    /// <returns></returns>
    ///
    public virtual Pelvira.hresult OnMcSerialization( Pelvira.McSerializationInfo info)
    {
      // Major 1 is the only version OnMcDeserialization accepts; Minor is read but not checked.
      info.Add("Major", 1);
      info.Add("Minor", 0);
      bool b = false;
      b = (object) null == ((object) m_WrappedObject);
      info.Add("isObjNull", b);
      if (!b){
        info.Add("WrappedObject", m_WrappedObject);
      }
      return Pelvira.hresult.s_Ok;
    }
    /// <summary>
    /// Method of Pelvira.IMcSerializable
    /// </summary>
    ///
    /// <param name="info"></param>
    ///
    /// <returns></returns>
    ///
    public virtual Pelvira.hresult OnMcDeserialization( Pelvira.McSerializationInfo info)
    {
      m_WrappedObject = null;
      int major = 0;
      int minor = 0;
      bool b;
      info.GetValue("Major", out major);
      info.GetValue("Minor", out minor);
      // A stream with any other major version is rejected with a failure hresult, leaving
      // WrappedObject null.
      if (major != 1)
      {
        return Pelvira.hresult.e_MakeMeProxy;
      }
      b = false;
      info.GetValue("isObjNull", out b);
      if (!b)
      {
        info.GetValue("WrappedObject", out m_WrappedObject);
      }
      return Pelvira.hresult.s_Ok;
    }
  }
}
