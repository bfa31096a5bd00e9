/*
 * Holds the identity of an animated object property and the typed values stored in property-track
 * keyframes. ObjectPropertyID pairs an owner object handle with a PropertyID, compares and hashes
 * on them, and saves them to an McStream. PropertyTrackValue is the abstract base that carries a
 * value-type tag. Each shown subclass wraps one kind of value (bool, double, colour, camera
 * position or time span): it writes a base block with the tag followed by its own version 1.0
 * block, and its read consumes both in the same order. Each shown subclass copies itself by
 * writing to a fresh stream and reading it back, and the static factories pick the subclass either
 * from a runtime object or from a type tag.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;

using Pelvira;
using Pelvira.Runtime;

using McMessageBox = System.Windows.MessageBox;

using PeldeNor.AnimationApp;
using System.Runtime.CompilerServices;

namespace PeldeNor.AnimationCore
 {
  /// <summary>
  /// Identifies one property on one owner object by the owner's handle plus the property's owner
  /// type and system name. Instances come from the CreateInstance factories because the constructor
  /// is private.
  /// </summary>
  public class ObjectPropertyID : IEquatable<ObjectPropertyID>
   {
    #region Constructors And Fields
    //-------------------------------------------------------------------------------------
    private long m_OwnerObjIDHandle = AnimationUtils.NonInitializedHandle;
    private PropertyID m_PropertyID = new PropertyID();


    //-------------------------------------------------------------------------------------
    private ObjectPropertyID(long ownerObjIDHandle, PropertyID.ePropertyOwnerType propOwnerType, string strPropSysName)
     {
      m_OwnerObjIDHandle = ownerObjIDHandle;
      m_PropertyID = new PropertyID(propOwnerType, strPropSysName);
     }
   #endregion Constructors And Fields

   #region Properties
    //-------------------------------------------------------------------------------------
    public long OwnerObjIDHandle
     { get { return m_OwnerObjIDHandle; } }

    //-------------------------------------------------------------------------------------
    public McObjectId OwnerObjID
     { 
      get
       {
        // Looked up from the stored handle on every access, so the result follows whatever
        // AnimationUtils currently maps that handle to.
        return  AnimationUtils.GetObjectIDByHandle(m_OwnerObjIDHandle);
       }
     }
    //-------------------------------------------------------------------------------------
    public PropertyID PropertyID
     { get { return m_PropertyID; } }

    //-------------------------------------------------------------------------------------
    public string PropertySystemName
     { 
      get 
       { 
        // A null PropertyID reads as an empty name, which keeps Equals and ToString from
        // dereferencing null.
        if(m_PropertyID != null)
         return m_PropertyID.PropertySystemName;
        return string.Empty;
       }
     }

    //-------------------------------------------------------------------------------------
    public PropertyID.ePropertyOwnerType PropertyOwnerType
     {
      get
       {
        // A null PropertyID reads as Undef.
        if(m_PropertyID != null)
         return m_PropertyID.PropertyOwnerType;
        return PropertyID.ePropertyOwnerType.Undef;
       }
     }
    //------------------------------------------------------------------------------------- 
    #endregion Properties

    #region Public Methods
    //-------------------------------------------------------------------------------------
    public hresult write(McStream stream)
     {
      // Layout inside a version 1.0 block: the 64-bit owner handle, then the owner type, then the
      // system name. Every stream failure is reported as e_InvalidArg.
      if(stream == null)
       return hresult.e_InvalidArg;

      if(!stream.PutVersion((short)1, (short)0))
       return hresult.e_InvalidArg;

      if(!stream.PutI64(m_OwnerObjIDHandle))
       return hresult.e_InvalidArg;

      if(!stream.PutEnumerable<PropertyID.ePropertyOwnerType>(this.PropertyOwnerType))
       return hresult.e_InvalidArg;

      if(!stream.PutString(this.PropertySystemName))
       return hresult.e_InvalidArg;

      if(!stream.WriteVersionBlockEnd())
       return hresult.e_InvalidArg;

      return hresult.s_Ok;
     }
    //-------------------------------------------------------------------------------------
    private hresult read(McStream stream)
     {
      // Fields are reset before anything is read, so a failed read leaves a zero handle and an
      // empty PropertyID instead of earlier values.
      m_OwnerObjIDHandle = 0;
      m_PropertyID = new PropertyID();


      if(stream == null)
       return hresult.e_InvalidArg;

            short wMajorVersion = 0, wMinorVersion = 0;

      if(!stream.ReadVersionBlockStart(out wMajorVersion, out wMinorVersion))
       return hresult.e_InvalidArg;

            // Only major version 1 is accepted; any other version gives e_UnsupportedVersion.
            if (wMajorVersion != 1)
       return hresult.e_UnsupportedVersion;

      if(!stream.GetI64(out m_OwnerObjIDHandle))
       return hresult.e_InvalidArg;

      PropertyID.ePropertyOwnerType eOwnerType = PropertyID.ePropertyOwnerType.Undef;
      if(!stream.GetEnumerable<PropertyID.ePropertyOwnerType>(out eOwnerType))
       return hresult.e_InvalidArg;

      string strSysName = string.Empty;
      if(!stream.GetString(ref strSysName))
       return hresult.e_InvalidArg;

      // The PropertyID is rebuilt from the owner type and system name read above, in the same
      // order write put them.
      m_PropertyID = new PropertyID(eOwnerType, strSysName);
      if(!stream.ReadVersionBlockEnd())
       return hresult.e_InvalidArg;

      return hresult.s_Ok;
     }

    //-------------------------------------------------------------------------------------
    public override string ToString()
     {
      // Produces text of the form OwnerObjectID "<id>"; Ownertype "<type>"; SystemName "<name>";
      // where the id comes from the handle lookup in OwnerObjID.
      StringBuilder strBuilder = new StringBuilder();
      strBuilder.Append("OwnerObjectID \"");
      strBuilder.Append(this.OwnerObjID.ToString());

      strBuilder.Append("\"; Ownertype \"");
      strBuilder.Append(this.PropertyOwnerType.ToString());

      strBuilder.Append("\"; SystemName \"");
      strBuilder.Append(this.PropertySystemName);
      strBuilder.Append("\";");

      return strBuilder.ToString();
     }
    //-------------------------------------------------------------------------------------
    public override bool Equals(object obj)
     {
      if(obj == null)
       return false;

      // The as-cast turns any other type into null, which the typed overload then rejects.
      return Equals(obj as ObjectPropertyID);
     }
    //-------------------------------------------------------------------------------------
    public bool Equals(ObjectPropertyID other)
     {
      // Two IDs are equal when the handle, system name and owner type all match. System names are
      // compared with string.Equals, which is ordinal and case-sensitive.
      if(other == null)
       return false;

      if(!m_OwnerObjIDHandle.Equals(other.m_OwnerObjIDHandle))
       return false;

      if(!this.PropertySystemName.Equals(other.PropertySystemName))
       return false;

      if(!this.PropertyOwnerType.Equals(other.PropertyOwnerType))
       return false;

      return true; 
     }
    //-------------------------------------------------------------------------------------
    public override int GetHashCode()
     {
      // Combines the handle hash and the PropertyID hash by addition.
      int nHashCode = m_OwnerObjIDHandle.GetHashCode();
      if(m_PropertyID != null)
       nHashCode += m_PropertyID.GetHashCode();

      return nHashCode;
     }
 #endregion Public Methods

 #region Static Methods
    //-------------------------------------------------------------------------------------
    public static ObjectPropertyID CreateInstance(long ownerObjIDHandle, PropertyID.ePropertyOwnerType propOwnerType, string strPropSysName)
     {
      // Returns null for an uninitialised handle, an Undef owner type or an empty name, so every
      // ID built here has all three parts set.
      if(AnimationUtils.NonInitializedHandle == ownerObjIDHandle)
       return null;
      if(PropertyID.ePropertyOwnerType.Undef == propOwnerType)
       return null;
      if(string.IsNullOrEmpty(strPropSysName))
       return null;

      return new ObjectPropertyID(ownerObjIDHandle, propOwnerType, strPropSysName);
     }
    //-------------------------------------------------------------------------------------
    public static hresult CreateInstance(McStream stream, out ObjectPropertyID objPropID)
     {
      // objPropID is assigned before read runs, so on failure the caller receives a partly read
      // object together with the failing result.
      objPropID = null;

      if(stream == null)
       return hresult.e_InvalidArg;

      // The placeholder arguments are overwritten by read.
      objPropID = new ObjectPropertyID(AnimationUtils.NonInitializedHandle, PropertyID.ePropertyOwnerType.Undef, string.Empty);
      hresult hRes = objPropID.read(stream);
      if(hRes.IsFailure())
       return hRes;

      return hresult.s_Ok;
     }
 #endregion Static Methods
   }
 //=========================================================================================
 public abstract class PropertyTrackValue : IEquatable<PropertyTrackValue>
  {
   #region Constructors And Fields
   //--------------------------------------------------------------------------------------
   public enum eValuetype
    {
     /// <summary>
     /// Undef marks a missing or unread type. read resets the tag to it first, and PropertyTrack
     /// writes keys of this type as value-less.
     /// </summary>
     Undef,
     Double,
     System_Drawing_Color,
     TimeSpan,
     CameraPosition,
     Matrix3d,
     Rotation,
     Bool,
     GroupObjectsHandle
    };

   /// <summary>
   /// Type tag set by each subclass constructor. read may replace it with the tag found in the
   /// stream.
   /// </summary>
   private eValuetype m_ValueType;
   //--------------------------------------------------------------------------------------
   public abstract object GetValue();
   /// <summary>
   /// Each shown subclass implements this as a write-then-read copy through a fresh McStream,
   /// returning null when either step fails.
   /// </summary>
   public abstract PropertyTrackValue Clone();
   //--------------------------------------------------------------------------------------
   protected PropertyTrackValue(eValuetype valueType)
    { 
     m_ValueType = valueType;
    }
   #endregion Constructors And Fields

   #region Properties
   //--------------------------------------------------------------------------------------
   public eValuetype ValueType
    { get { return m_ValueType; } }
   //--------------------------------------------------------------------------------------
   #endregion Properties

   #region Public Methods
   //--------------------------------------------------------------------------------------
   public virtual hresult write(McStream stream)
    {
     // Base block: version 1.0 followed by the type tag. Subclass write calls this first and then
     // adds its own version block, so one value takes two consecutive blocks.
     if(stream == null)
      return hresult.e_InvalidArg;

     if(!stream.PutVersion((short)1, (short)0))
      return hresult.e_InvalidArg;

     if(!stream.PutEnumerable<PropertyTrackValue.eValuetype>(m_ValueType))
      return hresult.e_InvalidArg;

     if(!stream.WriteVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //--------------------------------------------------------------------------------------
   protected virtual hresult read(McStream stream)
    {
     // Reset to Undef first so a failed read does not leave the constructor's tag in place.
     m_ValueType = eValuetype.Undef;

     if(stream == null)
      return hresult.e_InvalidArg;

            short wMajorVersion = 0, wMinorVersion = 0;

     if(!stream.ReadVersionBlockStart(out wMajorVersion, out wMinorVersion))
      return hresult.e_InvalidArg;

            if (wMajorVersion != 1)
      return hresult.e_UnsupportedVersion;

     // The tag from the stream replaces the one set by the subclass constructor.
     if(!stream.GetEnumerable<PropertyTrackValue.eValuetype>(out m_ValueType))
      return hresult.e_InvalidArg;

     if(!stream.ReadVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //--------------------------------------------------------------------------------------
   public override bool Equals(object obj)
    {
     if(obj == null)
      return false;

     // Delegates through an as-cast. Anything that is not a PropertyTrackValue becomes null and
     // compares unequal.
     return Equals(obj as PropertyTrackValue);
    }
   //--------------------------------------------------------------------------------------
   public virtual bool Equals(PropertyTrackValue other)
    {
     // The base compares type tags only; each subclass calls this and then compares its own
     // payload.
     if(other == null)
      return false;

     if(!this.m_ValueType.Equals(other.m_ValueType))
      return false;

     return true; 
    }
   //--------------------------------------------------------------------------------------
   public override int GetHashCode()
    { 
     return m_ValueType.GetHashCode();
    }
   #endregion Public Methods

   #region Static Methods
   //--------------------------------------------------------------------------------------
   public static PropertyTrackValue CreateInstance(Object propValue)
    {
     // Picks the subclass from the runtime type of propValue, testing Color, CameraPositionValue,
     // Matrix3d, RotationValue and bool in that order before trying a numeric conversion. When
     // nothing fits, including for null, it logs an error and returns null.
     if (propValue is System.Drawing.Color)
      return new PropertyTrackValue_Color((System.Drawing.Color)propValue);

     if (propValue is CameraPositionValue)
      return new PropertyTrackValue_CameraPos((CameraPositionValue)propValue);

     if(propValue is Pelvira.Geometry.Matrix3d)
      return new PropertyTrackValue_Matrix3d((Pelvira.Geometry.Matrix3d)propValue);
   
                    if(propValue is RotationValue)
     return new PropertyTrackValue_Rotation((RotationValue)propValue);

     // Tested before the numeric fallback, so a bool is always wrapped as PropertyTrackValue_Bool.
     if(propValue is Boolean)
      return new PropertyTrackValue_Bool((bool)propValue);

     double rValue = 0;
     // Last resort for other inputs: anything AnimationUtils.ConvertToDouble accepts becomes a
     // PropertyTrackValue_Double.
     if(AnimationUtils.ConvertToDouble(propValue, out rValue))
      return new PropertyTrackValue_Double(rValue);
            
     if(propValue == null)
      Logger.LogError("Can't create PropertyTrackValue: property value is null.");
     else
      Logger.LogError("Can't create PropertyTrackValue. Unknown property value type: {0}", propValue.GetType().ToString());

     return null;
    }
   //--------------------------------------------------------------------------------------
   public static hresult CreateInstance(PropertyTrackValue.eValuetype valueType, McStream stream, out PropertyTrackValue propTrackValue)
    {
     // Reads a value whose type tag the caller has already taken from the stream; the subclass
     // reader then consumes the value's base block again, tag included. Undef, and tags without a
     // case here such as TimeSpan and GroupObjectsHandle, return e_InvalidArg. propTrackValue is
     // assigned only after a reader succeeds, so it stays null on any failure.
     propTrackValue = null;
     if(PropertyTrackValue.eValuetype.Undef == valueType)
      return hresult.e_InvalidArg;

     if(PropertyTrackValue.eValuetype.Double == valueType)
      {
       PropertyTrackValue_Double doublePropValue;
       hresult hRes = PropertyTrackValue_Double.CreateInstance(stream, out doublePropValue);
       if(hRes.IsFailure())
        return hRes;

       propTrackValue = doublePropValue;
      }
     else
     if(PropertyTrackValue.eValuetype.Bool == valueType)
      {
       PropertyTrackValue_Bool boolPropValue;
       hresult hRes = PropertyTrackValue_Bool.CreateInstance(stream, out boolPropValue);
       if(hRes.IsFailure())
        return hRes;

       propTrackValue = boolPropValue;
      }
     else
     if(PropertyTrackValue.eValuetype.System_Drawing_Color == valueType)
      {
       PropertyTrackValue_Color colorPropValue;
       hresult hRes = PropertyTrackValue_Color.CreateInstance(stream, out colorPropValue);
       if(hRes.IsFailure())
        return hRes;

       propTrackValue = colorPropValue;
      }
     else
      if(PropertyTrackValue.eValuetype.CameraPosition == valueType)
       {
        PropertyTrackValue_CameraPos cameraPosPropValue;
        hresult hRes = PropertyTrackValue_CameraPos.CreateInstance(stream, out cameraPosPropValue);
        if(hRes.IsFailure())
         return hRes;

        propTrackValue = cameraPosPropValue;
       }
      else
        if (PropertyTrackValue.eValuetype.Matrix3d == valueType)
       {
        PropertyTrackValue_Matrix3d matrixPropValue;
        hresult hRes = PropertyTrackValue_Matrix3d.CreateInstance(stream, out matrixPropValue);
        if (hRes.IsFailure())
         return hRes;

        propTrackValue = matrixPropValue;
       }
      else
        if (PropertyTrackValue.eValuetype.Rotation == valueType)
      {
       PropertyTrackValue_Rotation rotationPropValue;
       hresult hRes = PropertyTrackValue_Rotation.CreateInstance(stream, out rotationPropValue);
       if (hRes.IsFailure())
        return hRes;

       propTrackValue = rotationPropValue;
      }
     else
      {
       Logger.LogError("PropertyTrack read from stream. Unknown property track value type: {0}", valueType.ToString());
       return hresult.e_InvalidArg;
      }
     return hresult.s_Ok;
    }
    #endregion Static Methods
   }
 //-----------------------------------------------------------------------------------------
 public class PropertyTrackValue_Bool : PropertyTrackValue
  {
   #region Constructors And Fields
   //-----------------------------------------------------------------------------------------
   private bool m_bValue = new Boolean();
   //-----------------------------------------------------------------------------------------
   public PropertyTrackValue_Bool(bool bPropValue) : this()
    {
     m_bValue = bPropValue;
    }
   //-----------------------------------------------------------------------------------------
   private PropertyTrackValue_Bool() : base(eValuetype.Bool) { }
    #endregion Constructors And Fields
   
   #region Properties
   //-----------------------------------------------------------------------------------------
   public bool Value
    { get { return m_bValue; } }
   //-----------------------------------------------------------------------------------------
   #endregion Properties

   #region Public Methods
   //-----------------------------------------------------------------------------------------
   public override object GetValue()
    {
     return m_bValue;
    }
   //-----------------------------------------------------------------------------------------
   public override PropertyTrackValue  Clone()
    {
     // Copies by serialising into a new stream, rewinding it and reading a new instance. The copy
     // has the same tag and flag and is a separate object.
     McStream stream = new McStream();
     if(this.write(stream) != hresult.s_Ok)
      return null;

     stream.SeekStart();
     PropertyTrackValue_Bool propValue;
     if(CreateInstance(stream, out propValue) == hresult.s_Ok)
      return propValue;

     return null;
    }
   //-----------------------------------------------------------------------------------------
   public override hresult write(McStream stream)
    {
     // The base block (version and tag) goes first. The flag follows in this class's own version
     // 1.0 block, which read expects in the same order.
     hresult hRes = base.write(stream);
     if(hRes.IsFailure())
      return hRes;

     if(stream == null)
      return hresult.e_InvalidArg;

     if(!stream.PutVersion((short)1, (short)0))
      return hresult.e_InvalidArg;

     if(!stream.PutBool(m_bValue))
      return hresult.e_InvalidArg;

     if(!stream.WriteVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //-----------------------------------------------------------------------------------------
   protected override hresult read(McStream stream)
    {
     // Cleared to false before reading, so a failed read leaves the default.
     m_bValue = new bool();

     hresult hRes = base.read(stream);
     if(hRes.IsFailure())
      return hRes;

     if(stream == null)
      return hresult.e_InvalidArg;

            short wMajorVersion = 0, wMinorVersion = 0;

     if(!stream.ReadVersionBlockStart(out wMajorVersion, out wMinorVersion))
      return hresult.e_InvalidArg;

            if (wMajorVersion != 1)
      return hresult.e_UnsupportedVersion;

     if(!stream.GetBool(out m_bValue))
      return hresult.e_InvalidArg;

     if(!stream.ReadVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //-----------------------------------------------------------------------------------------
   public override bool Equals(PropertyTrackValue other)
    {
     if(other == null)
      return false;

     // Equal only to another PropertyTrackValue_Bool with the same tag and the same flag.
     PropertyTrackValue_Bool proValue = other as PropertyTrackValue_Bool;

     if(proValue == null)
      return false;

     if(!base.Equals(other))
      return false;

     if(m_bValue != proValue.m_bValue)
      return false;

     return true; 
    }
   //-----------------------------------------------------------------------------------------
   public override int GetHashCode()
    {
     return base.GetHashCode() + m_bValue.GetHashCode();
    }
    #endregion Public Methods

    #region Static Methods
   //-----------------------------------------------------------------------------------------
   public static hresult CreateInstance(McStream stream, out PropertyTrackValue_Bool boolPropValue)
    {
     // Reads both blocks that write produced. boolPropValue is already set when read fails, so the
     // result code, not the out value, tells whether the data is complete.
     boolPropValue = null;

     if(stream == null)
      return hresult.e_InvalidArg;

     boolPropValue = new PropertyTrackValue_Bool();
     hresult hRes = boolPropValue.read(stream);

     if(hRes.IsFailure())
      return hRes;

     return hresult.s_Ok; 
    }
    #endregion Static Methods
  }
 //-----------------------------------------------------------------------------------------
 public class PropertyTrackValue_Double : PropertyTrackValue
  {
   #region Constructors And Fields
   //-----------------------------------------------------------------------------------------
   private double m_rValue = new double();
   //-----------------------------------------------------------------------------------------
   public PropertyTrackValue_Double(double rPropValue) : this()
    {
     m_rValue = rPropValue;
    }
   //-----------------------------------------------------------------------------------------
   private PropertyTrackValue_Double() : base(eValuetype.Double) { }
    #endregion Constructors And Fields
   
   #region Properties
   //-----------------------------------------------------------------------------------------
   public double Value
    { get { return m_rValue; } }
   //-----------------------------------------------------------------------------------------
   #endregion Properties

   #region Public Methods
   //-----------------------------------------------------------------------------------------
   public override object GetValue()
    {
     return m_rValue;
    }
   //-----------------------------------------------------------------------------------------
   public override PropertyTrackValue  Clone()
    {
     // Same write-and-read copy as the other subclasses; PutDouble and GetDouble carry the number
     // across.
     McStream stream = new McStream();
     if(this.write(stream) != hresult.s_Ok)
      return null;

     stream.SeekStart();
     PropertyTrackValue_Double propValue;
     if(CreateInstance(stream, out propValue) == hresult.s_Ok)
      return propValue;

     return null;
    }
   //-----------------------------------------------------------------------------------------
   public override hresult write(McStream stream)
    {
     // Base block first, then the double in its own version 1.0 block.
     hresult hRes = base.write(stream);
     if(hRes.IsFailure())
      return hRes;

     if(stream == null)
      return hresult.e_InvalidArg;

     if(!stream.PutVersion((short)1, (short)0))
      return hresult.e_InvalidArg;

     if(!stream.PutDouble(m_rValue))
      return hresult.e_InvalidArg;

     if(!stream.WriteVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //-----------------------------------------------------------------------------------------
   protected override hresult read(McStream stream)
    {
     m_rValue = new double();

     hresult hRes = base.read(stream);
     if(hRes.IsFailure())
      return hRes;

     if(stream == null)
      return hresult.e_InvalidArg;

            short wMajorVersion = 0, wMinorVersion = 0;

     if(!stream.ReadVersionBlockStart(out wMajorVersion, out wMinorVersion))
      return hresult.e_InvalidArg;

            if (wMajorVersion != 1)
      return hresult.e_UnsupportedVersion;

     if(!stream.GetDouble(out m_rValue))
      return hresult.e_InvalidArg;

     if(!stream.ReadVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //-----------------------------------------------------------------------------------------
   public override bool Equals(PropertyTrackValue other)
    {
     if(other == null)
      return false;

     PropertyTrackValue_Double proValue = other as PropertyTrackValue_Double;

     if(proValue == null)
      return false;

     if(!base.Equals(other))
      return false;

     // Two doubles count as equal when FNE against the 3D point tolerance says they are not
     // different. Calculate_Double in PropertyTrack uses the same tolerance to skip blending.
     if(Util.FNE(m_rValue, proValue.m_rValue, Pelvira.Mc3D.Service.Tol3d.EqualPoint))
      return false;

     return true; 
    }
   //-----------------------------------------------------------------------------------------
   public override int GetHashCode()
    {
     return base.GetHashCode() + m_rValue.GetHashCode();
    }
    #endregion Public Methods

    #region Static Methods
   //-----------------------------------------------------------------------------------------
   public static hresult CreateInstance(McStream stream, out PropertyTrackValue_Double doublePropValue)
    {
     // doublePropValue is set before read runs, so callers rely on the result code rather than a
     // null check.
     doublePropValue = null;

     if(stream == null)
      return hresult.e_InvalidArg;

     doublePropValue = new PropertyTrackValue_Double();
     hresult hRes = doublePropValue.read(stream);

     if(hRes.IsFailure())
      return hRes;

     return hresult.s_Ok; 
    }
    #endregion Static Methods
  }
 //-----------------------------------------------------------------------------------------
 public class PropertyTrackValue_Color : PropertyTrackValue
  {
   #region Constructors And Fields
   //-----------------------------------------------------------------------------------------
   private Color m_Color = Color.Black;
   //-----------------------------------------------------------------------------------------
   public PropertyTrackValue_Color(Color color) : this()
    {
     m_Color = color;
    }
   //-----------------------------------------------------------------------------------------
   private PropertyTrackValue_Color() : base(eValuetype.System_Drawing_Color) { }
    #endregion Constructors And Fields
   
   #region Properties
   //-----------------------------------------------------------------------------------------
   public Color Value
    { get { return m_Color; } }
   //-----------------------------------------------------------------------------------------
   #endregion Properties

   #region Public Methods
   //-----------------------------------------------------------------------------------------
   public override object GetValue()
    {
     return m_Color;
    }
   //-----------------------------------------------------------------------------------------
   public override PropertyTrackValue  Clone()
    {
     // Write-and-read copy. The colour survives as its ARGB integer, so a named colour is copied
     // as a plain ARGB colour.
     McStream stream = new McStream();
     if(this.write(stream) != hresult.s_Ok)
      return null;

     stream.SeekStart();
     PropertyTrackValue_Color propValue;
     if(CreateInstance(stream, out propValue) == hresult.s_Ok)
      return propValue;

     return null;
    }
   //-----------------------------------------------------------------------------------------
   public override hresult write(McStream stream)
    {
     hresult hRes = base.write(stream);
     if(hRes.IsFailure())
      return hRes;

     if(stream == null)
      return hresult.e_InvalidArg;

     if(!stream.PutVersion((short)1, (short)0))
      return hresult.e_InvalidArg;

     // The colour is stored as one 32-bit ARGB integer from ToArgb, alpha included.
     if(!stream.PutInt(m_Color.ToArgb()))
      return hresult.e_InvalidArg;

     if(!stream.WriteVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //-----------------------------------------------------------------------------------------
   protected override hresult read(McStream stream)
    {
     // Reset to black before reading, so a failed read leaves black.
     m_Color = Color.Black;

     hresult hRes = base.read(stream);
     if(hRes.IsFailure())
      return hRes;

     if(stream == null)
      return hresult.e_InvalidArg;

            short wMajorVersion = 0, wMinorVersion = 0;

     if(!stream.ReadVersionBlockStart(out wMajorVersion, out wMinorVersion))
      return hresult.e_InvalidArg;

            if (wMajorVersion != 1)
      return hresult.e_UnsupportedVersion;

     int nColorARGB = new int();
     if(!stream.GetInt(out nColorARGB))
      return hresult.e_InvalidArg;
     // FromArgb rebuilds the colour from the packed integer, giving an unnamed colour with the
     // same channels.
     m_Color = Color.FromArgb(nColorARGB);

     if(!stream.ReadVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //-----------------------------------------------------------------------------------------
   public override bool Equals(PropertyTrackValue other)
    {
     if(other == null)
      return false;

     PropertyTrackValue_Color proValue = other as PropertyTrackValue_Color;

     if(proValue == null)
      return false;

     if(!base.Equals(other))
      return false;

     // Color.Equals compares the named or known-colour state as well as the ARGB value.
     if(!m_Color.Equals(proValue.m_Color))
      return false;

     return true; 
    }
   //-----------------------------------------------------------------------------------------
   public override int GetHashCode()
    {
     return base.GetHashCode() + m_Color.GetHashCode();
    }
    #endregion Public Methods

    #region Static Methods
   //-----------------------------------------------------------------------------------------
   public static hresult CreateInstance(McStream stream, out PropertyTrackValue_Color colorPropValue)
    {
     // colorPropValue is set before read runs, so the result code tells whether it is complete.
     colorPropValue = null;

     if(stream == null)
      return hresult.e_InvalidArg;

     colorPropValue = new PropertyTrackValue_Color();
     hresult hRes = colorPropValue.read(stream);

     if(hRes.IsFailure())
      return hRes;

     return hresult.s_Ok; 
    }
    #endregion Static Methods
  }
 //-----------------------------------------------------------------------------------------
 public class PropertyTrackValue_CameraPos : PropertyTrackValue
  {
   #region Constructors And Fields
   //-----------------------------------------------------------------------------------------
   private CameraPositionValue m_CameraPostion = new CameraPositionValue();
   //-----------------------------------------------------------------------------------------
   public PropertyTrackValue_CameraPos(CameraPositionValue cameraPosition) : this() 
    {
     m_CameraPostion = cameraPosition;
    }
    //-----------------------------------------------------------------------------------------
    private PropertyTrackValue_CameraPos() : base(eValuetype.CameraPosition) { }
    #endregion Constructors And Fields

   #region Properties
    //-----------------------------------------------------------------------------------------
    public CameraPositionValue CameraPostion
    { get { return m_CameraPostion; } }
   //-----------------------------------------------------------------------------------------
   #endregion Properties

   #region Public Methods
   //-----------------------------------------------------------------------------------------
   public override object GetValue()
    {
     return m_CameraPostion;
    }
   //-----------------------------------------------------------------------------------------
   public override PropertyTrackValue  Clone()
    {
     // Write-and-read copy; read builds a new CameraPositionValue from the five stored fields.
     McStream stream = new McStream();
     if(this.write(stream) != hresult.s_Ok)
      return null;

     stream.SeekStart();
     PropertyTrackValue_CameraPos propValue;
     if(CreateInstance(stream, out propValue) == hresult.s_Ok)
      return propValue;

     return null;
    }
   //-----------------------------------------------------------------------------------------
   public override hresult write(McStream stream)
    {
     // A null camera position is rejected before the base block is written, so nothing reaches the
     // stream in that case.
     if(m_CameraPostion == null)
      return hresult.e_InvalidArg;

     hresult hRes = base.write(stream);
     if(hRes.IsFailure())
      return hRes;

     if(stream == null)
      return hresult.e_InvalidArg;

     if(!stream.PutVersion((short)1, (short)0))
      return hresult.e_InvalidArg;

     // Camera block layout: eye point, target point, up vector, perspective flag, then the
     // scale-or-angle number. read takes them in the same order.
     if(!stream.PutPoint(m_CameraPostion.EyePoint))
      return hresult.e_InvalidArg;

     if(!stream.PutPoint(m_CameraPostion.TargetPoint))
      return hresult.e_InvalidArg;

     if(!stream.PutVector(m_CameraPostion.UpDirection))
      return hresult.e_InvalidArg;

     if(!stream.PutBool(m_CameraPostion.Perspective))
      return hresult.e_InvalidArg;

     if(!stream.PutDouble(m_CameraPostion.ScaleOrAngle))
      return hresult.e_InvalidArg;

     if(!stream.WriteVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //-----------------------------------------------------------------------------------------
   protected override hresult read(McStream stream)
    {
     // Local values collect the fields so the camera position is replaced only after all five have
     // been read.
     Pelvira.Geometry.Point3d eyePoint = new Pelvira.Geometry.Point3d(0, 0, 0);
     Pelvira.Geometry.Point3d targetPoint = new Pelvira.Geometry.Point3d(0, 0, 0);
     Pelvira.Geometry.Vector3d upDirection = new Pelvira.Geometry.Vector3d(0, 0, 0);
     bool bPerspective = false;
     double rScaleOrAngle = 0;

     hresult hRes = base.read(stream);
     if(hRes.IsFailure())
      return hRes;

     if(stream == null)
      return hresult.e_InvalidArg;

            short wMajorVersion = 0, wMinorVersion = 0;

     if(!stream.ReadVersionBlockStart(out wMajorVersion, out wMinorVersion))
      return hresult.e_InvalidArg;

            if (wMajorVersion != 1)
      return hresult.e_UnsupportedVersion;

     if(!stream.GetPoint(out eyePoint))
      return hresult.e_InvalidArg;

     if(!stream.GetPoint(out targetPoint))
      return hresult.e_InvalidArg;

     if(!stream.GetVector(out upDirection))
      return hresult.e_InvalidArg;

     if(!stream.GetBool(out bPerspective))
      return hresult.e_InvalidArg;

     if(!stream.GetDouble(out rScaleOrAngle))
      return hresult.e_InvalidArg;

            m_CameraPostion = new CameraPositionValue(eyePoint, targetPoint, upDirection, bPerspective, rScaleOrAngle);

     if(!stream.ReadVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //-----------------------------------------------------------------------------------------
   public override bool Equals(PropertyTrackValue other)
    {
     if(other == null)
      return false;

     PropertyTrackValue_CameraPos proValue = other as PropertyTrackValue_CameraPos;

     if(proValue == null)
      return false;

     if(!base.Equals(other))
      return false;

     // Payload equality is whatever CameraPositionValue.Equals defines.
     if(!m_CameraPostion.Equals(proValue.m_CameraPostion))
      return false;

     return true; 
    }
   //-----------------------------------------------------------------------------------------
   public override int GetHashCode()
    {
     return base.GetHashCode() + m_CameraPostion.GetHashCode();
    }
    #endregion Public Methods

    #region Static Methods
   //-----------------------------------------------------------------------------------------
   public static hresult CreateInstance(McStream stream, out PropertyTrackValue_CameraPos cameraPosPropValue)
    {
     cameraPosPropValue = null;

     if(stream == null)
      return hresult.e_InvalidArg;

     // The parameterless constructor keeps the default camera position until read replaces it.
     cameraPosPropValue = new PropertyTrackValue_CameraPos();
     hresult hRes = cameraPosPropValue.read(stream);

     if(hRes.IsFailure())
      return hRes;

     return hresult.s_Ok; 
    }
    #endregion Static Methods
  }
 //-----------------------------------------------------------------------------------------
 public class PropertyTrackValue_TimeSpan : PropertyTrackValue
  {
   #region Constructors And Fields
   //-----------------------------------------------------------------------------------------
   private TimeSpan m_TimeSpan = TimeSpan.Zero;
   //-----------------------------------------------------------------------------------------
   public PropertyTrackValue_TimeSpan(TimeSpan timeSpan) : this()
    {
     m_TimeSpan = timeSpan;
    }
   //-----------------------------------------------------------------------------------------
   private PropertyTrackValue_TimeSpan() : base(eValuetype.TimeSpan) { }
    #endregion Constructors And Fields
   
   #region Properties
   //-----------------------------------------------------------------------------------------
   public TimeSpan Value
    { get { return m_TimeSpan; } }
   //-----------------------------------------------------------------------------------------
   #endregion Properties

   #region Public Methods
   //-----------------------------------------------------------------------------------------
   public override object GetValue()
    {
     return m_TimeSpan;
    }
   //-----------------------------------------------------------------------------------------
   public override PropertyTrackValue  Clone()
    {
     // Write-and-read copy through PutTimeSpan and GetTimeSpan.
     McStream stream = new McStream();
     if(this.write(stream) != hresult.s_Ok)
      return null;

     stream.SeekStart();
     PropertyTrackValue_TimeSpan propValue;
     if(CreateInstance(stream, out propValue) == hresult.s_Ok)
      return propValue;

     return null;
    }
   //-----------------------------------------------------------------------------------------
   public override hresult write(McStream stream)
    {
     hresult hRes = base.write(stream);
     if(hRes.IsFailure())
      return hRes;

     if(stream == null)
      return hresult.e_InvalidArg;

     if(!stream.PutVersion((short)1, (short)0))
      return hresult.e_InvalidArg;

     // The span uses the same stream calls that PropertyTrack uses for keyframe times.
     if(!stream.PutTimeSpan(m_TimeSpan))
      return hresult.e_InvalidArg;

     if(!stream.WriteVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //-----------------------------------------------------------------------------------------
   protected override hresult read(McStream stream)
    {
     // Reset to zero before reading, so a failed read leaves a zero span.
     m_TimeSpan = TimeSpan.Zero;

     hresult hRes = base.read(stream);
     if(hRes.IsFailure())
      return hRes;

     if(stream == null)
      return hresult.e_InvalidArg;

            short wMajorVersion = 0, wMinorVersion = 0;

     if(!stream.ReadVersionBlockStart(out wMajorVersion, out wMinorVersion))
      return hresult.e_InvalidArg;

            if (wMajorVersion != 1)
      return hresult.e_UnsupportedVersion;

     if(!stream.GetTimeSpan(out m_TimeSpan))
      return hresult.e_InvalidArg;

     if(!stream.ReadVersionBlockEnd())
      return hresult.e_InvalidArg;

     return hresult.s_Ok;
    }
   //-----------------------------------------------------------------------------------------
   public override bool Equals(PropertyTrackValue other)
    {
     if(other == null)
      return false;

     PropertyTrackValue_TimeSpan proValue = other as PropertyTrackValue_TimeSpan;

     if(proValue == null)
      return false;

     if(!base.Equals(other))
      return false;

     // Exact comparison, without the tolerance used for doubles.
     if(!m_TimeSpan.Equals(proValue.m_TimeSpan))
      return false;

     return true; 
    }
   //-----------------------------------------------------------------------------------------
   public override int GetHashCode()
    {
     return base.GetHashCode() + m_TimeSpan.GetHashCode();
    }
    #endregion Public Methods

    #region Static Methods
   //-----------------------------------------------------------------------------------------
   public static hresult CreateInstance(McStream stream, out PropertyTrackValue_TimeSpan timeSpanPropValue)
    {
     // timeSpanPropValue is set before read runs, so callers rely on the result code, not on a
     // null check.
     timeSpanPropValue = null;

     if(stream == null)
      return hresult.e_InvalidArg;

     timeSpanPropValue = new PropertyTrackValue_TimeSpan();
     hresult hRes = timeSpanPropValue.read(stream);

     if(hRes.IsFailure())
      return hRes;

     return hresult.s_Ok; 
    }
    #endregion Static Methods
  }
}
