/*
 * Wraps a native image object that lives in a 56-byte block from Module1.@new. ConstructCxImage
 * builds it in place, either empty, as a copy of another wrapper's image, or as a copy of a raw
 * native image. Every other member passes m_pImage to a Module1 routine and hands the native
 * status back. It then calls GC.KeepAlive so the wrapper stays reachable until that native call
 * has returned. Dispose(true) passes the object to ReleaseImage, and Dispose(false) does nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Pelvira;
using Pelvira.Runtime;

namespace Pelvira.Graphics {
public partial class McCxImage : System.ICloneable, Pelvira.IMcSerializable, Pelvira.IMcStreamSerializable, System.IDisposable {
  private static int _MajorVersion = 1;
  private static int _MinorVersion = 1;
  protected unsafe CxImage* m_pImage;
  public unsafe McCxImage(McCxImage img) {
    // If img is null, reading img.m_pImage throws inside the try, so the new block is deleted
    // before the exception propagates.
    m_pImage = (CxImage*)Module1.@new(56ul);
    try {
      if (m_pImage != null)
        m_pImage = Module1.ConstructCxImage(m_pImage, img.m_pImage);
      else m_pImage = (CxImage*)0;
    } catch {Module1.delete(m_pImage, 56ul); throw;}
    GC.KeepAlive(this);
  }

  public unsafe McCxImage() {
    m_pImage = (CxImage*)Module1.@new(56ul);
    try {
      if (m_pImage != null) m_pImage = Module1.ConstructCxImage(m_pImage);
      else m_pImage = (CxImage*)0;
    } catch {Module1.delete(m_pImage, 56ul); throw;}
    GC.KeepAlive(this);
  }
  internal unsafe McCxImage(CxImage* img) {
    m_pImage = (CxImage*)Module1.@new(56ul);
    try {
      if (m_pImage != null) m_pImage = Module1.ConstructCxImage(m_pImage, img);
      else m_pImage = (CxImage*)0;
    } catch {Module1.delete(m_pImage, 56ul); throw;}
    GC.KeepAlive(this);
  }
  internal virtual unsafe CxImage* GetImage() {
    return m_pImage;
  }
  internal virtual unsafe CxImage* GetObjImpl() {
    return m_pImage;
  }
  public unsafe bool Has3d {
    [return: MarshalAs(UnmanagedType.U1)] get {
      int res_ = Module1.GetCxImageType(m_pImage);
      GC.KeepAlive(this);
      return res_ == 21;
    }
  }
  [return: MarshalAs(UnmanagedType.U1)] public virtual unsafe bool setHEMF(System.Drawing.Imaging.Metafile metafile) {
    HENHMETAFILE__* hemf = (HENHMETAFILE__*)(void*)metafile.GetHenhmetafile();
    CxImage* ths = m_pImage;
    // The native routine signals success with zero, so this returns true only when
    // SetCxImageMetafile yields 0.
    bool res_ = 0 == Module1.SetCxImageMetafile(ths, hemf, false);
    GC.KeepAlive(this);
    return res_;
  }
  public unsafe void Clear() {
    Module1.ClearCxImage(m_pImage);
    GC.KeepAlive(this);
  }
  public virtual object Clone() {
    // Goes through the copy constructor, so the clone gets its own newly allocated native block.
    return new McCxImage(this);
  }
  [return: MarshalAs(UnmanagedType.U1)] public virtual bool SupportMcStreamSerialization() {
    return true;
  }
  public virtual unsafe hresult write(McStream stream) {
    int res_ = Module1.SerializeCxImage(m_pImage, stream.m_pS, true);
    GC.KeepAlive(this);
    return (hresult)res_;
  }
  public virtual unsafe hresult read(McStream stream) {
    int res_ = Module1.UnserializeCxImage(m_pImage, stream.m_pS);
    GC.KeepAlive(this);
    return (hresult)res_;
  }
  #region IDisposable Support
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
    if (disposing) {
      ReleaseImage();
    }
  }
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
  #endregion
}
}
