/*
 * Groups three public string fields, Name, Ent and Legend, which callers set and read directly.
 */
namespace Pelvira.Symbols
{
#pragma warning disable CS1591
    public struct ExistingLetters
    {
        public string Name;
        public string Ent;
        public string Legend;
    }
#pragma warning restore CS1591

}
