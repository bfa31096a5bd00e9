/*
 * Contract for overlay objects: settable options, Z level and Z order as doubles, plus three
 * read-only contour lists.
 */
using Pelvira.Constants.ObjectOverlays;

namespace Pelvira.DatabaseServices
{
    public interface IMcOverlay
    {
        OverlayOptionsEnum OverlayOptions { get; set; }
        double ZLevel { get; set; }
        double ZOrder { get; set; }
        OverlayContoursList Contours { get; }
        OverlayContoursList SelfContours { get; }
        OverlayContoursList SelfOutsideContours { get; }
    }
}
