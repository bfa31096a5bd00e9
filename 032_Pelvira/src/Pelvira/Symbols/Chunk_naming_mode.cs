/*
 * Numbers chunk naming modes 0 to 2, with Chunk_naming_mode_manual at 0.
 */
namespace Pelvira.Symbols
{
    /// <summary>
    /// naming mode
    /// </summary>
    public enum Chunk_naming_mode
    {
#pragma warning disable CS1591
        Chunk_naming_mode_manual = 0,
        Chunk_naming_mode_inc = 1,
        Chunk_naming_mode_dec = 2
#pragma warning restore CS1591
    }
}
