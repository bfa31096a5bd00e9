using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace HostMgd.DCL
{
    public class toggle : tile
    {
        public toggle()
        {
            // Any earlier value "0" is overwritten.
            Content = Templates.CreateFromTemplate<CheckBox>("toggle");
            (Content as CheckBox).Click += new RoutedEventHandler(check_box_Click);
            // Starts unchecked.
            SetTile("0");
        }

        void check_box_Click(object sender, RoutedEventArgs e)
        {
            // Clicks always come from the user, so user changes are armed before firing.
            this.bUserChanging = true;
            fireActionTile();
        }

        public bool is_tab_stop
        {
            get { return (bool)GetValue(is_tab_stopProperty); }
            set { SetValue(is_tab_stopProperty, value); }
        }

        // Using a DependencyProperty as the backing store for is_tab_stop.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty is_tab_stopProperty =
            DependencyProperty.Register("is_tab_stop", typeof(bool), typeof(toggle), new UIPropertyMetadata(true));
         
        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }

        // Using a DependencyProperty as the backing store for label.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty labelProperty =
            DependencyProperty.Register("label", typeof(string), typeof(toggle), new UIPropertyMetadata(""));

        /// <summary>
        /// Toggles, like text, default to a fixed height of 3.0.
        /// </summary>
        static toggle()
        {
            fixed_heightProperty.OverrideMetadata(typeof(toggle), new UIPropertyMetadata(true));
            heightProperty.OverrideMetadata(typeof(toggle), new UIPropertyMetadata(3.0));
        }
    }
}
