using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.Symbols.Specification;


namespace McSpec
{
	/// <summary>
	/// Объекты спецификации древовидной структуры.
	/// </summary>
	public class SpecObjectTreeNode
	{
		#region private fields
		/// <summary>
		/// Спецификация данного узла объектов спецификации.
		/// </summary>
		private McObjectId m_SpecObjectID = McObjectId.Null;

		/// <summary>
		/// Словарь словарей объектов спецификации древовидной структуры.
		/// Объект-родитель - словарь объектов спецификации.
		/// </summary>
		private Dictionary<McObjectId, SpecObjectTreeNode> m_ChildSpecObjDict = new Dictionary<McObjectId, SpecObjectTreeNode>();
		#endregion

		#region constructor
		/// <summary>
		/// Конструктор объекта спецификации древовидной структуры.
		/// </summary>
		/// <param name="specObjID">Спецификация данного узла объектов спецификации.</param>
		public SpecObjectTreeNode(McObjectId specObjID)
		{
			this.m_SpecObjectID = specObjID;
		}
		#endregion

		#region public methods
		/// <summary>
		/// Спецификация данного узла объектов спецификации.
		/// </summary>
		public McObjectId SpecObjID
		{
			// The ID also serves as this node's key in its parent's child dictionary.
			get { return this.m_SpecObjectID; }
		}

		/// <summary>
		/// Возвращает список дочерних объектов спецификациии объекта.
		/// </summary>
		/// <returns></returns>
		public List<SpecObjectTreeNode> GetChildren()
		{
			// Always returns a new list, so callers may modify it without touching the tree; a
			// failure yields an empty or partial list.
			var children = new List<SpecObjectTreeNode>();
			try
			{
				//try to find in children nodes
				if (this.m_ChildSpecObjDict != null)
				{
					var childrenNodes = this.m_ChildSpecObjDict.Values;
					if (childrenNodes != null && childrenNodes.Count > 0)
					{
						//add children
						children.AddRange(childrenNodes);
					}
				}
			}
			catch (Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
			return children;
		}

		/// <summary>
		/// Добавляет дочерний объект спецификации.
		/// </summary>
		/// <param name="childSpecObjNode">Дочерний объект спецификации.</param>
		/// <returns></returns>
		public bool AddChildSpecObj(SpecObjectTreeNode childSpecObjNode)
		{
			// Recreates the dictionary lazily, so the node stays usable even if the field was
			// cleared.
			if (this.m_ChildSpecObjDict == null)
				this.m_ChildSpecObjDict = new Dictionary<McObjectId, SpecObjectTreeNode>();

			//Проверки
			if (childSpecObjNode == null) return false;
			// Null IDs are rejected because they cannot serve as keys; adding a node with an
			// existing ID replaces the earlier child.
			if (childSpecObjNode.SpecObjID.IsNull) return false;

			//Действие
			try
			{
				//Добавить или перезаписать
				this.m_ChildSpecObjDict[childSpecObjNode.SpecObjID] = childSpecObjNode;
				return true;
			}
			catch (Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}

			return false;
		}

		/// <summary>
		/// Поиск узла объекта спецификациии так, чтобы он в себе содержал дочерний объект спецификации
		/// specObjectID.
		/// </summary>
		/// <param name="specObjectID"></param>
		/// <returns></returns>
		public SpecObjectTreeNode Find(McObjectId specObjectID)
		{
			// Searches only below this node, never the node itself: direct children first, then
			// depth-first through each child's subtree. Returns null when not found.
			if (this.m_ChildSpecObjDict == null) return null;
			//Ищем объект спецификации
			try
			{
				//try to find in m_ChildSpecObjDict
				SpecObjectTreeNode specObjNode;
				// Checking direct children first finds a shallow match without walking deeper
				// subtrees.
				if (this.m_ChildSpecObjDict.TryGetValue(specObjectID, out specObjNode))
				{
					return specObjNode;
				}
				else
				{
					//try to find in children nodes
					foreach (var childSpecObjNode in this.m_ChildSpecObjDict.Values)
					{
						if (childSpecObjNode != null)
						{
							//find
							specObjNode = childSpecObjNode.Find(specObjectID);
							if (specObjNode != null) return specObjNode;
						}
					}
				}
			}
			catch (Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}

			return null;
		}
		#endregion

		#region internal static methods
		/// <summary>
		/// Возвращает список объектов спецификации древовидной структуры в чертеже.
		/// </summary>
		/// <returns></returns>
		internal static List<SpecObjectTreeNode> GetSpecObjectsTree()
		{
			// Builds a forest from all specification objects in the current document; any
			// exception is logged and yields an empty list.
			try
			{
				//Действие
				var rootSpecObjNodes = new List<SpecObjectTreeNode>();

				//Ищем объекты спецификации
				ObjectFilter filter = new ObjectFilter();
				filter.SetCurrentDocument();
				filter.AddType(McSpecificationObject.TypeID);
				var specObjectIDs = McObjectManager.SelectObjects(filter);
				if (specObjectIDs == null) return rootSpecObjNodes;

				//Формируем словарь объектов спецификации
				Dictionary<McObjectId, SpecObjectTreeNode> specObjDict = new Dictionary<McObjectId, SpecObjectTreeNode>();
				// The dictionary collapses duplicate IDs, so each object produces exactly one
				// node.
				foreach (var specObjectID in specObjectIDs)
				{
					if (specObjectID.IsNull) continue;

					SpecObjectTreeNode specObjNode = new SpecObjectTreeNode(specObjectID);
					specObjDict[specObjectID] = specObjNode;
				}

				//no spec objects
				if (specObjDict.Values.Count == 0) return rootSpecObjNodes;

				//Формирует корневые объекты спецификации
				foreach (var specObjNode in specObjDict.Values)
				{
					if (specObjNode == null) continue;

					McObjectId specObjectID = specObjNode.SpecObjID;
					if (specObjectID.IsNull) continue;

					//get spec object
					McSpecificationObject specObj = specObjectID.GetObject() as McSpecificationObject;
					if (specObj == null) continue;
					
					//Получили объекта спецификации-родителя
					SpecObjectTreeNode specParentNode = null;
					McObjectId specParentID = specObj.Get_ParentSpecObject();
					// A parent that is null, or not among the selected objects, makes the object a
					// root, so a missing parent never drops it from the tree.
					if(!specParentID.IsNull && specObjDict.ContainsKey(specParentID))
					{ //родительский объект найден
						specParentNode = specObjDict[specParentID];
					}

					if (specParentNode == null)
					{	//добавляем к корню спецификации
						rootSpecObjNodes.Add(specObjNode);
					}
					else
					{	//добавляем к объекту спецификации-родителю
						// Nodes are linked by reference, so children attached to a node before or
						// after it is placed still appear under it.
						specParentNode.AddChildSpecObj(specObjNode);
					}
				}

				return rootSpecObjNodes;
			}
			catch (Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
			return new List<SpecObjectTreeNode>();
		}
		#endregion
	}
}
