using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;

namespace Pelvira.Symbols
{
    /// <summary>
    /// Wraps a native break entity and defines its break and offset kinds.
    /// </summary>
    public class McConnectionBreak : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcBreak* m_pClass;
        internal unsafe McConnectionBreak(IMcBreak* p) : base((IMcCdEntity*)p)
        {
        }


        /// <summary>
        /// The lazy typed lookup is repeated after each reset.
        /// </summary>
        internal unsafe IMcBreak* GetImpObj()
        {
            if (m_pClass == null)
            {
                BreakHandle pUnk =
                    new BreakHandle((IUnknown*)GetIntPtr());
                using (BreakHandle s = pUnk)
                    m_pClass = s;
            }
            return m_pClass;
        }
        #region DispIDs and Enums
        /// <summary>
        /// The values start at 1, not 0, so a zero value matches none of the named kinds.
        /// </summary>
        public enum BreakTypes
        {
            Linear = 1, ///< /// <summary>Линейная нормаль Линейный</summary> enm
            Twolinear = 2,  ///< /// <summary>Линейная двусторонняя  двусторонний</summary> enm
            Curved = 3, ///< /// <summary>Криволинейная резка  Криволинейный</summary> enm
            Twocurved = 4,///< /// <summary>Криволинейная двусторонняя Двусторонняя криволинейная резка</summary> enm
            Tubular = 5, ///< /// <summary>Резка трубы  Труба</summary> enm
        }
        /// <summary>
        /// Also starts at 1, so zero is not a valid offset type.
        /// </summary>
        public enum OffsetTypes
        {
            FreeOffset = 1, ///< /// <summary>Свободное смещение  Свободный</summary> enm
            OrtoOffset = 2, ///< /// <summary>Ортогональное смещение Orthogonal_offset</summary> enm
        }

        #endregion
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
            // The cached pointer must be cleared before the native object is destroyed, otherwise
            // later calls would reach freed memory.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion
    }
}

internal partial class BreakHandle : IDisposable
{
    public unsafe IMcBreak* NativePointer;

    public static unsafe implicit operator IMcBreak*(BreakHandle handle)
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
