/*
 * Numbers chunk naming types from Chunk_naming_type_unknown at 0 to Chunk_naming_type_any at 4,
 * all with explicit values.
 */
namespace Pelvira.Symbols
{
    /// <summary>
    /// naming type
    /// </summary>
    public enum Chunk_naming_type
    {
#pragma warning disable CS1591
        Chunk_naming_type_unknown = 0,
        Chunk_naming_type_digits = 1,
        Chunk_naming_type_letters = 2,
        Chunk_naming_type_digits_or_letters = 3,
        Chunk_naming_type_any = 4
#pragma warning restore CS1591
    }
}
