/*
 * Command-line controller contract: start, terminate, and report running state with change
 * notification.
 */
using System.ComponentModel;

namespace VelleVel
{
    public interface ICLIController : INotifyPropertyChanged
    {
        bool IsRun { get; }

        void Start();

        void Terminate();
    }

}
