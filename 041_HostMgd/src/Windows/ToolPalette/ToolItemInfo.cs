/*
 * Class with only an empty public parameterless constructor.
 */
namespace HostMgd.Windows.ToolPalette
{
    public class ToolItemInfo
    {
        public ToolItemInfo()
        {

        }
    }
}
