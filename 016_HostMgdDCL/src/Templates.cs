/*
 * Exposes one shared instance of the resource dictionary loaded from Templates.xaml, with static
 * lookups that fetch a ControlTemplate, ItemsPanelTemplate or Style by key and return null when
 * the key is missing or holds another type.
 */
using System.Windows;
using System.Windows.Controls;

namespace HostMgd.DCL
{
    /// <summary>
    /// Interaction logic for Templates.xaml
    /// </summary>
    public partial class Templates : ResourceDictionary
    {
        public Templates()
        {
            InitializeComponent();
        }

        public static Templates Current = new Templates();

        public static ControlTemplate ControlTemplate(string name)
        {

            return Current[name] as ControlTemplate;
        }

        public static ItemsPanelTemplate ItemsPanelTemplate(string name)
        {
            return Current[name] as ItemsPanelTemplate;
        }

        /// <summary>
        /// Built in code instead of looked up: the template creates a DistributedPanel with the
        /// given Orientation each time it is applied.
        /// </summary>
        public static ItemsPanelTemplate ItemsPanelTemplate(System.Windows.Controls.Orientation orient)
        {
            var fe_factory = new FrameworkElementFactory(typeof(DistributedPanel));
            fe_factory.SetValue(DistributedPanel.OrientationProperty, orient);

            return new ItemsPanelTemplate(fe_factory);
        }

        public static Style Style(string name)
        {
            return Current[name] as Style;
        }

        public static T CreateFromTemplate<T>(string name) where T : class
        {
            // LoadContent builds a fresh element tree on each call, so every caller gets its own
            // content; default(T) is null because T is a class.
            var template = Current[name] as ControlTemplate;
            if (template == null)
                return default(T);

            return template.LoadContent() as T;
        }
    }
}
