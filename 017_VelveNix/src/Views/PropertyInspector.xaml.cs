/*
 * User control whose content comes entirely from its XAML; the code only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelveNix.Views
{
    /// <summary>
    /// Логика взаимодействия для PropertyInspector.xaml
    /// </summary>
    public partial class PropertyInspector : UserControl
    {
        public PropertyInspector()
        {
            InitializeComponent();
        }
    }
}
