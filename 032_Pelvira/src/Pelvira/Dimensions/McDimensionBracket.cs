/*
 * Bracket style around a dimension: none, square, round or angular.
 */
namespace Pelvira.Dimensions
{
    public enum McDimensionBracket
    {
        None = 0,
        Square = 1,
        Round = 2,
        Angular = 3
    }
}
