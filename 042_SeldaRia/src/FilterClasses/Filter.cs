/*
 * Holds a get-only observable list of FilterCondition items that callers edit in place rather than
 * replace.
 */
using System.Collections.ObjectModel;

namespace SeldaRia.FilterClasses
{
  public class Filter
  {
    ObservableCollection<FilterCondition> m_filterConditions = new ObservableCollection<FilterCondition>();

    public ObservableCollection<FilterCondition> FilterConditions
    {
      get
      {
        return m_filterConditions;
      }
    }
  }
}
