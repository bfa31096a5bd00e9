/*
 * McInsertionNode reaches its native interface through GetImpObj. On the first call it builds a
 * temporary InsertionNodePtr from the object's IUnknown pointer and caches the pointer in
 * m_pClass, and mcs_reset nulls that cache before calling the base reset. This m_pClass hides the
 * base node's field of the same name, so each level of the hierarchy caches its own interface
 * pointer.
 */
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using System;

namespace Pelvira.Projects
{
    /// <summary>
    /// Узел, объединяющий множество конкретных объектов с объектами базового класса McObjNode
    /// Может также содержать встроенные узлы как наследуемые атрибуты (любые иные данные).
    /// </summary>
    public partial class McInsertionNode : McBasePrjNode
    {
        [NonSerialized()]
        internal unsafe global::IMcInsertionNode* m_pClass;
	
        internal unsafe global::IMcInsertionNode* GetImpObj()
        {
			if (m_pClass == null)
			{
				using (global::InsertionNodePtr ptr = new global::InsertionNodePtr((global::IUnknown*)GetIntPtr()))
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
    }
}

internal unsafe partial class InsertionNodePtr : IDisposable
{
    public IMcInsertionNode* Pointer;

    public static implicit operator IMcInsertionNode*(InsertionNodePtr ptr)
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
