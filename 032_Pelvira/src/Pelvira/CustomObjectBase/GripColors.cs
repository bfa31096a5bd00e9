using Pelvira.CustomObjectBase.Serialization;
using System.Drawing;

using Pelvira.DatabaseServices;
using Pelvira.Runtime;

namespace Pelvira.CustomObjectBase
{
  /// <summary>
  /// Standart library for commonly- and uniformly-produced grips.
  /// </summary>
  ///
  public class GripColors 
  {
    /// <summary>
    /// Private constructor: the class only holds static colors.
    /// </summary>
    private GripColors() { }
    /// <summary>
    /// Default color.
    /// </summary>
    ///
    public static System.Drawing.Color Default = global::Module1.ColorFromArgbUInt(0xFC000000u);
    /// <summary>
    /// Color to use when the grip represents a base point (for example, for rotation).
    /// </summary>
    ///
    public static System.Drawing.Color Base = global::Module1.ColorFromArgbUInt(0x00FFBE00u);
    /// <summary>
    /// Color to use when the grip represents operations of adding new graphic elements.
    /// </summary>
    ///
    public static System.Drawing.Color Add = global::Module1.ColorFromArgbUInt(0x00FFBE00u);
    /// <summary>
    /// Color to use when the grip deletes elements.
    /// </summary>
    ///
    public static System.Drawing.Color Delete = global::Module1.ColorFromArgbUInt(0x000000FFu);
    /// <summary>
    /// Color to use with cloned objects
    /// </summary>
    ///
    public static System.Drawing.Color Clone = global::Module1.ColorFromArgbUInt(0x00AFBF00u);
  }
}
