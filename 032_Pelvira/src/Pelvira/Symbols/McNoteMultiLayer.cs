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
    /// Wraps a native multilayer note; the unit collection starts as null.
    /// </summary>
    public partial class McNoteMultilayer : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcEntityNoteMultiLayer* m_pClass;

        /// <summary>
        /// mcs_reset clears this collection, so it does not survive the native object's
        /// destruction.
        /// </summary>
        internal McNoteUnit.McNoteUnitCollection m_Collection = null;
        internal unsafe McNoteMultilayer(IMcEntityNoteMultiLayer* p) : base((IMcCdEntity*)p)
        {
        }


        internal unsafe IMcEntityNoteMultiLayer* GetImpObj()
        {
            // The first call, and the first call after a reset, query the native object; later
            // calls reuse the cache.
            if (m_pClass == null)
            {
                NoteMultiLayerHandle pUnk =
                    new NoteMultiLayerHandle((IUnknown*)GetIntPtr());
                using (NoteMultiLayerHandle s = pUnk)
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
            // Cleared before the base reset for the same reason as in the other wrappers: the
            // native object may already be gone.
            m_pClass = null;
            m_Collection = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion

    }
}

internal partial class NoteMultiLayerHandle : IDisposable
{
    public unsafe IMcEntityNoteMultiLayer* NativePointer;

    public static unsafe implicit operator IMcEntityNoteMultiLayer*(NoteMultiLayerHandle handle)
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
