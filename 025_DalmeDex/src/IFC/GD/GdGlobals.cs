/*
 * Holds the static lookup tables that tie IFC class names, node property keys and grouping choices
 * together. Grouping choices are identified by the int values of RegularGroupingTypes.
 * RegularGroupingTypeIndices turns a type name or property key into that int, and
 * RegularGroupingTypesDictionary turns the int into the GroupingElement offered in the grouping
 * dialog. NonGroupingTypes goes back from five of those ints to their type names. The tables are
 * built once, when the class is first used, and are handed out by reference, so any caller that
 * edits one changes it for every other reader.
 */
using System.Collections.Generic;
using System.Windows;
using Pelvira.BimAccess;

namespace DalmeDex.IFC.GD
{
	public static class GdGlobals
	{
		/// <summary>
		/// Keys are lower-case IFC class names, and the default string comparer is case-sensitive,
		/// so a lookup with other casing misses. Note that "ifcbuildingstorey" maps to IfcStorey.
		/// </summary>
		private static Dictionary<string, IfcCommonType> m_ifcCommonTypes = new Dictionary<string, IfcCommonType>
		{
			{ "ifcproject", IfcCommonType.IfcProject },
			{ "ifcsite", IfcCommonType.IfcSite },
			{ "ifcbuilding", IfcCommonType.IfcBuilding },
			{ "ifcbuildingstorey", IfcCommonType.IfcStorey },
			{ "ifcroof", IfcCommonType.IfcRoof },
			{ "ifcspace", IfcCommonType.IfcSpace },
			{ "ifcstair", IfcCommonType.IfcStair },
			{ "ifcwall", IfcCommonType.IfcWall },
			{ "ifcslab", IfcCommonType.IfcSlab },
			{ "ifccolumn", IfcCommonType.IfcColumn },
			{ "ifcdoor", IfcCommonType.IfcDoor },
			{ "ifcwindow", IfcCommonType.IfcWindow }
		};

		/// <summary>
		/// The other tables and IfcNodeRep.PropertiesValues use the int values, not the names, as
		/// keys. For example IfcType is 5, so a node's ifctype value index is stored under key 5,
		/// and renumbering a member changes every table below.
		/// </summary>
		public enum RegularGroupingTypes
		{
			IfcProject = 1,
			IfcSite = 2,
			IfcBuilding = 3,
			IfcBuildingStorey = 4,
			IfcType = 5,
			IfcName = 6,
			IfcLayer = 7,
			IfcMaterial = 8,
			Empty = 9,
			LongName = 10,
			IfcId = 11,
			GlobalId = 12,
			IfcSpace = 13,
			IfcSpaceBoundary = 14,
			IfcOpeningElement =  15
		};

		public const string m_PROPERTY_TYPE = "ifctype";
		public const string m_PROPERTY_NAME = "name";
		public const string m_PROPERTY_LONG_NAME = "longname";
		public const string m_PROPERTY_LAYER = "layername";
		public const string m_PROPERTY_MATERIAL = "materialsname";
		public const string m_PROPERTY_IFC_ID = "ifcid";
		public const string m_PROPERTY_GLOBAL_ID = "globalid";

		/// <summary>
		/// Maps both type names and property keys to grouping ints. Empty (9) has no key here.
		/// IfcSpaceBoundary and IfcOpeningElement have keys here but no GroupingElement in
		/// RegularGroupingTypesDictionary.
		/// </summary>
		private static Dictionary<string, int> m_regularGroupingTypeIndices = new Dictionary<string, int>
		{
			{ Pelvira.BimAccess.IfcCommonTypeName.IfcProject, (int)RegularGroupingTypes.IfcProject },
			{ Pelvira.BimAccess.IfcCommonTypeName.IfcSite, (int)RegularGroupingTypes.IfcSite },
			{ Pelvira.BimAccess.IfcCommonTypeName.IfcBuilding, (int)RegularGroupingTypes.IfcBuilding},
			{ Pelvira.BimAccess.IfcCommonTypeName.IfcStorey, (int)RegularGroupingTypes.IfcBuildingStorey },
			{ m_PROPERTY_TYPE, (int)RegularGroupingTypes.IfcType },
			{ m_PROPERTY_NAME, (int)RegularGroupingTypes.IfcName },
			{ m_PROPERTY_LAYER, (int)RegularGroupingTypes.IfcLayer },
			{ m_PROPERTY_MATERIAL, (int)RegularGroupingTypes.IfcMaterial},
			{ m_PROPERTY_LONG_NAME, (int)RegularGroupingTypes.LongName },
			{ m_PROPERTY_IFC_ID, (int)RegularGroupingTypes.IfcId },
			{ m_PROPERTY_GLOBAL_ID, (int)RegularGroupingTypes.GlobalId },
			{ Pelvira.BimAccess.IfcCommonTypeName.IfcSpace, (int)RegularGroupingTypes.IfcSpace },
			{ Pelvira.BimAccess.IfcCommonTypeName.IfcSpaceBoundary, (int)RegularGroupingTypes.IfcSpaceBoundary },
			{ Pelvira.BimAccess.IfcCommonTypeName.IfcOpeningElement, (int)RegularGroupingTypes.IfcOpeningElement }
		};

		/// <summary>
		/// Reverse lookup for the five grouping ints that stand for a single IFC type rather than
		/// for a property.
		/// </summary>
		private static Dictionary<int, string> m_nonGroupingTypes = new Dictionary<int, string>
		{
			{ (int)RegularGroupingTypes.IfcProject, Pelvira.BimAccess.IfcCommonTypeName.IfcProject },
			{ (int)RegularGroupingTypes.IfcSite, Pelvira.BimAccess.IfcCommonTypeName.IfcSite },
			{ (int)RegularGroupingTypes.IfcBuilding, Pelvira.BimAccess.IfcCommonTypeName.IfcBuilding },
			{ (int)RegularGroupingTypes.IfcBuildingStorey, Pelvira.BimAccess.IfcCommonTypeName.IfcStorey },
			{ (int)RegularGroupingTypes.IfcSpace, Pelvira.BimAccess.IfcCommonTypeName.IfcSpace }
		};

		/// <summary>
		/// The first five entries group by the ifctype property limited to one type value, the next
		/// four group by a property's values, and Empty ("--") has neither. The table has 10
		/// entries, which sets how many combo boxes GroupingDialog builds.
		/// </summary>
		private static Dictionary<int, GroupingElement> m_regularGroupingTypesDictionary = new Dictionary<int, GroupingElement>
		{
			{ (int)RegularGroupingTypes.IfcProject, new GroupingElement("IfcProject", m_PROPERTY_TYPE, Pelvira.BimAccess.IfcCommonTypeName.IfcProject) },
			{ (int)RegularGroupingTypes.IfcSite, new GroupingElement("IfcSite", m_PROPERTY_TYPE, Pelvira.BimAccess.IfcCommonTypeName.IfcSite) },
			{ (int)RegularGroupingTypes.IfcBuilding, new GroupingElement("IfcBuilding", m_PROPERTY_TYPE, Pelvira.BimAccess.IfcCommonTypeName.IfcBuilding) },
			{ (int)RegularGroupingTypes.IfcBuildingStorey, new GroupingElement("IfcBuildingStorey", m_PROPERTY_TYPE, Pelvira.BimAccess.IfcCommonTypeName.IfcStorey) },
			{ (int)RegularGroupingTypes.IfcSpace, new GroupingElement("IfcSpace", m_PROPERTY_TYPE, Pelvira.BimAccess.IfcCommonTypeName.IfcSpace) },

			{ (int)RegularGroupingTypes.IfcType, new GroupingElement("IfcType", m_PROPERTY_TYPE) },
			{ (int)RegularGroupingTypes.IfcName, new GroupingElement("IfcName", m_PROPERTY_NAME) },
			{ (int)RegularGroupingTypes.IfcLayer, new GroupingElement("IfcLayer", m_PROPERTY_LAYER) },
			{ (int)RegularGroupingTypes.IfcMaterial, new GroupingElement("IfcMaterial", m_PROPERTY_MATERIAL)},
			{ (int)RegularGroupingTypes.Empty, new GroupingElement("--") }
		};

		/// <summary>
		/// Each property returns the shared dictionary instance itself, not a copy.
		/// </summary>
		public static Dictionary<string, IfcCommonType> IfcCommonTypes
		{
			get { return m_ifcCommonTypes; }
		}

		public static Dictionary<string, int> RegularGroupingTypeIndices
		{
			get { return m_regularGroupingTypeIndices; }
		}

		public static Dictionary<int, string> NonGroupingTypes
		{
			get { return m_nonGroupingTypes; }
		}

		public static Dictionary<int, GroupingElement> RegularGroupingTypesDictionary
		{
			get { return m_regularGroupingTypesDictionary; }
		}
	}
}
