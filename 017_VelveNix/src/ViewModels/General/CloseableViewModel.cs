/*
 * Gives derived view models a bindable CloseCommand. Executing it raises RequestClose with the
 * view model as sender, and any actual closing is left to subscribers.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace VelveNix.ViewModels.General
{
    internal abstract class CloseableViewModel : ViewModelBase
    {
        private readonly RelayCommand _closeCommand;

        protected CloseableViewModel()
        {
            _closeCommand = new RelayCommand(OnRequestClose);
        }

        public event EventHandler? RequestClose;

        public ICommand CloseCommand => _closeCommand;

        private void OnRequestClose()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
