/*
 * A list item with selection state; IsSelectable is read-only and IsSelected is settable.
 */
namespace Pelvira.Wpf.ViewModels {
    public interface IListItemViewModel : IItemViewModel {
        bool IsSelectable { get; }
        bool IsSelected { get; set; }
    }
}
