using System.Windows;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>
    /// Class to access DataContext from columns
    /// </summary>
    /// <see cref="http://stackoverflow.com/questions/2308927/data-binding-via-datagridcolumn-with-parent-datacontext"/>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable instances can be reached from resources and inherit a DataContext; this lets
        /// columns, which are outside the visual tree, bind through Data.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        /// <summary>
        /// Bind Data to the outer DataContext, then reference the proxy as a static resource from
        /// columns.
        /// </summary>
        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Data.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new PropertyMetadata(null));
    }
}
