/*
 * WPF control that shows the specification objects tree bound to a
 * SpecObjectsTreeControl_ViewModel and pushes the tree's current selection back into that view
 * model.
 */
using System.Windows;
using System.Windows.Controls;

using McSpec.ViewModels;

namespace McSpec
{
    /// <summary>
    /// Interaction logic for SpecObjectsTreeControl.xaml
    /// </summary>
    public partial class SpecObjectsTreeControl : UserControl
    {
        SpecObjectsTreeControl_ViewModel m_ViewModel;

        public SpecObjectsTreeControl(SpecObjectsTreeControl_ViewModel viewModel)
        {
            InitializeComponent();
            m_ViewModel = viewModel;
            this.DataContext = m_ViewModel;
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedEventArgs e)
        {
            if (m_ViewModel == null)
                return;
            // проверяем соответствие
            var tv = sender as TreeView;
            // A selection that is not an MFC_SpecObjectNode_ViewModel, or no selection at all, is
            // written to SelectedItem as null.
            if (tv == null) return;
            // устанавливаем выделенный элемент VM
            m_ViewModel.SelectedItem = tv.SelectedItem as MFC_SpecObjectNode_ViewModel;
        }
    }
}
