using Pelvira.AplicationServices;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Resources;
using Pelvira.ApplicationServices;

namespace Pelvira.Wpf.Media {
    /// <summary>
    /// Generic image library class
    /// </summary>
    public class McImageLibrary {

        #region Constructors

        public McImageLibrary() {
        }

        /// <summary>
        /// Width and height are the size of one cell in the strip; both strips use the same cell
        /// layout.
        /// </summary>
        public McImageLibrary(Uri uriSource, Uri uriSourceGray, int imageWidth, int imageHeight) {
            this.UriSource = uriSource;
            this.UriSourceGray = uriSourceGray;
            this.ImageHeight = imageHeight;
            this.ImageWidth = imageWidth;
        }

        #endregion

        #region Public properties / events

        /// <summary>
        /// Image height
        /// </summary>
        private int ImageHeight { get; set; }

        /// <summary>
        /// Image width
        /// </summary>
        private int ImageWidth { get; set; }

        /// <summary>
        /// Image Url
        /// </summary>
        private Uri UriSource { get; set; }

        /// <summary>
        /// Gray image url
        /// </summary>
        private Uri UriSourceGray { get; set; }

        /// <summary>
        /// Normal/master image strip
        /// </summary>
        private BitmapImage SourceImage {

            get {
                try {
                    // Loaded and frozen once. Any failure returns null, and the field stays null,
                    // so the load is tried again on the next access.
                    if (_sourceImageStrip == null) {
                        _sourceImageStrip = new BitmapImage(this.UriSource);
                        if (_sourceImageStrip.CanFreeze) _sourceImageStrip.Freeze();
                    }
                    return _sourceImageStrip;
                } catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gray/disabled image strip
        /// </summary>
        private BitmapImage SourceGrayImage {

            get {
                try {
                    if (_sourceGrayImageStrip == null) {
                        _sourceGrayImageStrip = new BitmapImage(this.UriSourceGray);
                        if (_sourceGrayImageStrip.CanFreeze) _sourceGrayImageStrip.Freeze();
                    }
                    return _sourceGrayImageStrip;
                } catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Library has been changed
        /// </summary>
        public event EventHandler<EventArgs> Changed {
            add { _changedEvent.AddInvocations(value); }
            remove { _changedEvent.RemoveInvocations(value); }
        }
        private McWeakDelegate _changedEvent = new McWeakDelegate(typeof(EventHandler<EventArgs>));

        #endregion

        #region Public methods

        /// <summary>
        /// Get image
        /// </summary>
        /// <param name="imageId"> Image identifier </param>
        /// <returns>
        /// Associated resource image
        /// </returns>
        public ImageSource GetImage(Enum imageId) {
            return GetImage(imageId, false);
        }

        /// <summary>
        /// Get gray image
        /// </summary>
        /// <param name="imageId"> Image identifier </param>
        /// <returns>
        /// Associated gray image
        /// </returns>
        public ImageSource GetGrayImage(Enum imageId) {
            return GetImage(imageId, true);
        }

        /// <summary>
        /// Get specified image (normal or gray)
        /// </summary>
        /// <param name="imageId"> Image identifier </param>
        /// <param name="bGray"> True if gray image required </param>
        /// <returns>
        /// Associated image
        /// </returns>
        public ImageSource GetImage(Enum imageId, bool bGray) {
            // A null identifier returns null and is not cached.
            if (imageId == null)
                return null;
            // Normal and gray images are cached separately, keyed by the enum value.
            ResourceDictionary cache = bGray ? _grayImagesCache : _normalImagesCache;
            if (cache.Contains(imageId))
                return cache[imageId] as ImageSource;
            BitmapImage img = null;
            img = bGray ? this.SourceGrayImage : this.SourceImage;
            // When the requested strip is missing the other one is used, so a gray request may
            // return and cache a normal image.
            if (img == null)
                img = bGray ? this.SourceImage : this.SourceGrayImage;
            ImageSource result = null;
            try {
                if (img != null) {
                    // The enum value is the cell index: identifier 3 with width 16 crops from x
                    // 48. A rectangle outside the strip throws, and the result is null and not
                    // cached.
                    object id = Convert.ChangeType(imageId, typeof(int));
                    if (id == null) return null;
                    Int32Rect rect = new Int32Rect((int)id * ImageWidth, 0, ImageWidth, ImageHeight);
                    result = new CroppedBitmap(img, rect);
                }
                else {
                    // Without any strip, images come one by one from GetImageUri.
                    result = LoadImage(imageId, bGray);
                }
            }
            catch { }
            if (result != null) {
                if (result.CanFreeze) result.Freeze();
                // Indexer assignment rather than Add, because LoadImage has already stored this
                // key.
                cache[imageId] = result;
            }
            return result;
        }

        /// <summary>
        /// Clear resources
        /// </summary>
        public void Clear() {
            // Dropping the strips makes the next request reload them from their URIs. Subscribers
            // are told afterwards.
            _sourceImageStrip = null;
            _sourceGrayImageStrip = null;
            _normalImagesCache.Clear();
            _grayImagesCache.Clear();
            _changedEvent.Invoke(new object[] { this, EventArgs.Empty });
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Load specified image
        /// </summary>
        /// <param name="imageId"> Image identifier </param>
        /// <param name="bGray"> Image mode (normal/gray) </param>
        /// <returns>
        /// Wpf image
        /// </returns>
        protected virtual ImageSource LoadImage(Enum imageId, bool bGray) {
            try {
                Uri uriSource = GetImageUri(imageId, bGray);
                if (uriSource == null) return null;
                BitmapImage result = new BitmapImage(uriSource);
                if (result != null) {
                    if (result.CanFreeze) result.Freeze();
                    (bGray ? _grayImagesCache : _normalImagesCache).Add(imageId, result);
                }
                return result;
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Get image Uri
        /// </summary>
        /// <param name="imageId"> Image id </param>
        /// <param name="bGray"> Image mode (normal/gray) </param>
        /// <returns>
        /// Image Uri
        /// </returns>
        protected virtual Uri GetImageUri(Enum imageId, bool bGray) {
            // The base returns null, so without strips and without an override every request gives
            // null.
            return null;
        }

        #endregion

        #region Event handlers

        private void GlobalEvents_CustomEvent(object sender, CustomEventEventArgs e) {
            // Unloading for a skin change clears everything, so images are reloaded for the new
            // skin.
            if (e.Event == CustomEventEventArgs.CustomEventEnum.Unloading_SkinChanged)
                Clear();
        }

        #endregion

        #region Private fields

        private BitmapImage _sourceImageStrip;
        private BitmapImage _sourceGrayImageStrip;
        private ResourceDictionary _normalImagesCache = new ResourceDictionary();
        private ResourceDictionary _grayImagesCache = new ResourceDictionary();

        #endregion
    }

}
