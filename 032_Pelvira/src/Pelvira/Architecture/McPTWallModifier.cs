using System;
using System.ComponentModel;
using McPTDoor = global::Pelvira.Architecture.McPTDoor;
using McPTWallModifier = global::Pelvira.Architecture.McPTWallModifier;
using McPTWindow = global::Pelvira.Architecture.McPTWindow;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Дополнительный стеновой объект (ниша, выступ стены и т.п.)
    /// </summary>
    public class McPTWallModifier : McPTWallObjectBase
    {

        /// <summary>
        /// Uses the same numeric key as McPTWindow but a different module entry.
        /// </summary>
        public McPTWallModifier() : 
            base(global::Module1.qlc, 6126595229629365309L)
        {}

        /// <summary>
        /// Wall modifiers also wrap the window interface type.
        /// </summary>
        internal unsafe McPTWallModifier(global::IMcPTWindow* p) : 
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
