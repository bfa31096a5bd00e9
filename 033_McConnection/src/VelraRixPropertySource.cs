/*
 * Represents one node in a tree of property sources, holding an optional parent, a lazily created
 * list of child sources, a type name, and a table row count and sync index. Parent and child links
 * are set independently: SetParent does not add the node to the parent's list, and AddSubSource
 * does not set the child's parent.
 */
namespace McConnection
{
	using System.Collections.Generic;
	using Pelvira.Constants.ObjectOverlays;
	using Pelvira.DatabaseServices;
	using Pelvira.Runtime;
	using Pelvira.DataBaseServicesNet;
	using Pelvira.GeometryNet;
	using Renlelia.UI;
	using SinHelper;
	using McUnits;

	public class VelraRixPropertySource : McDynPropObject2
	{
		protected List<VelraRixPropertySource> m_SubSources = null;
		protected VelraRixPropertySource m_ParentSource = null;
		protected string m_sTypeName = string.Empty;
		protected int m_nTableSyncIndex = -1;
		protected int m_nTableRowCount = 0;

		public string TypeName
		{
			get { return m_sTypeName; }
			set { m_sTypeName = value; }
		}

		public List<VelraRixPropertySource> SubSources
		{
			get { return m_SubSources; }
		}

		public VelraRixPropertySource ParentSource
		{
			get { return m_ParentSource; }
		}

		public int TableSyncIndex
		{
			get { return m_nTableSyncIndex; }
			set { m_nTableSyncIndex = value; }
		}

		public int TableRowCount
		{
			get { return m_nTableRowCount; }
			set { m_nTableRowCount = value; }
		}

		/// <summary>
		/// Passes NoneMode to the base property object.
		/// </summary>
		public VelraRixPropertySource()
			: base(OverlayModeEnum.NoneMode)
		{ }

		public bool SetParent(VelraRixPropertySource parent)
		{
			if (null == parent)
				return false;

			m_ParentSource = parent;

			return true;
		}

		/// <summary>
		/// The list is created on the first add; duplicates are not checked.
		/// </summary>
		public bool AddSubSource(VelraRixPropertySource subSource)
		{
			if (null == subSource)
				return false;

			if (null == m_SubSources)
				m_SubSources = new List<VelraRixPropertySource>();

			m_SubSources.Add(subSource);

			return true;
		}

		public bool RemoveSubSource(VelraRixPropertySource subSource)
		{
			if (null == subSource)
				return false;

			if (null == m_SubSources)
				return false;

			return m_SubSources.Remove(subSource);
		}

		/// <summary>
		/// Drops only this node's own links; the parent's child list and the children's parent
		/// references are left as they are.
		/// </summary>
		public void UnLink()
		{
			if (null != m_ParentSource)
			{
				m_ParentSource = null;
			}

			if (null != m_SubSources)
			{
				m_SubSources.Clear();
				m_SubSources = null;
			}
		}
	}
}
