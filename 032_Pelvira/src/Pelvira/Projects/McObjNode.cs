/*
 * McObjNode fetches its native object-node interface lazily through a temporary ObjNodePtr and
 * caches it in m_pClass. mcs_reset clears that cache before the base reset. PropertySyncType lists
 * the kinds of property synchronization.
 */
using Pelvira.ApplicationServices;
using Pelvira.Runtime;
using System;
namespace Pelvira.Projects
{
    /// <summary>
    /// Класс узла, связанного с объектом (может включать множество объектов).
    /// </summary>
    public partial class McObjNode : McBasePrjNode
    {
        [NonSerialized()]
        internal unsafe global::IMcObjNode* m_pClass;
	
        internal unsafe global::IMcObjNode* GetImpObj()
        {
			if (m_pClass == null)
			{
				using (global::ObjNodePtr ptr = new global::ObjNodePtr((global::IUnknown*)GetIntPtr()))
				{
					m_pClass = ptr.Pointer;
				}
			}
				
			return m_pClass;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override unsafe void mcs_reset(bool bCallFromDispose)
        {
            // After this, the next GetImpObj call queries the native object again.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }

        /// <summary>
        /// The values are not consecutive: Sync, SyncNode and Get are 0 to 2 but GetCustom is 10,
        /// so the members can't serve as a dense 0 to 3 index.
        /// </summary>
        public enum PropertySyncType
        {
            Sync = 0,
            SyncNode = 1,
            Get = 2,
            GetCustom = 10,
        }
    }
}

internal unsafe partial class ObjNodePtr : IDisposable
{
    public IMcObjNode* Pointer;

    public static implicit operator IMcObjNode*(ObjNodePtr ptr)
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
