/*
 * Names three service lifetimes: Transient, Singleton and Scope.
 */
using VelleVel.UserInterface;
using System.Windows;

namespace VelleVel.DependencyInjection
{
    public enum ServiceLifetime
    {
        Transient,
        Singleton,
        Scope
    }

}
