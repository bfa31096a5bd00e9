namespace VelveNix.Models;

/// <summary>
/// Класс, описывающий объект в application-файле, из которого было построено дерево
/// </summary>
internal abstract class CustomizationElement
{
	protected CustomizationElement()
	{
		// Uid starts as an empty string rather than null.
		this.Uid = string.Empty;
	}

	public string Uid { get; set; }
}
