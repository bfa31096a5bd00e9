/*
 * Declares an internal delegate that takes the global-namespace PanelCalcNotification type.
 */
namespace Pelvira.PanelCalculator
{
    internal delegate void NATIVE_PanelCalcNotificationCallback(global::PanelCalcNotification panelCalcNotification);
}
