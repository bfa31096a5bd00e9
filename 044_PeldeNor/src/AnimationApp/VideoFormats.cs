/*
 * Describes the choices for video export: container formats and codecs, each holding the argument
 * string ffmpeg receives, and a fixed set of frame sizes. Which formats and codecs go together is
 * not stored here; SupportedCodecs, DefaultCodec and SupportedFormats ask AnimationUtils on every
 * read. Resolutions are built once, on first access, and looked up by their WidthAndHeight key.
 */
using System.Collections.Generic;
using PeldeNor.AnimationCore;

namespace PeldeNor.AnimationApp
{
    /// <summary>A video container: its file extension and ffmpeg's -f argument; codecs from AnimationUtils' tables.</summary>
    public class VideoFormat : IVideoFormat
    {
        public VideoFormat(string strFileExtension, string strFFmpegFormat)
        {
            VideoFileExtension = strFileExtension;
            FFmpegArgument_Format = strFFmpegFormat;
        }
        /// <summary>
        /// The display name is the upper-cased extension, e.g. "mp4" gives "MP4".
        /// </summary>
        public string DisplayName => VideoFileExtension.ToUpperInvariant();
        public string VideoFileExtension { get; }
        public string FFmpegArgument_Format { get; }
        /// <summary>
        /// Computed by AnimationUtils on each access, not kept by this object.
        /// </summary>
        public HashSet<ICodec> SupportedCodecs => AnimationUtils.GetSupportedCodecs(this);
        public ICodec DefaultCodec => AnimationUtils.GetDefaultCodec(this);
        public override string ToString() => DisplayName;
    }

    /// <summary>A video codec: its name and ffmpeg's -c:v argument.</summary>
    public class Codec : ICodec
    {
        public Codec(string strDisplayName, string strFFmpegCodec)
        {
            DisplayName = strDisplayName;
            FFmpegArgument_CodecType = strFFmpegCodec;
        }
        public string DisplayName { get; }
        public string FFmpegArgument_CodecType { get; }
        /// <summary>
        /// Computed by AnimationUtils on each access, as on the format side.
        /// </summary>
        public HashSet<IVideoFormat> SupportedFormats => AnimationUtils.GetSupportedFormats(this);
        public override string ToString() => DisplayName;
    }

    /// <summary>A frame size of the exported video, keyed by "WIDTHxHEIGHT" (ffmpeg's -s argument).</summary>
    public class VideoResolution : IVideoResolution
    {
        /// <summary>
        /// The constructor is private, so only the four sizes listed below exist.
        /// </summary>
        private VideoResolution(string strDisplayName, uint width, uint height)
        {
            DisplayName = strDisplayName;
            Width = width;
            Height = height;
        }
        public string DisplayName { get; }
        public uint Width { get; }
        public uint Height { get; }
        /// <summary>
        /// E.g. "1280x720"; this one string is both the dictionary key and ffmpeg's -s value.
        /// </summary>
        public string WidthAndHeight => Width + "x" + Height;
        /// <summary>
        /// E.g. "720p (1280x720)".
        /// </summary>
        public override string ToString() => DisplayName + " (" + WidthAndHeight + ")";

        private static Dictionary<string, IVideoResolution> _sResolutionsDict;
        public static Dictionary<string, IVideoResolution> sResoultionsDict
        {
            get
            {
                // Filled on the first access only; later reads return the same dictionary.
                if (_sResolutionsDict == null)
                {
                    _sResolutionsDict = new Dictionary<string, IVideoResolution>();
                    // Each size is stored under its own "WIDTHxHEIGHT" key; if two keys matched,
                    // the later entry would replace the earlier one.
                    foreach (VideoResolution r in new[] { new VideoResolution("480p", 640, 480), new VideoResolution("720p", 1280, 720),
                                                          new VideoResolution("1080p", 1920, 1080), new VideoResolution("2160p", 3840, 2160) })
                        _sResolutionsDict[r.WidthAndHeight] = r;
                }
                return _sResolutionsDict;
            }
        }
        /// <summary>
        /// The default is 1080p, found by its key, so it needs "1920x1080" to stay in the table
        /// above.
        /// </summary>
        public static IVideoResolution sDefaultResolution => sResoultionsDict["1920x1080"];
    }
}
