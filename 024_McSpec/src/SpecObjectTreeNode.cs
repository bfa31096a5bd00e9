/*
 * Builds a forest of the current document's specification objects, linking each one to its parent
 * specification object. GetSpecObjectsTree selects every specification object ID and wraps each in
 * a node. It then attaches each node under its parent's node or returns it as a root. Each node
 * keeps its children in a dictionary keyed by object ID, which AddChildSpecObj fills, GetChildren
 * copies into a list and Find searches depth-first. Exceptions are reported through
 * McContext.DebugOutputMessage and become empty, false or null results.
 */
namespace McSpec;

using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Symbols.Specification;
using System;
using System.Collections.Generic;

/// <summary>
/// Класс для описания объекта дерева объектов объекта спецификации
/// </summary>
public class SpecObjectTreeNode
{
    private McObjectId m_SpecObjectID = McObjectId.Null;
    /// <summary>
    /// The dictionary is keyed by child ID, so adding a node whose ID is already present replaces
    /// the earlier node.
    /// </summary>
    private Dictionary<McObjectId, SpecObjectTreeNode> m_ChildSpecObjDict = new Dictionary<McObjectId, SpecObjectTreeNode>();

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="specObjID"></param>
    public SpecObjectTreeNode(McObjectId specObjID)
    {
        m_SpecObjectID = specObjID;
    }

    /// <summary>
    /// Ид объекта спецификации
    /// </summary>
    public McObjectId SpecObjID
    {
        get
        {
            return m_SpecObjectID;
        }
    }

    /// <summary>
    /// Получить дочернии объекты
    /// </summary>
    /// <returns></returns>
    public List<SpecObjectTreeNode> GetChildren()
    {
        // A fresh list is returned, so callers can change it without altering the node's children.
        // Its order follows the dictionary's enumeration.
        List<SpecObjectTreeNode> childNodes = new List<SpecObjectTreeNode>();
        try
        {
            if (m_ChildSpecObjDict is not null)
            {
                Dictionary<McObjectId, SpecObjectTreeNode>.ValueCollection? childSpecObjNodes = m_ChildSpecObjDict.Values;
                if (childSpecObjNodes is not null && childSpecObjNodes.Count > 0)
                {
                    childNodes.AddRange(childSpecObjNodes);
                }
            }
        }
        catch (Exception ex)
        {
            McContext.DebugOutputMessage(ex);
        }
        return childNodes;
    }

    /// <summary>
    /// Добавить дочерний объекта объекта спецификации
    /// </summary>
    /// <param name="childSpecObjNode"></param>
    /// <returns></returns>
    public bool AddChildSpecObj(SpecObjectTreeNode childSpecObjNode)
    {
        if (m_ChildSpecObjDict is null)
        {
            m_ChildSpecObjDict = new Dictionary<McObjectId, SpecObjectTreeNode>();
        }
        if (childSpecObjNode is null)
        {
            return false;
        }
        // Children with a null ID are refused and false is returned, so every stored key is a real
        // object ID.
        if (childSpecObjNode.SpecObjID.IsNull)
        {
            return false;
        }
        try
        {
            m_ChildSpecObjDict[childSpecObjNode.SpecObjID] = childSpecObjNode;
            return true;
        }
        catch (Exception ex)
        {
            McContext.DebugOutputMessage(ex);
        }
        return false;
    }

    /// <summary>
    /// Найти объект спецификации
    /// </summary>
    /// <param name="specObjectID"></param>
    /// <returns></returns>
    public SpecObjectTreeNode? Find(McObjectId specObjectID)
    {
        if (m_ChildSpecObjDict is null)
        {
            return null;
        }
        try
        {
            // Direct children are checked first, then each child's subtree in turn. For example,
            // for A→B→C, A.Find(C) misses A's dictionary, recurses into B and returns C. The
            // node's own ID is never compared, so searching for itself returns null.
            if (m_ChildSpecObjDict.TryGetValue(specObjectID, out SpecObjectTreeNode? childSpecObjTreeNode))
            {
                return childSpecObjTreeNode;
            }
            foreach (SpecObjectTreeNode childSpecObjTreeNode2 in m_ChildSpecObjDict.Values)
            {
                if (childSpecObjTreeNode2 is not null)
                {
                    childSpecObjTreeNode = childSpecObjTreeNode2.Find(specObjectID);
                    if (childSpecObjTreeNode is not null)
                    {
                        return childSpecObjTreeNode;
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

    /// <summary>
    /// Построить дерево объектов спецификации
    /// </summary>
    /// <returns></returns>
    internal static List<SpecObjectTreeNode> GetSpecObjectsTree()
    {
        try
        {
            List<SpecObjectTreeNode> rootSpecObjNodes = new List<SpecObjectTreeNode>();

            // The filter limits selection to specification objects in the current document.
            ObjectFilter filter = new ObjectFilter();
            filter.SetCurrentDocument();
            filter.AddType(McSpecificationObject.TypeID);
            List<McObjectId> specObjectIDs = McObjectManager.SelectObjects(filter);
            if (specObjectIDs is null)
            {
                return rootSpecObjNodes;
            }

            // This maps each ID to its node so parents can be looked up in the second pass.
            // Duplicate IDs from the selection collapse into one node.
            Dictionary<McObjectId, SpecObjectTreeNode> specObjectNodesDict = new Dictionary<McObjectId, SpecObjectTreeNode>();
            foreach (McObjectId id in specObjectIDs)
            {
                if (!id.IsNull)
                {
                    SpecObjectTreeNode node = new SpecObjectTreeNode(id);
                    specObjectNodesDict[id] = node;
                }
            }
            if (specObjectNodesDict.Values.Count == 0)
            {
                return rootSpecObjNodes;
            }

            // сформировать структуру ветвей объектов спецификации

            foreach (SpecObjectTreeNode specObjectNode in specObjectNodesDict.Values)
            {
                if (specObjectNode is null)
                {
                    continue;
                }
                McObjectId specObjectID = specObjectNode.SpecObjID;
                if (specObjectID.IsNull)
                {
                    continue;
                }
                // IDs that do not resolve to a McSpecificationObject are left out of both the
                // roots and the children.
                if (specObjectID.GetObject() is not McSpecificationObject specObject)
                {
                    continue;
                }
                SpecObjectTreeNode? parentSpecObjectNode = null;
                McObjectId parentSpecID = specObject.Get_ParentSpecObject();
                // A node whose parent ID is null, or whose parent is not among the selected
                // objects, becomes a root.
                if (!parentSpecID.IsNull)
                {
                    if (specObjectNodesDict.ContainsKey(parentSpecID))
                    {
                        parentSpecObjectNode = specObjectNodesDict[parentSpecID];
                    }
                }
                if (parentSpecObjectNode is null)
                {
                    rootSpecObjNodes.Add(specObjectNode);
                }
                else
                {
                    // Nodes are attached in a single pass, so a parent and its child may be
                    // visited in either order. The resulting shape depends only on the parent
                    // links.
                    parentSpecObjectNode.AddChildSpecObj(specObjectNode);
                }
            }
            return rootSpecObjNodes;
        }
        catch (Exception ex)
        {
            // On any exception, nodes already built are discarded and an empty list is returned.
            McContext.DebugOutputMessage(ex);
        }
        return new List<SpecObjectTreeNode>();
    }
}
