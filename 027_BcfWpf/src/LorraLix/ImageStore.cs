using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LorraLix.Properties;

namespace LorraLix
{
    /// <summary>
    /// Button images of the BCF panel, from the panel's resources. A bitmap the resources lack gives null.
    /// </summary>
    internal static class ImageStore
    {
        public static ImageSource Help => Get(Resources.help);
        public static ImageSource Help_dis => Get(Resources.help_dis);
        public static ImageSource OpenFile => Get(Resources.open_file);
        public static ImageSource OpenFile_dis => Get(Resources.open_file_dis);
        public static ImageSource Create => Get(Resources.create_file);
        public static ImageSource Create_dis => Get(Resources.create_file_dis);
        public static ImageSource ListExport => Get(Resources.list_export);
        public static ImageSource ListExport_dis => Get(Resources.list_export_dis);
        public static ImageSource ViewEdit => Get(Resources.view_edit);
        public static ImageSource ViewEdit_dis => Get(Resources.view_edit_dis);
        public static ImageSource Comment => Get(Resources.comment);
        public static ImageSource Comment_dis => Get(Resources.comment_dis);
        public static ImageSource Delete => Get(Resources.delete);
        public static ImageSource Delete_dis => Get(Resources.delete_dis);
        public static ImageSource Save => Get(Resources.save);
        public static ImageSource Save_dis => Get(Resources.save_dis);

        /// <summary>
        /// Every property read calls this again, so each access encodes and decodes the bitmap
        /// anew. A null bitmap gives null.
        /// </summary>
        private static ImageSource Get(Bitmap bitmap)
        {
            if (bitmap == null)
                return null;

            var image = new BitmapImage();
            using (var stream = new MemoryStream())
            {
                // The GDI+ bitmap is re-encoded as PNG so that WPF can decode it from a stream.
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                image.BeginInit();
                // OnLoad makes EndInit read the whole stream, so the stream can be disposed as
                // soon as the using block ends.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            // A frozen image is read-only and can be used from any thread.
            image.Freeze();
            return image;
        }
    }
}
