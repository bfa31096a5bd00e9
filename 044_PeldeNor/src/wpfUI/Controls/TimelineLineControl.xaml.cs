/*
 * Lists spacing options for timeline time ticks, from every ten minutes down to every second, or
 * none at all.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeNor.wpfUI.Controls
{
    public enum eTimeTicksPlacement
    {
        dontDisplay,
        every_10minutes,
        every_5minutes,
        every_1minute,
        every_30seconds,
        every_10seconds,
        every_5seconds,
        every_1second
    };

}
