/*
 * Holds a nullable dialog outcome that notifies bindings on every assignment, even when the same
 * value is assigned again.
 */
using GalaSoft.MvvmLight;

namespace VelveNix.ViewModels.General
{
    internal class DialogViewModel : ViewModelBase
    {
        private bool? _dialogResult;
        public bool? DialogResult
        {
            get => _dialogResult;
            set
            {
                _dialogResult = value;
                RaisePropertyChanged(nameof(DialogResult));
            }
        }
    }
}
