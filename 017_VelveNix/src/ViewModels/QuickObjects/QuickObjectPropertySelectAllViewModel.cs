/*
 * Provides a tri-state "select all" row that reads and writes the checked state of its sibling
 * property rows. Property rows call Refresh whenever their own state changes, so a bound checkbox
 * picks up the new aggregate.
 */
using System.Linq;
using VelveNix.ViewModels.General;

namespace VelveNix.ViewModels.QuickObjects
{
    internal class QuickObjectPropertySelectAllViewModel : TreeItemViewModel
    {
        public QuickObjectPropertySelectAllViewModel(TreeItemViewModel parent) : base(parent)
        {
        }

        public bool? IsChecked
        {
            get
            {
                // With no property siblings, All returns true, so an empty category reads as
                // checked.
                if (Parent.Children.OfType<QuickObjectPropertyViewModel>().All(x => x.IsChecked)) return true;
                if (Parent.Children.OfType<QuickObjectPropertyViewModel>().All(x => !x.IsChecked)) return false;
                return null;
            }
            set
            {
                // A null assignment (the indeterminate state) is ignored.
                if (value != null)
                {
                    // From mixed (null), a click that passes false still gives false || true =
                    // true, so all get checked; from all-checked, false gives false || false =
                    // false.
                    var isChecked = value.Value || !IsChecked.HasValue;

                    foreach (var property in Parent.Children.OfType<QuickObjectPropertyViewModel>())
                    {
                        property.IsChecked = isChecked;
                    }
                }
            }
        }

        public void Refresh()
        {
            RaisePropertyChanged(nameof(IsChecked));
        }
    }
}
