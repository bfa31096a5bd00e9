/*
 * Tool palette catalog: a sealed Category with no added members.
 */
namespace HostMgd.Windows.ToolPalette
{
    public sealed class Catalog : Category
    {
        public Catalog()
        {
        }
    }
}
