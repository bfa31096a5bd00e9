/*
 * Handler shapes for execute and can-execute; each receives the command and its parameter.
 */
namespace Pelvira.Wpf.ViewModels.Commands {
    public delegate void ExecuteCallback(DelegateCommand command, object parameter);
    public delegate bool CanExecuteCallback(DelegateCommand command, object parameter);
}
