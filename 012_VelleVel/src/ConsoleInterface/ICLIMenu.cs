/*
 * Menu controller contract that raises Closing and reports how the menu ended: None, Cancel or Ok.
 */
using System;
using System.ComponentModel;

namespace VelleVel.ConsoleInterface
{
    public interface ICLIMenu : ICLIController, INotifyPropertyChanged
    {
        event EventHandler Closing;

        EndResult Result { get; }
    }

    public enum EndResult
    {
        None,
        Cancel,
        Ok
    }
}
