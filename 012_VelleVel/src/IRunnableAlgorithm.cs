/*
 * Disposable contract with a single Run method.
 */
using System;

namespace VelleVel
{
    internal interface IRunnableAlgorithm : IDisposable
    {
        void Run();
    }
}
