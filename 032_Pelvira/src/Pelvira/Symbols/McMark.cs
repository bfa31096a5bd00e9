using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;

namespace Pelvira.Symbols
{
    /// <summary>
    /// Wraps a native mark entity, using the same lazy typed-pointer scheme as the other wrappers.
    /// </summary>
    public partial class McMark : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcEntityMark* m_pClass;
        internal unsafe McMark(IMcEntityMark* p) : base((IMcCdEntity*)p)
        {
        }


        internal unsafe IMcEntityMark* GetImpObj()
        {
            // Caches the typed pointer on first use; mcs_reset nulls it.
            if (m_pClass == null)
            {
                MarkHandle pUnk =
                    new MarkHandle((IUnknown*)GetIntPtr());
                using (MarkHandle s = pUnk)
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
            // Cleared before the base reset so that no stale native address stays reachable.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion
    }
}

internal partial class MarkHandle : IDisposable
{
    public unsafe IMcEntityMark* NativePointer;

    public static unsafe implicit operator IMcEntityMark*(MarkHandle handle)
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
