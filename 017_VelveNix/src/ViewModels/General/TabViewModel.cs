/*
 * Holds the object currently selected in a tab and notifies bindings only when a different value
 * is assigned.
 */
using GalaSoft.MvvmLight;

namespace VelveNix.ViewModels.General
{
    internal class TabViewModel : ViewModelBase
    {
        private ViewModelBase _selectedObject;
        public ViewModelBase SelectedObject
        {
            get => _selectedObject;
            set
            {
                if (_selectedObject != value)
                {
                    _selectedObject = value;
                    RaisePropertyChanged(nameof(SelectedObject));
                }
            }
        }
    }
}
