/*
 * An internal callback taking the global PanelCalcNotification type, so it is visible only inside
 * this assembly.
 */
namespace Pelvira.PanelCalculator
{
	internal delegate void NATIVE_PanelCalcNotificationCallback(global::PanelCalcNotification panelCalcNotification);
}
