/*
 * Holds player and video export settings and keeps linked values consistent. Frames per second and
 * the time between frames are stored together, and each setter recomputes the other. Setting the
 * save path rebuilds the temporary image directory path, and setting the video format resets the
 * codec. WriteToRegistry stores each setting under its property name, with format, codec, image
 * type and resolution stored as lookup keys. ReadFromRegistry maps those keys back through static
 * dictionaries and assigns them through the setters, so the same links apply on load.
 */
using Renlelia.Settings;
using PeldeNor.AnimationCore.AnimationTimer;
using PeldeNor.AnimationCore.AnimationUI;
using PeldeNor.AnimationApp;
using Pelvira;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

namespace PeldeNor.AnimationCore
{
    public class PlayerSettings : IPlayerSettings
    {
        /// <summary>
        /// Both fields start from the same default rate and are kept in step by the two setters
        /// below.
        /// </summary>
        private double m_FramesPerSecond = AnimationUtils.sDefault_FramePerSecond;
        private TimeSpan m_TimeBetweenFrames = FrameTimer.FpsToFrameTime(AnimationUtils.sDefault_FramePerSecond);
        private bool m_bOutoutDebugInfo = false;
        private string m_strRecordedVideoSavePath = string.Empty;
        private string m_strRecordedVideoName_woExtenseion = string.Empty;
        /// <summary>
        /// Derived from the save path and never set from outside this class.
        /// </summary>
        private string m_strTemporaryImages_DirectoryPath = string.Empty;
        private ITempImageFormat m_TemporaryImage_Extension = TempImageFormat.sDefaultTempImageExtension;
        /// <summary>
        /// Format, codec and resolution hold shared instances that are looked up by key on load;
        /// Clone copies the references.
        /// </summary>
        private IVideoFormat m_VideoFormat = null;
        private ICodec m_Codec = null;
        private IVideoResolution m_VideoResolution = null;
        private double m_Bitrate_kbps = AnimationUtils.sDefault_Bitrate_kbps;
        private string m_strFFmpegComponent_Path = string.Empty;    // ffmpeg directory path
        /// <summary>
        /// The codec comes from the default format. With the save path still empty, the temporary
        /// directory path becomes the bare name "TemporaryImages", since Path.Combine with an empty
        /// first part returns the second.
        /// </summary>
        public PlayerSettings()
        {
            m_VideoFormat = AnimationUtils.sDefault_VideoFormat;
            InitCodecFromVideoFormat();
            m_VideoResolution = AnimationApp.VideoResolution.sDefaultResolution;
            Rebuild_TemporaryImages_DirectoryPath();
        }
		// system
        public double FramesPerSecond
        {
            get { return m_FramesPerSecond; }
            set
            {
                // Changing the rate recomputes TimeBetweenFrames with FrameTimer.FpsToFrameTime;
                // the update happens only when Util.FNE(old, new) is true.
                if (Util.FNE(m_FramesPerSecond, value))
                {
                    m_FramesPerSecond = value;
                    m_TimeBetweenFrames = FrameTimer.FpsToFrameTime(m_FramesPerSecond);
                }
            }
        }
        public TimeSpan TimeBetweenFrames
        {
            get { return m_TimeBetweenFrames; }
            set
            {
                // This is the reverse link: a new interval recomputes the rate with
                // FrameTimer.FrameTimeToFPS.
                if (value != m_TimeBetweenFrames)
                {
                    m_TimeBetweenFrames = value;
                    m_FramesPerSecond = FrameTimer.FrameTimeToFPS(m_TimeBetweenFrames);
                }
            }
        }
        public bool OutputDebugInfo
        {
            get { return m_bOutoutDebugInfo; }
            set
            {
                if (value != m_bOutoutDebugInfo)
                {
                    m_bOutoutDebugInfo = value;
                }
            }
        }
        public string RecordedVideoSavePath
        {
            get { return m_strRecordedVideoSavePath; }
            set
            {
                // Each new save path rebuilds TemporaryImages_DirectoryPath; for example "Videos"
                // gives "Videos\TemporaryImages" on Windows.
                if (value != m_strRecordedVideoSavePath)
                {
                    m_strRecordedVideoSavePath = value;
                    Rebuild_TemporaryImages_DirectoryPath();
                }
            }
        }
        public string RecordedVideoName_woExtenseion
        {
            get { return m_strRecordedVideoName_woExtenseion; }
            set
            {
                if (value != m_strRecordedVideoName_woExtenseion)
                {
                    m_strRecordedVideoName_woExtenseion = value;
                }
            }
        }
        public string TemporaryImages_DirectoryName   		// like a "TemporaryImages".  
		{ 
			get { return ("TemporaryImages"); }
		}
        public string TemporaryImages_DirectoryPath   		// like a "some_folder/TemporaryImages".  
		{ 
			get { return (m_strTemporaryImages_DirectoryPath); }
            // Private setter; only Rebuild_TemporaryImages_DirectoryPath assigns it.
            private set
            {
                if (value != m_strTemporaryImages_DirectoryPath)
                {
                    m_strTemporaryImages_DirectoryPath = value;
                }
            }
        }
        /// <summary>
        /// Composite format for a frame index, so frame 42 becomes "frame_0000000042"; it pairs
        /// with TempImages_FilenamePattern_ExportArg, the printf-style form of the same ten-digit
        /// zero-padded name.
        /// </summary>
        public string TemporaryImage_FilenamePattern   		// like a "frame_{0:D10}"  
		{ 
			get { return ("frame_{0:D10}"); }
		}
        /// <summary>
        /// Player.Record takes the text before '%' here as the file name prefix when it looks for
        /// earlier screenshots.
        /// </summary>
        public string TempImages_FilenamePattern_ExportArg		// like a "frame_%010d"
        { 
			get { return ("frame_%010d"); }
		}
        public ITempImageFormat TemporaryImage_Extension   // "jpeg" or "png" 
        {
            get { return m_TemporaryImage_Extension; }
            set
            {
                if (value != m_TemporaryImage_Extension)
                    m_TemporaryImage_Extension = value;
            }
        }

		// export
        public IVideoFormat VideoFormat
        {
            get { return m_VideoFormat; }
            set
            {
                // A new format resets Codec to that format's default or a supported codec, so
                // VideoFormat must be set before Codec.
                if (value != m_VideoFormat)
                {
                    m_VideoFormat = value;
                    InitCodecFromVideoFormat();
                }
            }
        }
        public ICodec Codec
        {
            get { return m_Codec; }
            set
            {
                // Any codec is accepted here; ReadFromRegistry checks membership in
                // SupportedCodecs itself before assigning.
                if (value != m_Codec)
                    m_Codec = value;
            }
        }
        public IVideoResolution VideoResolution
        {
            get { return m_VideoResolution; }
            set
            {
                if (value != m_VideoResolution)
                    m_VideoResolution = value;
            }
        }
        public double Bitrate_kbps
        {
            get { return m_Bitrate_kbps; }
            set
            {
                if (Util.FNE(m_Bitrate_kbps, value))
                    m_Bitrate_kbps = value;
            }
        }
        public string FFmpegComponent_Path
        {
            get { return m_strFFmpegComponent_Path; }
            set
            {
                if (value != m_strFFmpegComponent_Path)
                {
                    m_strFFmpegComponent_Path = value;
                }
            }
        }
		// private
        private void InitCodecFromVideoFormat()
        {
            // Picks the format's DefaultCodec, else the first codec its SupportedCodecs set
            // enumerates, else null; with no format the codec becomes null.
            ICodec cd = null;
            if (m_VideoFormat != null)
            {
                cd = m_VideoFormat.DefaultCodec;
                if (cd == null)
                {
                    var setAllowCodecs = m_VideoFormat.SupportedCodecs;
                    if (setAllowCodecs != null && setAllowCodecs.Count > 0)
                        cd = setAllowCodecs.FirstOrDefault();
                }
            }
            m_Codec = cd;
        }
        private void Rebuild_TemporaryImages_DirectoryPath()
        {
            // A null save path leaves the directory path empty; otherwise it is the save path
            // combined with the fixed directory name.
            string strTemporaryImages_DirectoryPath = string.Empty;
            if (this.RecordedVideoSavePath != null && this.TemporaryImages_DirectoryName != null)
                strTemporaryImages_DirectoryPath = Path.Combine(this.RecordedVideoSavePath, this.TemporaryImages_DirectoryName);
            TemporaryImages_DirectoryPath = strTemporaryImages_DirectoryPath;
        }
		// public methods
        public IPlayerSettings Clone()   // not use this function for serialize / deserialize data
        {
            // Starts from a default instance, then copies every field directly, bypassing the
            // setters, so the temporary directory path and codec are copied as they are instead of
            // being re-derived. Format, codec, resolution and image type references are shared,
            // not duplicated.
            PlayerSettings settings = new PlayerSettings();
            settings.m_FramesPerSecond = m_FramesPerSecond;
            settings.m_TimeBetweenFrames = m_TimeBetweenFrames;
            settings.m_bOutoutDebugInfo = m_bOutoutDebugInfo;
            settings.m_strRecordedVideoSavePath = m_strRecordedVideoSavePath;
            settings.m_strRecordedVideoName_woExtenseion = m_strRecordedVideoName_woExtenseion;
            settings.m_strTemporaryImages_DirectoryPath = m_strTemporaryImages_DirectoryPath;
            settings.m_TemporaryImage_Extension = m_TemporaryImage_Extension;
            settings.m_VideoFormat = m_VideoFormat;
            settings.m_Codec = m_Codec;
            settings.m_VideoResolution = m_VideoResolution;
            settings.m_Bitrate_kbps = m_Bitrate_kbps;
            settings.m_strFFmpegComponent_Path = m_strFFmpegComponent_Path;
            return settings;
        }
        public bool WriteToRegistry(RegStorage regStorage)
        {
            // Returns false only for a null storage; each value is keyed by the property name that
            // Util.GetNameOf yields.
            if (regStorage == null)
                return false;
            // TimeBetweenFrames and TemporaryImages_DirectoryPath are not written; loading
            // FramesPerSecond and RecordedVideoSavePath rebuilds them through the setters.
            string strThisPropName = Util.GetNameOf(() => FramesPerSecond);
            AnimationUtils.WriteToReg(regStorage, strThisPropName, m_FramesPerSecond);
            strThisPropName = Util.GetNameOf(() => OutputDebugInfo);
            AnimationUtils.WriteToReg(regStorage, strThisPropName, m_bOutoutDebugInfo);
            strThisPropName = Util.GetNameOf(() => RecordedVideoSavePath);
            AnimationUtils.WriteToReg(regStorage, strThisPropName, m_strRecordedVideoSavePath);
            strThisPropName = Util.GetNameOf(() => RecordedVideoName_woExtenseion);
            AnimationUtils.WriteToReg(regStorage, strThisPropName, m_strRecordedVideoName_woExtenseion);

            // Object-valued settings are written as their string keys, the same keys that
            // ReadFromRegistry looks up in the static dictionaries; a null setting is written as
            // an empty string.
            strThisPropName = Util.GetNameOf(() => TemporaryImage_Extension);
            string strTemporaryImage_Extension = string.Empty;
            if (m_TemporaryImage_Extension != null)
                strTemporaryImage_Extension = m_TemporaryImage_Extension.FileNameExtension;
            AnimationUtils.WriteToReg(regStorage, strThisPropName, strTemporaryImage_Extension);
            strThisPropName = Util.GetNameOf(() => VideoFormat);
            string strVideoFormat_FFmpegArgument_Format = string.Empty;
            if (m_VideoFormat != null)
                strVideoFormat_FFmpegArgument_Format = m_VideoFormat.FFmpegArgument_Format;
            AnimationUtils.WriteToReg(regStorage, strThisPropName, strVideoFormat_FFmpegArgument_Format);

            strThisPropName = Util.GetNameOf(() => Codec);
            string strCodec_FFmpegArgument_CodecType = string.Empty;
            if (m_Codec != null)
                strCodec_FFmpegArgument_CodecType = m_Codec.FFmpegArgument_CodecType;
            AnimationUtils.WriteToReg(regStorage, strThisPropName, strCodec_FFmpegArgument_CodecType);

            strThisPropName = Util.GetNameOf(() => VideoResolution);
            string strVideoResolution_WidthAndHeight = string.Empty;
            if (m_VideoResolution != null)
                strVideoResolution_WidthAndHeight = m_VideoResolution.WidthAndHeight;
            AnimationUtils.WriteToReg(regStorage, strThisPropName, strVideoResolution_WidthAndHeight);

            strThisPropName = Util.GetNameOf(() => Bitrate_kbps);
            AnimationUtils.WriteToReg(regStorage, strThisPropName, m_Bitrate_kbps);

            strThisPropName = Util.GetNameOf(() => FFmpegComponent_Path);
            AnimationUtils.WriteToReg(regStorage, strThisPropName, m_strFFmpegComponent_Path);

            return true;
        }
        public bool ReadFromRegistry(RegStorage regStorage)
        {
            // Returns false only for a null storage, and true otherwise. Each setting is read on
            // its own; for the string and lookup settings an empty value is skipped and an unknown
            // key keeps the current value, except the resolution.
            if (regStorage == null)
                return false;
            string strThisPropName;
            string strRes;
            strThisPropName = Util.GetNameOf(() => FramesPerSecond);
            if (AnimationUtils.ReadFromReg(regStorage, strThisPropName, out strRes))
            {
                try
                {
                    double res;
                    // Assigned through the setter so TimeBetweenFrames is recomputed; a failed
                    // conversion keeps the current rate.
                    if (AnimationUtils.ConvertToDouble(strRes, out res))
                        this.FramesPerSecond = res;
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
            }
            strThisPropName = Util.GetNameOf(() => OutputDebugInfo);
            if (AnimationUtils.ReadFromReg(regStorage, strThisPropName, out strRes))
            {
                try
                {
                    // Convert.ToBoolean accepts only True or False in any case; other text throws
                    // FormatException, which is logged and leaves the flag unchanged.
                    this.OutputDebugInfo = Convert.ToBoolean(strRes);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
            }
            strThisPropName = Util.GetNameOf(() => RecordedVideoSavePath);
            if (AnimationUtils.ReadFromReg(regStorage, strThisPropName, out strRes) && !String.IsNullOrEmpty(strRes))
                this.RecordedVideoSavePath = strRes;
            strThisPropName = Util.GetNameOf(() => RecordedVideoName_woExtenseion);
            if (AnimationUtils.ReadFromReg(regStorage, strThisPropName, out strRes) && !String.IsNullOrEmpty(strRes))
                this.RecordedVideoName_woExtenseion = strRes;
            // The format is loaded before the codec because assigning it resets the codec.
            strThisPropName = Util.GetNameOf(() => VideoFormat);
            if (AnimationUtils.ReadFromReg(regStorage, strThisPropName, out strRes) && !String.IsNullOrEmpty(strRes))
            {
                IVideoFormat event_triggered = null;
                string strVideoFormat_FFmpegArgument_Format = strRes;
                if (AnimationUtils.sVideoFormatsDict != null)
                {
                    if (AnimationUtils.sVideoFormatsDict.ContainsKey(strVideoFormat_FFmpegArgument_Format))
                        event_triggered = AnimationUtils.sVideoFormatsDict[strVideoFormat_FFmpegArgument_Format];
                }
                if (event_triggered != null)
                    VideoFormat = event_triggered;
            }
            strThisPropName = Util.GetNameOf(() => Codec);
            if (AnimationUtils.ReadFromReg(regStorage, strThisPropName, out strRes) && !String.IsNullOrEmpty(strRes))
            {
                // The stored codec is kept only if the dictionary knows it and the current format
                // supports it; otherwise the codec chosen when the format was set stays.
                HashSet<ICodec> setAllowCodecs = null;
                IVideoFormat thisVF = this.VideoFormat;
                if (thisVF != null)
                    setAllowCodecs = thisVF.SupportedCodecs;
                if (setAllowCodecs != null)
                {
                    ICodec event_triggered = null;
                    string strCodec_FFmpegArgument_CodecType = strRes;
                    if (AnimationUtils.sVideoCodecsDict != null)
                    {
                        if (AnimationUtils.sVideoCodecsDict.ContainsKey(strCodec_FFmpegArgument_CodecType))
                            event_triggered = AnimationUtils.sVideoCodecsDict[strCodec_FFmpegArgument_CodecType];
                    }
                    if (event_triggered != null && setAllowCodecs.Contains(event_triggered))
                        Codec = event_triggered;
                }
            }
            strThisPropName = Util.GetNameOf(() => TemporaryImage_Extension);
            if (AnimationUtils.ReadFromReg(regStorage, strThisPropName, out strRes) && !String.IsNullOrEmpty(strRes))
            {
                ITempImageFormat event_triggered = null;
                string strTemporaryImage_Extension = strRes;
                if (TempImageFormat.sTempImagesExtensionsDict != null)
                {
                    if (TempImageFormat.sTempImagesExtensionsDict.ContainsKey(strTemporaryImage_Extension))
                        event_triggered = TempImageFormat.sTempImagesExtensionsDict[strTemporaryImage_Extension];
                }
                if (event_triggered != null)
                    TemporaryImage_Extension = event_triggered;
            }
            strThisPropName = Util.GetNameOf(() => VideoResolution);
            if (AnimationUtils.ReadFromReg(regStorage, strThisPropName, out strRes) && !String.IsNullOrEmpty(strRes))
            {
                // Unlike the other lookups, an unknown resolution key falls back to
                // sDefaultResolution instead of keeping the current value.
                IVideoResolution event_triggered = AnimationApp.VideoResolution.sDefaultResolution;
                string strVideoResolution = strRes;
                if (AnimationApp.VideoResolution.sResoultionsDict != null)
                {
                    if (AnimationApp.VideoResolution.sResoultionsDict.ContainsKey(strVideoResolution))
                        event_triggered = AnimationApp.VideoResolution.sResoultionsDict[strVideoResolution];
                }
                if (event_triggered != null)
                    VideoResolution = event_triggered;
            }

            strThisPropName = Util.GetNameOf(() => Bitrate_kbps);
            if (AnimationUtils.ReadFromReg(regStorage, strThisPropName, out strRes))
            {
                try
                {
                    double res;
                    if (AnimationUtils.ConvertToDouble(strRes, out res))
                        this.Bitrate_kbps = res;
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
            }

            strThisPropName = Util.GetNameOf(() => FFmpegComponent_Path);
            // An empty stored path keeps the current one.
            if (AnimationUtils.ReadFromReg(regStorage, strThisPropName, out strRes) && !String.IsNullOrEmpty(strRes))
            {
                FFmpegComponent_Path = strRes;
            }

            return true;
        }
    }
}
