using System;
using System.ComponentModel;
using McPTDoor = global::Pelvira.Architecture.McPTDoor;
using McPTWallModifier = global::Pelvira.Architecture.McPTWallModifier;
using McPTWindow = global::Pelvira.Architecture.McPTWindow;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Базовый класс архитектурных объектов, которые можно размещать в стене
    /// </summary>
    public abstract partial class McPTWallObjectBase : McPtObject
    {
        /// <summary>
        /// Base wall objects use the window interface, so doors and modifiers share one native
        /// type.
        /// </summary>
        [NonSerialized]
        internal unsafe new global::IMcPTWindow* m_pClass;

        /// <summary>
        /// The interface is fetched once and cached until mcs_reset.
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
            // Clears this class's cached pointer; derived classes also clear their own copy.
            this.m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
