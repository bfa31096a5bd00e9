/*
 * Splits export into a check and the export itself. IsItPossibleToExport returns, as strings,
 * every value an export would use, including the FFmpeg arguments, or else an error text. Export
 * returns a bool and also passes an error text out.
 */
namespace PeldeNor.AnimationCore
{
    public interface IVideoExport
    {
        /* пишет ошибку в strDisplayError
        */
        bool IsItPossibleToExport(
            out string strVideoSaveDirectory,
            out string strVideoFileNameWithExtension,
            out string strTempImagesDirectory,
            out string strTempImagesNamePattern,
            out string strFFmpegComponentPath,
            out string strFFmpegFormatArgument,
            out string strFFmpegCodecArgument,
            out string strFPS,
            out string strExportResolution,
            out string strBitrate_kbps,
            out string strDisplayError);
        bool Export(out string strDisplayError);
    }
}
