/*
 * A multi-layer wall wrapper that caches its native wall interface pointer and exposes its
 * material layers as a lazily created collection bound to the wall. mcs_reset clears the cached
 * pointer, so the next GetImpObj call fetches it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using McMaterialLibrary = global::IMcMaterialLibrary;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Многослойная стена
    /// </summary>
    public partial class McPTWall : McPTBaseWall, IMaterialLayersObject
    {
        [NonSerialized]
        internal unsafe new global::IMcPTWall* m_pClass;

        internal unsafe new global::IMcPTWall* GetImpObj()
        {
            // The pointer is obtained once from GetIntPtr through a NativeWallRef and then reused
            // until mcs_reset clears it.
            if (this.m_pClass == null)
            {
                using (var cObj = new global::NativeWallRef((global::IUnknown*)this.GetIntPtr()))
                {
                    this.m_pClass = cObj.NativePointer;
                }
            }
            return this.m_pClass;
        }

        /// <summary>
        /// Метод сбрасывает идентификатор COM-объекта, хранящийся в C#-обертках для таких объектов. В результате идентификатор уходит в "ноль", свойство <see cref='Pelvira.DatabaseServices.SafeObject.IsNull'/> возвращает true. 
        /// </summary>
        /// <param name="bCallFromDispose">Метод был вызван из метода Dispose</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset(bool bCallFromDispose)
        {
            this.m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }

        private WallMaterialLayerCollection m_materials;

        public MaterialLayerCollectionBase Materials
        {
            get
            {
                // Created on first access, so the getter never returns null.
                if (m_materials == null)
                    m_materials = new WallMaterialLayerCollection(this);
                return m_materials;
            }

            set
            {
                if (m_materials == null)
                    m_materials = new WallMaterialLayerCollection(this);
                // Assigning the collection to itself returns here; without this check, Clear would
                // empty the very sequence that AddRange reads next.
                if (ReferenceEquals(value, m_materials))
                    return;
                m_materials.Clear();
                
                // The existing instance is refilled instead of replaced, so handlers attached to
                // it stay attached; a null value leaves the wall with no layers.
                if(value!=null)
                    m_materials.AddRange(value);
            }
        }
    }
}
