/*
 * Base for tree nodes. Each node keeps its parent, an observable list of children, and enabled,
 * expanded and selected flags that notify bindings only on change. Expanding a node also expands
 * its ancestors. Nodes order themselves by display name: CompareTo strips underscores and hyphens
 * and passes the result to Compare, which puts digit starts first (compared digit by digit), then
 * Cyrillic starts, then everything else, case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;

namespace VelveNix.ViewModels.General
{
    internal abstract class TreeItemViewModel : ViewModelBase, IComparable, IComparer<string>
    {
        /// <summary>
        /// Holds lowercase letters only; IsCyrillic matches them ignoring case, so capitalised
        /// first letters count as well.
        /// </summary>
        private static readonly HashSet<string> CyrillicChars = new HashSet<string>
        {
            "а", "б", "в", "г", "д", "е", "ё", "ж", "з", "и", "й", "к", "л", "м", "н", "о", "п", "р", "с", "т", "у",
            "ф", "х", "ц", "ч", "ш", "щ", "ъ", "ы", "ь", "э", "ю", "я"
        };

        /// <summary>
        /// Only ASCII digits; any other first character falls to the Cyrillic or last group.
        /// </summary>
        private static readonly HashSet<string> DigitalChars = new HashSet<string>
        {
            "0", "1", "2", "3", "4", "5", "6", "7", "8", "9"
        };

        private readonly TreeItemViewModel _parent;
        private readonly ObservableCollection<TreeItemViewModel> _children;
        private bool _isEnabled;
        private bool _isExpanded;
        private bool _isSelected;

        protected TreeItemViewModel(TreeItemViewModel parent)
        {
            _parent = parent;
            _children = new ObservableCollection<TreeItemViewModel>();
            _isEnabled = true;
            _isExpanded = false;
            _isSelected = false;
        }

        public TreeItemViewModel Parent => _parent;

        public ObservableCollection<TreeItemViewModel> Children => _children;

        /// <summary>
        /// Returns the first selected child, or null. SelectedChildIndex then searches for null and
        /// gets -1 unless Children holds a null entry.
        /// </summary>
        public TreeItemViewModel? SelectedChild => _children.FirstOrDefault(x => x.IsSelected);

        public int SelectedChildIndex => _children.IndexOf(SelectedChild);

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

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    RaisePropertyChanged(nameof(IsExpanded));
                    // Runs only when the value actually changed to true. Collapsing leaves
                    // ancestors as they are, and the upward walk stops at a node whose Parent is
                    // null.
                    if (_isExpanded && Parent != null)
                        Parent.IsExpanded = true;
                }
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

        /// <summary>
        /// Defaults to ToString(); an override changes both the shown text and the sort key used by
        /// CompareTo.
        /// </summary>
        public virtual string ItemName => ToString();

        public virtual BitmapImage? ItemImage => null;

        public virtual Visibility Visibility => Visibility.Visible;

        public virtual string Hint => ToString();

        #region Sorting

        private static bool IsCyrillic(string ch)
        {
            // Enumerable.Contains with a comparer scans the items, so the set's own case-sensitive
            // lookup is not used.
            return CyrillicChars.Contains(ch, StringComparer.OrdinalIgnoreCase);
        }

        private static bool IsDigit(string ch)
        {
            return DigitalChars.Contains(ch);
        }

        public int CompareTo(object? obj)
        {
            // obj must be a non-null TreeItemViewModel. Nameless items sort after named ones and
            // tie with each other, and "a_b" ties with "ab" because both become "ab".
            var item = (TreeItemViewModel)obj;
            if (string.IsNullOrEmpty(this.ItemName) && string.IsNullOrEmpty(item.ItemName)) return 0;
            if (string.IsNullOrEmpty(this.ItemName)) return 1;
            if (string.IsNullOrEmpty(item.ItemName)) return -1;
            return this.Compare(ItemName.Replace("_", "").Replace("-", ""),
                item.ItemName.Replace("_", "").Replace("-", ""));
        }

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
                        // Example: for "12" and "13" the first digits tie and both strings are
                        // longer than one character, so "2" is compared with "3", giving a
                        // negative result.
                        var result = string.Compare(ch1, ch2, StringComparison.OrdinalIgnoreCase);
                        // When the first digits are equal and one string has only that digit left,
                        // the shorter sorts first, so "1" comes before "12".
                        return result != 0
                            ? result
                            : x.Length == 1 || y.Length == 1
                                ? x.Length.CompareTo(y.Length)
                                : Compare(x.Substring(1, x.Length - 1), y.Substring(1, y.Length - 1));
                    }

                    if (IsCyrillic(ch2))
                        return -1;

                    return -1;
                }

                // A Cyrillic start follows digits and precedes every other character; two Cyrillic
                // names are compared as whole strings, ignoring case.
                if (IsCyrillic(ch1))
                {
                    if (IsDigit(ch2))
                        return 1;

                    if (IsCyrillic(ch2))
                        return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);

                    return -1;
                }

                // At this point x starts with neither a digit nor a Cyrillic letter, so it goes
                // after any y that does.
                if (IsDigit(ch2))
                    return 1;

                if (IsCyrillic(ch2))
                    return 1;

                return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any exception thrown above reports the pair as equal.
                return 0;
            }
        }

        #endregion
    }
}
