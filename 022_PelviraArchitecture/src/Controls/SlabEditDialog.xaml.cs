using System.ComponentModel;
using System.Windows;
using Pelvira.Architecture.ViewModels;

namespace Pelvira.Architecture.Controls
{
    /// <summary>
    /// The slab and roof edit dialog (DataContext: their SlabBaseEditDialogViewModel). The property
    /// grid shows the view model's Properties; an edit there redraws the slab, and a changed
    /// property set or a message of the dialog manager refreshes the grid.
    /// </summary>
    public partial class SlabEditDialog : Window, IManagedDialog
    {
        public SlabEditDialog()
        {
            InitializeComponent();
            DataContextChanged += (s, e) => ShowProperties(e.OldValue as INotifyPropertyChanged, e.NewValue as INotifyPropertyChanged);
        }

        private SlabBaseEditDialogViewModel ViewModel => DataContext as SlabBaseEditDialogViewModel;

        private void ShowProperties(INotifyPropertyChanged oldViewModel, INotifyPropertyChanged newViewModel)
        {
            if (oldViewModel != null)
                oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            if (newViewModel != null)
                newViewModel.PropertyChanged += OnViewModelPropertyChanged;
            _propertyGrid.SelectedObject = ViewModel?.Properties;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Properties")
                _propertyGrid.SelectedObject = ViewModel?.Properties;
        }

        private void OnPropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e) => ViewModel?.OnSlabPropertyEdited();

        private void OnOkClick(object sender, RoutedEventArgs e) => DialogResult = true;

        public void ReceiveEvent(DialogManagerMessage message)
        {
            if (message is UpdateSlabPropertyValuesMessage)
                _propertyGrid.Refresh();
        }
    }
}
