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
    /// Wraps a native linear mark entity; the two geometry parameter fields start as null.
    /// </summary>
    public class McNoteLinearMark : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcEntityLinearMark* m_pClass;
        
        internal McGeomParam _firstgp = null;
        /// <summary>
        /// Like _firstgp, this is cleared in mcs_reset, so it does not outlive the native object.
        /// </summary>
        internal McGeomParam _secondstgp = null;

        internal unsafe McNoteLinearMark(IMcEntityLinearMark* p) : base((IMcCdEntity*)p)
        {
        }


        internal unsafe IMcEntityLinearMark* GetImpObj()
        {
            // The lazy lookup runs again after every reset, because the reset sets the cache back
            // to null.
            if (m_pClass == null)
            {
                LinearMarkHandle pUnk =
                    new LinearMarkHandle((IUnknown*)GetIntPtr());
                using (LinearMarkHandle s = pUnk)
                    m_pClass = s;
            }
            return m_pClass;
        }
        #region DispIDs and Enums

        /// <summary>
        /// Вызывается только из Dispose(...), чтобы обнулить все поля-объекты
        /// данного класса. Если эти объекты унаследованы от McObject, то тогда из
        /// их Dispose(...) не происходит вызов Dispose(...) наследованных объектов.
        /// Нестандартная схема Dispose() реализована потому, что фактически .Net
        /// и C++ объекты существуют независимо друг от друга и имеют разные
        /// жизненные циклы. Грубо говоря, объект .Net может существовать, а объект
        /// C++ - нет. Соответственно, если объект C++ был удалён, то при обращении
        /// к объекту .Net может произойти необратимое разрушение приложения.
        /// Поэтому при любом удалении объекта C++ мы обязаны пройтись по объектам
        /// .Net и обнулить все указатели,связанные с объектом C++.
        /// </summary>
        /// <param name="bCallFromDispose">false, если вызывающий DestroyObject().
        /// Вызывается перед удалением объекта C++ (IMcObject::DestroyMcObject())</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        override public unsafe void mcs_reset(
            [MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            // Clearing the cache prevents use of a destroyed native object through this wrapper.
            m_pClass = null;
            _firstgp = null;
            _secondstgp = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion

    }
}

internal partial class LinearMarkHandle : IDisposable
{
    public unsafe IMcEntityLinearMark* NativePointer;

    public static unsafe implicit operator IMcEntityLinearMark*(LinearMarkHandle handle)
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
