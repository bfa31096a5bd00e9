/*
 * Catalog node between CatalogItem and Catalog, adding no members.
 */
namespace HostMgd.Windows.ToolPalette
{
    public class Category : CatalogItem
    {
        public Category()
        {
        }
    }
}
