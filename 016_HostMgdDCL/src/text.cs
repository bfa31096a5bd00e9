using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace HostMgd.DCL
{
    public class text : tile
    {
        public text()
        {
            // Content is null if the "text" template is missing or its root is not a Grid.
            Content = Templates.CreateFromTemplate<Grid>("text");
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }

        // Using a DependencyProperty as the backing store for label.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty labelProperty =
            DependencyProperty.Register("label",typeof(string) , typeof(text), new UIPropertyMetadata(""));

        /// <summary>
        /// Read by the "text" template for the label weight.
        /// </summary>
        public bool is_bold
        {
            get { return (bool)GetValue(is_boldProperty); }
            set { SetValue(is_boldProperty, value); }
        }

        // Using a DependencyProperty as the backing store for is_bold.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty is_boldProperty =
            DependencyProperty.Register("is_bold", typeof(bool), typeof(text), new UIPropertyMetadata(false));

        /// <summary>
        /// Defaults to false; no code in this class reads it.
        /// </summary>
        public bool is_default
        {
            get { return (bool)GetValue(is_defaultProperty); }
            set { SetValue(is_defaultProperty, value); }
        }

        // Using a DependencyProperty as the backing store for is_default.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty is_defaultProperty =
            DependencyProperty.Register("is_default", typeof(bool), typeof(text), new UIPropertyMetadata(false));

        /// <summary>
        /// Stored as an integer and defaults to 0; no code in this class reads it.
        /// </summary>
        public int edit_width
        {
            get { return (int)GetValue(edit_widthProperty); }
            set { SetValue(edit_widthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for edit_width.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty edit_widthProperty =
            DependencyProperty.Register("edit_width", typeof(int), typeof(text), new UIPropertyMetadata(0));

        /// <summary>
        /// Defaults to false; read only through the template or GetAttr.
        /// </summary>
        public bool fixed_width_font
        {
            get { return (bool)GetValue(fixed_width_fontProperty); }
            set { SetValue(fixed_width_fontProperty, value); }
        }

        // Using a DependencyProperty as the backing store for fixed_width_font.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty fixed_width_fontProperty =
            DependencyProperty.Register("fixed_width_font", typeof(bool), typeof(text), new UIPropertyMetadata(false));


        /// <summary>
        /// Text tiles default to a fixed height of 3.0 instead of the tile defaults of false and
        /// 0.0, so they keep their height rather than stretching.
        /// </summary>
        static text()
        {
            fixed_heightProperty.OverrideMetadata(typeof(text), new UIPropertyMetadata(true));
            heightProperty.OverrideMetadata(typeof(text), new UIPropertyMetadata(3.0));
        }
    }
}
