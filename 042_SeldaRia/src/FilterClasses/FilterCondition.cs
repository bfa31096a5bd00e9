/*
 * Stores one filter condition as three strings: a property, a comparator and a value. Each setter
 * writes only when the new string differs under C#'s ordinal string comparison, so assigning an
 * equal string changes nothing, and null is accepted and stored.
 */
namespace SeldaRia.FilterClasses
{
  public class FilterCondition
  {
    private string m_property;
    private string m_comparator;
    private string m_value;

    public string Property
    {
      get
      {
        return m_property;
      }
      set
      {
        if (m_property != value)
        {
          m_property = value;
        }
      }
    }

    public string Comparator
    {
      get
      {
        return m_comparator;
      }
      set
      {
        if (m_comparator != value)
        {
          m_comparator = value;
        }
      }
    }

    public string Value
    {
      get
      {
        return m_value;
      }
      set
      {
        if (m_value != value)
        {
          m_value = value;
        }
      }
    }
  }
}
