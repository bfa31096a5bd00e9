/*
 * Item view models expose a settable link to their items source.
 */
namespace Pelvira.Wpf.ViewModels {
    public interface IItemViewModel {
        IItemsSourceViewModel ItemsSource { get; set; }
    }
}
