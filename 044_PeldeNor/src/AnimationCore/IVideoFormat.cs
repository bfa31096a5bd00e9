using System.Collections.Generic;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// A video container format and the codecs it accepts.
    /// </summary>
    public interface IVideoFormat
    {
        /* ex: MP4
        */
        string DisplayName { get; }
        /* ex: mp4
        */
        string VideoFileExtension { get; }
        /* FFmpeg command "-format"
           ex: mp4
        */
        string FFmpegArgument_Format { get; }
        HashSet<ICodec> SupportedCodecs { get; }
        /// <summary>
        /// Expected to be one of SupportedCodecs.
        /// </summary>
        ICodec DefaultCodec { get; }
    }
}
