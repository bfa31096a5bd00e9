namespace Pelvira.PanelCalculator
{
	/// <summary>
	/// updateAll is the only value and is 1; 0 is not a valid notification.
	/// </summary>
	public enum McPanelCalcNotification
	{
		updateAll = 1 // обновить все данные
	}
}
