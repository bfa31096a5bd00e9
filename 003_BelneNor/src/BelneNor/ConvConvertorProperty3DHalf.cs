// The ConvertorProperty3DBase half of ConvConvertorProperty3D: each member asks the kernel's converter settings.
using System;
using System.Collections;

namespace BelneNor
{
  public partial class ConvConvertorProperty3D
  {
    /// <summary>
    /// Builds the managed string by copying UTF-16 characters from the returned native pointer up
    /// to the first null character.
    /// </summary>
    public unsafe string GetDocumentName() => new string((char*)Module1.ConvertorPropertyGetDocumentName(NPtr));
    /// <summary>
    /// Reads the returned pointer the same way as GetDocumentName, copying characters up to the
    /// first null character.
    /// </summary>
    public unsafe string FullFilePath() => new string((char*)Module1.ConvertorPropertyFullFilePath(NPtr));
    public unsafe bool IsFileAscii() => Module1.ConvertorPropertyIsFileAscii(NPtr);
    public unsafe IntPtr GetFormatVersion() => (IntPtr)Module1.ConvertorPropertyGetFormatVersion(NPtr);
    public unsafe bool IsOutOnlySurfaces() => Module1.ConvertorPropertyIsOutOnlySurfaces(NPtr);
    public unsafe bool IsAssembling() => Module1.ConvertorPropertyIsAssembling(NPtr);
    public unsafe bool GetIoPermission(MbeIOPermiss nPermission) => Module1.ConvertorPropertyGetIoPermission(NPtr, nPermission);
    /// <summary>
    /// Gathers every permission into one bit set, making one native query per permission value.
    /// </summary>
    public BitArray GetIoPermissions()
    {
      // The array length is the numeric value of iop_END, so every enum value below it gets a bit;
      // if iop_END were 3, indexes 0, 1 and 2 would be filled.
      var bits = new BitArray((int)MbeIOPermiss.iop_END);
      // Casting the index to MbeIOPermiss relies on the permission values running from zero up to
      // iop_END without gaps.
      for (int i = 0; i < bits.Length; i++) bits[i] = GetIoPermission((MbeIOPermiss)i);
      return bits;
    }
    public unsafe void SetIoPermission(MbeIOPermiss nPermission, bool set) => Module1.ConvertorPropertySetIoPermission(NPtr, nPermission, set);
    /// <summary>
    /// The bool result comes from the native call, and propertyString is passed by reference so
    /// that call can write the looked-up text into it.
    /// </summary>
    public unsafe bool GetPropertyString(MbeConverterStrings nString, ref string propertyString) => Module1.ConvertorPropertyGetPropertyString(NPtr, nString, ref propertyString);
    public unsafe void SetPropertyString(MbeConverterStrings nString, string propertyString) => Module1.ConvertorPropertySetPropertyString(NPtr, nString, propertyString);
    public unsafe eTextForm GetAnnotationTextRepresentation() => Module1.ConvertorPropertyGetAnnotationTextRepresentation(NPtr);
    public unsafe bool ExportComponentsSeparately() => Module1.ConvertorPropertyExportComponentsSeparately(NPtr);
    /// <summary>
    /// A null native placement yields null; any other pointer is wrapped in a new MbPlacement3D,
    /// with false as its second argument.
    /// </summary>
    public unsafe MbPlacement3D GetOriginLocation() { global::MbPlacement3D* p = Module1.ConvertorPropertyGetOriginLocation(NPtr); return p == null ? null : new MbPlacement3D((IntPtr)p, false); }
    public unsafe bool ReplaceLocationsToRight() => Module1.ConvertorPropertyReplaceLocationsToRight(NPtr);
    /// <summary>
    /// Precision is passed by reference, so the native call can write a value back into the
    /// caller's variable.
    /// </summary>
    public unsafe bool EnableAutoStitch(ref double precision) => Module1.ConvertorPropertyEnableAutoStitch(NPtr, ref precision);
    public unsafe double LengthUnitsFactor() => Module1.ConvertorPropertyLengthUnitsFactor(NPtr);
    public unsafe double AppLengthUnitsFactor() => Module1.ConvertorPropertyAppLengthUnitsFactor(NPtr);
    public unsafe void LogReport(int id, eMsgType msgType, eMsgDetail msgText) => Module1.ConvertorPropertyLogReport(NPtr, id, msgType, msgText);
    public unsafe bool CanShowMessages() => Module1.ConvertorPropertyCanShowMessages(NPtr);
    /// <summary>
    /// The native step data is converted to a managed MbStepData by FromNativeStepData, with false
    /// as its second argument.
    /// </summary>
    public unsafe MbStepData TesselationParameters() => Module1.FromNativeStepData(Module1.ConvertorPropertyTesselationParameters(NPtr), false);
    public unsafe MbStepData LOD0TesselationParameters() => Module1.FromNativeStepData(Module1.ConvertorPropertyLOD0TesselationParameters(NPtr), false);
    public unsafe bool DualSeams() => Module1.ConvertorPropertyDualSeams(NPtr);
    public unsafe bool JoinSimilarFaces() => Module1.ConvertorPropertyJoinSimilarFaces(NPtr);
    public unsafe bool AddRemovedFacesAsShells() => Module1.ConvertorPropertyAddRemovedFacesAsShells(NPtr);
  }
}
