namespace Pelvira.PanelCalculator
{
    /// <summary>
    /// McPanelCalcNotificationDelegate
    /// </summary>
    public delegate void McPanelCalcNotificationDelegate(McPanelCalcNotification calcNotification);
}
