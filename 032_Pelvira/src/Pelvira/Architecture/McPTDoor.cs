using System;
using System.ComponentModel;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Дверь в стене
    /// </summary>
    public class McPTDoor : McPTWallObjectBase
    {
        /// <summary>
        /// Creates a new native door object from its own module entry and key.
        /// </summary>
        public McPTDoor() : 
            base(global::Module1.qld, 5343519621473453397L)
        {}

        /// <summary>
        /// A door wraps the same window interface type as windows do.
        /// </summary>
        internal unsafe McPTDoor(global::IMcPTWindow* p) : 
            base(p)
        {}

        [NonSerialized]
        internal unsafe new global::IMcPTWindow* m_pClass;

        /// <summary>
        /// Hides the base cache and keeps its own copy of the pointer.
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
