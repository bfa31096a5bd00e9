using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;

namespace Pelvira.Symbols
{
    public partial class McNoteSecant : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcEntityNoteSecant* m_pClass;

        /// <summary>
        /// The typed pointer is not stored here; it stays null until GetImpObj is first called.
        /// </summary>
        internal unsafe McNoteSecant(IMcEntityNoteSecant* p) : base((IMcCdEntity*)p)
        {
        }


        internal unsafe IMcEntityNoteSecant* GetImpObj()
        {
            // A null cache means either first use or that mcs_reset ran, and in both cases the
            // native object is queried again.
            if (m_pClass == null)
            {
                NoteSecantHandle pUnk =
                    new NoteSecantHandle((IUnknown*)GetIntPtr());
                using (NoteSecantHandle s = pUnk)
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
            // Clearing the cache first means any access after the native object is destroyed
            // queries again instead of using a stale address.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isSingleStroke()
        {
            // Reads the SingleStroke property, so this method and the property always agree.
            return this.SingleStroke;
        }

    }
}

internal partial class NoteSecantHandle : IDisposable
{
    public unsafe IMcEntityNoteSecant* NativePointer;

    public static unsafe implicit operator IMcEntityNoteSecant*(NoteSecantHandle handle)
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
