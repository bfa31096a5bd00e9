// The members of the SimpleBim IFC object model that IfcObjectsMatcher reads. The model itself
// (040_Pelvira/src/SimpleBim) is built on Xbim, which is not served; these carry the values only.
namespace SimpleBim
{
	public class BaseObjectDefinition
	{
		public string Name { get; set; }
	}

	public class BaseObject : BaseObjectDefinition
	{
	}

	public class DynamicProperty
	{
		public string DisplayName { get; set; }
	}
}

namespace SimpleBim.Internal
{
	public class BaseType : BaseObjectDefinition
	{
	}

	/// <summary>Unit of measure of a property value, shown by its name.</summary>
	public class Unit
	{
		public string Name { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}
}

namespace SimpleBim.IfcAccess
{
	public abstract class AbstractPropertySet
	{
		public BaseObjectDefinition Owner { get; set; }
	}

	public class PropertySet : AbstractPropertySet
	{
	}

	public class QuantitySet : AbstractPropertySet
	{
	}

	public class SimpleProperty
	{
		public string Name { get; set; }
		public Internal.Unit Unit { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
