using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace HostMgd.DCL
{
    /// <summary>Action of a tile: receives the LISP expression built by TileExpr.Evaluate.</summary>
    public delegate void ActionTileEvent(string expr);

    /// <summary>What Dialogs asks of every tile of a dialog.</summary>
    public interface ITile
    {
        string GetTile();
        string GetAttr(string attribute);
        void SetTile(string newValue);
        void ModeTile(int newMode);
        void ActionTile(ActionTileEvent onTile, string expr);
        event ActionTileEvent OnActionTile;
        string key { get; set; }
        double width { get; set; }
        double height { get; set; }
    }

    /// <summary>A list tile filled between StartList and EndList.</summary>
    public interface IListTile
    {
        int mode { get; set; }
        int index { get; set; }
        void Add(string newValue);
        void Clear();
    }

    /// <summary>An image tile drawn between StartImage and EndImage.</summary>
    public interface IImageTile
    {
        void FillImage(int x1, int y1, int width, int height, int color);
        void VectorImage(int x1, int y1, int x2, int y2, int color);
        void SlideImage(int x1, int y1, int width, int height, string slideName);
    }

    public enum Alignment { Left, Right, Top, Bottom, Centered }

    /// <summary>Results of StartDialog.</summary>
    public enum DialogResults { Error = -1, Cancel = 0, OK = 1 }

    /// <summary>Modes of ModeTile: enable, disable, focus, select the edit text, flip the image.</summary>
    public enum TileModes { Enabled = 0, Disabled = 1, FocusOn = 2, CurrentValue = 3, FlipImage = 4 }

    /// <summary>Operations of StartList: change one item, append, start a new list.</summary>
    public enum ListBoxModes { Change = 1, Append = 2, Clear = 3 }

    /// <summary>$reason of an action: selected or Enter, focus lost, slider dragged, double click.</summary>
    public enum ActionReasons { Return = 1, UnknownReason = 2, Dragging = 3, DoubleClick = 4 }

    /// <summary>Colours of image tiles: ACI numbers, and the negative numbers of the dialog's own colours.</summary>
    public static class ConvertLib
    {
        private static Color background = Colors.LightGray, foreground = Colors.Black, line = Colors.White;

        /// <summary>Takes the dialog colours (-2/-15 background, -16 foreground, -18 line) from the system.</summary>
        public static void FillBackgroundStruct()
        {
            background = SystemColors.ControlColor;
            foreground = SystemColors.ControlTextColor;
            line = SystemColors.ControlLightLightColor;
        }

        /// <summary>ACI colour to a WPF colour; with bForeground, colour 7 is the dialog's text colour.</summary>
        public static Color AcColorToColor(short aci, bool bForeground)
        {
            switch (aci)
            {
                case -2: case -15: return background;
                case -16: return foreground;
                case -18: return line;
            }
            if (aci == 7 && bForeground)
                return foreground;
            System.Drawing.Color c = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, (short)Math.Max((short)0, Math.Min(aci, (short)255))).ColorValue;
            return Color.FromRgb(c.R, c.G, c.B);
        }
    }

    /// <summary>
    /// Binds a tile's WPF size to its DCL size: the minimum always follows the DCL size, the size
    /// itself only when the tile is fixed (else auto), and so does the alignment.
    /// </summary>
    public static class FixedSizeBinder
    {
        /// <summary>Screen units of one DCL character width and height.</summary>
        public const double CharWidth = 7.0, CharHeight = 8.0;

        public static void Binds(FrameworkElement target, DependencyProperty minProperty, DependencyProperty sizeProperty,
            string sizeName, string fixedName, DependencyProperty alignmentProperty)
        {
            var scale = new ScaleConverter(sizeName == "width" ? CharWidth : CharHeight);
            target.SetBinding(minProperty, new Binding(sizeName) { Source = target, Converter = scale });
            var size = new MultiBinding { Converter = new FixedConverter(double.NaN), ConverterParameter = true };
            size.Bindings.Add(new Binding(sizeName) { Source = target, Converter = scale });
            size.Bindings.Add(new Binding(fixedName) { Source = target });
            target.SetBinding(sizeProperty, size);
            if (alignmentProperty != null)
            {
                var align = new MultiBinding { Converter = new FixedConverter(HorizontalAlignment.Stretch), ConverterParameter = true };
                align.Bindings.Add(new Binding("alignment") { Source = target, Converter = new AlignmentConverter() });
                align.Bindings.Add(new Binding(fixedName) { Source = target });
                target.SetBinding(alignmentProperty, align);
            }
        }

        private sealed class ScaleConverter : IValueConverter
        {
            private readonly double factor;
            public ScaleConverter(double factor) { this.factor = factor; }
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (double)value * factor;
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => (double)value / factor;
        }

        private sealed class AlignmentConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                switch ((Alignment)value)
                {
                    case Alignment.Right: return HorizontalAlignment.Right;
                    case Alignment.Centered: return HorizontalAlignment.Center;
                    default: return HorizontalAlignment.Left;
                }
            }
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
        }
    }

    /// <summary>The DCL list attribute (items separated by new lines) as the items of a list box, and back.</summary>
    public sealed class ListItemsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var items = new ItemPresenterList();
            if (!string.IsNullOrEmpty(value as string))
                foreach (string item in ((string)value).Split('\n'))
                    items.Add(new ItemPresenter(item));
            return items;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.Join("\n", System.Linq.Enumerable.Select((ItemPresenterList)value, i => i.Name));
    }

    /// <summary>The DCL list attribute as the items of a popup list, and back.</summary>
    public sealed class ListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var items = new StringList();
            if (!string.IsNullOrEmpty(value as string))
                foreach (string item in ((string)value).Split('\n'))
                    items.Add(item);
            return items;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => string.Join("\n", (StringList)value);
    }

    /// <summary>Shows a tile value "1"/"0" as a check mark (toggles, radio buttons).</summary>
    public sealed class TileValueToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as string) == "1";
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => (value as bool?) == true ? "1" : "0";
    }
}
