using System;
using System.ComponentModel;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Колонна
    /// </summary>
    public class McPTColumn : McPtObject
    {
        [NonSerialized]
        internal unsafe global::IMcPTColumn* m_pClass;

        /// <summary>
        /// Column interface, fetched once and cached until mcs_reset.
        /// </summary>
        internal unsafe global::IMcPTColumn* GetImpObj()
        {
            if (this.m_pClass == null)
            {
                using (var cObj = new global::NativeColumnRef((global::IUnknown*)this.GetIntPtr()))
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
            // Cleared so that the next call fetches the interface again after a reset.
            this.m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
