/*
 * McNodeGroup wraps the native node-group interface with the same lazy pointer cache as the other
 * project nodes. It exposes the group's members through Items, which creates a single
 * NodeGroupIdCollection bound to this group on first access and returns that instance afterwards.
 */
using Renlelia.Types.Generics;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;

namespace Pelvira.Projects
{
    /// <summary>
    /// Группа узлов, используется как вершина ветви в проекте.
    /// </summary>
    public partial class McNodeGroup : McBasePrjNode
    {
        [NonSerialized()]
        internal unsafe global::IMcNodeGroup* m_pClass;
	
        /// <summary>
        /// Stays null until Items is first read.
        /// </summary>
        protected NodeGroupIdCollection m_pCollection = null;

        protected partial class NodeGroupIdCollection : CustomICollection<McBasePrjNode>
        {
            /// <summary>
            /// The owning group, set once in the constructor.
            /// </summary>
            internal McNodeGroup m_owner;
            internal NodeGroupIdCollection(McNodeGroup obj)
            {
                this.m_owner = obj;
            }
        }

        internal unsafe global::IMcNodeGroup* GetImpObj()
        {
			if (m_pClass == null)
			{
				using (global::NodeGroupPtr ptr = new global::NodeGroupPtr((global::IUnknown*)GetIntPtr()))
				{
					m_pClass = ptr.Pointer;
				}
			}
				
			return m_pClass;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override unsafe void mcs_reset(bool bCallFromDispose)
        {
            // Only the interface pointer is cleared here, not m_pCollection, so Items returns the
            // same collection object after a reset.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }

        /// <summary>
        /// Узлы, входящие в группу.
        /// </summary>
        public ICollection<McBasePrjNode> Items
        {
            get
            {
                // Example: the first read of Items creates the collection and a second read
                // returns that same object.
                if (m_pCollection == null)
                {
                    m_pCollection = new NodeGroupIdCollection(this);
                }
                return m_pCollection;
            }
        }
    }
}

internal unsafe partial class NodeGroupPtr : IDisposable
{
    public IMcNodeGroup* Pointer;

    public static implicit operator IMcNodeGroup*(NodeGroupPtr ptr)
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
