/*
 * McPrjNode adds convenience members that forward to fuller overloads with defaults: an empty
 * string or null for the string parameters, index 0, or false. It also wraps the native
 * project-node interface with the lazy pointer cache used by the other node classes and declares
 * the PropertySyncMode flags.
 */
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;

namespace Pelvira.Projects
{
    /// <summary>
    /// Узел проекта.
    /// </summary>
    public partial class McPrjNode : McBasePrjNode
    {
        [NonSerialized()]
        internal unsafe global::IMcPrjNode* m_pClass;

        internal unsafe global::IMcPrjNode* GetImpObj()
        {
            if (m_pClass == null)
            {
                using (global::PrjNodePtr ptr = new global::PrjNodePtr((global::IUnknown*)GetIntPtr()))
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

        public McInsertionNode FirstInsertion
        {
            // Each read calls GetFirstInsertion again, and nothing is cached.
            get { return GetFirstInsertion(); }
        }

        public McInsertionNode CreateInsertion()
        {
            return CreateInsertion(string.Empty);
        }

        public bool SetObject(McDbObject pEnt, int iInsIndex)
        {
            // The object is cast to McDbEntity, then passed to the three-argument overload with an
            // empty string.
            McDbEntity entity = pEnt.Cast<McDbEntity>();
            return SetObject(entity, iInsIndex, string.Empty);
        }

        public bool SetObject(McDbEntity pEnt)
        {
            // The cast selects SetObject(McDbObject, int), so SetObject(entity) ends as
            // SetObject(entity, 0, string.Empty) after the cast back to McDbEntity.
            return SetObject((McDbObject)pEnt, 0);
        }

        public bool SetObjects(ICollection<McObjectId> objects)
        {
            return SetObjects(objects, string.Empty);
        }

        public McObjNode FirstObjectNode
        {
            // Each read asks for the object node at index 0.
            get { return GetFirstObjectNode(0); }
        }

        public List<McNodeGroup> GetGroups(string groupType)
        {
            return GetGroups(groupType, false);
        }

        public McNodeGroup GetGroup(string groupType)
        {
            // Calls the overload that takes a string as the second argument, passing null for it.
            return GetGroup(groupType, null);
        }

        /// <summary>
        /// Mode values sit in the low byte picked out by ModeMask, and Disabled (256) lies above
        /// it, so it combines with a mode. Example: Redirect | Disabled = 257, and 257 &amp;
        /// ModeMask = 1, which is Redirect.
        /// </summary>
        [Flags]
        public enum PropertySyncMode
        {
            None = 0,
            Redirect = 1,
            RedirectOnlyGet = 2,
            Disabled = 256,
            ModeMask = 255,
        }
    }
}

internal unsafe partial class PrjNodePtr : IDisposable
{
    public IMcPrjNode* Pointer;

    public static implicit operator IMcPrjNode*(PrjNodePtr ptr)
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
