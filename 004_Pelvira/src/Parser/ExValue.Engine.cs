using Pelvira.Geometry;

namespace Pelvira.Parser
{
  /// <summary>
  /// The value McParser's managed engine hands to and takes from custom functions (number, string,
  /// point or vector), kept beside the native value that the first commit wraps.
  /// </summary>
  public partial class ExValue
  {
    internal object m_value;

    public ExValue(object value)
    {
      m_value = value;
    }

    public ExValue(ExValue val)
    {
      m_value = val?.m_value;
    }

    public double AsNumber => m_value is double d ? d : 0.0;

    public unsafe Vector3d AsVector => m_value is Vector3d v ? v : new Vector3d((McGeVector3d*)GetImpl());
  }
}
