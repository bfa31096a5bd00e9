/*
 * Gives an animation feature one static access point to the host document. GetPropertyValue reads
 * an object property chosen by owner type and system name from an entity, history item, 3D
 * constraint, document variable or the active view camera, and SetPropertyValue writes it through
 * _SetPropertyValue. A successful write raises redraw flags on AnimationObjectsManager. The video
 * format and codec tables are built on first use by any accessor that needs them. Time strings,
 * numbers, registry values and stream ids are converted here, and static sets hold highlight and
 * block-aware visibility and color state between calls until the matching clear method runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media.Media3D;
using PeldeNor.AnimationCore;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using static Pelvira.Mc3D.Service;
using Pelvira.Units;

namespace PeldeNor.AnimationApp
{
    /// <summary>
    /// Every member is static, so the caches and tracking sets below are shared by all callers in
    /// the process.
    /// </summary>
    public static class AnimationUtils
    {
        public static readonly McObjectId CameraID = McObjectId.Parse("3324AFB0-7230-4468-8D4B-14A4475F19B8");
        /// <summary>
        /// Negative handle that stands for the camera as a property owner. SetPropertyValue
        /// compares OwnerObjIDHandle with it to choose between the camera and the object redraw
        /// flag.
        /// </summary>
        public static readonly long CameraHandle = -7;

        /// <summary>
        /// Zero is also the handle value at which writeMcObjectIdToStream and
        /// readMcObjectIdFromStream switch to storing the full id.
        /// </summary>
        public static readonly long NonInitializedHandle = 0;

        /// <summary>
        /// Cached result of CameraPositionPropID; stays null until ObjectPropertyID.CreateInstance
        /// first succeeds.
        /// </summary>
        private static ObjectPropertyID m_CameraPosPropID = null;
        public static ObjectPropertyID CameraPositionPropID
        {
            get
            {
                // Built on first access from CameraHandle, the Camera owner type and the Position
                // name. A failed creation leaves the field null, so the next access tries again
                // and logs again.
                if (AnimationUtils.m_CameraPosPropID == null)
                {
                    AnimationUtils.m_CameraPosPropID =
                        ObjectPropertyID.CreateInstance(AnimationUtils.CameraHandle,
                        PropertyID.ePropertyOwnerType.Camera,
                        AnimationUtils.PropSysName_Position);
                }
                if (AnimationUtils.m_CameraPosPropID == null)
                {
                    Logger.LogError("Can't create camera position ObjectPropertyID");
                }
                return AnimationUtils.m_CameraPosPropID;
            }
        }

        public static string DocumentAnimationBinaryDataName = "3dAnimation";

        /// <summary>
        /// Property system names compared with ObjectPropertyID.PropertySystemName by string ==,
        /// which is ordinal and case-sensitive. The fields are public and writable, so assigning
        /// one changes which properties the get and set dispatch recognises.
        /// </summary>
        public static string PropSysName_Color = "Color";
        public static string PropSysName_Visibility = "Visibility";
        public static string PropSysName_IsSupressed = "IsSupressed";
        public static string PropSysName_CurrentValue = "CurrentValue";
        public static string PropSysName_CurrentTime = "CurrentTime";
        public static string PropSysName_Value = "Value";
        public static string PropSysName_Time = "Time";
        public static string PropSysName_StartTime = "StartTime";
        public static string PropSysName_StartValue = "StartValue";
        public static string PropSysName_EndTime = "EndTime";
        public static string PropSysName_EndValue = "EndValue";
        public static string PropSysName_Duration = "Duration";
        public static string PropSysName_Position = "Position";
        /// <summary>
        /// The two assembly-scheme names can be read for entities (both yield the absolute
        /// transform, rotation wrapped in RotationValue), but _SetPropertyValue rejects writes to
        /// them.
        /// </summary>
        public static string PropSysName_AssemblyScheme_Translation = "AsmblySch_Tr";
        public static string PropSysName_AssemblyScheme_Rotation = "AsmblySch_Rt";
        /// <summary>
        /// Name under which an entity's absolute transform is read as a Matrix3d and written by
        /// applying a delta transform.
        /// </summary>
        public static string PropSysName_AbsTransformMatrix = "AbsTfmMatrix";
        public static string PropSysName_LeftBorder = "LeftBorder";
        public static string PropSysName_RightBorder = "RightBorder";

        public static TimeSpan DefaultAnimationDuration
        {
            get
            {
                // Builds a new one-minute TimeSpan on every read.
                return TimeSpan.FromMinutes(1);
            }
        }

        /// <summary>
        /// Each format name is also passed as the second VideoFormat constructor argument, except
        /// mkv, which gets FFmpegFormatArg_mkv there instead.
        /// </summary>
        public static string VideoFormat_avi = "avi";
        public static string VideoFormat_mp4 = "mp4";
        public static string VideoFormat_mov = "mov";
        public static string VideoFormat_mkv = "mkv";
        // Matroska.
        public static string FFmpegFormatArg_mkv = "matroska";

        /// <summary>
        /// Codec identifiers; _InitVideoFormatsAndCodecs passes them as the second Codec argument
        /// and keys sVideoCodecsDict by FFmpegArgument_CodecType.
        /// </summary>
        public static string VideoCodec_mpeg4 = "mpeg4";
        public static string VideoCodec_h264 = "h264";
        public static string VideoCodec_hevc = "hevc";

        /// <summary>
        /// Digits kept after the decimal point for seconds in ConvertStringToTimeSpan. With the
        /// value 1, "mm:ss" input is truncated (05.37 becomes 05.3) while a plain number is rounded
        /// (12.36 becomes 12.4).
        /// </summary>
        public static int SecondsValue_DigitsAfterPoint = 1;


        /// <summary>
        /// Format table keyed by FFmpegArgument_Format. Its null state is the only flag that
        /// _InitVideoFormatsAndCodecs checks before building all tables.
        /// </summary>
        private static Dictionary<string, IVideoFormat> _sVideoFormatsDict = null;
        /// <summary>
        /// Returns the live shared dictionary, not a copy, so a caller that adds or removes entries
        /// changes it for everyone.
        /// </summary>
        public static Dictionary<string, IVideoFormat> sVideoFormatsDict
        {
            get
            {
                AnimationUtils._InitVideoFormatsAndCodecs();
                return AnimationUtils._sVideoFormatsDict;
            }
        }
        
        private static Dictionary<string, ICodec> _sVideoCodecsDict = null;
        public static Dictionary<string, ICodec> sVideoCodecsDict
        {
            get
            {
                AnimationUtils._InitVideoFormatsAndCodecs();
                return AnimationUtils._sVideoCodecsDict;
            }
        }
        
        /// <summary>
        /// Format-to-codec and codec-to-format tables hold the same instances and must be kept as
        /// mirrors of each other by hand. Lookups use the key types' equality, so pass instances
        /// taken from sVideoFormatsDict or sVideoCodecsDict.
        /// </summary>
        private static Dictionary<IVideoFormat, HashSet<ICodec>> _sFormatToCodecDict = null;
        private static Dictionary<ICodec, HashSet<IVideoFormat>> _sCodecToFormatDict = null;
        /// <summary>
        /// Default codec per format; each entry is one of the codecs listed for that format in
        /// _sFormatToCodecDict.
        /// </summary>
        private static Dictionary<IVideoFormat, ICodec> _sFormatToDefaultCodecDict = null;
        
        private static IVideoFormat _sDefault_VideoFormat = null;
        /// <summary>
        /// After initialisation this is the mp4 instance stored in sVideoFormatsDict.
        /// </summary>
        public static IVideoFormat sDefault_VideoFormat
        {
            get
            {
                AnimationUtils._InitVideoFormatsAndCodecs();
                return AnimationUtils._sDefault_VideoFormat;
            }
        }

        /// <summary>
        /// Defaults exposed as writable statics: 60 frames per second and a bitrate in kilobits per
        /// second.
        /// </summary>
        public static double sDefault_FramePerSecond = 60;
        public static double sDefault_Bitrate_kbps = 10000;


        /// <summary>
        /// Sets every 2D and 3D object-snap option on the jig to off or overridden, so picked
        /// points are not pulled to geometry; a null jig is ignored.
        /// </summary>
        public static void InitInputJig(InputJig jig)
        {
            if (jig == null)
            {
                return;
            }
            jig.SnapOverrideMode = InputJig.OsnapOverrideMode.Override;
            jig.AutoSnap = AutoSnapMode.None;
            jig.SnapMode = OsnapModeMask.None;
            jig.Snap3dOverrideMode = InputJig.Osnap3dOverrideMode.eNoSnap;
            jig.SnapMode3D = 0;
        }
        
        /// <summary>
        /// Formats each coordinate with UnitUtils.Lin2Str using default unit settings and joins the
        /// three strings as "(x; y; z)". The out strings start empty, so an unfilled one appears as
        /// an empty slot.
        /// </summary>
        public static string PointToString(Point3d pnt)
        {
            string xString = string.Empty;
            UnitUtils.Lin2Str(pnt.X, out xString, Name.Default, Name.Default, LinearMode.Default, -1, LinearSuppressZero.Default, DisplayFormat.Default);

            string yString = string.Empty;
            UnitUtils.Lin2Str(pnt.Y, out yString, Name.Default, Name.Default, LinearMode.Default, -1, LinearSuppressZero.Default, DisplayFormat.Default);

            string zString = string.Empty;
            UnitUtils.Lin2Str(pnt.Z, out zString, Name.Default, Name.Default, LinearMode.Default, -1, LinearSuppressZero.Default, DisplayFormat.Default);

            return string.Format("({0}; {1}; {2})", xString, yString, zString);
        }
        
        /// <summary>
        /// Builds every video table in one pass, guarded only by _sVideoFormatsDict being non-null.
        /// The resulting map is avi to mpeg4; mp4 to mpeg4, h264 and hevc; mov to h264; and mkv to
        /// h264. The format dictionary is assigned before it is filled, so any table added later
        /// must be created inside this same method.
        /// </summary>
        private static void _InitVideoFormatsAndCodecs()
        {
            if (AnimationUtils._sVideoFormatsDict != null)
            {
                return;
            }
            // Video formats.
            AnimationUtils._sVideoFormatsDict = new Dictionary<string, IVideoFormat>();
            IVideoFormat videoFormat_avi = new VideoFormat(
                AnimationUtils.VideoFormat_avi,
                AnimationUtils.VideoFormat_avi);
            // Formats are keyed by their FFmpeg argument, so two formats with equal arguments
            // would throw on Add.
            _sVideoFormatsDict.Add(videoFormat_avi.FFmpegArgument_Format, videoFormat_avi);
            IVideoFormat videoFormat_mp4 = new VideoFormat(
                AnimationUtils.VideoFormat_mp4,
                AnimationUtils.VideoFormat_mp4);
            _sVideoFormatsDict.Add(videoFormat_mp4.FFmpegArgument_Format, videoFormat_mp4);
            IVideoFormat videoFormat_mov = new VideoFormat(
                AnimationUtils.VideoFormat_mov,
                AnimationUtils.VideoFormat_mov);
            _sVideoFormatsDict.Add(videoFormat_mov.FFmpegArgument_Format, videoFormat_mov);
            IVideoFormat videoFormat_mkv = new VideoFormat(
                AnimationUtils.VideoFormat_mkv,
                AnimationUtils.FFmpegFormatArg_mkv);
            _sVideoFormatsDict.Add(videoFormat_mkv.FFmpegArgument_Format, videoFormat_mkv);
            // Video codecs.
            _sVideoCodecsDict = new Dictionary<string, ICodec>();
            // The first Codec argument is a readable description; the second is the identifier
            // used as the dictionary key.
            ICodec videoCodec_mpeg4 = new Codec(
                "MPEG-4 Part 2",
                AnimationUtils.VideoCodec_mpeg4);
            _sVideoCodecsDict.Add(videoCodec_mpeg4.FFmpegArgument_CodecType, videoCodec_mpeg4);
            ICodec videoCodec_x264 = new Codec(
                "MPEG-4 Part 10 / AVC / H.264",
                AnimationUtils.VideoCodec_h264);
            _sVideoCodecsDict.Add(videoCodec_x264.FFmpegArgument_CodecType, videoCodec_x264);
            ICodec videoCodec_x265 = new Codec(
                "H.265 / HEVC (High Efficiency Video Coding)",
                AnimationUtils.VideoCodec_hevc);
            _sVideoCodecsDict.Add(videoCodec_x265.FFmpegArgument_CodecType, videoCodec_x265);
            // Set supporting codec to format.
            _sFormatToCodecDict = new Dictionary<IVideoFormat, HashSet<ICodec>>();
            // Supported codecs per format. The indexer assigns a fresh set for each format before
            // Add, so the Add calls below never see a missing key.
            _sFormatToCodecDict[videoFormat_avi] = new HashSet<ICodec>();
            _sFormatToCodecDict[videoFormat_avi].Add(videoCodec_mpeg4);
            _sFormatToCodecDict[videoFormat_mp4] = new HashSet<ICodec>();
            _sFormatToCodecDict[videoFormat_mp4].Add(videoCodec_mpeg4);
            _sFormatToCodecDict[videoFormat_mp4].Add(videoCodec_x264);
            _sFormatToCodecDict[videoFormat_mp4].Add(videoCodec_x265);
            _sFormatToCodecDict[videoFormat_mov] = new HashSet<ICodec>();
            _sFormatToCodecDict[videoFormat_mov].Add(videoCodec_x264);
            _sFormatToCodecDict[videoFormat_mkv] = new HashSet<ICodec>();
            _sFormatToCodecDict[videoFormat_mkv].Add(videoCodec_x264);
            // Set supporting format to codec.
            _sCodecToFormatDict = new Dictionary<ICodec, HashSet<IVideoFormat>>();
            // Reverse of the table above: every pair added here also appears there, e.g. hevc only
            // with mp4.
            _sCodecToFormatDict[videoCodec_mpeg4] = new HashSet<IVideoFormat>();
            _sCodecToFormatDict[videoCodec_mpeg4].Add(videoFormat_mp4);
            _sCodecToFormatDict[videoCodec_mpeg4].Add(videoFormat_avi);
            _sCodecToFormatDict[videoCodec_x264] = new HashSet<IVideoFormat>();
            _sCodecToFormatDict[videoCodec_x264].Add(videoFormat_mp4);
            _sCodecToFormatDict[videoCodec_x264].Add(videoFormat_mov);
            _sCodecToFormatDict[videoCodec_x264].Add(videoFormat_mkv);
            _sCodecToFormatDict[videoCodec_x265] = new HashSet<IVideoFormat>();
            _sCodecToFormatDict[videoCodec_x265].Add(videoFormat_mp4);
            // Set default codec for format.
            _sFormatToDefaultCodecDict = new Dictionary<IVideoFormat, ICodec>();
            // mp4 defaults to mpeg4 although it also lists h264 and hevc; mov and mkv default to
            // h264.
            _sFormatToDefaultCodecDict[videoFormat_avi] = videoCodec_mpeg4;
            _sFormatToDefaultCodecDict[videoFormat_mp4] = videoCodec_mpeg4;
            _sFormatToDefaultCodecDict[videoFormat_mov] = videoCodec_x264;
            _sFormatToDefaultCodecDict[videoFormat_mkv] = videoCodec_x264;
            // Default format.
            _sDefault_VideoFormat = videoFormat_mp4;
        }
        
        /// <summary>
        /// Returns the shared set for a known format, so changes to it alter the table. Null or
        /// unknown formats get a new empty set, so callers never receive null.
        /// </summary>
        public static HashSet<ICodec> GetSupportedCodecs(IVideoFormat videoFormat)
        {
            AnimationUtils._InitVideoFormatsAndCodecs();

            if (videoFormat != null &&
                AnimationUtils._sFormatToCodecDict.ContainsKey(videoFormat))
            {
                return AnimationUtils._sFormatToCodecDict[videoFormat];
            }
            return new HashSet<ICodec>();
        }

        /// <summary>
        /// Same contract as GetSupportedCodecs in the reverse direction: the shared set for a known
        /// codec, otherwise a new empty set.
        /// </summary>
        public static HashSet<IVideoFormat> GetSupportedFormats(ICodec videoCodec)
        {
            AnimationUtils._InitVideoFormatsAndCodecs();

            if (videoCodec != null &&
                AnimationUtils._sCodecToFormatDict.ContainsKey(videoCodec))
            {
                return AnimationUtils._sCodecToFormatDict[videoCodec];
            }
            return new HashSet<IVideoFormat>();
        }

        /// <summary>
        /// Unlike the two set lookups, an unknown or null format gives null here, so callers must
        /// check the result.
        /// </summary>
        public static ICodec GetDefaultCodec(IVideoFormat videoFormat)
        {
            AnimationUtils._InitVideoFormatsAndCodecs();

            if (videoFormat != null &&
                AnimationUtils._sFormatToDefaultCodecDict.ContainsKey(videoFormat))
            {
                return AnimationUtils._sFormatToDefaultCodecDict[videoFormat];
            }
            return null;
        }


        public static string RegGetModulePath()
        {
            // Appends the "PeldeNor" folder name to the host's per-user data path with a backslash
            // separator.
            return McContext.GetDataPath(McContext.DataPathType.DATA_USER) + "\\PeldeNor";
        }

        /// <summary>
        /// Stores value.ToString() under regKey, or an empty string when value is null. Returns
        /// false only for a null storage or an empty key; otherwise the write is attempted and true
        /// returned.
        /// </summary>
        public static bool WriteToReg(Renlelia.Settings.RegStorage regStorage, string regKey, object value)
        {
            if (regStorage == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(regKey))
            {
                return false;
            }
            string strValue = string.Empty;
            if (value != null)
            {
                strValue = value.ToString();
            }
            // ToString can legally return null, so this keeps the stored value a non-null string.
            if (strValue == null)
            {
                strValue = string.Empty;
            }
            regStorage[regKey] = strValue;
            return true;
        }

        /// <summary>
        /// strValue is empty unless true is returned. A missing or null entry gives false, so
        /// callers can tell "absent" from an empty stored string.
        /// </summary>
        public static bool ReadFromReg(Renlelia.Settings.RegStorage regStorage, string regKey, out string strValue)
        {
            strValue = string.Empty;
            if (regStorage == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(regKey))
            {
                return false;
            }

            // The stored object is turned into text with ToString, whatever type the storage
            // returns.
            object regValue = regStorage[regKey];
            if (regValue == null)
            {
                return false;
            }
            strValue = regValue.ToString();
            return true;
        }

        public static bool ConvertToDouble(object objValue, out double rValue)
        {
            rValue = 0;
            if (objValue == null)
            {
                return false;
            }
            if (objValue is string)
            {
                string strInput = objValue as string;
                if (string.IsNullOrEmpty(strInput))
                {
                    return false;
                }
                try
                {
                    // NumberStyles.Any lets signs, exponents and surrounding white space through.
                    return double.TryParse(strInput.Replace(',', '.'),
                        System.Globalization.NumberStyles.Any,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out rValue);
                }
                catch
                {
                }
            }
            else
            {
                try
                {
                    rValue = Convert.ToDouble(objValue);
                    return true;
                }
                catch
                {
                }
            }
            return false;
        }
        
        public static string ConvertTimeSpanToString(TimeSpan timeSpanValue)
        {
            // The format keeps only the minutes component (0 to 59), seconds and tenths, so hours
            // and days are dropped: 75.2 s gives "01:15.2" and 61 minutes gives "01:00.0".
            return timeSpanValue.ToString("mm\\:ss\\.f");
        }

        /// <summary>
        /// Accepts "minutes:seconds" or a plain number of seconds. timeSpanValue is zero whenever
        /// false is returned before the final assignment. ConvertTimeSpanToString is the matching
        /// formatter.
        /// </summary>
        public static bool ConvertStringToTimeSpan(string strTimeValue, out TimeSpan timeSpanValue)
        {
            timeSpanValue = TimeSpan.Zero;
            if (string.IsNullOrEmpty(strTimeValue))
            {
                return false;
            }
            // Any colon selects this branch; more than one colon, as in "1:2:3", is rejected.
            if (strTimeValue.IndexOf(':') >= 0)
            {
                // minutes:seconds format.
                string[] strParts = strTimeValue.Split(':');
                if (strParts.Length == 0)
                {
                    return false;
                }
                if (strParts.Length > 2)
                {
                    return false;
                }
                double dSeconds = 0;
                for (int i = 0, iCount = strParts.Length; i < iCount; i++)
                {
                    string strPart = strParts[i];
                    // Empty parts are skipped, so "2:" means 120 s and ":30" means 30 s.
                    if (!string.IsNullOrEmpty(strPart))
                    {
                        bool bSeconds = false;
                        if (iCount == 1 || (iCount == 2 && i == 1))
                        {
                            // Seconds.
                            bSeconds = true;
                        }
                        strPart = strPart.Replace(',', '.');
                        // Truncation applies only when a point follows at least one character;
                        // ".5" is left whole because its point is at index 0.
                        int iPointIndex = strPart.IndexOf('.');
                        if (iPointIndex > 0)
                        {
                            int oIndex = iPointIndex;
                            if (bSeconds)
                            {
                                if (AnimationUtils.SecondsValue_DigitsAfterPoint > 0)
                                {
                                    // For seconds the cut falls after the point plus
                                    // SecondsValue_DigitsAfterPoint digits. "05.37" has its point
                                    // at 2, so the cut is at 4 and "05.3" remains.
                                    oIndex += AnimationUtils.SecondsValue_DigitsAfterPoint + 1;
                                }
                            }
                            // For the minutes part oIndex stays at the point, so fractions of
                            // minutes are dropped: "1.5:00" is read as 60 s, not 90 s.
                            if (oIndex < strPart.Length)
                                strPart = strPart.Remove(oIndex);
                        }
                        double value = 0;
                        if (!AnimationUtils.ConvertToDouble(strPart, out value))
                        {
                            return false;
                        }
                        if (!bSeconds)
                        {
                            // Minutes become seconds; "1:05.37" adds 60 and 5.3 for 65.3 s.
                            value *= 60;
                        }
                        dSeconds += value;
                    }
                }
                timeSpanValue = TimeSpan.FromSeconds(dSeconds);
                return true;
            }

            try
            {
                double dTime = 0;
                if (!AnimationUtils.ConvertToDouble(strTimeValue, out dTime))
                {
                    return false;
                }
                // The plain-number form is rounded with Math.Round's default to-even midpoint
                // rule, not truncated, so "12.36" gives 12.4 s.
                dTime = Math.Round(dTime, AnimationUtils.SecondsValue_DigitsAfterPoint);
                // TimeSpan.FromSeconds throws for NaN or out-of-range values; the catch below
                // turns that into false.
                timeSpanValue = TimeSpan.FromSeconds(dTime);

                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Writes the 64-bit handle first; only a zero handle is followed by the full id.
        /// readMcObjectIdFromStream reads back in the same order, so the two must change together.
        /// </summary>
        public static hresult writeMcObjectIdToStream(McStream stream, McObjectId objectID)
        {
            if (stream == null)
            {
                return hresult.e_Fail;
            }
            if (!stream.PutI64(objectID.Handle))
            {
                return hresult.e_Fail;
            }
            if (objectID.Handle == 0)
            {
                if (!stream.PutId(objectID))
                {
                    return hresult.e_Fail;
                }
            }
            return hresult.s_Ok;
        }

        /// <summary>
        /// objectID is McObjectId.Null on failure. A non-zero handle is resolved through
        /// GetObjectIDByHandle instead of reading a second value.
        /// </summary>
        public static hresult readMcObjectIdFromStream(McStream stream, out McObjectId objectID)
        {
            objectID = McObjectId.Null;
            if (stream == null)
            {
                return hresult.e_Fail;
            }
            long longHandle = 0;
            if (!stream.GetI64(out longHandle))
            {
                return hresult.e_Fail;
            }
            if (longHandle != 0)
            {
                objectID = AnimationUtils.GetObjectIDByHandle(longHandle);
            }
            else
            {
                if (!stream.GetId(ref objectID))
                {
                    return hresult.e_Fail;
                }
            }
            return hresult.s_Ok;
        }
        
        /// <summary>
        /// Returns null for a null id or when no document matches it.
        /// </summary>
        public static DocumentVariablesManager GetDocVariablesManager(McObjectId docID)
        {
            if (docID.IsNull)
            {
                return null;
            }
            McDocument doc = McDocumentsManager.GetDocument(docID);
            if (doc == null)
            {
                return null;
            }
            return doc.GetDocumentVariablesManager();
        }

        /// <summary>
        /// Validates the id and property, then branches on owner type and system name. Only Camera
        /// owners may have a null OwnerObjID. Non-entity owners recognise one name each; any other
        /// name falls through to false. On success propValue holds a Matrix3d, RotationValue,
        /// visibility, Color, bool, constraint value, double or string, or CameraPositionValue
        /// depending on the branch.
        /// </summary>
        public static bool GetPropertyValue(McObjectId docID, ObjectPropertyID objPropID, out object propValue)
        {
            propValue = null;
            if (docID.IsNull)
            {
                return false;
            }
            if (objPropID == null)
            {
                return false;
            }
            if (objPropID.PropertyOwnerType == PropertyID.ePropertyOwnerType.Undef)
            {
                return false;
            }
            if (string.IsNullOrEmpty(objPropID.PropertySystemName))
            {
                return false;
            }
            McObjectId objID = objPropID.OwnerObjID;
            if (objID.IsNull &&
                PropertyID.ePropertyOwnerType.Camera != objPropID.PropertyOwnerType)
            {
                return false;
            }
            if (PropertyID.ePropertyOwnerType.McEntity == objPropID.PropertyOwnerType)
            {
                McEntity entObj = objID.GetObjectOfType<McEntity>();
                if (entObj == null)
                {
                    return false;
                }
                if (entObj.DbEntity == null)
                {
                    return false;
                }
                // The special names are checked before the generic ObjectProperties lookup, so
                // they take precedence over a same-named object property.
                if (AnimationUtils.PropSysName_AbsTransformMatrix == objPropID.PropertySystemName)
                {
                    propValue = AnimationUtils.GetAbsTransform(entObj);
                    return true;
                }
                // The translation name returns the whole absolute transform, rotation included,
                // not just its offset.
                if (AnimationUtils.PropSysName_AssemblyScheme_Translation == objPropID.PropertySystemName)
                {
                    propValue = AnimationUtils.GetAbsTransform(entObj);
                    return true;
                }
                if (AnimationUtils.PropSysName_AssemblyScheme_Rotation == objPropID.PropertySystemName)
                {
                    propValue = new RotationValue(AnimationUtils.GetAbsTransform(entObj));
                    return true;
                }
                if (AnimationUtils.PropSysName_Visibility == objPropID.PropertySystemName)
                {
                    propValue = entObj.DbEntity.Visibility;
                    return true;
                }
                if (AnimationUtils.PropSysName_Color == objPropID.PropertySystemName)
                {
                    propValue = entObj.DbEntity.Color;
                    return true;
                }
                // Names not handled above are looked up in the entity's own property collection;
                // an unknown name gives false.
                if (entObj.DbEntity.ObjectProperties == null)
                {
                    return false;
                }
                McProperty prop = entObj.DbEntity.ObjectProperties.GetProperty(objPropID.PropertySystemName);
                if (prop == null)
                {
                    return false;
                }
                propValue = prop.GetValue();

                return true;
            }
            else if (PropertyID.ePropertyOwnerType.HistoryItem == objPropID.PropertyOwnerType)
            {
                HistoryItem historyItem = objID.GetObjectOfType<HistoryItem>();
                if (historyItem == null)
                {
                    return false;
                }
                if (AnimationUtils.PropSysName_IsSupressed == objPropID.PropertySystemName)
                {
                    propValue = historyItem.IsSuppressed;
                    return true;
                }
            }
            else if (PropertyID.ePropertyOwnerType.Mc3dConstraint == objPropID.PropertyOwnerType)
            {
                Mc3dConstraint mc3dConstraint = objID.GetObjectOfType<Mc3dConstraint>();
                if (mc3dConstraint == null)
                {
                    return false;
                }
                if (AnimationUtils.PropSysName_Value == objPropID.PropertySystemName)
                {
                    propValue = mc3dConstraint.Value;
                    return true;
                }
            }
            else if (PropertyID.ePropertyOwnerType.DocumentVariable == objPropID.PropertyOwnerType)
            {
                DocumentVariablesManager docVarMng = AnimationUtils.GetDocVariablesManager(docID);
                if (docVarMng == null)
                {
                    return false;
                }
                if (AnimationUtils.PropSysName_Value == objPropID.PropertySystemName)
                {
                    // Document-variable owners use OwnerObjID as the variable id.
                    string strExpression = docVarMng.GetVariableExpression(objID);

                    if (!string.IsNullOrEmpty(strExpression))
                    {
                        strExpression.Replace(".", ",");
                        double rVal;
                        // When the expression parses as a number in the current culture, the
                        // evaluated double from GetVariableValue is returned. Otherwise, or if
                        // evaluation fails, the raw expression string is returned, even when it is
                        // empty.
                        if (double.TryParse(strExpression, out rVal))
                        {
                            if (docVarMng.GetVariableValue(objID, out rVal))
                            {
                                propValue = rVal;
                                return true;
                            }
                        }
                    }
                    propValue = strExpression;
                    return true;
                }
            }
            else if (PropertyID.ePropertyOwnerType.Camera == objPropID.PropertyOwnerType)
            {
                McDocument doc = Pelvira.DatabaseServices.McDocumentsManager.GetDocument(docID);
                if (doc == null)
                {
                    return false;
                }
                if (doc.ActiveView == null)
                {
                    return false;
                }
                Point3d eyePnt = new Point3d();
                Point3d targetPnt = new Point3d();
                Vector3d upDir = new Vector3d();
                bool bPersp = false;
                double scaleOrAngle = 0;
                // GetCamera fills the eye, target, up direction, perspective flag and
                // scale-or-angle through the ref arguments; a false result means no camera value
                // is returned.
                if (!doc.ActiveView.GetCamera(ref eyePnt, ref targetPnt, ref upDir, ref bPersp, ref scaleOrAngle))
                {
                    return false;
                }
                propValue = new CameraPositionValue(eyePnt, targetPnt, upDir, bPersp, scaleOrAngle);
                return true;
            }
            return false;
        }

        /// <summary>
        /// With bCompareWithCurrentValue the current value is read first and an equal value returns
        /// true without writing or raising redraw flags. Doubles are equal within Tol3d.EqualPoint;
        /// other values use Equals, so a boxed int 5 and double 5.0 count as different. If the read
        /// fails the error is logged and the write still happens.
        /// </summary>
        public static bool SetPropertyValue(McObjectId docID, ObjectPropertyID objPropID,
            object propValue, bool bCompareWithCurrentValue)
        {
            if (bCompareWithCurrentValue)
            {
                if (objPropID == null)
                {
                    Logger.LogError("Can't get property value. ObjectPropertyID is null.");
                    return false;
                }
                object objCurrentValue;
                if (!AnimationUtils.GetPropertyValue(docID, objPropID, out objCurrentValue))
                {
                    Logger.LogError("Can't get property value from object. {0}", objPropID.ToString());
                }
                else
                {
                    bool bEqual = false;
                    if (objCurrentValue == null && propValue == null)
                    {
                        bEqual = true;
                    }
                    else
                    {
                        if ((objCurrentValue is Double) &&
                            (propValue is Double))
                        {
                            if (Util.FEQ((double)objCurrentValue, (double)propValue, Tol3d.EqualPoint))
                            {
                                bEqual = true;
                            }
                        }
                        else
                        {
                            if (objCurrentValue != null && propValue != null &&
                                objCurrentValue.Equals(propValue))
                            {
                                bEqual = true;
                            }
                        }
                    }
                    if (bEqual)
                    {
                        return true;
                    }
                }
            }
            // On success the camera or object redraw flag is set, since bDebugLog is always true.
            // A failed write is logged and leaves both flags unchanged.
            bool bResult = AnimationUtils._SetPropertyValue(docID, objPropID, propValue);
            if (bResult)
            {
                bool bDebugLog = true;
                if (AnimationUtils.CameraHandle == objPropID.OwnerObjIDHandle)
                {
                    AnimationObjectsManager.s_bRedrawCamera |= bDebugLog;
                }
                else
                {
                    AnimationObjectsManager.s_bRedrawObjects |= bDebugLog;
                }
            }
            else
            {
                if (objPropID != null)
                {
                    Logger.LogError("Cant set property value. {0}", objPropID.ToString());
                }
                else
                {
                    Logger.LogError("Cant set property value. ObjectPropertyID is null.");
                }
            }
            return bResult;
        }
        /// <summary>
        /// Does the actual write without comparison or redraw flags. A PropertyTrackValue is
        /// unwrapped with GetValue before use, and a null value is refused. Any exception thrown by
        /// the host inside the try is swallowed and reported as false.
        /// </summary>
        private static bool _SetPropertyValue(McObjectId docID, ObjectPropertyID objPropID, object propValue)
        {
            if (docID.IsNull)
            {
                return false;
            }
            if (objPropID == null)
            {
                return false;
            }
            if (objPropID.PropertyOwnerType == PropertyID.ePropertyOwnerType.Undef)
            {
                return false;
            }
            if (string.IsNullOrEmpty(objPropID.PropertySystemName))
            {
                return false;
            }
            object objPropValue = propValue;
            if (objPropValue is PropertyTrackValue)
            {
                objPropValue = (propValue as PropertyTrackValue).GetValue();
            }
            if (objPropValue == null)
            {
                return false;
            }

            McObjectId objID = objPropID.OwnerObjID;
            if (objID.IsNull &&
                PropertyID.ePropertyOwnerType.Camera != objPropID.PropertyOwnerType)
            {
                return false;
            }
            try
            {
                if (PropertyID.ePropertyOwnerType.McEntity == objPropID.PropertyOwnerType)
                {
                    McEntity entObj = objID.GetObjectOfType<McEntity>();
                    if (entObj == null)
                    {
                        return false;
                    }
                    if (entObj.DbEntity == null)
                    {
                        return false;
                    }
                    // These names can be read but not written; callers have to set the absolute
                    // transform instead.
                    if (AnimationUtils.PropSysName_AssemblyScheme_Rotation == objPropID.PropertySystemName ||
                        AnimationUtils.PropSysName_AssemblyScheme_Translation == objPropID.PropertySystemName)
                    {
                        // Skip.
                        return false;
                    }
                    if (AnimationUtils.PropSysName_AbsTransformMatrix == objPropID.PropertySystemName)
                    {
                        if (!(objPropValue is Matrix3d))
                        {
                            return false;
                        }
                        Matrix3d newTfm = (Matrix3d)objPropValue;
                        Matrix3d invCompareTfm = AnimationUtils.GetAbsTransform(entObj);
                        // The delta is the requested matrix times the inverse of the current one,
                        // so applying it to an entity at its current transform gives the requested
                        // transform. For example, current = translate(10,0,0) and requested =
                        // translate(15,0,0) gives a delta of translate(5,0,0).
                        Matrix3d correctAbsMatrix = newTfm * invCompareTfm.Inverse();
                        
                        entObj.DbEntity.Transform(correctAbsMatrix);

                        return true;
                    }
                    if (AnimationUtils.PropSysName_Visibility == objPropID.PropertySystemName)
                    {
                        double rValue = 0;
                        if (!AnimationUtils.ConvertToDouble(objPropValue, out rValue))
                        {
                            return false;
                        }
                        // Runs before the entity's own visibility is set, so a block reference's
                        // nested children are reset to visibility 1 once per tracking session.
                        AnimationUtils.Set_VisibilityByBlockAware(entObj);
                        entObj.DbEntity.Visibility = rValue;
                        
                        return true;
                    }
                    if (AnimationUtils.PropSysName_Color == objPropID.PropertySystemName)
                    {
                        // Only System.Drawing.Color values are accepted; any other type gives
                        // false.
                        if (!(objPropValue is Color))
                        {
                            return false;
                        }
                        // As with visibility, nested children of a block reference are switched to
                        // ByBlock color once before the parent's color is assigned.
                        AnimationUtils.Set_ColorByBlockAware(entObj);
                        entObj.DbEntity.Color = (Color)objPropValue;

                        return true;
                    }
                    if (entObj.DbEntity.ObjectProperties == null)
                    {
                        return false;
                    }
                    McProperty prop = entObj.DbEntity.ObjectProperties.GetProperty(objPropID.PropertySystemName);
                    if (prop == null)
                    {
                        return false;
                    }

                    // Generic path for other entity properties; the value is passed to
                    // McProperty.SetValue as given.
                    prop.SetValue(objPropValue);

                    return true;
                }
                else if (PropertyID.ePropertyOwnerType.HistoryItem == objPropID.PropertyOwnerType)
                {
                    HistoryItem historyItem = objID.GetObjectOfType<HistoryItem>();
                    if (historyItem == null)
                    {
                        return false;
                    }
                    if (AnimationUtils.PropSysName_IsSupressed == objPropID.PropertySystemName)
                    {
                        // Convert.ToBoolean turns non-zero numbers and "True" into true. A string
                        // such as "1" throws FormatException, which the outer catch reports as
                        // false.
                        if (Convert.ToBoolean(objPropValue))
                        {
                            historyItem.Suppress();
                        }
                        else
                        {
                            historyItem.Unsuppress();
                        }
                        return true;
                    }
                }
                else if (PropertyID.ePropertyOwnerType.Mc3dConstraint == objPropID.PropertyOwnerType)
                {
                    Mc3dConstraint mc3dConstraint = objID.GetObjectOfType<Mc3dConstraint>();
                    if (mc3dConstraint == null)
                    {
                        return false;
                    }
                    if (AnimationUtils.PropSysName_Value == objPropID.PropertySystemName)
                    {
                        double rValue = 0;
                        if (!AnimationUtils.ConvertToDouble(objPropValue, out rValue))
                        {
                            return false;
                        }
                        // The constraint is changed only when the new value differs beyond
                        // Tol3d.EqualPoint. A value within tolerance still returns true without
                        // touching the constrained entities.
                        if (Util.FNE(rValue, mc3dConstraint.Value, Tol3d.EqualPoint))
                        {
                            mc3dConstraint.Value = rValue;
                            
                            // After the value changes, TryModify is called on each constrained
                            // entity that resolves to an McEntity; unresolved ends are skipped.
                            McEntity fi = mc3dConstraint.FirstObjectId.GetObjectOfType<McEntity>();
                            if (fi != null)
                            {
                                fi.TryModify();
                            }
                            McEntity si = mc3dConstraint.SecondObjectId.GetObjectOfType<McEntity>();
                            if (si != null)
                            {
                                si.TryModify();
                            }
                        }
                        return true;
                    }
                }
                else if (PropertyID.ePropertyOwnerType.DocumentVariable == objPropID.PropertyOwnerType)
                {
                    DocumentVariablesManager docVarMng = AnimationUtils.GetDocVariablesManager(docID);
                    if (docVarMng == null)
                    {
                        return false;
                    }
                    if (AnimationUtils.PropSysName_Value == objPropID.PropertySystemName)
                    {
                        string strValue = string.Empty;
                        if (objPropValue != null)
                        {
                            // The value becomes the variable expression through ToString, so a
                            // double is written in the current culture's number format.
                            strValue = objPropValue.ToString();
                        }
                        return docVarMng.SetVariableExpression(objID, strValue);
                    }
                }
                else if (PropertyID.ePropertyOwnerType.Camera == objPropID.PropertyOwnerType)
                {
                    if (!(objPropValue is CameraPositionValue))
                    {
                        return false;
                    }
                    CameraPositionValue camPosVal = objPropValue as CameraPositionValue;
                    if (camPosVal == null)
                    {
                        return false;
                    }
                    McDocument doc = Pelvira.DatabaseServices.McDocumentsManager.GetDocument(docID);
                    if (doc == null)
                    {
                        return false;
                    }
                    if (doc.ActiveView == null)
                    {
                        return false;
                    }
                    // The last SetCamera argument is passed as false; the result of SetCamera
                    // becomes the method's result.
                    return doc.ActiveView.SetCamera(camPosVal.EyePoint, camPosVal.TargetPoint, camPosVal.UpDirection,
                        camPosVal.Perspective, camPosVal.ScaleOrAngle, false);
                }
            }
            catch
            {
            }
            return false;
        }
        
        /// <summary>
        /// Returns the host's attached 3D constraints for solids, coordinate systems and block
        /// references, and null for a null id or any other object type.
        /// </summary>
        public static List<Mc3dConstraint> GetConstraintsList(McObjectId objectID)
        {
            if (objectID.IsNull)
            {
                return null;
            }
            if (objectID.IdentifiesObjectOfType<Mc3dSolid>())
            {
                Mc3dSolid solid = objectID.GetObjectOfType<Mc3dSolid>();
                if (solid != null)
                {
                    return solid.GetAttached3dConstraints();
                }
            }
            else if (objectID.IdentifiesObjectOfType<CoordSysObject>())
            {
                CoordSysObject csys = objectID.GetObjectOfType<CoordSysObject>();
                if (csys != null)
                {
                    return csys.GetAttached3dConstraints();
                }
            }
            else if (objectID.IdentifiesObjectOfType<McBlockRef>())
            {
                McBlockRef blockRef = objectID.GetObjectOfType<McBlockRef>();
                if (blockRef != null)
                {
                    return blockRef.GetAttached3dConstraints();
                }
            }
            return null;
        }

        /// <summary>
        /// Scans every variable in the document and keeps those whose host object id equals
        /// objectID. No match gives an empty list; a missing document, manager or variable list
        /// gives null.
        /// </summary>
        public static List<McObjectId> GetObjectVariables(McObjectId documentID, McObjectId objectID)
        {
            if (documentID.IsNull)
            {
                return null;
            }
            if (objectID.IsNull)
            {
                return null;
            }
            McDocument doc = Pelvira.DatabaseServices.McDocumentsManager.GetDocument(documentID);
            if (doc == null)
            {
                return null;
            }
            DocumentVariablesManager docVarMng = doc.GetDocumentVariablesManager();
            if (docVarMng == null)
            {
                return null;
            }
            List<McObjectId> allDocVariables = docVarMng.GetAllVariables();
            if (allDocVariables == null)
            {
                return null;
            }
            List<McObjectId> variablesList = new List<McObjectId>();
            foreach (McObjectId varID in allDocVariables)
            {
                if (!varID.IsNull)
                {
                    if (docVarMng.GetVariableHostObjectId(varID) == objectID)
                    {
                        variablesList.Add(varID);
                    }
                }
            }
            return variablesList;
        }
        
        /// <summary>
        /// Natural-order comparison: each string is cut into runs of digits or non-digits and runs
        /// are compared pairwise. For "item10" and "item9" the text runs "item" match and the digit
        /// runs are parsed and compared as 10 against 9, so "item10" sorts after. A null string
        /// sorts before any non-null one.
        /// </summary>
        public static int AlphanumCompare(string strX, string strY)
        {
            int comparison = 0;
            if (strX == null && strY == null)
            {
                return comparison;
            }
            if (strX != null)
            {
                if (strY == null)
                    return 1;
            }
            else if (strY != null && strX == null)
            {
                return -1;
            }
            int strXLength = strX.Length;
            int strYLength = strY.Length;
            int strXIndex = 0;
            int strYIndex = 0;
            while (strXIndex < strXLength && strYIndex < strYLength)
            {
                char charX = strX[strXIndex];
                char charY = strY[strYIndex];
                // Run buffers are sized to the whole string and rebuilt each pass, so a run never
                // overflows its buffer.
                char[] strXChars = new char[strXLength];
                int strXCharsIndex = 0;
                char[] strYChars = new char[strYLength];
                int strYCharsIndex = 0;
                do
                {
                    strXChars[strXCharsIndex++] = charX;
                    strXIndex++;
                    if (strXIndex >= strXLength)
                    {
                        break;
                    }
                    charX = strX[strXIndex];
                } while (char.IsDigit(charX) == char.IsDigit(strXChars[0]));
                do
                {
                    strYChars[strYCharsIndex++] = charY;
                    strYIndex++;
                    if (strYIndex >= strYLength)
                    {
                        break;
                    }
                    charY = strY[strYIndex];
                } while (char.IsDigit(charY) == char.IsDigit(strYChars[0]));
                string strSub1 = new string(strXChars);
                string strSub2 = new string(strYChars);
                comparison = 0;
                bool bStrComp = true;
                // Both runs must start with a digit to be compared as numbers. When int.Parse
                // throws, e.g. for a run longer than int's range, the runs are compared as strings
                // with the culture-sensitive CompareTo.
                if (char.IsDigit(strXChars[0]) && char.IsDigit(strYChars[0]))
                {
                    try
                    {
                        int iSub1 = int.Parse(strSub1);
                        int iSub2 = int.Parse(strSub2);
                        comparison = iSub1.CompareTo(iSub2);
                        bStrComp = false;
                    }
                    catch
                    {
                    }
                }
                if (bStrComp)
                {
                    comparison = strSub1.CompareTo(strSub2);
                }
                if (comparison != 0)
                {
                    return comparison;
                }
            }
            // If every paired run matched, the shorter string sorts first: "a1" against "a1b"
            // returns 2 - 3 = -1.
            return strXLength - strYLength;
        }


        /// <summary>
        /// Collects the ids of every solid and block reference inside the block document of
        /// parentBlockRef, recursing into nested block references. processedDocIDSet stops a block
        /// document from being scanned twice, which ends recursion on repeated or self-referencing
        /// definitions.
        /// </summary>
        private static bool GetBlockRefChildrenObjects(McBlockRef parentBlockRef,
            ref HashSet<McObjectId> childrenObjIDSet,
            ref HashSet<McObjectId> processedDocIDSet)
        {
            if (parentBlockRef == null)
            {
                return false;
            }
            if (childrenObjIDSet == null)
            {
                return false;
            }
            if (processedDocIDSet == null)
            {
                return false;
            }
            McDocument blockDoc = parentBlockRef.BlockDocument;
            if (blockDoc == null)
            {
                return false;
            }
            // A document already scanned still counts as success; its contents were added on the
            // earlier visit.
            if (processedDocIDSet.Contains(blockDoc.ID))
            {
                return true;
            }
            processedDocIDSet.Add(blockDoc.ID);
            
            // Only solids are gathered directly; other entity types in the block document are not
            // collected.
            ObjectFilter solidsFilter = new ObjectFilter();
            solidsFilter.AddDoc(blockDoc);
            solidsFilter.AddType(Mc3dSolid.TypeID);
            List<McObjectId> solidsList = solidsFilter.GetObjects();
            if (solidsList != null)
            {
                foreach (McObjectId solId in solidsList)
                {
                    if (!solId.IsNull)
                    {
                        if (!childrenObjIDSet.Contains(solId))
                        {
                            childrenObjIDSet.Add(solId);
                        }
                    }
                }
            }

            ObjectFilter blockRefsFilter = new ObjectFilter();
            blockRefsFilter.AddDoc(blockDoc);
            blockRefsFilter.AddType(McBlockRef.TypeID);
            List<McObjectId> blockRefIDsList = blockRefsFilter.GetObjects();
            if (blockRefIDsList != null)
            {
                foreach (McObjectId blockRefID in blockRefIDsList)
                {
                    if (!blockRefID.IsNull)
                    {
                        if (!childrenObjIDSet.Contains(blockRefID))
                        {
                            McBlockRef blockRefObj = blockRefID.GetObjectOfType<McBlockRef>();
                            if (blockRefObj != null)
                            {
                                // The nested reference is added before recursing, so it is both
                                // collected as a child and searched through its own block
                                // document.
                                childrenObjIDSet.Add(blockRefID);
                                AnimationUtils.GetBlockRefChildrenObjects(blockRefObj,
                                    ref childrenObjIDSet, ref processedDocIDSet);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Parent set holds entities already handled by Set_VisibilityByBlockAware; children set
        /// holds ids already forced to visibility 1. Both persist across calls until
        /// VisibilityByBlockAware_ClearSet empties them.
        /// </summary>
        private static HashSet<McObjectId> s_VisibilityByBlockAware_Parent_ObjsSet =
            new HashSet<McObjectId>();
        private static HashSet<McObjectId> s_VisibilityByBlockAware_Children_ObjsSet =
            new HashSet<McObjectId>();

        /// <summary>
        /// Empties both visibility tracking sets, creating them if null, so the next visibility
        /// write on a block reference resets its children again.
        /// </summary>
        public static void VisibilityByBlockAware_ClearSet()
        {
            if (AnimationUtils.s_VisibilityByBlockAware_Parent_ObjsSet == null)
            {
                AnimationUtils.s_VisibilityByBlockAware_Parent_ObjsSet = new HashSet<McObjectId>();
            }
            AnimationUtils.s_VisibilityByBlockAware_Parent_ObjsSet.Clear();

            if (AnimationUtils.s_VisibilityByBlockAware_Children_ObjsSet == null)
            {
                AnimationUtils.s_VisibilityByBlockAware_Children_ObjsSet = new HashSet<McObjectId>();
            }
            AnimationUtils.s_VisibilityByBlockAware_Children_ObjsSet.Clear();
        }

        /// <summary>
        /// On the first call for an entity id, a block reference has every nested solid and block
        /// reference set to visibility 1. Later calls for the same id, and children already reset,
        /// are skipped until the sets are cleared. Non-block entities are still recorded as
        /// processed.
        /// </summary>
        private static void Set_VisibilityByBlockAware(McEntity ent)
        {
            if (AnimationUtils.s_VisibilityByBlockAware_Parent_ObjsSet == null)
            {
                AnimationUtils.s_VisibilityByBlockAware_Parent_ObjsSet = new HashSet<McObjectId>();
            }
            if (AnimationUtils.s_VisibilityByBlockAware_Children_ObjsSet == null)
            {
                AnimationUtils.s_VisibilityByBlockAware_Children_ObjsSet = new HashSet<McObjectId>();
            }
            if (ent == null)
            {
                return;
            }
            if (ent.DbEntity == null)
            {
                return;
            }
            if (AnimationUtils.s_VisibilityByBlockAware_Parent_ObjsSet.Contains(ent.ID))
            {
                return;
            }
            // Recorded before the block check, so a plain entity also counts as done for the rest
            // of the session.
            s_VisibilityByBlockAware_Parent_ObjsSet.Add(ent.ID);

            McBlockRef blockRef = ent as McBlockRef;
            if (blockRef != null)
            {
                HashSet<McObjectId> childrenObjIDSet = new HashSet<McObjectId>();
                HashSet<McObjectId> processedDocIDSet = new HashSet<McObjectId>();

                if (AnimationUtils.GetBlockRefChildrenObjects(blockRef,
                    ref childrenObjIDSet, ref processedDocIDSet))
                {
                    if (childrenObjIDSet != null)
                    {
                        foreach (McObjectId childId in childrenObjIDSet)
                        {
                            if (!childId.IsNull)
                            {
                                if (!s_VisibilityByBlockAware_Children_ObjsSet.Contains(childId))
                                {
                                    McEntity childEntity = childId.GetObjectOfType<McEntity>();
                                    if (childEntity != null && childEntity.DbEntity != null)
                                    {
                                        // Children are set to fully visible so that only the
                                        // parent's visibility value, assigned right after this
                                        // method, changes what is shown.
                                        childEntity.DbEntity.Visibility = 1;
                                        s_VisibilityByBlockAware_Children_ObjsSet.Add(childId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Color counterparts of the visibility tracking sets, cleared by
        /// ColorByBlockAware_ClearSet.
        /// </summary>
        private static HashSet<McObjectId> s_ColorByBlockAware_Parent_ObjsSet =
            new HashSet<McObjectId>();
        private static HashSet<McObjectId> s_ColorByBlockAware_Children_ObjsSet =
            new HashSet<McObjectId>();

        /// <summary>
        /// Empties both color tracking sets, creating them if null.
        /// </summary>
        public static void ColorByBlockAware_ClearSet()
        {
            if (AnimationUtils.s_ColorByBlockAware_Parent_ObjsSet == null)
            {
                AnimationUtils.s_ColorByBlockAware_Parent_ObjsSet = new HashSet<McObjectId>();
            }
            AnimationUtils.s_ColorByBlockAware_Parent_ObjsSet.Clear();

            if (AnimationUtils.s_ColorByBlockAware_Children_ObjsSet == null)
            {
                AnimationUtils.s_ColorByBlockAware_Children_ObjsSet = new HashSet<McObjectId>();
            }
            AnimationUtils.s_ColorByBlockAware_Children_ObjsSet.Clear();
        }

        /// <summary>
        /// Same flow as Set_VisibilityByBlockAware, but each nested child's color is set once to
        /// McDbEntity.ByBlock before the parent's color is assigned.
        /// </summary>
        private static void Set_ColorByBlockAware(McEntity ent)
        {
            if (AnimationUtils.s_ColorByBlockAware_Parent_ObjsSet == null)
            {
                AnimationUtils.s_ColorByBlockAware_Parent_ObjsSet = new HashSet<McObjectId>();
            }
            if (AnimationUtils.s_ColorByBlockAware_Children_ObjsSet == null)
            {
                AnimationUtils.s_ColorByBlockAware_Children_ObjsSet = new HashSet<McObjectId>();
            }
            if (ent == null)
            {
                return;
            }
            if (ent.DbEntity == null)
            {
                return;
            }
            if (AnimationUtils.s_ColorByBlockAware_Parent_ObjsSet.Contains(ent.ID))
            {
                return;
            }
            s_ColorByBlockAware_Parent_ObjsSet.Add(ent.ID);

            McBlockRef blockRef = ent as McBlockRef;
            if (blockRef != null)
            {
                HashSet<McObjectId> childrenObjIDSet = new HashSet<McObjectId>();
                HashSet<McObjectId> processedDocIDSet = new HashSet<McObjectId>();

                if (AnimationUtils.GetBlockRefChildrenObjects(blockRef,
                    ref childrenObjIDSet, ref processedDocIDSet))
                {
                    if (childrenObjIDSet != null)
                    {
                        foreach (McObjectId childId in childrenObjIDSet)
                        {
                            if (!childId.IsNull)
                            {
                                if (!s_ColorByBlockAware_Children_ObjsSet.Contains(childId))
                                {
                                    McEntity childEntity = childId.GetObjectOfType<McEntity>();
                                    if (childEntity != null && childEntity.DbEntity != null)
                                    {
                                        // ByBlock makes the child take its color from the block
                                        // reference, so coloring the parent recolors the nested
                                        // parts.
                                        childEntity.DbEntity.Color = McDbEntity.ByBlock;
                                        s_ColorByBlockAware_Children_ObjsSet.Add(childId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public static void ChangeAssemblySchemeMode(bool bEnable)
        {
            // The host flag is assigned only when it differs from the requested state.
            if (bEnable != Pelvira.Mc3D.Service.IdAssemblySchemeMode)
            {
                Pelvira.Mc3D.Service.IdAssemblySchemeMode = bEnable;
            }
        }

        /// <summary>
        /// Disables or re-enables the host main window through Win32 EnableWindow; a disabled
        /// window receives no mouse or keyboard input. The state is changed only when it differs,
        /// and a lock stays in force until LockMainWindow(false) is called.
        /// </summary>
        public static void LockMainWindow(bool bLock)
        {
            bool bEnable = !bLock;

            System.Windows.Forms.IWin32Window mainWindow = McContext.MainWindow();
            if (mainWindow != null)
            {
                if (AnimationUtils.IsWindowEnabled(mainWindow.Handle) != bEnable)
                {
                    AnimationUtils.EnableWindow(mainWindow.Handle, bEnable);
                }
            }
        }
        /// <summary>
        /// Win32 imports used by LockMainWindow.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool EnableWindow(IntPtr hwnd, bool bEnable);
        [DllImport("user32.dll")]
        private static extern bool IsWindowEnabled(IntPtr hWnd);

        /// <summary>
        /// True only for an entity-owned property named with the assembly-scheme translation name.
        /// </summary>
        public static bool IsTranslationProperty(ObjectPropertyID objPropID)
        {
            if (objPropID == null)
            {
                return false;
            }
            if (objPropID.PropertyOwnerType != PropertyID.ePropertyOwnerType.McEntity)
            {
                return false;
            }
            if (objPropID.PropertySystemName != PropSysName_AssemblyScheme_Translation)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// True only for an entity-owned property with the Visibility name.
        /// </summary>
        public static bool IsVisibilityProperty(ObjectPropertyID objPropID)
        {
            if (objPropID == null)
            {
                return false;
            }
            if (objPropID.PropertyOwnerType != PropertyID.ePropertyOwnerType.McEntity)
            {
                return false;
            }
            if (objPropID.PropertySystemName != PropSysName_Visibility)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Returns identity for a null entity. Otherwise it uses the entity's ECS transform, except
        /// for block references, whose Tfm replaces it.
        /// </summary>
        public static Matrix3d GetAbsTransform(McEntity entObj)
        {
            Matrix3d absTfm = Matrix3d.Identity;
            if (entObj == null)
            {
                return absTfm;
            }
            absTfm = entObj.DbEntity.GetEcsTransform();
            McBlockRef blockRef = entObj as McBlockRef;
            if (blockRef != null)
            {
                absTfm = blockRef.Tfm;
            }
            return absTfm;
        }

        /// <summary>
        /// Resolves the handle through a temporary entity property and GetPropertyValue, so it
        /// follows the same validation and lookup. Each failure is logged and leaves absTfmMatrix
        /// as identity.
        /// </summary>
        public static bool GetAbsTransform(McObjectId docID, long objHandle, out Matrix3d absTfmMatrix)
        {
            absTfmMatrix = Matrix3d.Identity;
            if (docID.IsNull)
            {
                return false;
            }
            ObjectPropertyID objPropID = ObjectPropertyID.CreateInstance(objHandle,
                PropertyID.ePropertyOwnerType.McEntity,
                AnimationUtils.PropSysName_AbsTransformMatrix);
            if (objPropID == null)
            {
                Logger.LogError("Can't create property for abs transform matrix.");
                return false;
            }
            object objValue;
            if (!AnimationUtils.GetPropertyValue(docID, objPropID, out objValue) || objValue == null)
            {
                Logger.LogError("Property value for abs transform matrix is null.");
                return false;
            }
            if (!(objValue is Matrix3d))
            {
                Logger.LogError("Property value for abs transform matrix is not a Matrix3d: {0}", objValue.GetType().ToString());
                return false;
            }
            absTfmMatrix = (Matrix3d)objValue;
            return true;
        }

        /// <summary>
        /// A null rotation leaves the result equal to translationMatrix. Otherwise the rotation
        /// about the axis line in object coordinates is multiplied on the right of the translation.
        /// The method always returns true.
        /// </summary>
        public static bool BuildAbsTfmMatrix(Matrix3d translationMatrix, RotationValue rotationValue, out Matrix3d resultMatrix)
        {
            resultMatrix = Matrix3d.Identity;
            Matrix3d rotationMatrix = Matrix3d.Identity;
            if (rotationValue != null)
            {
                rotationMatrix = Matrix3d.Rotation(rotationValue.Angle,
                    rotationValue.Axis_ObjCS.Direction, rotationValue.Axis_ObjCS.PointOnLine);
            }
            resultMatrix = translationMatrix * rotationMatrix;
            
            return true;
        }
        /// <summary>
        /// The origin is the bounding-box center for a solid or the insert point for a block
        /// reference. It is then mapped through the inverse absolute transform into the object's
        /// own coordinates. Any other type, or an unresolved handle, gives false with a default
        /// point.
        /// </summary>
        public static bool GetPntOrigin(long objHandle, out Point3d objPntOrigin)
        {
            objPntOrigin = new Point3d();
            
            McObjectId objectID = AnimationUtils.GetObjectIDByHandle(objHandle);
            if (objectID.IsNull)
            {
                return false;
            }
            McEntity entObj = objectID.GetObjectOfType<McEntity>();
            if (entObj == null)
            {
                return false;
            }
            // Cast is checked for null, so an entity of another type moves on to the block
            // reference test.
            Mc3dSolid mc3dSolid = entObj.Cast<Mc3dSolid>();
            if (mc3dSolid != null)
            {
                if (mc3dSolid.DbEntity != null)
                {
                    objPntOrigin = mc3dSolid.DbEntity.BoundingBox.Center;

                    Matrix3d absTfm = AnimationUtils.GetAbsTransform(mc3dSolid);
                    objPntOrigin = objPntOrigin.TransformBy(absTfm.Inverse());

                    return true;
                }
            }
            McBlockRef blockRefObj = entObj.Cast<McBlockRef>();
            if (blockRefObj != null)
            {
                objPntOrigin = blockRefObj.InsertPoint;

                Matrix3d absTfm = AnimationUtils.GetAbsTransform(blockRefObj);
                objPntOrigin = objPntOrigin.TransformBy(absTfm.Inverse());

                return true;
            }
            return false;
        }

        public static McObjectId GetObjectIDByHandle(long objectHandle)
        {
            return McObjectId.FromHandle(objectHandle);
        }

        /// <summary>
        /// Ids currently highlighted by HighlightObjects; the two ClearHighlightObjects overloads
        /// remove entries from it.
        /// </summary>
        private static HashSet<McObjectId> s_HighlightObjectsIdSet = new HashSet<McObjectId>();
        /// <summary>
        /// Makes the highlighted set match the argument. Tracked ids no longer requested are
        /// unhighlighted first; new non-null ids are then highlighted, constraints through
        /// HighlightGeometry and other objects through DbEntity.Highlight. Ids already tracked are
        /// not highlighted again.
        /// </summary>
        public static bool HighlightObjects(HashSet<McObjectId> highlightObjectsIdSet)
        {
            if (highlightObjectsIdSet == null)
            {
                return false;
            }
            if (s_HighlightObjectsIdSet == null)
            {
                s_HighlightObjectsIdSet = new HashSet<McObjectId>();
            }
            if (s_HighlightObjectsIdSet.Count > 0)
            {
                HashSet<McObjectId> objIDsListToClear = new HashSet<McObjectId>();
                foreach (McObjectId curSelObjID in s_HighlightObjectsIdSet)
                {
                    if (!highlightObjectsIdSet.Contains(curSelObjID))
                    {
                        objIDsListToClear.Add(curSelObjID);
                    }
                }
                if (objIDsListToClear.Count > 0)
                {
                    ClearHighlightObjects(objIDsListToClear);
                }
            }
            foreach (McObjectId newSelObjID in highlightObjectsIdSet)
            {
                // The repeated Contains check below cannot fail once this condition holds, so
                // every id that reaches it is added.
                if (!newSelObjID.IsNull && !s_HighlightObjectsIdSet.Contains(newSelObjID))
                {
                    if (!s_HighlightObjectsIdSet.Contains(newSelObjID))
                    {
                        s_HighlightObjectsIdSet.Add(newSelObjID);
                    }
                    
                    Mc3dConstraint constraint = newSelObjID.GetObjectOfType<Mc3dConstraint>();
                    if (constraint != null)
                    {
                        constraint.HighlightGeometry(true, Matrix3d.Identity);
                    }
                    else
                    {
                        McEntity objectEntity = newSelObjID.GetObjectOfType<McEntity>();
                        if (objectEntity != null)
                        {
                            if (objectEntity.DbEntity != null)
                            {
                                objectEntity.DbEntity.Highlight(true);
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Unhighlights every tracked id and then empties the set, so a later HighlightObjects
        /// starts fresh.
        /// </summary>
        public static bool ClearHighlightObjects()
        {
            if (s_HighlightObjectsIdSet == null)
            {
                return false;
            }
            foreach (McObjectId highlightedObjId in s_HighlightObjectsIdSet)
            {
                if (!highlightedObjId.IsNull)
                {
                    Mc3dConstraint constraint = highlightedObjId.GetObjectOfType<Mc3dConstraint>();
                    if (constraint != null)
                    {
                        constraint.HighlightGeometry(false, Matrix3d.Identity);
                    }
                    else
                    {
                        McEntity objectEntity = highlightedObjId.GetObjectOfType<McEntity>();
                        if (objectEntity != null)
                        {
                            if (objectEntity.DbEntity != null)
                            {
                                objectEntity.DbEntity.Highlight(false);
                            }
                        }
                    }
                }
            }
            s_HighlightObjectsIdSet.Clear();
            return true;
        }
        /// <summary>
        /// Unhighlights only listed ids that are currently tracked; others are ignored, so the call
        /// is harmless for ids never highlighted.
        /// </summary>
        public static bool ClearHighlightObjects(HashSet<McObjectId> highlightObjectsIdSet)
        {
            if (highlightObjectsIdSet == null)
            {
                return false;
            }
            if (s_HighlightObjectsIdSet == null)
            {
                return false;
            }
            foreach (McObjectId unselectObjID in highlightObjectsIdSet)
            {
                if (!unselectObjID.IsNull)
                {
                    if (s_HighlightObjectsIdSet.Contains(unselectObjID))
                    {
                        s_HighlightObjectsIdSet.Remove(unselectObjID);

                        Mc3dConstraint constraint = unselectObjID.GetObjectOfType<Mc3dConstraint>();
                        if (constraint != null)
                        {
                            constraint.HighlightGeometry(false, Matrix3d.Identity);
                        }
                        else
                        {
                            McEntity objectEntity = unselectObjID.GetObjectOfType<McEntity>();
                            if (objectEntity != null)
                            {
                                if (objectEntity.DbEntity != null)
                                {
                                    objectEntity.DbEntity.Highlight(false);
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Type ids for solids and block references, the object types collected in this set.
        /// </summary>
        public static readonly HashSet<Guid> s_AnimationObjectsTypeIDHashset = new HashSet<Guid>(
            new Guid[] {
                Mc3dSolid.TypeID,
                McBlockRef.TypeID
            });
    }
}
