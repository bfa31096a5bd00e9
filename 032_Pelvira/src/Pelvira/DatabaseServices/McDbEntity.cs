/*
 * Gives McDbEntity a lazily cached native entity interface, base64 wrappers around its byte
 * serialization and fixed special colours, together with the DbEntityPtr holder used to obtain
 * that interface. GetImpObj fetches the pointer once, and mcs_reset clears it so the next call
 * fetches again. The base64 methods turn null input or caught exceptions into empty-string or null
 * results.
 */
using Pelvira.Geometry;
using Pelvira.AplicationServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Pelvira.DatabaseServices
{
  public partial class McDbEntity : McDbObject
  {
    [NonSerialized]
    internal unsafe IMcDbEntity* m_pClass;
    /// <summary>
    /// On a cache miss it takes the raw interface from GetIntPtr, lets a DbEntityPtr hold it while
    /// Pointer is copied out, then disposes the holder, which calls Release. Later calls return the
    /// cached pointer without calling GetIntPtr.
    /// </summary>
    internal unsafe IMcDbEntity* GetImpObj()
    {
      if (m_pClass == null)
      {
      IntPtr pCom = (IntPtr)GetIntPtr();
      using(DbEntityPtr ptrU = new DbEntityPtr((IUnknown*)pCom)){
        m_pClass = ptrU.Pointer;
      }
        }
      return m_pClass;
    }

    /// <summary>
    /// Сбросить закешированное состояние объекта.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    override public unsafe void mcs_reset(bool bCallFromDispose)
    {
      // Clearing the cache before the base reset means the next GetImpObj asks for a fresh
      // pointer.
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }

    public List<EntityGeometry> GetExplodedGraphics(){
      return McObjectManager.GetObjectExplodedGraphics(ID);
    }

    public byte[] SerializeToBytes()
    {
      return SerializeToBytes(false);
    }
    /// <summary>
    /// The result is never null. An empty string means either no bytes or a conversion exception,
    /// which is logged through McContext.DebugOutputMessage.
    /// </summary>
    public string SerializeToBase64String(bool bSerializeChildren)
    {
      string sResult = null;
      byte[] ba = SerializeToBytes(bSerializeChildren);
      if(null == ba){
        return string.Empty;
      
      }
      try{
        sResult = Convert.ToBase64String(ba);
        if(null != sResult){
          return sResult;
        }
      }
      catch(Exception ex){
        McContext.DebugOutputMessage(ex);
      }
      return string.Empty;
    }
    public string SerializeToBase64String()
    {
      return SerializeToBase64String(false);
    }
    public static McDbEntity DeserializeNewFromBytes(byte[] data)
    {
      List<McDbEntity> childrenObjects = null;
      return DeserializeNewFromBytes(data, out childrenObjects);
    }
    /// <summary>
    /// childrenObjects is null on every early exit. Null or empty text returns null, and malformed
    /// base64 raises a FormatException that is caught, logged and turned into null.
    /// </summary>
    public static McDbEntity DeserializeNewFromBase64String(string s, out List<McDbEntity> childrenObjects)
    {
      childrenObjects = null;
      if(string.IsNullOrEmpty(s)){
        return null;
      }
      byte[] byteArray;
      try
      {
        byteArray = Convert.FromBase64String(s);
        if(null != byteArray){
          return DeserializeNewFromBytes(byteArray, out childrenObjects);
        }
      }
      catch(Exception ex){
        McContext.DebugOutputMessage(ex);;
      }
      return null;
    }
    public static McDbEntity DeserializeNewFromBase64String(string s)
    {
      List<McDbEntity> childrenObjects = null;
      return DeserializeNewFromBase64String(s, out childrenObjects);
    }

    /// <summary>
    /// Special colours that differ only in the alpha byte (FF, FE, FD and FC), each with zero red,
    /// green and blue.
    /// </summary>
    public static readonly Color ByLineType = Module1.ColorFromArgbUInt(0xFF000000u);
    public static readonly Color ByLayer = Module1.ColorFromArgbUInt(0xFE000000u);
    public static readonly Color ByBlock = Module1.ColorFromArgbUInt(0xFD000000u);
    public static readonly Color ByObject = Module1.ColorFromArgbUInt(0xFC000000u);
  }
}

internal partial class DbEntityPtr : IDisposable
{
  public unsafe IMcDbEntity* Pointer;

  /// <summary>
  /// Lets the holder be passed wherever a raw IMcDbEntity* is expected.
  /// </summary>
  public static unsafe implicit operator IMcDbEntity*(DbEntityPtr ptr)
  {
    return ptr.Pointer;
  }

  protected virtual void Dispose(bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}
