/*
 * Plain holder for a command's resolved value and command text, filled by RibbonCommandsFile.Load.
 */
using VelveNix.Models.ObjectActions;
using VelveNix.Models.QuickObjects;

namespace VelveNix.Models.Ribbon
{
    class RibbonCommand : CustomizationElement
    {
        public int Resolved { get; set; }
        public string Command { get; set; }
    }
}
