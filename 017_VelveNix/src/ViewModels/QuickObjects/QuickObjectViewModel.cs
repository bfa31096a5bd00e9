/*
 * Wraps a quick object as a tree node with one category node per model category, in model order.
 * Both constructors build the same children and differ only in whether a parent is given. The node
 * subscribes to the model's category collection and mirrors Move and Reset onto its children, so
 * reordering the model reorders the tree.
 */
using System.Collections.Specialized;
using VelveNix.Models.QuickObjects;
using VelveNix.ViewModels.General;

namespace VelveNix.ViewModels.QuickObjects
{
    internal class QuickObjectViewModel : TreeItemViewModel
    {
        private readonly QuickObject _object;

        public QuickObjectViewModel(QuickObject @object, TreeItemViewModel parent) : base(parent)
        {
            _object = @object;

            foreach (var category in _object.Categories)
            {
                Children.Add(new QuickObjectPropertyCategoryViewModel(category, this));
            }

            _object.Categories.CollectionChanged += CategoriesOnCollectionChanged;
        }

        public QuickObjectViewModel(QuickObject @object) : base(null)
        {
            _object = @object;

            foreach (var category in _object.Categories)
            {
                Children.Add(new QuickObjectPropertyCategoryViewModel(category, this));
            }

            _object.Categories.CollectionChanged += CategoriesOnCollectionChanged;
        }

        private void CategoriesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Move:
                    // There is no extra row before the categories, so model indices are used as
                    // child indices without an offset, unlike the category node.
                    Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    Children.Clear();
                    break;
            }
        }

        /// <summary>
        /// The displayed name is Name passed through Supp_Translate; Name itself is left
        /// untranslated for other uses.
        /// </summary>
        public override string ItemName => HostMgd.Native.Utils.Supp_Translate(Name);

        public string Name => _object.Name;
        public string ClassName => _object.ClassName;

        public QuickObject GetObject()
        {
            return _object;
        }
    }
}
