using System.Collections.Generic;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// A video codec and the formats it can be written into.
    /// </summary>
    public interface ICodec
    {
        /* ex: H.265
        */
        string DisplayName { get; }
        /* FFmpeg command "-codec"
           ex: H265
        */
        string FFmpegArgument_CodecType { get; }
        /// <summary>
        /// Pairs with IVideoFormat.SupportedCodecs to describe valid format and codec pairs.
        /// </summary>
        HashSet<IVideoFormat> SupportedFormats { get; }
    }
}
