/*
 * Groups the player and video export settings. These cover frame rate and frame timing, the output
 * location and name, temporary image storage, and the FFmpeg format, codec, resolution, bitrate
 * and component path. Settings can be copied, saved to a registry store and read back from it.
 * IPlayerSettingsSource only hands out such an object.
 */
using System;
using Renlelia.Settings;

namespace PeldeNor.AnimationCore
{
    public interface IPlayerSettings
    {
        double FramesPerSecond { get; set; }
        TimeSpan TimeBetweenFrames { get; set; }
        bool OutputDebugInfo { get; set; }
        string RecordedVideoSavePath { get; set; }
        string RecordedVideoName_woExtenseion { get; set; }
        string TemporaryImages_DirectoryName { get; }
        string TemporaryImages_DirectoryPath { get; }
        string TemporaryImage_FilenamePattern { get; }
        string TempImages_FilenamePattern_ExportArg { get; }
        ITempImageFormat TemporaryImage_Extension { get; set; }
        IVideoFormat VideoFormat { get; set; }
        ICodec Codec { get; set; }
        IVideoResolution VideoResolution { get; set; }
        double Bitrate_kbps { get; set; }
        string FFmpegComponent_Path { get; set; }
        IPlayerSettings Clone();
        bool WriteToRegistry(RegStorage regStorage);
        bool ReadFromRegistry(RegStorage regStorage);
    }
    public interface IPlayerSettingsSource
    {
        IPlayerSettings PlayerSettings { get; }
    }
}
