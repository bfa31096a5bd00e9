namespace BelneNor
{
  using System;
  using System.Runtime.ExceptionServices;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Wraps the native converter settings and also implements ConvertorProperty3DBase, so it can be
  /// used wherever a provider is expected.
  /// </summary>
  public partial class ConvConvertorProperty3D : WrappedObject, ConvertorProperty3DBase
  {
      public ConvConvertorProperty3D(IntPtr nativeObject, bool autodelete) : base(nativeObject, autodelete) { }
    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде константной ссылки или обычного указателя 
    //     типа const MbRefItem * &).
    //
    // Returns:
    //     ConvConvertorProperty3D*
    internal unsafe global::ConvConvertorProperty3D* NPtr
    {
      get
      {
        IntPtr ptr = MPtr;
        return (global::ConvConvertorProperty3D*)ptr.ToPointer();
      }
    }

    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде ссылки или обычного указателя типа MbRefItem * &).
    //
    // Returns:
    //     ConvConvertorProperty3D*
    internal unsafe global::ConvConvertorProperty3D* NRef
    {
      get
      {
        IntPtr ptr = MPtr;
        return (global::ConvConvertorProperty3D*)ptr.ToPointer();
      }
    }

    /// <summary>
    /// Returns the raw handle.
    /// </summary>
    internal override nint SysIntPtr => MPtr;

    /// <summary>
    /// Ownership after the swap follows isPointerOwner.
    /// </summary>
    internal unsafe void ReplaceNPtr(global::ConvConvertorProperty3D* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      base.ReplaceNPtr((System.IntPtr)((void*)ptr), isPointerOwner, needDeleteExistingObj);
    }

    /// <summary>
    /// Overrides no DestroyNativeObject; the base class handles release.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        try
        {
          return;
        }
        finally
        {
          base.Dispose(true);
        }
      }
      base.Dispose(false);
    }
  }
}
