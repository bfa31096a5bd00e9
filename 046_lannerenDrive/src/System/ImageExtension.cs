/*
 * Redraws an image onto a new Bitmap of exactly the requested size, so the aspect ratio is not
 * kept. The source DPI is copied onto the result, and the caller owns the returned Bitmap.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace System
{
    public static class ImageExtension
    {
        public static Bitmap ResizeImage(this Image image, int width, int height)
        {

            Rectangle destRect = new Rectangle(0, 0, width, height);
            Bitmap destImage = new Bitmap(width, height);

            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (Graphics graphics = Graphics.FromImage(destImage))
            {
                // SourceCopy replaces destination pixels, including alpha, rather than blending
                // them. The other settings choose the highest quality for sampling and edges.
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (ImageAttributes wrapMode = new ImageAttributes())
                {
                    // TileFlipXY mirrors the source at its edges, so interpolation near the border
                    // samples real pixels instead of transparent ones and avoids dark fringes.
                    wrapMode.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }

            return destImage;
        }
    }
}
