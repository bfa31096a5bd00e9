namespace Pelvira.PanelCalculator
{
    /// <summary>
    /// McPanelCalcNotification
    /// </summary>
    public enum McPanelCalcNotification
    {
#pragma warning disable CS1591
        /// <summary>
        /// updateAll
        /// </summary>
        updateAll = 1
#pragma warning restore CS1591
    }
}
