// Stand-in for Teigha .NET colours (Teigha.Colors), result buffers (ResultBuffer/TypedValue) and the
// drawable base (Teigha.GraphicsInterface.Drawable), in managed code.
using System;
using System.Collections;
using System.Collections.Generic;
using Teigha.Runtime;

namespace Teigha.Colors
{
  public enum ColorMethod : byte { ByLayer = 0xC0, ByBlock = 0xC1, ByColor = 0xC2, ByAci = 0xC3, ByPen = 0xC4, Foreground = 0xC5, LayerOff = 0xC6, LayerFrozen = 0xC7, None = 0xC8 }

  public partial struct EntityColor
  {
    public EntityColor(ColorMethod method, short index) { ColorMethod = method; ColorIndex = index; }
    public ColorMethod ColorMethod { get; }
    public short ColorIndex { get; }
  }

  /// <summary>A colour by layer, by block, by ACI index (1-255) or by true RGB value.</summary>
  [Serializable]
  public sealed partial class Color
  {
    ColorMethod m_method;
    short m_index;
    byte m_r, m_g, m_b;

    public Color() { m_method = ColorMethod.ByLayer; m_index = 256; }
    public string ToString(IFormatProvider provider) => ColorName;
    public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex)
    {
      var c = new Color { m_method = colorMethod, m_index = colorIndex };
      if (colorMethod == ColorMethod.ByLayer) c.m_index = 256;
      else if (colorMethod == ColorMethod.ByBlock) c.m_index = 0;
      else if (colorMethod == ColorMethod.ByAci && (colorIndex == 256 || colorIndex == 0)) c.m_method = colorIndex == 256 ? ColorMethod.ByLayer : ColorMethod.ByBlock;
      return c;
    }
    public static Color FromRgb(byte red, byte green, byte blue) => new Color { m_method = ColorMethod.ByColor, m_r = red, m_g = green, m_b = blue, m_index = 7 };
    public static Color FromColor(System.Drawing.Color value) => FromRgb(value.R, value.G, value.B);

    public ColorMethod ColorMethod => m_method;
    public short ColorIndex => m_index;
    public bool IsByLayer => m_method == ColorMethod.ByLayer;
    public bool IsByBlock => m_method == ColorMethod.ByBlock;
    public bool IsByAci => m_method == ColorMethod.ByAci;
    public bool IsByColor => m_method == ColorMethod.ByColor;
    public bool IsNone => m_method == ColorMethod.None;
    public EntityColor EntityColor => new EntityColor(m_method, m_index);
    public byte Red => ColorValue.R;
    public byte Green => ColorValue.G;
    public byte Blue => ColorValue.B;
    public string ColorName => IsByLayer ? "ByLayer" : IsByBlock ? "ByBlock" : IsByAci ? m_index.ToString() : IsByColor ? $"{m_r},{m_g},{m_b}" : "";
    public string BookName => "";
    public string ColorNameForDisplay => ColorName;

    /// <summary>RGB of the colour; ACI indices map through the standard index palette.</summary>
    public System.Drawing.Color ColorValue => m_method == ColorMethod.ByColor ? System.Drawing.Color.FromArgb(m_r, m_g, m_b) : AciToRgb(m_index);

    static System.Drawing.Color AciToRgb(int i)
    {
      int[] basic = { 0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
      if (i >= 0 && i < 10) return System.Drawing.Color.FromArgb(basic[i] | unchecked((int)0xFF000000));
      if (i >= 250 && i <= 255) { int g = 51 + (i - 250) * 41; return System.Drawing.Color.FromArgb(g, g, g); }
      if (i < 10 || i > 255) return System.Drawing.Color.White;
      // 10..249: hue in 24 steps of 15 degrees; odd indices are half-saturated; value drops in five steps.
      double h = (i / 10 - 1) * 15.0, v = new[] { 1.0, 0.65, 0.5, 0.3, 0.15 }[(i % 10) / 2], s = i % 2 == 1 ? 0.5 : 1.0;
      double c = v * s, x = c * (1 - Math.Abs(h / 60 % 2 - 1)), m = v - c;
      double r = 0, gg = 0, b = 0;
      switch ((int)(h / 60)) { case 0: r = c; gg = x; break; case 1: r = x; gg = c; break; case 2: gg = c; b = x; break; case 3: gg = x; b = c; break; case 4: r = x; b = c; break; default: r = c; b = x; break; }
      return System.Drawing.Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((gg + m) * 255), (int)Math.Round((b + m) * 255));
    }

    public override bool Equals(object o) => o is Color c && c.m_method == m_method && c.m_index == m_index && (m_method != ColorMethod.ByColor || (c.m_r == m_r && c.m_g == m_g && c.m_b == m_b));
    public override int GetHashCode() => ((int)m_method << 24) ^ m_index ^ (m_r << 16 | m_g << 8 | m_b);
    public static bool operator ==(Color a, Color b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
    public static bool operator !=(Color a, Color b) => !(a == b);
    public override string ToString() => ColorName;
  }
}

namespace Teigha.GraphicsInterface
{
  public abstract partial class Drawable : RXObject
  {
    protected internal Drawable(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    protected Drawable() { }
  }
}

namespace Teigha.DatabaseServices
{
  public enum DxfCode : short
  {
    Invalid = -9999, Start = 0, Text = 1, XRefPath = 1, Handle = 5, LinetypeName = 6, TextStyleName = 7, LayerName = 8,
    Color = 62, Int16 = 70, Real = 40, ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001,
    ExtendedDataControlString = 1002, ExtendedDataLayerName = 1003, ExtendedDataHandle = 1005, ExtendedDataXCoordinate = 1010,
    ExtendedDataReal = 1040, ExtendedDataInteger16 = 1070, ExtendedDataInteger32 = 1071,
  }

  public partial struct TypedValue
  {
    public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
    public TypedValue(int typeCode) : this(typeCode, null) { }
    public short TypeCode { get; }
    public object Value { get; }
    public override string ToString() => $"({TypeCode},{Value})";
  }

  public sealed partial class ResultBuffer : DisposableWrapper, IEnumerable
  {
    readonly List<TypedValue> m_values = new List<TypedValue>();
    /// <summary>
    /// Values live in a managed list. The pointer from NewPointer carries none of them.
    /// </summary>
    public ResultBuffer() : base(RXObject.NewPointer(), true) { }
    public ResultBuffer(params TypedValue[] values) : this() { m_values.AddRange(values); }
    /// <summary>
    /// A buffer wrapped around an existing pointer starts empty in this stub, unlike Teigha, which
    /// reads the values of the native buffer.
    /// </summary>
    internal ResultBuffer(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    /// <summary>
    /// Frees nothing here, unlike Teigha, which releases the native buffer.
    /// </summary>
    protected override void DeleteUnmanagedObject() { }
    public void Add(TypedValue value) => m_values.Add(value);
    public void Add(object value) => m_values.Add((TypedValue)value);
    public TypedValue[] AsArray() => m_values.ToArray();
    public IEnumerator GetEnumerator() => m_values.GetEnumerator();
  }
}
