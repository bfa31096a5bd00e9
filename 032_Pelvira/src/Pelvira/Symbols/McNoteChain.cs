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
    /// Wraps a native note chain entity; the base class receives the same pointer viewed as an
    /// entity, and this class keeps its own typed pointer separately.
    /// </summary>
    public partial class McNoteChain : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcEntityNoteChain* m_pClass;
        internal unsafe McNoteChain(IMcEntityNoteChain* p) : base((IMcCdEntity*)p)
        {
        }


        internal unsafe IMcEntityNoteChain* GetImpObj()
        {
            // The typed pointer is fetched lazily and cached, so only the first call after
            // construction or after a reset queries the native object.
            if (m_pClass == null)
            {
                NoteChainHandle pUnk =
                    new NoteChainHandle((IUnknown*)GetIntPtr());
                // The handle is disposed right after the pointer is copied out, so the cached
                // pointer must not rely on the handle's lifetime.
                using (NoteChainHandle s = pUnk)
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
            // Cleared before the base reset so that no later call can reach a destroyed native
            // object through the cached pointer.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion
    }
}

internal partial class NoteChainHandle : IDisposable
{
    public unsafe IMcEntityNoteChain* NativePointer;

    /// <summary>
    /// Lets a handle be assigned straight to a typed native pointer, which is how GetImpObj fills
    /// its cache.
    /// </summary>
    public static unsafe implicit operator IMcEntityNoteChain*(NoteChainHandle handle)
    {
        return handle.NativePointer;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Releases the pointer whether or not disposing is true, so a direct Dispose call and any
        // other path behave the same.
        ReleasePointer();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
