/*
 * Pairs two public strings, Letter and Index.
 */
namespace Pelvira.Symbols
{
#pragma warning disable CS1591
    public struct WordAndIndex
    {
        public string Letter;
        public string Index;
    }
#pragma warning restore CS1591

}
