using System.Collections.Generic;
using System.Windows.Input;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Wpf.Extensions
{
    /// <summary>
    /// Allows operate any command object which implements the <see cref="ICommand"/> interface.
    /// </summary>
    public static class ICommandExtensions
    {
        #region ICommandExtensions Members
        /// <summary>
        /// Raise changing event of the <see cref="ICommand.CanExecute"/> method for the command
        /// if exists <see langword="private"/> method directly invokes this event.
        /// </summary>
        /// <param name="command">The command to operate.</param>
        public static void RaiseCanExecuteChangedEvent(this ICommand command)
        {
            // Only DelegateCommand and CommandItem can raise the event. Other ICommand types are
            // silently ignored.
            if (command is DelegateCommand)
            {
                ((DelegateCommand)command).RaiseCanExecuteChanged();
            }
            else
            {
                var item = command as CommandItem;
                if (item != null)
                    item.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Raise changing event of the <see cref="ICommand.CanExecute"/> method for all commands in sequence
        /// which has <see langword="private"/> method directly invokes this event.
        /// </summary>
        /// <param name="commands">The commands to operate.</param>
        public static void RaiseCanExecuteChangedEvent(this IEnumerable<ICommand> commands)
        {
            // A null sequence is ignored. Each element is passed to the single-command overload.
            if (commands != null)
                foreach (var command in commands)
                    RaiseCanExecuteChangedEvent(command);
        }
        #endregion
    }
}
