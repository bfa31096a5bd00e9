using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;

namespace Pelvira.Projects
{
    /// <summary>
    /// Базовый класс для всех узлов, определяет общие методы для всех видов узлов проекта.
    /// </summary>
    public partial class McBasePrjNode : McPropertySource
    {
        [NonSerialized()]
        internal unsafe global::IMcBasePrjNode* m_pClass;
	
        /// <summary>
        /// Caches the base node interface. Derived classes cache their own interfaces in separate
        /// fields, and each mcs_reset clears its own field before calling the base.
        /// </summary>
        internal unsafe global::IMcBasePrjNode* GetImpObj()
        {
			if (m_pClass == null)
			{
				using (global::BasePrjNodePtr ptr = new global::BasePrjNodePtr((global::IUnknown*)GetIntPtr()))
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
		
		/// <summary>
		/// Calls the overload that takes a string, passing null for it.
		/// </summary>
		public List<McNodeGroup> GroupedBy()
		=> GroupedBy(null);
    }
}

internal unsafe partial class BasePrjNodePtr : IDisposable
{
    public IMcBasePrjNode* Pointer;

    public static implicit operator IMcBasePrjNode*(BasePrjNodePtr ptr)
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
