/*
 * Describes a temporary image format by display name, image format and extension.
 */
namespace PeldeNor.AnimationCore
{
    public interface ITempImageFormat
    {
        string DisplayName { get; } //PNG
        System.Drawing.Imaging.ImageFormat ImgFormat { get; } //Png
        string FileNameExtension { get; } //png
    }

}
