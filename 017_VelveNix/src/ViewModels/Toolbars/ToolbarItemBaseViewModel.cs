/*
 * Base view model for one toolbar entry. It keeps the model item and exposes that item's display
 * name, raising change notices for both name properties.
 */
using VelveNix.Models.Toolbars;
using VelveNix.ViewModels.General;

namespace VelveNix.ViewModels.Toolbars
{
    internal abstract class ToolbarItemBaseViewModel : SectionElementViewModel
    {
        private readonly ToolbarItemBase _item;

        protected ToolbarItemBaseViewModel(ToolbarItemBase item, TreeItemViewModel parent)
            : base(item, parent)
        {
            _item = item;
        }

        public virtual string DisplayName
        {
            // Reads as empty when no item was given; the setter assumes the item is not null.
            get => _item?.DisplayName ?? string.Empty;
            set
            {
                if (_item.DisplayName != value)
                {
                    _item.DisplayName = value;
                    RaisePropertyChanged(nameof(DisplayName));
                    RaisePropertyChanged(nameof(ItemName));
                }
            }
        }

        public ToolbarItemBase GetModel() => _item;
    }
}
