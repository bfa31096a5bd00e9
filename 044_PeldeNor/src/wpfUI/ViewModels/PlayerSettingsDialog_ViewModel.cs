/*
 * Exposes one IPlayerSettings object to the player settings dialog as bindable properties. Each
 * property reads from and writes to that object, falling back to a default, an empty string or
 * null when it is null. Setters write only when the new value differs, some only when it is also
 * valid, yet always raise change notifications, so the view re-reads the stored value after an
 * ignored input. The Display_…_Btn flags compare current values with their defaults and are
 * re-announced by the setters they depend on.
 */
using System;
using System.Linq.Expressions;

using Pelvira.Wpf.ViewModels;
using System.Collections.Generic;
using Pelvira.Wpf.ViewModels.Commands;
using PeldeNor.AnimationCore;
using Pelvira;
using PeldeNor.AnimationApp;

namespace PeldeNor.wpfUI.ViewModels
{
    public class PlayerSettingsDialog_ViewModel : ViewModelBase
    {
        #region Private fields ---------------------------------------------------------------

        /// <summary>
        /// May be null; every property then returns its fallback and setters only raise
        /// notifications.
        /// </summary>
        private IPlayerSettings m_PlayerSettings = null;

        #endregion Private fields


        #region Constructors -----------------------------------------------------------------

        public PlayerSettingsDialog_ViewModel(IPlayerSettings playerSettings) : base()
        {
            this.m_PlayerSettings = playerSettings;
        }

        #endregion Constructors


        #region Interface properties ---------------------------------------------------------

        public IPlayerSettings PlayerSettings
        {
            get { return m_PlayerSettings; }
        }

        public bool IsItDebug
        {
            get
            {
                // Always false in this class, so anything bound to it stays off.
                return false;
            }
        }

        // Frames per second
        public double FramesPerSecond
        {
            get 
            {
                if (m_PlayerSettings != null)
                    return m_PlayerSettings.FramesPerSecond;

                // Without settings the dialog shows the application default rate.
                return AnimationUtils.sDefault_FramePerSecond; 
            }
            set
            {
                if (m_PlayerSettings != null)
                {
                    // Util.FNE guards the write, so a value it doesn't report as different leaves
                    // the settings untouched.
                    if (Util.FNE(value, m_PlayerSettings.FramesPerSecond))
                    {
                        m_PlayerSettings.FramesPerSecond = value;
                    }
                }
                NotifyPropertyChanged(() => FramesPerSecond);
                // The frame interval is announced too, so a binding to it re-reads the settings
                // after the rate was set.
                NotifyPropertyChanged(() => TimeBetweenFrames_Seconds);

                // Отображение кнопки сброса значения частоты смены кадров
                NotifyPropertyChanged(() => Display_ReturnDefaultFPSValue_Btn);
            }
        }

        // TimeBetweenFrames
        public double TimeBetweenFrames_Seconds
        {
            get
            {
                if (m_PlayerSettings != null)
                {
                    // Read as TotalSeconds of the stored TimeSpan, so a 40 ms interval shows as
                    // 0.04.
                    return m_PlayerSettings.TimeBetweenFrames.TotalSeconds;
                }
                return 0;
            }
            set
            {
                if (m_PlayerSettings != null)
                {
                    // Values for which Util.FGT(value, 0.0) fails are not stored, and the
                    // notifications below make the field show the stored interval again.
                    if (Util.FGT(value, 0.0))
                    {
                        // For example 0.04 seconds becomes a 40 ms TimeSpan; the comparison with
                        // the stored interval is made between TimeSpans, not doubles.
                        TimeSpan tsTimeBetweenFrames = TimeSpan.FromSeconds(value);
                        if (tsTimeBetweenFrames != m_PlayerSettings.TimeBetweenFrames)
                        {
                            m_PlayerSettings.TimeBetweenFrames = tsTimeBetweenFrames;
                        }
                    }
                }
                NotifyPropertyChanged(() => TimeBetweenFrames_Seconds);
                NotifyPropertyChanged(() => FramesPerSecond);

                // Отображение кнопки сброса значения частоты смены кадров
                NotifyPropertyChanged(() => Display_ReturnDefaultFPSValue_Btn);
            }
        }

        public bool Display_ReturnDefaultFPSValue_Btn
        {
            get
            {
                // Reads through FramesPerSecond, so with no settings object the default is
                // compared with itself.
                return Util.FNE(FramesPerSecond, AnimationUtils.sDefault_FramePerSecond);
            }
        }

        // OutputDebugInfo
        public bool OutputDebugInfo
        {
            get
            {
                if (m_PlayerSettings != null)
                {
                    return m_PlayerSettings.OutputDebugInfo;
                }
                return false;
            }
            set
            {
                if (m_PlayerSettings != null && value != m_PlayerSettings.OutputDebugInfo)
                {
                    m_PlayerSettings.OutputDebugInfo = value;
                }
                NotifyPropertyChanged(() => OutputDebugInfo);
            }
        }

        // Путь сохранения записанного видео
        public string RecordedVideoSavePath
        {
            get 
            {
                if (m_PlayerSettings != null)
                    return m_PlayerSettings.RecordedVideoSavePath;

                return string.Empty; 
            }
            set
            {
                if (m_PlayerSettings != null)
                {
                    if (value != m_PlayerSettings.RecordedVideoSavePath)
                        m_PlayerSettings.RecordedVideoSavePath = value;
                }
                NotifyPropertyChanged(() => RecordedVideoSavePath);
            }
        }

        // Наименование папки c временными изображениями.
        public string TemporaryImages_DirectoryName
        {
            get 
            {
                if (m_PlayerSettings != null)
                    return m_PlayerSettings.TemporaryImages_DirectoryName;

                return string.Empty; 
            }
        }

        // Папка c временными изображениями.
        public string TemporaryImages_DirectoryPath
        {
            get 
            {
                if (m_PlayerSettings != null)
                    return m_PlayerSettings.TemporaryImages_DirectoryPath;

                return string.Empty; 
            }
        }

        // Расширение временного изображения
        public ITempImageFormat TemporaryImage_Extension
        {
            get
            {
                if (m_PlayerSettings != null)
                    return m_PlayerSettings.TemporaryImage_Extension;

                // The same default is what Display_ReturnDefaultTempImageExt_Btn compares against.
                return TempImageFormat.sDefaultTempImageExtension;
            }
            set
            {
                if (m_PlayerSettings != null)
                {
                    if (value != m_PlayerSettings.TemporaryImage_Extension)
                        m_PlayerSettings.TemporaryImage_Extension = value;
                }
                NotifyPropertyChanged(() => TemporaryImage_Extension);

                // Отображение кнопки сброса значения формата временного изображения
                NotifyPropertyChanged(() => Display_ReturnDefaultTempImageExt_Btn);
            }
        }

        public bool Display_ReturnDefaultTempImageExt_Btn
        {
            get
            {
                // ITempImageFormat is an interface type, so != compares references: an equal but
                // separate instance still counts as non-default.
                return TemporaryImage_Extension != TempImageFormat.sDefaultTempImageExtension;
            }
        }


        // Используемый видеоформат
        public IVideoFormat VideoFormat
        {
            get 
            {
                if (m_PlayerSettings != null)
                    return m_PlayerSettings.VideoFormat;

                // No format without settings, which also makes the codec reset flag false.
                return null; 
            }
            set
            {
                if (m_PlayerSettings != null)
                {
                    if (value != m_PlayerSettings.VideoFormat)
                        m_PlayerSettings.VideoFormat = value;
                }
                NotifyPropertyChanged(() => VideoFormat);
                // Codec availability depends on the format, so the codec, whether it can be chosen
                // and both reset flags are re-announced.
                NotifyPropertyChanged(() => Codec);
                NotifyPropertyChanged(() => IsItPossibleToSelectCodec);

                // Отображение кнопки сброса значения формата видео
                NotifyPropertyChanged(() => Display_ReturnDefaultVideoFormatValue_Btn);

                // Отображение кнопки сброса значения кодека изображения
                NotifyPropertyChanged(() => Display_ReturnDefaultCodec_Btn);
            }
        }

        public bool Display_ReturnDefaultVideoFormatValue_Btn
        {
            get
            {
                // Reference comparison, as for the image extension; with no settings it compares
                // null with the default.
                return VideoFormat != AnimationUtils.sDefault_VideoFormat;
            }
        }

        // Кодек изображения.
        public ICodec Codec
        {
            get 
            {
                if (m_PlayerSettings != null)
                {
                    return m_PlayerSettings.Codec;
                }
                return null;  
            }
            set
            {
                if (m_PlayerSettings != null)
                {
                    if (m_PlayerSettings.VideoFormat != null)
                    {
                        HashSet<ICodec> supportedCodecs = m_PlayerSettings.VideoFormat.SupportedCodecs;
                        if (supportedCodecs != null)
                        {
                            // A codec outside the current format's SupportedCodecs, or any codec
                            // while no format or codec set exists, is ignored, and the
                            // notifications below restore the shown codec.
                            if (supportedCodecs.Contains(value))
                            {
                                if (value != m_PlayerSettings.Codec)
                                {
                                    m_PlayerSettings.Codec = value;
                                }
                            }
                        }
                    }
                }
                NotifyPropertyChanged(() => Codec);

                // Отображение кнопки сброса значения кодека изображения
                NotifyPropertyChanged(() => Display_ReturnDefaultCodec_Btn);
            }
        }

        // Только если доступно несколько кодеков ( См. AnimationCore.IVideoFormat.SupportedCodecs ),
        // возможен выбор кодека, иначе Cодек будет браться из
        // AnimationCore.IVideoFormat.DefaultCodec, для конкретного возможного формата видео.
        public bool IsItPossibleToSelectCodec
        {
            get
            {
                if (m_PlayerSettings != null)
                {
                    if (m_PlayerSettings.VideoFormat != null)
                    {
                        HashSet<ICodec> codecs = m_PlayerSettings.VideoFormat.SupportedCodecs;
                        if (codecs != null)
                        {
                            // A choice exists only with two or more supported codecs; with one
                            // codec or none the selector stays off.
                            if (codecs.Count > 1)
                                return true;
                        }
                    }
                }
                return false;
            }
        }

        public bool Display_ReturnDefaultCodec_Btn
        {
            get
            {
                if (VideoFormat != null)
                {
                    // Read through the VideoFormat property, which is null without settings.
                    ICodec videoFormatDefaultCodec = VideoFormat.DefaultCodec;
                    if(videoFormatDefaultCodec != null)
                    {
                        // True when the chosen codec is not the same instance as the format's
                        // DefaultCodec; with no format or no default codec the flag is false.
                        return videoFormatDefaultCodec != Codec;
                    }
                }
                return false;
            }
        }

        // Разрешение видео
        public IVideoResolution VideoResolution
        {
            get
            {
                if (m_PlayerSettings != null)
                    return m_PlayerSettings.VideoResolution;

                // No resolution without settings; the reset flag then compares null with the
                // default resolution.
                return null;
            }
            set
            {
                if (m_PlayerSettings != null)
                {
                    if (value != m_PlayerSettings.VideoResolution)
                        m_PlayerSettings.VideoResolution = value;
                }
                NotifyPropertyChanged(() => VideoResolution);

                // Отображение кнопки сброса значения разрешения видео
                NotifyPropertyChanged(() => Display_ReturnDefaultVideoResolution_Btn);
            }
        }

        public bool Display_ReturnDefaultVideoResolution_Btn
        {
            get
            {
                // Qualified because inside this class VideoResolution names the property; compared
                // by reference.
                return VideoResolution != PeldeNor.AnimationApp.VideoResolution.sDefaultResolution;
            }
        }

        // Битрейт в кБит/с. Распространённые битрейты лежат в районе 500 - 8000, максимальное значение не ограничено.
        public double Bitrate_kbps
        {
            get
            {
                if (m_PlayerSettings != null)
                    return m_PlayerSettings.Bitrate_kbps;

                // Fallback when no settings object exists; Display_ReturnDefaultBitrate_Btn
                // compares with the same default.
                return AnimationUtils.sDefault_Bitrate_kbps;
            }
            set
            {
                if (m_PlayerSettings != null)
                {
                    // No range check is made here; only Util.FNE against the stored bitrate
                    // decides whether it is written.
                    if (Util.FNE(value, m_PlayerSettings.Bitrate_kbps))
                    {
                        m_PlayerSettings.Bitrate_kbps = value;
                    }
                }
                NotifyPropertyChanged(() => Bitrate_kbps);

                // Отображение кнопки сброса значения битрейта
                NotifyPropertyChanged(() => Display_ReturnDefaultBitrate_Btn);
            }
        }

        public bool Display_ReturnDefaultBitrate_Btn
        {
            get
            {
                // Reads through Bitrate_kbps, so with no settings object the default is compared
                // with itself.
                return Util.FNE(Bitrate_kbps, AnimationUtils.sDefault_Bitrate_kbps);
            }
        }

        // Путь к ffmpeg
        public string FFmpegComponent_Path
        {
            get 
            {
                if (m_PlayerSettings != null)
                    return m_PlayerSettings.FFmpegComponent_Path;

                return string.Empty; 
            }
            set
            {
                if (m_PlayerSettings != null)
                {
                    // The path is stored as given; nothing here checks that it exists.
                    if (value != m_PlayerSettings.FFmpegComponent_Path)
                        m_PlayerSettings.FFmpegComponent_Path = value;
                }
                NotifyPropertyChanged(() => FFmpegComponent_Path);
            }
        }

        #endregion Interface properties
    }
}
