/*
 * Adds a typed Select event to ISelector, whose handler receives the sender and a TData payload.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using VelleVel.ConsoleInterface;

namespace VelleVel
{
    public delegate void SelectEventHandler<TData>(object sender, TData e);

    internal interface ISelector<TData> : ISelector
    {
        event SelectEventHandler<TData> Select;
    }
}
