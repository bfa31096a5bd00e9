/*
 * Wraps one model property as a tree leaf whose checked flag is stored on the model itself. The
 * display name is built by passing each dot-separated segment of the name through Supp_Translate.
 * A change to the checked flag notifies bindings and asks the select-all sibling to recompute its
 * tri-state value.
 */
using System.Linq;
using System.Text;
using VelveNix.Models.QuickObjects;
using VelveNix.ViewModels.General;

namespace VelveNix.ViewModels.QuickObjects
{
    internal class QuickObjectPropertyViewModel : TreeItemViewModel
    {
        private readonly QuickObjectProperty _property;

        public QuickObjectPropertyViewModel(QuickObjectProperty property, TreeItemViewModel parent) : base(parent)
        {
            _property = property;
        }

        public QuickObjectPropertyViewModel(QuickObjectProperty property) : base(null)
        {
            _property = property;
        }

        public override string ItemName
        {
            get
            {
                if (Name.Contains('.'))
                {
                    // For the name "A.B" this appends Supp_Translate("A"), ".",
                    // Supp_Translate("B"), "."; the trailing dot is trimmed below.
                    var typeNames = Name.Split('.');
                    var sb = new StringBuilder();
                    foreach (var typeName in typeNames)
                    {
                        sb.Append(HostMgd.Native.Utils.Supp_Translate(typeName));
                        sb.Append('.');
                    }

                    // Split on a name containing '.' yields at least two segments, so the builder
                    // is non-empty and the last appended dot is removed.
                    if (sb.Length > 0)
                        sb.Length--;

                    return sb.ToString();
                }

                return HostMgd.Native.Utils.Supp_Translate(Name);
            }
        }

        public string Name => _property.Name;

        public bool IsChecked
        {
            get => _property.IsChecked;

            set
            {
                // The guard means a bulk set from the select-all row only notifies and refreshes
                // for rows whose value really changes.
                if (_property.IsChecked != value)
                {
                    _property.IsChecked = value;
                    RaisePropertyChanged();

                    // The conditional call makes this a no-op when the parent has no select-all
                    // row.
                    Parent.Children.OfType<QuickObjectPropertySelectAllViewModel>().FirstOrDefault()?.Refresh();
                }
            }
        }

        public QuickObjectProperty GetProperty()
        {
            return _property;
        }
    }
}
