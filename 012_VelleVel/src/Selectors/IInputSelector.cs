/*
 * Contract for an input selector that can be started and stopped.
 */
namespace VelleVel.Selectors
{
    public interface IInputSelector
    {
        void Start();
        void Stop();
    }
}
