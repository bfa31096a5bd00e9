using System.Collections.ObjectModel;
using System.Linq;

#nullable disable
namespace McCheckIM.FilterClasses
{
    /// <summary>
    /// набор фильтров для активных представлений
    /// </summary>
    public class FilterSet
    {
        private ObservableCollection<Filter> m_filters = new ObservableCollection<Filter>();

        public ObservableCollection<Filter> Filters => m_filters;

        /// <summary>
        /// проверка - следует ли сериализовать список фильтров
        /// </summary>
        /// <returns>да / нет</returns>
        public bool ShouldSerializeFilters()
        {
            return Filters.Any();
        }
    }
}
