/*
 * The callback receives a McPanelCalcNotification, for example updateAll (1), and returns nothing.
 */
namespace Pelvira.PanelCalculator
{
	public delegate void McPanelCalcNotificationDelegate(McPanelCalcNotification calcNotification);
}
