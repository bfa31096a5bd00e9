/*
 * Exposes an observable item collection and whether it holds items.
 */
namespace Pelvira.Wpf.ViewModels {
    public interface IItemsSourceViewModel {
        bool HasItems { get; }
        IItemsCollection Items { get; }
    }
}
