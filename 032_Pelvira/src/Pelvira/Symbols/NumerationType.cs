/*
 * Numbers numeration types 0 to 3 implicitly, from Arabic at 0.
 */
namespace Pelvira.Symbols
{
    public enum NumerationType
    {
#pragma warning disable CS1591
        Arabic = 0,
        Bullet,
        HyphenBullet,
        None
#pragma warning restore CS1591
    }

}
