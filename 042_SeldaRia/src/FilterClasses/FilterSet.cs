/*
 * Groups Filter objects in a get-only observable list.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace SeldaRia.FilterClasses
{
  public class FilterSet
  {
    ObservableCollection<Filter> m_filters = new ObservableCollection<Filter>();

    public ObservableCollection<Filter> Filters
    {
      get
      {
        return m_filters;
      }
    }

    /// <summary>
    /// Under the ShouldSerialize naming convention, an empty Filters list is left out of serialized
    /// output.
    /// </summary>
    public bool ShouldSerializeFilters()
    {
      return Filters.Any();
    }
  }
}
