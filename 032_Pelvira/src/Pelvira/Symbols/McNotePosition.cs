using System;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using System.ComponentModel;

namespace Pelvira.Symbols
{
    /// <summary>
    /// Managed representation of "Position" entity, immediate child entity of "Note".
    /// </summary>
    [Guid("00000015-0004-AAAA-AAAA-050B00000000")]
    public partial class McNotePosition : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcEntityNotePosition* m_pClass;

        /// <summary>
        /// Construction gives the pointer only to the base; the typed pointer is resolved by
        /// GetImpObj.
        /// </summary>
        internal unsafe McNotePosition(IMcEntityNotePosition* p) : base((IMcCdEntity*)p)
        {
        }

        internal unsafe IMcEntityNotePosition* GetImpObj()
        {
            // The typed pointer is cached after the first query, and mcs_reset restores the null
            // state.
            if (m_pClass == null)
            {
                NotePositionHandle pUnk =
                    new NotePositionHandle((IUnknown*)GetIntPtr());
                using (NotePositionHandle s = pUnk)
                    m_pClass = s;
            }
            return m_pClass;
        }        

        #region DispIDs and Enums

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
            // Cleared here so that any later GetImpObj call queries again instead of returning a
            // stale pointer.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion
    }
}

internal partial class NotePositionHandle : IDisposable
{
    public unsafe IMcEntityNotePosition* NativePointer;

    public static unsafe implicit operator IMcEntityNotePosition*(NotePositionHandle handle)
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
