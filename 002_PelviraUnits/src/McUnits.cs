/*
 * Declares entry points into the native McTyp library for unit work: it gets conversion factors
 * between units, parses text into angle, area, length and volume values, formats such values back
 * into text, and looks up unit names. The struct copies a managed DocumentDefaults into a plain
 * value type, which is passed to SetDefaultsGetter_dyn. Every parse and format call reports
 * success through its bool result and returns its real output through out parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace Pelvira.Units
{
    /// <summary>
    /// C# structs use sequential layout by default, so the order of these fields is the memory
    /// layout the native side reads, and reordering them changes what McTyp sees.
    /// </summary>
    public struct DocumentDefaultsStruct
    {
        public Name LinearUnitName;
        public Name AngularUnitName;

        public int LinearPrecision;
        public int AngularPrecision;

        public int AngleDirection;
        public double baseAngle;

        public LinearMode LinearMode;
        public LinearSuppressZero LinearSuppressZero;
        public AngularMode AngularMode;
        public AngularSuppressZero AngularSuppressZero;
        public DisplayFormat DisplayFormat;
        
        /// <summary>
        /// Copies each setting one by one, so a new property on DocumentDefaults reaches native
        /// code only once a matching field and assignment are added here.
        /// </summary>
        public DocumentDefaultsStruct(DocumentDefaults defaults)
        {
            LinearUnitName = defaults.LinearUnitName;
            AngularUnitName = defaults.AngularUnitName;
            LinearPrecision = defaults.LinearPrecision;
            AngularPrecision = defaults.AngularPrecision;
            AngleDirection = defaults.AngleDirection;
            baseAngle = defaults.BaseAngle;
            LinearMode = defaults.LinearMode;
            LinearSuppressZero = defaults.LinearSuppressZero;
            AngularMode = defaults.AngularMode;
            AngularSuppressZero = defaults.AngularSuppressZero;
            DisplayFormat = defaults.DisplayFormat;
        }
    }

    public class UnitConverterModule
    {

    /// <summary>
    /// The factor comes back as the return value itself, with no success flag, so a failed lookup
    /// cannot be told apart by the bool pattern the other calls use.
    /// </summary>
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "GetUnitFactor_dyn")]
    public static extern double GetUnitFactor(
        MeasureCategory aCategory,
        Name aFrom,
        Name aTo);
    /// <summary>
    /// CharSet.Unicode sends stValue as UTF-16. The parsed number arrives in rValue only when the
    /// result is true, so callers should check the bool first.
    /// </summary>
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "Str2Ang_dyn")]
    
    public static extern bool Str2Ang_dyn(
        String stValue,
        out double rValue,
        double rBaseAngle,
        int iDirection,
        Name unit,
        Name defUnit);
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "Str2Area_dyn")]
    
    public static extern bool Str2Area_dyn(
        String stValue,
        out double rValue,
        Name unit,
        Name defUnit);
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "Str2Lin_dyn")]
    
    public static extern bool Str2Lin_dyn(
        String stValue,
        out double rValue,
        Name unit,
        Name defUnit);
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "Str2Volume_dyn")]
    
    public static extern bool Str2Volume_dyn(
        String stValue,
        out double rValue,
        Name unit,
        Name defUnit);
    /// <summary>
    /// The formatted text comes back as a raw pointer in iPtr, not as a string, and the caller must
    /// convert it into a managed string.
    /// </summary>
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "Ang2Str_dyn")]
    
    public static extern bool Ang2Str_dyn(
        double rValue,
        out IntPtr iPtr,
        double rBaseAngle,
        int iDirection,
        AngularMode mode,
        Name inputUnit,
        int iPrecision,
        AngularSuppressZero dimzin,
        DisplayFormat dispformat);
    /// <summary>
    /// Area and volume formatting use the linear mode and linear zero-suppression types, not types
    /// of their own.
    /// </summary>
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "Area2Str_dyn")]
    
    public static extern bool Area2Str_dyn(
        double rValue,
        out IntPtr iPtr,
        Name inputUnit,
        Name outputUnit,
        LinearMode mode,
        int iPrecision,
        LinearSuppressZero dimzin,
        DisplayFormat dispformat);
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "Lin2Str_dyn")]
    
    public static extern bool Lin2Str_dyn(
        double rValue,
        out IntPtr iPtr,
        Name inputUnit,
        Name outputUnit,
        LinearMode mode,
        int iPrecision,
        LinearSuppressZero dimzin,
        DisplayFormat dispformat);
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "Volume2Str_dyn")]
    
    public static extern bool Volume2Str_dyn(
        double rValue,
        out IntPtr iPtr,
        Name inputUnit,
        Name outputUnit,
        LinearMode mode,
        int iPrecision,
        LinearSuppressZero dimzin,
        DisplayFormat dispformat);

    /// <summary>
    /// On success, both the category and the unit id come back through out parameters, ready for
    /// the other calls that take them.
    /// </summary>
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "FindMeasureUnitByDefaultName_dyn")]
    
    public static extern bool FindMeasureUnitByDefaultName_dyn(
        String pMatchString, out MeasureCategory aGroupID, out Name aID);
    
	[DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "GetDefaultMeasureUnitName_dyn")]
	
	public static extern bool GetDefaultMeasureUnitName_dyn(MeasureCategory aGroupID, Name aID, out IntPtr iPtr);
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "GetUnitString_dyn")]
    
    public static extern bool GetUnitString_dyn(
        MeasureCategory aCategory,
        Name aFrom,
        bool aForControls,
        out IntPtr iPtr);
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "HasValidUnitString_dyn")]
    
    public static extern bool HasValidUnitString_dyn(
        MeasureCategory aCategory,
        String stValue);

    
    /// <summary>
    /// Returns nothing, so a bad configuration file name gives no status back to managed code.
    /// </summary>
    [DllImport("McTyp", CharSet = CharSet.Unicode, EntryPoint = "Init_dyn")]
    
    public static extern void Init_dyn(
        String xmlConfigFileName);
    
    
      
    /// <summary>
    /// The in modifier passes the struct by read-only reference, so native code gets a pointer to
    /// the caller's copy, not a fresh copy.
    /// </summary>
    [DllImport("McTyp", EntryPoint = "SetDefaultsGetter_dyn")]
    
    public static extern void SetDefaultsGetter_dyn(in DocumentDefaultsStruct dds);
    
    }
}
