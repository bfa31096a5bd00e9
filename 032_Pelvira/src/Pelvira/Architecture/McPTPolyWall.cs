using System;
using System.ComponentModel;
using McMaterialLibrary = global::IMcMaterialLibrary;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Многосекционная стена
    /// </summary>
    public class McPTPolyWall : McPTBaseWall
    {
        [NonSerialized]
        internal unsafe new global::IMcPTPolyWall* m_pClass;

        /// <summary>
        /// Caches the multi-section wall interface on first use; mcs_reset clears it.
        /// </summary>
        internal unsafe new global::IMcPTPolyWall* GetImpObj()
        {
            if (this.m_pClass == null)
            {
                using (var cObj = new global::NativePolyWallRef((global::IUnknown*)this.GetIntPtr()))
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
            // Cleared before the base reset so that a stale pointer is never returned after the
            // reset.
            this.m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
