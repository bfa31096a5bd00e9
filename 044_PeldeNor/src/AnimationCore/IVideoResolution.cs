/*
 * Describes a video resolution by display name, width, height and combined text.
 */
namespace PeldeNor.AnimationCore
{
    public interface IVideoResolution
    {
        string DisplayName { get; }
        string WidthAndHeight { get; }
        uint Width { get; }
        uint Height { get; }
    }
}
