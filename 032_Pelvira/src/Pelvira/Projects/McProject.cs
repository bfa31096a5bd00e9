using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using System;

namespace Pelvira.Projects
{
    /// <summary>
    /// Represents the standard project A project can be associated with a drawing (Object can be in .dwg).
    /// Every project contains or can contain objects of both types, and also can include project branches.
    /// </summary>
    public partial class McProject : McPrjNode
    {
        [NonSerialized()]
        internal unsafe global::IMcProject* m_pClass;
	
        /// <summary>
        /// Queries the native project interface from GetIntPtr() on first use and caches it. Each
        /// wrapper level keeps its own cached pointer and its own reset.
        /// </summary>
        internal unsafe global::IMcProject* GetImpObj()
        {
			if (m_pClass == null)
			{
				using (global::ProjectPtr ptr = new global::ProjectPtr((global::IUnknown*)GetIntPtr()))
				{
					m_pClass = ptr.Pointer;
				}
			}
				
			return m_pClass;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override unsafe void mcs_reset(bool bCallFromDispose)
        {
            // Cleared before the base reset so a later GetImpObj call queries the interface again.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}

internal unsafe partial class ProjectPtr : IDisposable
{
    public IMcProject* Pointer;

    public static implicit operator IMcProject*(ProjectPtr ptr)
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
