/*
 * Code-behind for the WPF window that edits IFC import settings. The window is owned by the main
 * window, restores its size and window state, and uses an ImportSettingsViewModel as its
 * DataContext. Static properties expose a layer-name validation rule and value converters that
 * turn the XML attribute strings (layer, color, visible) into control values and back, plus one
 * that sorts a collection view by its name attribute. When a layer combo box pushes its value to
 * the source, the typed text is handed to the view model through AddLayerName.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Pelvira.Wpf.Controls;
using Pelvira.AplicationServices;
using Pelvira.Wpf;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.Media;

namespace DalmeDex.IFC.ISD
{
    // ImportSettingsDialog
    public partial class ImportSettingsDialog : McWindow
    {
        public ImportSettingsDialog()
        {
            InitializeComponent();
            this.SetWin32Owner(McContext.MainWindowHandle);
            Loaded += CommonWindow_Loaded;
            // Assigned after InitializeComponent, so bindings declared in the markup resolve
            // against this view model once it is set.
            DataContext = new ImportSettingsViewModel();
        }
        
        /// <summary>
        /// This property and the layer-name and sorting converter properties build a new object on
        /// every access. The color and visibility converters return one shared static instance.
        /// </summary>
        public static ValidationRule IfcObjectLayerNameValidationRule { get { return new LayerNameValidationRule(); } }

        public static IValueConverter IfcObjectLayerNameConverter { get { return new LayerNameToLayerNameConverter(); } }

        public static IValueConverter IfcObjectColorConverter { get { return StringToColorConverter.Instance; } }

        public static IValueConverter IfcObjectVisibilityConverter { get { return StringToBooleanConverter.Instance; } }

        public static IValueConverter ListViewSortingConverter { get { return new ItemsSourceSortingConverter(); } }
        
        protected override WindowPersistedParameters PersistedParameters
        {
            get { return (WindowPersistedParameters.Size | WindowPersistedParameters.WindowState); }
        }
        
        private void LayerNameComboBox_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Only events raised by a ComboBox are acted on. The text is read after the binding
            // has written it back, so the view model receives the value just committed.
            ComboBox comboBox = e.OriginalSource as ComboBox;
            
            if (comboBox != null)
            {
                string layerName = comboBox.Text;
                ImportSettingsViewModel vm = (ImportSettingsViewModel)DataContext;
                vm.AddLayerName(layerName);
            }
        }

        #region /// Validators converters /// 

        /// <summary>
        /// Rejects any whitespace, control character or character from ForbiddenCharacters. The
        /// value must be a string or null, because the cast throws on other types.
        /// </summary>
        private class LayerNameValidationRule : ValidationRule
        {
            private const string ForbiddenCharacters = "<>/\\\":;?*|,=`";

            public override ValidationResult Validate(object value, CultureInfo cultureInfo)
            {
                string result = (string)value;
                
                // Null and empty names count as valid. The layer-name converter then writes
                // DefaultLayerName back instead.
                if (!string.IsNullOrEmpty(result))
                {
                    foreach (char ch in result)
                    {
                        if (char.IsWhiteSpace(ch) || char.IsControl(ch) ||
                            ForbiddenCharacters.Contains(ch.ToString()))
                        {
                            // The message ends with the forbidden characters themselves, so the
                            // user can see which ones are not allowed.
                            return new ValidationResult(false,
                                ImportSettingsResources.LayerNameErrorMessage + " " + ForbiddenCharacters + ".");
                        }
                    }
                }

                return ValidationResult.ValidResult;
            }
        }


        private class LayerNameToLayerNameConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value;
            }

            /// <summary>
            /// An emptied layer box is stored as DefaultLayerName, so the setting never ends up
            /// blank.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                string text = value as string;
                return (!string.IsNullOrEmpty(text) ? text : ImportSettings.DefaultLayerName);
            }
        }

        /// <summary>
        /// Maps the color attribute text to a Color for the color combo box and back. The special
        /// colors stand for "ByLayer" and "ByObject", and any other color round-trips through
        /// "RGB(r,g,b)" text.
        /// </summary>
        private class StringToColorConverter : IValueConverter
        {
            private const string ByLayerColorText = "ByLayer";
            private const string ByObjectColorText = "ByObject";
            private const string ColorRegularExpressionText = @"RGB\s*\(\s*([0-9]{0,3})\s*,\s*([0-9]{0,3})\s*,\s*([0-9]{0,3})\s*\)";
            private static readonly Regex ColorRegularExpression = new Regex(ColorRegularExpressionText, RegexOptions.IgnoreCase);
            public static readonly StringToColorConverter Instance = new StringToColorConverter();

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Only string-to-Color conversions are handled. Any other request leaves the
                // target unchanged.
                if (!(value is string) || targetType != typeof(Color))
                    return Binding.DoNothing;

                string colorText = (string)value;

                // The "ByLayer" and "ByObject" checks are exact and case-sensitive, so "bylayer"
                // falls through to the RGB pattern, fails to match, and is shown as ByObject.
                if (colorText == ByLayerColorText)
                    return (McColorComboBox.ColorByLayer);

                if (colorText == ByObjectColorText)
                    return (McColorComboBox.ColorByObject);

                // "rgb(10,20,30)" becomes opaque R10 G20 B30. A component above 255 or an empty
                // group makes byte.Parse throw; the error is logged and ByObject is returned
                // below.
                Match match = ColorRegularExpression.Match((string)value);

                if (match.Success)
                {
                    try
                    {
                        GroupCollection groups = match.Groups;
                        byte a = byte.Parse(groups[1].Value);
                        byte b = byte.Parse(groups[2].Value);
                        byte c = byte.Parse(groups[3].Value);
                        return (Color.FromArgb(255, a, b, c));
                    }
                    catch (Exception exception)
                    {
                        McContext.DebugOutputMessage(exception);
                    }
                }
                else
                {
                    return (McColorComboBox.ColorByObject);
                }

                return ((object)McColorComboBox.ColorByObject);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (!(value is Color) || targetType != typeof(string))
                    return DependencyProperty.UnsetValue;

                Color color = (Color)value;

                // The special colors are checked before formatting so they are stored as their
                // keywords and not as RGB text.
                if (color == McColorComboBox.ColorByLayer)
                    return ByLayerColorText;

                if (color == McColorComboBox.ColorByObject)
                    return ByObjectColorText;

                // Alpha is dropped. Example: a color with A=128, R=12, G=34, B=56 is written as
                // "RGB(12,34,56)", which reads back as opaque.
                return (string.Format("RGB({0},{1},{2})", color.R, color.G, color.B));
            }
        }

        private class StringToBooleanConverter : IValueConverter
        {
            public static readonly StringToBooleanConverter Instance = new StringToBooleanConverter();

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Works only when the target is bool?, and returns true just for text equal to
                // "true" in any case.
                if (!(value is string) || targetType != typeof(bool?))
                    return Binding.DoNothing;

                return (((string)value).ToLower() == "true");
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (!(value is bool?) || targetType != typeof(string))
                    return DependencyProperty.UnsetValue;

                bool? boolValue = (bool?)value;
                // A null or false check state is stored as "false", so an indeterminate box saves
                // as hidden.
                return (boolValue.HasValue && boolValue.Value ? "true" : "false");
            }
        }

        private class ItemsSourceSortingConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value == null)
                    return DependencyProperty.UnsetValue;

                ICollectionView view = CollectionViewSource.GetDefaultView(value);
                // Existing sort descriptions are cleared first so that repeated conversions on the
                // same view do not stack duplicate keys.
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription("@name", ListSortDirection.Ascending));
                view.Refresh();

                return value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Binding.DoNothing;
            }
        }

        #endregion /// Validators converters /// 
    }
}
