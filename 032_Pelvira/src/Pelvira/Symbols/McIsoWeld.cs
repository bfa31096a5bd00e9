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
    /// Условное обозначение сварных швов по ГОСТ 2.312-72
    /// </summary>
    /// <remarks>
    /// ИСО - условные обозначения в обозначениях швов сварных соединений.<br></br>
    /// Используется для указания выносных линий и обозначения швов.
    /// </remarks> 
    /// <category>Высокоуровневые аннотации</category>
    /// <icon>Сварка</icon>
    public class McIsoWeld : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcIsoWeld* m_pClass;
        /// <summary>
        /// Only the base class keeps the pointer at construction.
        /// </summary>
        internal unsafe McIsoWeld(IMcIsoWeld* p) : base((IMcCdEntity*)p)
        {
        }


        internal unsafe IMcIsoWeld* GetImpObj()
        {
            // The lazy query is repeated after each reset because the reset nulls the cache.
            if (m_pClass == null)
            {
                IsoWeldHandle pUnk =
                    new IsoWeldHandle((IUnknown*)GetIntPtr());
                using (IsoWeldHandle s = pUnk)
                    m_pClass = s;
            }
            return m_pClass;
        }
        #region Расширение ограничений

        /// <summary>
        /// Вызывается только из Dispose(...), чтобы обнулить все поля-объекты
        /// данного класса. Если эти объекты унаследованы от McObject, то тогда из
        /// их Dispose(...) не происходит вызов Dispose(...) наследованных объектов.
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
            // Clearing the cache makes the next GetImpObj query again instead of returning an
            // address that may already be freed.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion
    }
}

internal partial class IsoWeldHandle : IDisposable
{
    public unsafe IMcIsoWeld* NativePointer;

    public static unsafe implicit operator IMcIsoWeld*(IsoWeldHandle handle)
    {
        return handle.NativePointer;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        ReleasePointer();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
