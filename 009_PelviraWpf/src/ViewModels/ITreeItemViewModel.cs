/*
 * A tree node that is both an item and an items source, with expansion, selection and a parent
 * link.
 */
namespace Pelvira.Wpf.ViewModels {
    public interface ITreeItemViewModel : IItemViewModel, IItemsSourceViewModel {
        bool CanHaveItems { get; }

        bool IsExpanded { get; set;}
        bool IsSelectable { get; }
        bool IsSelected { get; set; }

        ITreeItemViewModel Parent { get; }
    }
}
