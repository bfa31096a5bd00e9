/*
 * Wraps a property category as a tree node whose children are a select-all row followed by one
 * node per property, in model order. The node listens to the category's property collection and
 * mirrors Move and Reset actions onto its children; other actions are not handled here.
 */
using System.Collections.Specialized;
using VelveNix.Models.QuickObjects;
using VelveNix.ViewModels.General;

namespace VelveNix.ViewModels.QuickObjects
{
    internal class QuickObjectPropertyCategoryViewModel : TreeItemViewModel
    {
        private readonly QuickObjectPropertyCategory _category;

        public QuickObjectPropertyCategoryViewModel(QuickObjectPropertyCategory category, TreeItemViewModel parent) : base(parent)
        {
            _category = category;

            // The select-all row is added before any property, so it always sits at child index 0
            // and every property node is one place further than its model index.
            Children.Add(new QuickObjectPropertySelectAllViewModel(this));

            foreach (var property in _category.Properties)
            {
                Children.Add(new QuickObjectPropertyViewModel(property, this));
            }

            // Categories start expanded, so their properties show without a click.
            IsExpanded = true;
            _category.Properties.CollectionChanged += PropertiesOnCollectionChanged;
        }

        public string Name => _category.Name;

        private void PropertiesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Move:
                    // Model indices are shifted by one because child 0 is the select-all row.
                    Children.Move(args.OldStartingIndex + 1, args.NewStartingIndex + 1);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Clears every child, the select-all row included.
                    Children.Clear();
                    break;
            }
        }

        public QuickObjectPropertyCategory GetCategory()
        {
            return _category;
        }
    }
}
