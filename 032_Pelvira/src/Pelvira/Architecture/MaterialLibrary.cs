using System;
using System.ComponentModel;
using McMaterialLibrary = global::IMcMaterialLibrary;
using Pelvira.Geometry;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Библиотека материалов
    /// </summary>
    public partial class MaterialLibrary : McObject
    {
        [NonSerialized]
        internal unsafe new global::IMcMaterialLibrary* m_pClass;

        /// <summary>
        /// The native interface is fetched once and cached until mcs_reset clears it.
        /// </summary>
        internal unsafe new global::IMcMaterialLibrary* GetImpObj()
        {
            if (this.m_pClass == null)
            {
                // The reference object is disposed on leaving the block; the raw pointer stays
                // cached in m_pClass.
                using (var cObj = new global::NativeMaterialLibraryRef((global::IUnknown*)this.GetIntPtr()))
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
            // The cached pointer is cleared before the base reset, so the next GetImpObj asks for
            // it again.
            this.m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }

        private class PTMaterial : Material
        {
            public PTMaterial(IMaterial material) :
                base(material)
            { }
        }
    }
}
