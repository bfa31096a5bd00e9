/*
 * Selector contract: a command-line controller with change notification, a selection state and a
 * multiple-arguments switch.
 */
using VelleVel.ConsoleInterface;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace VelleVel
{
    public interface ISelector : INotifyPropertyChanged, ICLIController
    {
        bool IsSelected { get; }

        bool MultipleArgs { get; set; }
    }
}
