/*
 * Turns a TreeViewItem, or any element inside one, into a left indent: a per-level size times the
 * item's depth among TreeViewItem ancestors in the visual tree. The single-value form takes the
 * size from the converter parameter, and the multi-value form from the second bound value. Each
 * falls back to Indentation when the size is absent or not convertible. The result is a double or
 * a Thickness with only Left set, chosen by the binding's target type. Other target types throw
 * NotSupportedException, as do both ConvertBack methods.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Pelvira.Units;

namespace Pelvira.Wpf.Controls
{
    #region Class Converter

    /// <summary>
    /// The indentation for each <see cref="TreeViewItem"/>, 
    /// and thus the the indentation of their associated children items, is determined  
    /// by the level of the item in the <see cref="TreeView"/>.
    /// </summary>
    public class TreeViewItemIndentConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>
        /// Default distance in pixels between successive ancestor <see cref="TreeViewItem"/> in the chain.
        /// </summary>
        public const double Indentation = 10;

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            Type itemType = value.GetType();

            // Only elements can be walked in the visual tree; any other value falls through to the
            // exception at the end.
            if (typeof(DependencyObject).IsAssignableFrom(itemType))
            {
                int level = CalcLevel(value as DependencyObject);

                double indentation_px = Indentation;

                if (parameter != null)
                {
                    try
                    {
                        indentation_px = System.Convert.ToDouble(parameter);
                    }
                    catch
                    {
                        // Nothing to be done. The default indentation is used.
                    }
                }

                // Example: parameter 24 and an item at level 2 give 48, returned as a double or as
                // a Thickness with Left = 48.
                indentation_px = indentation_px * level;

                if (targetType == typeof(double))
                {
                    return indentation_px;
                }
                else if (targetType == typeof(Thickness))
                {
                    return new Thickness(indentation_px, 0, 0, 0);
                }
            }

            throw new NotSupportedException(string.Format(Util.GetCulture(), "Cannot convert from <{0}> to <{1}> using <TreeViewItemIndentConverter>.", value.GetType(), targetType));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("This method is not supported.");
        }

        #endregion

        #region IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return null;
            }

            DependencyObject obj = null;

            // values[0] must be TreeViewItem
            if (values.Length >= 1)
            {
                // Anything that is not a DependencyObject leaves obj null, which ends in the
                // NotSupportedException below.
                obj = values[0] as DependencyObject;
            }

            double indentation_px = Indentation;

            // values[1] is MarginPerLevel
            if (values.Length >= 2)
            {
                object o_indentation_px = values[1];
                if ((o_indentation_px != null) &&
                    (o_indentation_px != DependencyProperty.UnsetValue))
                {
                    try
                    {
                        indentation_px = System.Convert.ToDouble(o_indentation_px);
                    }
                    catch
                    {
                        // Nothing to be done. The default indentation is used.
                    }
                }
            }

            if (obj != null)
            {
                int level = CalcLevel(obj);
                indentation_px = indentation_px * level;

                if (targetType == typeof(double))
                {
                    return indentation_px;
                }
                else if (targetType == typeof(Thickness))
                {
                    return new Thickness(indentation_px, 0, 0, 0);
                }
            }

            throw new NotSupportedException(string.Format(Util.GetCulture(), "Cannot convert from <{0}> to <{1}> using <TreeViewItemIndentConverter>.",
                                                          obj != null ? obj.GetType().ToString() : "null", targetType));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("This method is not supported.");
        }

        #endregion

        /// <summary>
        /// Counts the starting element and each visual ancestor that is a TreeViewItem, starting
        /// from -1. A top-level item gives 0 and an item nested two deep gives 2. An element
        /// outside any TreeViewItem gives -1, and so a negative indent.
        /// </summary>
        private static int CalcLevel(DependencyObject treeViewItem)
        {
            DependencyObject obj = treeViewItem;
            int level = -1;

            while (obj != null)
            {
                Type type = obj.GetType();

                if (typeof(TreeViewItem).IsAssignableFrom(type))
                {
                    level++;
                }

                // GetParent follows only the visual tree; an element not yet in one has no parent,
                // so only the element itself is counted.
                obj = VisualTreeHelper.GetParent(obj);
            }

            return level;
        }
    }

    #endregion
}
