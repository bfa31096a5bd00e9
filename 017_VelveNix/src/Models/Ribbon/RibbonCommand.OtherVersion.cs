/*
 * Plain data holder for one ribbon command entry.
 */
namespace VelveNix.Models.Ribbon
{
    internal class RibbonCommand : CustomizationElement
    {
        public int Resolved { get; set; }
        public string Command { get; set; }
    }
}
