/*
 * Exports the recorded frames as a video by running ffmpeg as a child process.
 * IsItPossibleToExport gathers every command-line piece from the player's settings and checks the
 * settings, the save directory and the ffmpeg executable. Export calls it first, builds the ffmpeg
 * arguments from its results, runs the process and reports ffmpeg's error output when it exits
 * with a non-zero code.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Joins the recorded temporary frame images into a video with ffmpeg (an outside program,
    /// found at the player settings' FFmpeg path), by the settings' format, codec, fps,
    /// resolution and bitrate.
    /// </summary>
    internal class ImageConverterFFMpeg : IVideoExport
    {
        private readonly Player m_Player;

        public ImageConverterFFMpeg(Player player)
        {
            m_Player = player;
        }

        public bool IsItPossibleToExport(out string strVideoSaveDirectory, out string strVideoFileNameWithExtension,
            out string strTempImagesDirectory, out string strTempImagesNamePattern, out string strFFmpegComponentPath,
            out string strFFmpegFormatArgument, out string strFFmpegCodecArgument, out string strFPS,
            out string strExportResolution, out string strBitrate_kbps, out string strDisplayError)
        {
            // With no player or no settings every value below becomes null; the null-conditional
            // chains let the check further down report this without throwing first.
            IPlayerSettings s = m_Player?.PlayerSettings;
            strVideoSaveDirectory = s?.RecordedVideoSavePath;
            // E.g. the name "clip" with the extension "mp4" gives "clip.mp4".
            strVideoFileNameWithExtension = s?.VideoFormat == null ? null : s.RecordedVideoName_woExtenseion + "." + s.VideoFormat.VideoFileExtension;
            strTempImagesDirectory = s?.TemporaryImages_DirectoryPath;
            strTempImagesNamePattern = s == null ? null : s.TempImages_FilenamePattern_ExportArg + "." + s.TemporaryImage_Extension?.FileNameExtension;
            // The executable is "ffmpeg.exe" on Windows NT and "ffmpeg" elsewhere; a null path is
            // treated as empty, leaving just the file name for File.Exists to look up relative to
            // the current directory.
            strFFmpegComponentPath = s == null ? null : Path.Combine(s.FFmpegComponent_Path ?? string.Empty, Environment.OSVersion.Platform == PlatformID.Win32NT ? "ffmpeg.exe" : "ffmpeg");
            strFFmpegFormatArgument = s?.VideoFormat?.FFmpegArgument_Format;
            strFFmpegCodecArgument = s?.Codec?.FFmpegArgument_CodecType;
            // Invariant culture keeps locale separators out of the numbers passed to ffmpeg.
            strFPS = s?.FramesPerSecond.ToString(CultureInfo.InvariantCulture);
            strExportResolution = s?.VideoResolution?.WidthAndHeight;
            strBitrate_kbps = s?.Bitrate_kbps.ToString(CultureInfo.InvariantCulture);
            strDisplayError = null;
            // The checks run in order and only the first failure sets the message.
            if (s == null || s.VideoFormat == null || s.Codec == null || s.VideoResolution == null)
                strDisplayError = "Video export settings are not set.";
            else if (string.IsNullOrEmpty(strVideoSaveDirectory) || !Directory.Exists(strVideoSaveDirectory))
                strDisplayError = "Video save directory doesn't exist: " + strVideoSaveDirectory;
            else if (!File.Exists(strFFmpegComponentPath))
                strDisplayError = "FFmpeg is not found: " + strFFmpegComponentPath;
            return strDisplayError == null;
        }

        public bool Export(out string strDisplayError)
        {
            if (!IsItPossibleToExport(out string dir, out string file, out string tmpDir, out string pattern, out string ffmpeg,
                    out string format, out string codec, out string fps, out string size, out string bitrate, out strDisplayError))
                return false;
            // -y overwrites an existing output file without asking, both paths are quoted in case
            // they contain spaces, and the bitrate gets a "k" suffix because it is in kbps.
            string args = string.Format("-y -framerate {0} -i \"{1}\" -f {2} -c:v {3} -s {4} -b:v {5}k \"{6}\"",
                fps, Path.Combine(tmpDir, pattern), format, codec, size, bitrate, Path.Combine(dir, file));
            try
            {
                // Without the shell, the ffmpeg path is run directly; standard error is redirected
                // because ffmpeg writes its messages there.
                using (Process p = Process.Start(new ProcessStartInfo(ffmpeg, args) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardError = true }))
                {
                    // Reading standard error to the end before WaitForExit stops a full pipe
                    // buffer from blocking ffmpeg while this thread waits.
                    string err = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    // On a non-zero exit code, ffmpeg's whole error output becomes the message
                    // shown to the user.
                    if (p.ExitCode != 0)
                        strDisplayError = err;
                    return p.ExitCode == 0;
                }
            }
            catch (Exception error)
            {
                // A failure to start the process, such as a missing or unrunnable executable, is
                // reported through the exception message.
                strDisplayError = error.Message;
                return false;
            }
        }
    }
}
