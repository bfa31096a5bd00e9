/*
 * Holds a reference to a location on an entity's geometry as an object id, GS marker, parameter
 * and extra data, and can resolve it to coordinates through the entity. Each property setter and
 * Purge call Sync after storing a value, while deserialization writes the fields directly.
 * Equality compares all four fields, and the version pair written during serialization decides
 * what deserialization accepts.
 */
using System;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
namespace Pelvira.DatabaseServices
{
  [Serializable()]
  public partial class McGeomParam: ICloneable, IMcSerializable, IMcStreamSerializable
  {
    /// <summary>
    /// Starts in the purged state: null id, GsMarker -1, Param 0 and Data 0.
    /// </summary>
    public McGeomParam() { Purge(); }
    public event EventHandler<ChangedEventArgs> m_Changed;
    public class ChangedEventArgs : EventArgs
    {
      public McGeomParam param;
      public ChangedEventArgs(McGeomParam pUnits)
      {
        param = pUnits;
      }
    }
    public void Purge()
    {
      McObjectId _Id = McObjectId.Null;
      _id = _Id;

      _GsMarker = -1;
      _Param = 0;
      _Data = 0;

      Sync();
    }

    public override bool Equals(object obj){
      McGeomParam objCast;

      if(Object.ReferenceEquals(this, obj)){
        return true;
      }
      else if(obj == null){
        return false;
      }
      else if(obj.GetType().IsAssignableFrom(typeof(McGeomParam)) == false || !(obj is McGeomParam)){
        return false;
      }
      objCast = (McGeomParam)obj;

      if(_id != objCast._id){
        return false;
      }
      if(_GsMarker != objCast._GsMarker){
        return false;
      }

      if(_Param != objCast._Param){
        return false;
      }

      if(_Data != objCast._Data){
        return false;
      }
      return true;
    }

    public virtual object Clone()
    {
      // MemberwiseClone makes a shallow copy that also copies the m_Changed delegate, so the clone
      // starts with the same subscribers.
      return MemberwiseClone();
    }
    public McObjectId ID
    {
      get { return _id; }
      set { _id = value; Sync();}
    }
    public int GSMarker
    {
      get { return _GsMarker; }

      set { _GsMarker = value; Sync();}
    }
  ///<summary>
  ///Параметр геометрии
  ///</summary>
    public double Param
    {
      get { return _Param; }

      set { _Param = value; Sync();}
    }
  ///<summary>
  ///Параметр геометрии
  ///</summary>
    public long Data
    {
      get { return _Data; }

      set { _Data = value;  Sync();}
    }
    public bool IsNull
    {
      // Only the id decides; a param with a null id counts as null whatever its marker, parameter
      // or data.
      get { return _id == McObjectId.Null; }
    }
    /// <summary>
    /// Writes the version pair first, then the four fields under the key names that
    /// OnMcDeserialization reads back.
    /// </summary>
    public virtual hresult OnMcSerialization(McSerializationInfo info){
      if(null == info){
        return mcadErrorCodes.E_INVALIDARG;
      }
      info.Add("Major", _MajorVersion);
      info.Add("Minor", _MinorVersion);

      info.Add("id", _id);
      info.Add("GsMarker", _GsMarker);

      info.Add("Param", _Param);
      info.Add("Data", _Data);
      return hresult.s_Ok;
    }
    /// <summary>
    /// A stored major above 1 returns MCS_E_CurrentVersionIsOlderThanStored. Major 1 reads the four
    /// fields straight into the backing fields without calling Sync. Any other major, such as 0,
    /// returns E_FAIL, and the minor number never changes the outcome.
    /// </summary>
    public virtual hresult OnMcDeserialization(McSerializationInfo info){
      int iMajor = -1, iMinor = -1;

      info.GetValue("Major", out iMajor);
      info.GetValue("Minor", out iMinor);

      if(iMajor > _MajorVersion){
        return mcadErrorCodes.MCS_E_CurrentVersionIsOlderThanStored;
      }
      if(1 == iMajor){
        info.GetValue("id", out _id);
        info.GetValue("GsMarker", out _GsMarker);

        info.GetValue("Param", out _Param);
        info.GetValue("Data", out _Data);

        return hresult.s_Ok;
      }
      return mcadErrorCodes.E_FAIL;
    }

    public virtual bool SupportMcStreamSerialization(){
        return true;
  }

  ///<summary>Вычисление координат точки</summary>
  ///параметр функции CalculatePoint(pnt) - полученная координата точки
  ///Для несуществующих объектов вычисление пропускаются.
    public bool CalculatePoint(ref Point3d pnt)
    {
      // Returns false and leaves pnt unchanged when the id resolves to no object, or to one that
      // Cast does not turn into an McDbEntity. Otherwise pnt comes from that entity's
      // GetPointAtParam for this param.
      McObject Ob = _id.GetObject();
      if(null == Ob){
        return false;
      }
      McDbEntity ent = Ob.Cast<McDbEntity>();
      if(null == ent){
        return false;
      }
      pnt = ent.GetPointAtParam(this);
      return true;
    }

    internal McObjectId _id;
    internal int _GsMarker;
    internal double _Param;
    internal long _Data;

    /// <summary>
    /// Written as Major, and the only major version whose fields OnMcDeserialization reads.
    /// </summary>
    static int _MajorVersion = 1;

    static int _MinorVersion = 1;
  }

}
