using System;
using System.ComponentModel;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Окно в стене
    /// </summary>
    public class McPTWindow : McPTWallObjectBase
    {
        /// <summary>
        /// Creates a new native window object from the module entry and the numeric key.
        /// </summary>
        public McPTWindow() : 
            base(global::Module1.qle, 6126595229629365309L)
        {}

        /// <summary>
        /// Wraps an existing native window pointer.
        /// </summary>
        internal unsafe McPTWindow(global::IMcPTWindow* p) : 
            base(p)
        {}

        [NonSerialized]
        internal unsafe new global::IMcPTWindow* m_pClass;

        /// <summary>
        /// Hides the base member; the cache here is separate from the base class field.
        /// </summary>
        internal unsafe new global::IMcPTWindow* GetImpObj()
        {
            if (this.m_pClass == null)
            {
                using (var cObj = new global::NativeWindowRef((global::IUnknown*)this.GetIntPtr()))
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
            // Clears this level's pointer, then the base clears its own.
            this.m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
