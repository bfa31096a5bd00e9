using System.Collections.Generic;

namespace Pelvira.Parser
{
  /// <summary>
  /// The members of ExValueCollection that the first commit lacks: access to the native value array,
  /// or to the list of arguments that McParser's managed engine passes to a custom function.
  /// </summary>
  public partial class ExValueCollection
  {
    private readonly List<ExValue> m_values;

    internal ExValueCollection(List<ExValue> values)
    {
      m_values = values;
    }

    public override unsafe int Count => m_values != null ? m_values.Count : Module1.ExValueArrayCount(m_pEvArr);

    protected override unsafe ExValue getValue(int index) => m_values != null ? m_values[index] : Module1.ExValueArrayGet(m_pEvArr, index);

    protected unsafe ExValue getValue(string name) => m_values != null ? null : Module1.ExValueArrayFind(m_pEvArr, name);

    protected override unsafe void setValue(int index, ExValue value)
    {
      if (m_values != null) m_values[index] = value;
      else Module1.ExValueArraySet(m_pEvArr, index, value);
    }
  }
}
