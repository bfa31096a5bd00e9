using System.Windows.Controls;

namespace VelveNix.Views
{
    /// <summary>
    ///     Логика взаимодействия для HintTab.xaml
    /// </summary>
    public partial class HintView : UserControl
    {
        /// <summary>
        /// Holds no logic of its own; all content comes from the XAML and its data context.
        /// </summary>
        public HintView()
        {
            InitializeComponent();
        }
    }
}
