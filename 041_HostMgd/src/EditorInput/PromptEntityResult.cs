using System;
using System.Globalization;
using System.Runtime.InteropServices;
using HostMgd.ApplicationServices;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using HostMgd.EditorInput;
using Teigha.Runtime;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Represents the result of a user input action.
  /// </summary>

  public partial class PromptEntityResult : PromptResult
  {
    #region Member Fields

    private ObjectId m_ObjectId;

    /// <summary>
    /// Point3d
    /// </summary>

    private Point3d m_PickedPoint;

    #endregion

    #region Overrides

    /// <summary>
    /// Returns a string that represents this result, formatted with the given provider.
    /// </summary>
    /// <param name="provider">The format provider.</param>
    /// <returns>The base result, the object id and the picked point.</returns>

    public override string? ToString(IFormatProvider? provider)
    {
      // The object id is wrapped in its own parentheses, giving a layout such as
      // (base,(id),point).
      string result = string.Format("({0},({1}),{2})",
                                    base.ToString(provider),
                                    m_ObjectId.ToString(provider),
                                    m_PickedPoint.ToString(provider));
      return result;
    }

    /// <summary>
    /// Returns a string that represents this result.
    /// </summary>
    /// <returns>
    /// The base result, the object id and the picked point.
    /// </returns>

    public override string? ToString() => string.Format("({0},({1}),{2})", base.ToString(),
      m_ObjectId.ToString(), m_PickedPoint.ToString(CultureInfo.InvariantCulture));

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the id of the selected object.
    /// </summary>

    public ObjectId ObjectId
    {
      get { return m_ObjectId; }
    }

    /// <summary>
    /// The id and point setters are separate, so a result can briefly hold one without the other.
    /// </summary>
    internal void setObjectId(ObjectId objectId)
    {
      m_ObjectId = objectId;
    }

    /// <summary>
    /// Gets the picked point.
    /// </summary>

    public Point3d PickedPoint
    {
      get { return m_PickedPoint; }
    }

    internal void setPickedPoint(Point3d pickedPoint)
    {
      m_PickedPoint = pickedPoint;
    }

    #endregion
  }

  /// <summary>
  /// Represents the result of a nested entity selection.
  /// </summary>

  public class PromptNestedEntityResult : PromptEntityResult
  {
    private Matrix3d m_matrix;
    private ObjectId[] m_containers;

    /// <summary>
    /// The matrix maps the picked entity out of its containers; the array is kept by reference, not
    /// copied.
    /// </summary>
    internal PromptNestedEntityResult(PromptStatus status, string result, ObjectId value, Point3d pickPoint, Matrix3d matrix, ObjectId[] containers)
      : base(status, result, value, pickPoint)
    {
      m_matrix = matrix;
      m_containers = containers;
    }

    public Matrix3d Transform
    {
      get { return m_matrix; }
    }

    /// <summary>
    /// Returns the stored array itself, so callers editing it change this result.
    /// </summary>
    public ObjectId[]? GetContainers()
    {
      return m_containers;
    }

    /// <summary>
    /// Returns a string that represents this result, formatted with the given provider.
    /// </summary>
    /// <param name="provider">
    /// The format provider.
    /// </param>
    /// <returns>
    /// The base result, the transform and the type of the containers.
    /// </returns>

    public override string? ToString(IFormatProvider? provider)
    {
      // GetType on a null array throws, so a null containers argument makes ToString fail.
      ObjectId[] containers = m_containers;
      string result = string.Format("({0},{1},{2})",
                                    base.ToString(provider),
                                    m_matrix.ToString(provider),
                                    containers.GetType());
      return result;
    }

    /// <summary>
    /// Returns a string that represents this result.
    /// </summary>
    /// <returns>The base result, the transform and the type of the containers.</returns>

    public override string? ToString()
    {
      ObjectId[] containers = m_containers;
      string result = string.Format("({0},{1},{2})",
                                    base.ToString(),
                                    m_matrix.ToString(CultureInfo.InvariantCulture),
                                    containers.GetType());
      return result;
    }
  }

  /// <summary>
  /// Represents the result of a file name prompt.
  /// </summary>

  public class PromptFileNameResult : PromptResult
  {
    #region Member Fields

    private bool m_ReadOnly;

    #endregion

    #region Overrides

    /// <summary>
    /// Returns a string that represents this result, formatted with the given provider.
    /// </summary>
    /// <param name="provider">
    /// The format provider.
    /// </param>
    /// <returns>
    /// The base result and the read-only flag.
    /// </returns>

    public override string? ToString(IFormatProvider? provider)
    {
      // Bool.ToString ignores the provider and always gives True or False.
      bool readOnly = m_ReadOnly;
      string result = string.Format("({0},{1})",
                                    base.ToString(provider),
                                    readOnly.ToString(provider));
      return result;
    }

    /// <summary>
    /// Returns a string that represents this result.
    /// </summary>
    /// <returns>
    /// The base result and the read-only flag.
    /// </returns>

    public override string? ToString() => string.Format("({0},{1})",
      base.ToString(), m_ReadOnly);

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets whether the file is to be opened read-only.
    /// </summary>

    public bool ReadOnly
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return m_ReadOnly; }
    }
    #endregion

    #region Internal Miscellaneous

    internal void setReadOnly([MarshalAs(UnmanagedType.U1)] bool readOnly)
    {
      m_ReadOnly = readOnly;
    }

    #endregion
  }
}
