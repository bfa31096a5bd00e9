using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.Geometry;

namespace Pelvira.Symbols
{
    public partial class McNoteKnot : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcEntityNoteKnot* m_pClass;

        /// <summary>
        /// Only the base class receives the pointer at construction; the typed cache is filled on
        /// demand.
        /// </summary>
        internal unsafe McNoteKnot(IMcEntityNoteKnot* p) : base((IMcCdEntity*)p)
        {
        }


        internal unsafe IMcEntityNoteKnot* GetImpObj()
        {
            // The pointer is obtained lazily and kept until mcs_reset clears it.
            if (m_pClass == null)
            {
                NoteKnotHandle pUnk =
                    new NoteKnotHandle((IUnknown*)GetIntPtr());
                using (NoteKnotHandle s = pUnk)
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
            // This must stay before the base call so the cache is empty by the time the base
            // finishes its own teardown.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isCircle()
        {
            // Forwards to the Circle property and adds no logic of its own.
            return this.Circle;
        }
    }
}

internal partial class NoteKnotHandle : IDisposable
{
    public unsafe IMcEntityNoteKnot* NativePointer;

    public static unsafe implicit operator IMcEntityNoteKnot*(NoteKnotHandle handle)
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
