/*
 * Contract for objects that refresh their state through UpdateState.
 */
namespace VelleVel
{
    internal interface IUpdatedState
    {
        void UpdateState();
    }
}
