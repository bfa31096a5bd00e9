/*
 * Immutable event payload that the frame timer and the player pass for each frame: its index, its
 * time in the animation, the render time of earlier frames and whether it ends playback.
 */
using System;

namespace PeldeNor.AnimationCore
{
    public class FrameInfo : EventArgs
    {
        /// <summary>
        /// Used where no frame index matters, as in Player.GoToTime; the index is then 0.
        /// </summary>
        public FrameInfo(TimeSpan frameStartTime, TimeSpan prevFrames_TotalRenderTime, bool isItLastFrame) : this(0, frameStartTime, prevFrames_TotalRenderTime, isItLastFrame){}

        public FrameInfo(int numFrame, TimeSpan frameStartTime, TimeSpan prevFrames_TotalRenderTime, bool isItLastFrame)
        {
            NumFrame = numFrame;
            FrameStartTime = frameStartTime;
            PrevFrames_TotalRenderTime = prevFrames_TotalRenderTime;
            IsItLastFrame = isItLastFrame;
        }

        public int NumFrame { get; private set; }
        public TimeSpan FrameStartTime { get; private set; }
        public TimeSpan PrevFrames_TotalRenderTime { get; private set; }
        public bool IsItLastFrame { get; private set; }
    }
}
