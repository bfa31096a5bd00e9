/*
 * Base for customization tree nodes built on an optional customization element. Each node holds an
 * optional parent, observable children, enabled, expanded and selected flags, a user-created flag
 * and a set of property names for derived types. Setting IsExpanded to true, even when it is
 * already true, sets it on the parent as well, so the whole ancestor chain opens. ItemName is
 * empty unless overridden, and CompareTo sorts such nodes last. _TreeRootViewModel is the node
 * with no element and no parent, where that upward chain ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using VelveNix.Models;

namespace VelveNix.ViewModels.General
{
    internal abstract class _TreeItemViewModel : _CustomizationElementViewModel, IComparable, IComparer<string>
    {
        /// <summary>
        /// Holds lowercase letters only; the ignore-case lookup in IsCyrillic lets capitals match
        /// as well.
        /// </summary>
        private static readonly HashSet<string> CyrillicChars = new()
        {
            "а", "б", "в", "г", "д", "е", "ё", "ж", "з", "и", "й", "к", "л", "м", "н", "о", "п", "р", "с", "т", "у",
            "ф", "х", "ц", "ч", "ш", "щ", "ъ", "ы", "ь", "э", "ю", "я"
        };

        /// <summary>
        /// Only these ten ASCII characters count as digits for sorting.
        /// </summary>
        private static readonly HashSet<string> DigitalChars = new() {"0", "1", "2", "3", "4", "5", "6", "7", "8", "9"};

        private readonly ObservableCollection<_TreeItemViewModel> _children;
        private readonly _TreeItemViewModel? _parent;
        private readonly HashSet<string> _propertiesChangedByUser;
        private bool _isEnabled;
        private bool _isExpanded;
        private bool _isSelected;

        /// <summary>
        /// IsEnabled is assigned through its setter, so it changes from the field default false and
        /// raises PropertyChanged during construction.
        /// </summary>
        protected _TreeItemViewModel(CustomizationElement? element, _TreeItemViewModel? parent) : base(element)
        {
            _parent = parent;
            _children = new ObservableCollection<_TreeItemViewModel>();
            _propertiesChangedByUser = new HashSet<string>();
            IsEnabled = true;
            CreatedByUser = false;
        }

        public ObservableCollection<_TreeItemViewModel> Children => _children;

        public _TreeItemViewModel? SelectedChild => Children.FirstOrDefault(x => x.IsSelected);

        /// <summary>
        /// Gives -1 when nothing is selected, since IndexOf then searches for null, unless a null
        /// child is present.
        /// </summary>
        public int SelectedChildIndex => Children.IndexOf(SelectedChild);

        public _TreeItemViewModel? Parent => _parent;

        /// <summary>
        /// Starts empty and is reachable only from derived types.
        /// </summary>
        protected HashSet<string> PropertiesChangedByUser => _propertiesChangedByUser;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    RaisePropertyChanged(nameof(IsExpanded));
                }

                // This sits outside the change check, so assigning true again still walks up and
                // re-asserts expansion on each ancestor; the walk ends at a node with no parent.
                if (_isExpanded && Parent != null)
                    Parent.IsExpanded = true;
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }

        /// <summary>
        /// Empty by default, which CompareTo treats as a missing name, so such items sort after
        /// named ones.
        /// </summary>
        public virtual string ItemName => string.Empty;

        public virtual BitmapImage? ItemImage => null;

        public virtual Visibility Visibility => Visibility.Visible;

        /// <summary>
        /// Plain auto-property with no change notification; the constructor starts it at false.
        /// </summary>
        public bool CreatedByUser { get; set; }

        #region Sorting

        private static bool IsCyrillic(string ch)
        {
            return CyrillicChars.Contains(ch, StringComparer.OrdinalIgnoreCase);
        }

        private static bool IsDigit(string ch)
        {
            return DigitalChars.Contains(ch);
        }

        public int CompareTo(object? obj)
        {
            // obj must be a non-null _TreeItemViewModel, or the cast or the ItemName read throws.
            // Hyphens and underscores are dropped first, so "a-b" ties with "ab".
            var item = (_TreeItemViewModel)obj;
            if (string.IsNullOrEmpty(this.ItemName) && string.IsNullOrEmpty(item.ItemName)) return 0;
            if (string.IsNullOrEmpty(this.ItemName)) return 1;
            if (string.IsNullOrEmpty(item.ItemName)) return -1;
            return this.Compare(ItemName.Replace("_", "").Replace("-", ""),
                item.ItemName.Replace("_", "").Replace("-", ""));
        }

        /// <summary>
        /// Digits first, one character at a time; then Cyrillic; then others. Equal leading digits
        /// with one string ending there put the shorter first, so "1" precedes "12". Exceptions
        /// return 0.
        /// </summary>
        public int Compare(string x, string y)
        {
            try
            {
                if (string.IsNullOrEmpty(x)) return -1;
                if (string.IsNullOrEmpty(y)) return 1;

                var ch1 = x.Substring(0, 1);
                var ch2 = y.Substring(0, 1);

                if (IsDigit(ch1))
                {
                    if (IsDigit(ch2))
                    {
                        // Example: for "27" and "25" the first digits tie and both have characters
                        // left, so "7" is compared with "5", giving a positive result.
                        var result = string.Compare(ch1, ch2, StringComparison.OrdinalIgnoreCase);
                        return result != 0
                            ? result
                            : x.Length == 1 || y.Length == 1
                                ? x.Length.CompareTo(y.Length)
                                : Compare(x.Substring(1, x.Length - 1), y.Substring(1, y.Length - 1));
                    }

                    // A leading digit precedes any non-digit start, Cyrillic or not.
                    if (IsCyrillic(ch2))
                        return -1;

                    return -1;
                }

                if (IsCyrillic(ch1))
                {
                    if (IsDigit(ch2))
                        return 1;

                    // Example: "дом" and "Дом" tie under the ordinal ignore-case comparison.
                    if (IsCyrillic(ch2))
                        return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);

                    return -1;
                }

                // x has neither a digit nor a Cyrillic start, so it goes after y whenever y has
                // one.
                if (IsDigit(ch2))
                    return 1;

                if (IsCyrillic(ch2))
                    return 1;

                return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        #endregion
    }

    internal class _TreeRootViewModel : _TreeItemViewModel
    {
        public _TreeRootViewModel() : base(null, null)
        {
        }
    }
}
