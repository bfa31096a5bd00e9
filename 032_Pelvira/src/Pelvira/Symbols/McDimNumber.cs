using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.Geometry;

namespace Pelvira.Symbols
{
    /// <summary>
    /// Значение линейного размера. Объект должен быть владельцем объекта МультиЛиния, в состав которого выходит 
    /// (является частью) объекта. На деталь где проставляется размер должны быть созданы 3 объекта, 
    /// значение и две выносные линии.
    /// </summary> 
    /// 
    /// <category>Высокоуровневые аннотации</category>
    public class McDimNumber : McEntity
    {
        /// <summary>
        /// There is no constructor taking a native pointer here, unlike the other wrappers.
        /// </summary>
        [NonSerialized]
        internal unsafe IMcDimNumber* m_pClass;

        internal McArrow _arrowParam = null;

        /// <summary>
        /// This lookup reads s.Pointer rather than using the handle's implicit conversion, unlike
        /// the other wrappers.
        /// </summary>
        internal unsafe IMcDimNumber* GetImpObj()
        {
            if (m_pClass == null)
            {
                DimNumberHandle pUnk =
                    new DimNumberHandle((IUnknown*)GetIntPtr());
                using (DimNumberHandle s = pUnk)
                    m_pClass = s.Pointer;
            }
            return m_pClass;
        }

        /// <summary>
        /// Вызывается только из Dispose(...), чтобы обнулить все поля-объекты
        /// данного класса. Если эти объекты унаследованы от McObject, то тогда из их 
        /// Dispose(...) не происходит вызов Dispose(...) наследованных объектов. 
        /// 
        /// Нестандартная схема Dispose() реализована потому, что фактически .Net 
        /// и C++ объекты существуют независимо друг от друга и имеют разные 
        /// жизненные циклы. Грубо говоря, объект .Net может существовать, а объект 
        /// C++ - нет. Соответственно, если объект C++ был удалён, то при обращении 
        /// к объекту .Net может произойти необратимое разрушение приложения. 
        /// Поэтому при любом удалении объекта C++ мы обязаны пройтись по объектам .Net и обнулить 
        /// все указатели,связанные с объектом C++.
        /// </summary>
        /// <param name="bCallFromDispose">false, если вызывающий DestroyObject(). 
        /// 
        /// Вызывается перед удалением объекта C++ (IMcObject::DestroyMcObject())</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        override public unsafe void mcs_reset(
            [MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            // The native pointer and the cached arrow parameter are cleared.
            m_pClass = null;
            _arrowParam = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
