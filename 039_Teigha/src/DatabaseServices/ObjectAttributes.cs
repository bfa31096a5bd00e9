using System;

namespace Teigha.DatabaseServices
{
  using Teigha.Runtime;
#pragma warning disable 1591
  //
  // ObjectType attribute
  //

  /// <summary>
  /// Attribute for marking property/field/return value/parameter type.
  /// Specify the actual object type to prevent cloning underlying object. 
  /// </summary>
  [AttributeUsage(AttributeTargets.Property
        |   AttributeTargets.Field
        |   AttributeTargets.Parameter
        |   AttributeTargets.ReturnValue,
    AllowMultiple = false, Inherited = true)]
  public sealed class ObjectTypeAttribute: Attribute
  {
    /// <summary>
    /// The type named here lets the wrapper be exposed as that type, so the underlying object is
    /// not cloned.
    /// </summary>
    private Type m_type;

    /// <summary>
    /// Constructor for ObjectType attribute.
    /// </summary>
    /// <param name="type">The actual object type</param>
    public ObjectTypeAttribute(Type type)
    {
      m_type = type;
    }

    /// <summary>
    /// The actual object type.
    /// </summary>
    public Type ObjectType { get { return m_type; } }
  }

  //
  // OpenMode attribute
  //

  /// <summary>
  /// Attribute for specifying open mode for method.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
  public sealed class OpenModeAttribute : Attribute
  {
    /// <summary>
    /// Open mode applied to the method this attribute is placed on.
    /// </summary>
    private OpenMode m_mode;

    /// <summary>
    /// Constructor for OpenMode attribute.
    /// </summary>
    /// <param name="mode"><see cref="Teigha.DatabaseServices.OpenMode"/></param>
    public OpenModeAttribute(OpenMode mode)
    {
      m_mode = mode;
    }

    /// <summary>
    /// Open mode <see cref="Teigha.DatabaseServices.OpenMode"/>
    /// </summary>
    public OpenMode OpenMode { get { return m_mode; } }
  }
#pragma warning restore 1591
}
