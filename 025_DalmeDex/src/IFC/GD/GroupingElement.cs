/*
 * Holds the label shown for a grouping choice and the optional property name and value it filters
 * on. Both default to null, as for the "--" entry in GdGlobals.
 */
namespace DalmeDex.IFC.GD
{
	public class GroupingElement
	{
		private string m_showingName;
		private string m_propertyName;
		private string m_propertyValue;

		public GroupingElement(string name, string propertyName = null, string propertyValue = null)
		{
			m_showingName = name;
			m_propertyName = propertyName;
			m_propertyValue = propertyValue;
		}

		public string ShowingName
		{
			get { return m_showingName; }
		}

		public string PropertyName
		{
			get { return m_propertyName; }
		}

		public string PropertyValue
		{
			get { return m_propertyValue; }
		}
	}
}
