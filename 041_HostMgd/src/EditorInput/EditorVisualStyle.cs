using System;
using System.Runtime.InteropServices;
using HostMgd.ApplicationServices;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Provides the visual style state of the editor.
  /// </summary>

  public sealed class EditorVisualStyle
  {
    /// <summary>
    /// Makes the current viewport visual style a 2d type.
    /// This implementation performs no action.
    /// </summary>

    public static void setCvpVS2d()
    {
    }

    /// <summary>
    /// Determines whether the setting is for 2D visual style.
    /// </summary>
    /// <value>
    /// A <see cref="System.Boolean"/> value:
    /// <para>
    /// <see langword="true"/> - the setting is for 2D visual style;
    /// </para>
    /// <para>
    /// <see langword="false"/> - the setting is for 3D visual style.
    /// </para>
    /// </value>

    public static bool IsVS2dType
    {
      // Always true, so callers never take the 3D branch.
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // Fixed at true, the opposite of IsVS3dType, so exactly one of the two is true.
        return true;
      }
    }

    /// <summary>
    /// Determines whether the setting is for 3D visual style.
    /// </summary>
    /// <value>
    /// A <see cref="System.Boolean"/> value:
    /// <para>
    /// <see langword="true"/> - the setting is for 3D visual style;
    /// </para>
    /// <para>
    /// <see langword="false"/> - the setting is for 2D visual style.
    /// </para>
    /// </value>

    public static bool IsVS3dType
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // Always false, consistent with IsVS2dType being always true.
        return false;
      }
    }
  }
}
