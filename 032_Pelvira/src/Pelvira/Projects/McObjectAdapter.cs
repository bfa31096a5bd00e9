/*
 * McObjectAdapter is a base class of virtual hooks linking database objects and project nodes. The
 * hooks cover initialization, updating an object from a node or a node from an object, placing and
 * replacing insertions, and rebinding between projects. Others cover object transfer, erase,
 * unerase, the context menu and the new-project notice. In this class every void hook does
 * nothing, every bool hook returns false and GetContextMenu returns null, so a derived adapter
 * overrides only what it needs. The native interface pointer is cached lazily, as in the node
 * wrappers.
 */
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;

namespace Pelvira.Projects
{
    public class McObjectAdapter : McObject
    {
        [NonSerialized()]
        internal unsafe global::IMcObjectAdapter* m_pClass;
	
        internal unsafe global::IMcObjectAdapter* GetImpObj()
        {
			if (m_pClass == null)
			{
				using (global::ObjectAdapterPtr ptr = new global::ObjectAdapterPtr((global::IUnknown*)GetIntPtr()))
				{
					m_pClass = ptr.Pointer;
				}
			}
				
			return m_pClass;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override unsafe void mcs_reset(bool bCallFromDispose)
        {
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }

        public virtual void Init(McDbObject entity, McObjNode node)
        {
        }

        /// <summary>
        /// Unless overridden, this reports that no update was made.
        /// </summary>
        public virtual bool UpdateObject(McObjNode node, McDbObject @object)
        {
            return false;
        }

        public virtual bool UpdateNode(McObjNode node, McDbObject @object, bool firstObject)
        {
            return false;
        }

        public virtual void Replace(McPrjNode node, McInsertionNode oldInsertion)
        {
        }

        /// <summary>
        /// There are two Place overloads, and only this one takes a source insertion; both return
        /// false by default.
        /// </summary>
        public virtual bool Place(McPrjNode pNode, McInsertionNode pSource)
        {
            return false;
        }

        public virtual bool Place(McPrjNode node)
        {
            return false;
        }

        public virtual void Rebind(McDocument doc, McProject target, McProject source, McPrjNode node)
        {
        }

        public virtual void ObjectTransfered(McEntity newObject, McObjNode oldNode)
        {
        }

        public virtual void Erase(McBasePrjNode node, bool byUser, bool before)
        {
        }

        public virtual void Unerase(McBasePrjNode node)
        {
        }

        /// <summary>
        /// Returns null, not an empty collection, so code that loops over the result without a null
        /// check would throw.
        /// </summary>
        public virtual ICollection<ContextMenuItem> GetContextMenu()
        {
            return null;
        }

        public virtual void OnNewProject(McProject pProject)
        {
        }
    }
}

internal unsafe partial class ObjectAdapterPtr : IDisposable
{
    public IMcObjectAdapter* Pointer;

    public static implicit operator IMcObjectAdapter*(ObjectAdapterPtr ptr)
    {
        return ptr.Pointer;
    }

    protected virtual void Dispose(bool disposing)
    {
        ReleasePointer();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
