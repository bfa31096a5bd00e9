/*
 * Lists the animation timer's two pause-between-frames choices: Fixed and Unlimited.
 */
namespace PeldeNor.AnimationCore.AnimationTimer
{
    public enum ePauseBetweenFramesAlgo
    {
        Fixed,
        Unlimited
    };
}
