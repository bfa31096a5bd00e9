/*
 * Exposes three ClosingCornersParameter values: begin, end and middle.
 */
namespace VelleVel
{
    public interface IClosingCorners
    {
        ClosingCornersParameter ClosingCornersBegin { get; }

        ClosingCornersParameter ClosingCornersEnd { get; }

        ClosingCornersParameter ClosingCornersMiddle { get; }
    }
}
