/*
 * A tree source that adds a multi-selection flag and a selected-items collection.
 */
namespace Pelvira.Wpf.ViewModels {
    public interface ITreeViewModel : IItemsSourceViewModel {
        bool MultiSelectionEnabled { get; }
        IItemsCollection SelectedItems { get; }
    }
}
