/*
 * Builds a lazily filled static registry of temporary frame image formats. Whichever static
 * property is read first calls InitTempImageFormats, which fills the dictionary with a PNG and a
 * JPEG entry keyed by file name extension and makes PNG the default.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace PeldeNor.AnimationApp
{
    public class TempImageFormat : AnimationCore.ITempImageFormat, IEquatable<TempImageFormat>
    {
        /// <summary>
        /// Private, so the only instances are the two that InitTempImageFormats creates.
        /// </summary>
        private TempImageFormat(string strDisplayName, ImageFormat imgFormat, string strFileNameExtension)
        {
            DisplayName = strDisplayName;
            ImgFormat = imgFormat;
            FileNameExtension = strFileNameExtension;
        }
        public string DisplayName { get; private set; }
        public System.Drawing.Imaging.ImageFormat ImgFormat { get; private set; }
        public string FileNameExtension { get; private set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            return Equals(obj as TempImageFormat);
        }

        /// <summary>
        /// Equality looks at the image format and the extension and ignores DisplayName. The string
        /// comparison is ordinal, so it is case-sensitive.
        /// </summary>
        public bool Equals(TempImageFormat other)
        {
            if (other == null)
                return false;
            if (!ImgFormat.Equals(other.ImgFormat))
                return false;
            if (!FileNameExtension.Equals(other.FileNameExtension))
                return false;
            return true;
        }

        /// <summary>
        /// Combines the same two fields that Equals compares, so equal instances get equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            return ImgFormat.GetHashCode() + FileNameExtension.GetHashCode();
        }

        /// <summary>
        /// Stays null until either public static property is first read. The null check in
        /// InitTempImageFormats uses this to run the setup only once.
        /// </summary>
        private static Dictionary<string, TempImageFormat> _sTempImagesExtensionsDict = null;
        private static TempImageFormat _sDefaultTempImageExtension = null;
        public static Dictionary<string, TempImageFormat> sTempImagesExtensionsDict
        {
            get
            {
                InitTempImageFormats();
                return _sTempImagesExtensionsDict;
            }
        }
        public static TempImageFormat sDefaultTempImageExtension
        {
            get
            {
                InitTempImageFormats();
                return _sDefaultTempImageExtension;
            }
        }
        /// <summary>
        /// The dictionary uses the default case-sensitive string comparer. For example, "png" finds
        /// the PNG entry but "PNG" finds nothing.
        /// </summary>
        private static void InitTempImageFormats()
        {
            if (_sTempImagesExtensionsDict != null)
                return;
            TempImageFormat tempImgFmt_PNG = new TempImageFormat("PNG", ImageFormat.Png, "png");
            _sTempImagesExtensionsDict = new Dictionary<string, TempImageFormat>();
            _sTempImagesExtensionsDict[tempImgFmt_PNG.FileNameExtension] = tempImgFmt_PNG;

            TempImageFormat tempImgFmt_JPEG = new TempImageFormat("JPEG", ImageFormat.Jpeg, "jpeg");
            _sTempImagesExtensionsDict[tempImgFmt_JPEG.FileNameExtension] = tempImgFmt_JPEG;

            _sDefaultTempImageExtension = tempImgFmt_PNG;
        }
    }
}
