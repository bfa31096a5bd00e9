using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;

namespace Pelvira.Symbols
{
    /// <summary>
    /// Auto-generated managed representation of "IMcCoordSystem.".
    /// </summary>

    public partial class McCoordSystem : McEntity
    {
        /// <summary>
        /// Unlike most wrappers here, this one derives from McEntity, so the base receives the
        /// pointer viewed as an entity.
        /// </summary>
        [NonSerialized]
        internal unsafe IMcCoordSystem* m_pClass;
        internal unsafe McCoordSystem(IMcCoordSystem* p) : base((IMcEntity*)p)
        {
        }


        internal unsafe IMcCoordSystem* GetImpObj()
        {
            // The pointer is cached after the first query and fetched again after a reset.
            if (m_pClass == null)
            {
                CoordSystemHandle pUnk =
                    new CoordSystemHandle((IUnknown*)GetIntPtr());
                using (CoordSystemHandle s = pUnk)
                    m_pClass = s;
            }
            return m_pClass;
        }
        #region DispIDs and Enums
        public enum OriginTerminators
        {
            /// <summary>
            /// Zero means no terminator, and the arrow (kotNCGenius) is marked as the default.
            /// </summary>
            kotNone = 0,        // нет
            kotDot = 1,         // точка
            kotDotBlank = 2,    // незакрашенная точка
            kotNCGenius = 3,    // стрелка (по умолчанию)
        }

        public enum TableTypes
        {
            /// <summary>
            /// Список координат
            /// </summary>
            kttListOfCoordinates = 0,
            /// <summary>
            /// Таблица отверстий
            /// </summary>
            kttHoleTable = 1,
            /// <summary>
            /// Таблица обозначений
            /// </summary>
            kttDesignationTable = 2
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
            // Clearing the cache before the base reset keeps the wrapper from using a destroyed
            // native object.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
        #endregion
    }
}

internal partial class CoordSystemHandle : IDisposable
{
    public unsafe IMcCoordSystem* NativePointer;

    public static unsafe implicit operator IMcCoordSystem*(CoordSystemHandle handle)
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
