using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;

namespace Pelvira.Symbols
{
    /// <summary>
    /// Wraps a native fastening symbol and defines the fix and removal kinds.
    /// </summary>
    public partial class McConnectionFix : McCdEntity
    {
        [NonSerialized]
        internal unsafe IMcFix* m_pClass;
        internal unsafe McConnectionFix(IMcFix* p) : base((IMcCdEntity*)p)
        {
        }


        /// <summary>
        /// The pointer is fetched once and cached, and a reset makes it fetch again.
        /// </summary>
        internal unsafe IMcFix* GetImpObj()
        {
            if (m_pClass == null)
            {
                FixHandle pUnk =
                    new FixHandle((IUnknown*)GetIntPtr());
                using (FixHandle s = pUnk)
                    m_pClass = s;
            }
            return m_pClass;
        }
        #region DispIDs and Enums
        /// <summary>
        /// Unlike the break enums, these values start at 0, so zero is a valid kind (Weldedleg).
        /// </summary>
        public enum FixTypes
        {
            Weldedleg = 0, ///< /// <summary>Сварной шов (катет) сварной шов (катет)</summary> enm
            Weldedpoint = 1, ///< /// <summary>Сварная точка сварная точка</summary> enm
            Markseam = 2, ///< /// <summary>Маркировка шва</summary> enm
            Soldered = 3, ///< /// <summary>Пайка</summary> enm
            Glued = 4, ///< /// <summary>Склейка</summary> enm
            Clamp_angular_Fix = 5, ///< /// <summary>Зажим угла фиксация</summary> enm
            Clamp_overlapping = 6, ///< /// <summary>Зажим внахлест</summary> enm
            Cross_linked = 7, ///< /// <summary>Перекрестный прилив</summary> enm
            // The kinds by number, as 001's tests name them.
            TYPE0 = Weldedleg, TYPE1 = Weldedpoint, TYPE2 = Markseam, TYPE3 = Soldered, TYPE4 = Glued,
            TYPE5 = Clamp_angular_Fix, TYPE6 = Clamp_overlapping, TYPE7 = Cross_linked,
        }
        /// <summary>
        /// None is 3 rather than 0, so a default zero value means Arrow.
        /// </summary>
        public enum RemovalTypes
        {
            Arrow = 0,
            Point = 1,
            Weld = 2,
            None = 3,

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
            // Drops the typed pointer before the base reset so that no access is possible after
            // the native object is removed.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion
    }
}

internal partial class FixHandle : IDisposable
{
    public unsafe IMcFix* NativePointer;

    public static unsafe implicit operator IMcFix*(FixHandle handle)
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
